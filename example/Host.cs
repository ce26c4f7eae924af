// The host's part that Unity played: starts a game at a scene, turns a player's typed lines into
// taps, drags, keys and waits on the stand-in engine, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
	public static string Game { get; private set; }

	/// <summary>Starts a game ("defence" or "platformer") at its first scene or the one named.</summary>
	public static void Start(string game, string scene = null, bool quiet = true)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Debug.quiet = quiet;
		Application.dataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Data");
		EngineLoop.Reset();
		fingers.Clear();
		Game = game;
		if (game == "defence") DefenceScenes.Install();
		else if (game == "platformer") PlatformerScenes.Install();
		else throw new ArgumentException("unknown game " + game + " (defence or platformer)");
		Application.LoadLevel(scene ?? EngineLoop.BuildOrder[0]);
		EngineLoop.Step(Time.fixedDeltaTime);
	}

	public static void Wait(float seconds) { EngineLoop.Run(seconds); }

	/// <summary>The active object of that name, or a path of names joined with '/'.</summary>
	public static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		// What the player sees on it will do too: a sprite's name or a label's text.
		if (go == null) go = All<UISprite>().Where(s => s.spriteName == name).Select(s => s.gameObject).OrderBy(g => g.GetComponent<Collider>() == null).FirstOrDefault();
		if (go == null) go = All<UILabel>().Where(l => l.text == name).Select(l => l.gameObject).FirstOrDefault();
		if (go == null) throw new ArgumentException("no active object " + name);
		return go;
	}

	/// <summary>
	/// The pointer goes to the object and presses and releases there: an old-GUI texture gets
	/// Fire1 over its rectangle, an NGUI widget its press, release and click, a world object the
	/// mouse over its screen point.
	/// </summary>
	public static void Tap(GameObject go)
	{
		GUITexture texture = go.GetComponent<GUITexture>();
		if (texture != null)
		{
			Input.mousePosition = Center(texture);
			Press("Fire1");
			Release("Fire1");
			// A frame more, for whatever reads the button's press after it.
			EngineLoop.Step(Time.fixedDeltaTime);
			return;
		}
		if (WorldLayers.Contains(LayerMask.LayerToName(go.layer)))
		{
			TapWorld(go.transform.position);
			return;
		}
		// A widget whose collider is off cannot be hit.
		Collider collider = go.GetComponent<Collider>();
		if (collider != null && !collider.enabled) throw new ArgumentException(go.name + " cannot be tapped now");
		UICamera.lastHit = new RaycastHit { collider = collider, point = go.transform.position };
		UICamera.Notify(go, "OnPress", true);
		UICamera.Notify(go, "OnPress", false);
		UICamera.Notify(go, "OnClick", null);
		EngineLoop.Step(Time.fixedDeltaTime);
	}

	/// <summary>The middle of an old-GUI texture on the screen.</summary>
	static Vector3 Center(GUITexture texture)
	{
		Rect r = texture.pixelInset;
		Vector3 p = texture.transform.position;
		return new Vector3(p.x * Screen.width + r.x + r.width / 2, p.y * Screen.height + r.y + r.height / 2, 0);
	}

	static readonly string[] WorldLayers = { "Ground", "Units", "Traps", "Nodes", "DirectionalArrows" };

	/// <summary>The active components of that kind in the scene.</summary>
	public static List<T> All<T>() where T : Component
	{
		return EngineLoop.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToList();
	}

	/// <summary>The mouse pressed and released over the screen point of a place in the world.</summary>
	public static void TapWorld(Vector3 world)
	{
		// The pointer hovers there first, as a mouse does before it clicks.
		Input.mousePosition = Camera.main.WorldToScreenPoint(world);
		EngineLoop.Step(Time.fixedDeltaTime);
		Press("mouse0");
		Release("mouse0");
		EngineLoop.Step(Time.fixedDeltaTime);
	}

	/// <summary>An NGUI press on the object, released over the target.</summary>
	public static void Drag(GameObject go, GameObject target)
	{
		UICamera.lastHit = new RaycastHit { collider = go.GetComponent<Collider>(), point = go.transform.position };
		UICamera.Notify(go, "OnPress", true);
		EngineLoop.Step(Time.fixedDeltaTime);
		UICamera.lastHit = new RaycastHit { collider = target.GetComponent<Collider>(), point = target.transform.position };
		UICamera.Notify(go, "OnPress", false);
		EngineLoop.Step(Time.fixedDeltaTime);
	}

	/// <summary>
	/// Holds a virtual button or a key until its release; an on-screen pad of the old GUI is held
	/// by a finger on it.
	/// </summary>
	public static void Press(string button)
	{
		GameObject pad = GameObject.Find(button);
		if (pad != null && pad.GetComponent<GUITexture>() != null)
		{
			fingers[button] = new Touch { position = Center(pad.GetComponent<GUITexture>()), phase = TouchPhase.Stationary };
			Input.touches = fingers.Values.ToArray();
		}
		else Input.Press(button);
		EngineLoop.Step(Time.fixedDeltaTime);
	}

	public static void Release(string button)
	{
		if (fingers.Remove(button)) Input.touches = fingers.Values.ToArray();
		else Input.Release(button);
		EngineLoop.Step(Time.fixedDeltaTime);
	}

	static readonly Dictionary<string, Touch> fingers = new Dictionary<string, Touch>();

	/// <summary>What a player reads: the scene, the open windows, each label's text and each sprite.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene: " + Application.loadedLevelName);
		List<string> windows = new List<string>();
		foreach (GameObject go in EngineLoop.Live())
		{
			if (!go.activeInHierarchy) continue;
			if (go.name.StartsWith("Window") || go.name.StartsWith("Screen_")) windows.Add(go.name);
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.text != "" && label.alpha > 0) sb.AppendLine("  " + go.name + ": " + label.text);
			UIBasicSprite sprite = go.GetComponent<UIBasicSprite>();
			string spriteName = sprite is UISprite ? ((UISprite)sprite).spriteName : go.name;
			if (sprite != null && !string.IsNullOrEmpty(spriteName) && sprite.alpha > 0)
				sb.AppendLine("  " + go.name + (spriteName == go.name ? "" : " [" + spriteName + "]") + (sprite.fillAmount < 1 ? " fill " + sprite.fillAmount.ToString("0.00") : "")
					+ (sprite.color.r < 1 || sprite.color.a < 1 ? " " + sprite.color : ""));
			GUIText text = go.GetComponent<GUIText>();
			if (text != null && text.enabled) sb.AppendLine("  " + go.name + ": " + text.text);
			GUITexture tex = go.GetComponent<GUITexture>();
			if (tex != null && tex.enabled && tex.texture != null) sb.AppendLine("  " + go.name + " [" + tex.texture.name + "]");
		}
		if (windows.Count > 0) sb.AppendLine("open: " + string.Join(", ", windows));
		string world = Game == "defence" ? DefenceScenes.Describe() : PlatformerScenes.Describe();
		if (world != null) sb.Append(world);
		return sb.ToString();
	}

	/// <summary>Carries out one typed line; returns what it prints.</summary>
	public static string Command(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return null;
		switch (w[0])
		{
			case "tap":
				if (w.Length == 4 && w[1] == "ground") { TapWorld(new Vector3(F(w[2]), 0, F(w[3]))); return null; }
				Tap(Find(w[1])); return null;
			case "drag": Drag(Find(w[1]), Find(w[2])); return null;
			case "press": Press(w[1]); return null;
			case "release": Release(w[1]); return null;
			case "wait": Wait(F(w[1])); return null;
			case "show": return Show();
			default: throw new ArgumentException("unknown command " + w[0]);
		}
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}

/// <summary>An NGUI button bound in a scene: a click sends its method to its target.</summary>
public class ButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (target != null) target.SendMessage(functionName);
	}
}
