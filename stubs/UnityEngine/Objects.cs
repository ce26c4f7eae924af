// Stand-in for the Unity 4 engine's object model: Object, GameObject, Component, Transform,
// Behaviour and MonoBehaviour, with only the members that the game's scripts and the start call.
// Nothing is drawn; EngineLoop (Loop.cs) sends the messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineLoop.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Cloner.Clone(original, position, rotation);
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		internal bool isPrefab;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			EngineLoop.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				return !destroyed && activeChain && !transform.root.gameObject.isPrefab;
			}
		}
		internal bool activeChain
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.activeSelfFlag) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (!was && activeInHierarchy) EngineLoop.Activated(this);
			if (was && !activeInHierarchy) EngineLoop.Deactivated(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			EngineLoop.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : class
		{
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}
		public T GetComponentInChildren<T>() where T : class { return transform.Walk(false).Select(t => t.gameObject.GetComponent<T>()).FirstOrDefault(c => c != null); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
		{
			return transform.Walk(includeInactive).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		}
		public T GetComponentInParent<T>() where T : class
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public void SendMessage(string methodName) { EngineLoop.Send(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { EngineLoop.Send(this, methodName, value, true); }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Split('/');
				GameObject root = EngineLoop.Live().FirstOrDefault(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy);
				Transform t = root == null ? null : root.transform.FindChild(string.Join("/", parts.Skip(1)));
				return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			return EngineLoop.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return EngineLoop.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineLoop.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() where T : class { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() where T : class { return go.GetComponentInParent<T>(); }

		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Rigidbody2D rigidbody2D { get { return go.rigidbody2D; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
		public AudioSource audio { get { return go.audio; } }
		public GUITexture guiTexture { get { return go.guiTexture; } }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		/// <summary>Per-frame work of the engine's own components (agents, animators); none by default.</summary>
		internal virtual void EngineUpdate(float dt) { }
	}

	public class Transform : Component
	{
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentT; }
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				SetParentKeepLocal(value);
				// Only world position and rotation are restored after the reparent; Unity also
				// adjusts localScale to keep the world scale.
				position = p; rotation = r;
			}
		}

		internal void SetParentKeepLocal(Transform value)
		{
			bool was = go.activeInHierarchy;
			if (parentT != null) parentT.children.Remove(this);
			parentT = value;
			if (value != null) value.children.Add(this);
			if (!was && go.activeInHierarchy) EngineLoop.Activated(go);
			if (was && !go.activeInHierarchy) EngineLoop.Deactivated(go);
		}

		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		internal Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, localPosition); }
			set
			{
				if (parentT == null) { localPosition = value; return; }
				Vector3 s = parentT.lossyScale;
				Vector3 l = parentT.rotation.inverse * (value - parentT.position);
				localPosition = new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
			}
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : parentT.rotation.inverse * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 InverseTransformDirection(Vector3 direction) { return rotation.inverse * direction; }
		public void LookAt(Vector3 worldPosition) { Vector3 d = worldPosition - position; if (d.magnitude > 1e-6f) rotation = Quaternion.LookRotation(d); }

		/// <summary>A child by name, or by a path of names joined with '/'.</summary>
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.go.destroyed && c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		/// <summary>This transform and its descendants, depth first; inactive ones only when asked.</summary>
		internal IEnumerable<Transform> Walk(bool includeInactive)
		{
			if (go.destroyed || (!includeInactive && !go.activeChain)) yield break;
			yield return this;
			foreach (Transform c in children.ToList())
				foreach (Transform d in c.Walk(includeInactive)) yield return d;
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
	}

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeAt;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = EngineLoop.Call(this, methodName, value, value != null) as IEnumerator;
			return routine == null ? null : EngineLoop.StartCoroutine(this, routine);
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
