// A small working replacement for the slice of the NGUI 3 user-interface library that the game's
// scripts call: widgets that keep their text, sprite, fill and colour; tweens that play on the
// frame loop and report when they finish; a grid that lays out its children; the camera's last
// hit and the press and click events it sends. Written from the callers' needs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public override float alpha { get { return color.a; } set { color.a = Mathf.Clamp01(value); } }
}

public class UIBasicSprite : UIWidget
{
	float fill = 1f;
	public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite { }

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIGrid : UIWidgetContainer
{
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
	public Sorting sorting = Sorting.None;
	public float cellWidth = 200f;

	/// <summary>Lays the active children out in a row, sorted by name when sorting is Alphabetic.</summary>
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild(i).gameObject.activeSelf) children.Add(transform.GetChild(i));
		if (sorting == Sorting.Alphabetic) children = children.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
		for (int i = 0; i < children.Count; i++)
			children[i].localPosition = new Vector3(i * cellWidth, 0f, children[i].localPosition.z);
	}
}

public class UITable : UIWidgetContainer { }

public class UIDragDropItem : MonoBehaviour { }

public class DragDropRoot : MonoBehaviour
{
	public static Transform root;

	void Awake()
	{
		root = transform;
	}
}

/// <summary>The input camera: the hit under the pointer, and the events sent to what it hits.</summary>
public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;

	/// <summary>Sends an event to the object, as NGUI does for presses and clicks.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj == null) go.SendMessage(funcName);
		else go.SendMessage(funcName, obj);
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	[System.NonSerialized] bool running;
	[System.NonSerialized] float startTime;

	public float tweenFactor { get; private set; }

	void Update()
	{
		if (!running)
		{
			running = true;
			startTime = Time.time + delay;
		}
		if (Time.time < startTime) return;
		tweenFactor = duration > 0f ? Mathf.Clamp01((Time.time - startTime) / duration) : 1f;
		OnUpdate(tweenFactor);
		if (tweenFactor >= 1f)
		{
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished);
		}
	}

	/// <summary>Plays the tween again from its start.</summary>
	public void PlayForward()
	{
		running = false;
		tweenFactor = 0f;
		OnUpdate(0f);
		enabled = true;
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIRect rect = GetComponent<UIRect>() ?? GetComponentInChildren<UIRect>();
		if (rect != null) rect.alpha = from + (to - from) * factor;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from + (to - from) * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor)
	{
		transform.localScale = from + (to - from) * factor;
	}
}
