// Small builders the scenes share: objects with their tag, layer and place, NGUI widgets, buttons
// bound to a target's method, prefabs as templates, data files as TextAssets and blank art.
using System.IO;
using UnityEngine;

public static class Make
{
	public static GameObject Obj(string name, Transform parent = null, string tag = null, string layer = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}
		if (tag != null) go.tag = tag;
		if (layer != null) go.layer = LayerMask.NameToLayer(layer);
		return go;
	}

	public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static GameObject Inactive(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>A template that Instantiate copies: out of the scene, sent nothing.</summary>
	public static GameObject Prefab(string name)
	{
		return EngineLoop.Prefab(new GameObject(name));
	}

	public static UILabel Label(Transform parent, string name, string text = "")
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	public static UISprite Sprite(Transform parent, string name, string spriteName = null)
	{
		UISprite sprite = Obj(name, parent).AddComponent<UISprite>();
		sprite.spriteName = spriteName ?? name;
		return sprite;
	}

	/// <summary>A button as an NGUI scene binds one: a click sends the method to the target.</summary>
	public static GameObject Button(Transform parent, string name, GameObject target, string method)
	{
		GameObject go = Sprite(parent, name).gameObject;
		go.AddComponent<BoxCollider>();
		Bind(go, target, method);
		return go;
	}

	public static void Bind(GameObject button, GameObject target, string method)
	{
		ButtonMessage message = button.AddComponent<ButtonMessage>();
		message.target = target;
		message.functionName = method;
	}

	/// <summary>Two sprites, the first shown for on; the object is clickable.</summary>
	public static UISpriteToggle Toggle(Transform parent, string name)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		UISpriteToggle toggle = go.AddComponent<UISpriteToggle>();
		toggle.sprite1 = Sprite(go.transform, name + "_On");
		toggle.sprite2 = Sprite(go.transform, name + "_Off");
		toggle.sprite2.gameObject.SetActive(false);
		return toggle;
	}

	public static T Child<T>(Transform parent, string name) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static TextAsset Data(string file)
	{
		string path = Path.Combine(System.AppContext.BaseDirectory, "Data", file);
		TextAsset asset = new TextAsset(File.ReadAllText(path));
		asset.name = Path.GetFileNameWithoutExtension(file);
		return asset;
	}

	/// <summary>Blank clips named for what they stand in for.</summary>
	public static AudioClip[] Clips(params string[] names)
	{
		AudioClip[] clips = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++) clips[i] = new AudioClip { name = names[i] };
		return clips;
	}

	public static Texture2D Texture(string name)
	{
		return new Texture2D { name = name };
	}

	public static AudioPlayer Player(GameObject go, int clips)
	{
		go.AddComponent<AudioSource>();
		AudioPlayer player = go.AddComponent<AudioPlayer>();
		string[] names = new string[clips];
		for (int i = 0; i < clips; i++) names[i] = go.name + "_" + i;
		player.clips = Clips(names);
		return player;
	}

	/// <summary>A blank effect: a particle system that only reports that it plays.</summary>
	public static GameObject Fx(string name, Transform parent = null)
	{
		GameObject go = parent == null ? Prefab(name) : Obj(name, parent);
		go.AddComponent<ParticleSystem>();
		return go;
	}

	public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	public static SphereCollider Sphere(GameObject go, float radius, bool trigger = false)
	{
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.isTrigger = trigger;
		return sphere;
	}
}
