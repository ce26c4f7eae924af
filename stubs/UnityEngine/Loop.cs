// Stand-in for the Unity 4 engine's player loop: the scene's objects, messages sent by name,
// Invoke, coroutines, deferred Destroy, scene loading and the overlap checks that raise trigger
// and collision messages. The start (example/) and the tests step it; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static HashSet<Tuple<Object, Object>> touching = new HashSet<Tuple<Object, Object>>();
		static float fixedAccumulator;
		static bool building, inFrame;
		static string pendingLevel;

		/// <summary>Builds the named scene's objects; set by the start.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>The scenes in build order, for Application.LoadLevel(index) and loadedLevel.</summary>
		public static string[] BuildOrder = new string[0];
		/// <summary>Every exception a script threw, as Unity's console would log it.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		class Invocation { public MonoBehaviour target; public string method; public float at, repeat; }

		/// <summary>Empties the scene and the clocks, as a fresh start of the program.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); touching.Clear(); Errors.Clear();
			fixedAccumulator = 0; pendingLevel = null; building = inFrame = false;
			// The seed is fixed to 1 here, so every run draws the same numbers, while Unity seeds
			// its generator differently on each start.
			Time.Reset(); Input.Reset(); Random.seed = 1;
			Application.loadedLevel = 0; Application.loadedLevelName = null;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		/// <summary>The scene's objects that are neither destroyed nor prefab templates.</summary>
		public static IEnumerable<GameObject> Live()
		{
			return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isPrefab).ToList();
		}

		/// <summary>Makes an object a template: out of the scene, sent nothing, copied by Instantiate.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.isPrefab = true;
			go.keepOnLoad = false;
			return go;
		}

		// ---- life cycle ----

		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !building && Cloner.holdAwake == 0 && c.gameObject.activeInHierarchy) Awake(mb);
		}

		internal static void Activated(GameObject go)
		{
			// OnEnable is never sent here, nor OnDisable when an object is deactivated, though
			// Unity sends both.
			if (building || Cloner.holdAwake > 0) return;
			foreach (Transform t in go.transform.Walk(false).ToList())
				foreach (MonoBehaviour mb in t.gameObject.GetComponents<MonoBehaviour>())
					if (!mb.awoken && t.gameObject.activeInHierarchy) Awake(mb);
			PlayAutomatically(go);
		}

		internal static void Deactivated(GameObject go)
		{
			HashSet<GameObject> gone = new HashSet<GameObject>(go.transform.Walk(true).Select(t => t.gameObject));
			foreach (Coroutine c in coroutines) if (gone.Contains(c.owner.gameObject)) c.done = true;
		}

		static void PlayAutomatically(GameObject go)
		{
			foreach (Transform t in go.transform.Walk(false).ToList())
				foreach (Animation a in t.gameObject.GetComponents<Animation>())
					if (a.playAutomatically) a.Play();
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Run(mb, "Awake", null, false);
		}

		/// <summary>Scene objects are awoken together once the whole scene stands, as when Unity loads it.</summary>
		static void AwakeAll()
		{
			foreach (GameObject go in Live())
				if (go.activeInHierarchy)
					foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Awake(mb);
		}

		// ---- messages ----

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo[] declared = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod).ToArray();
				if (declared.Length > 0) { found = declared; break; }
			}
			methodCache[key] = found;
			return found;
		}

		internal static bool Has(MonoBehaviour mb, string name) { return Methods(mb.GetType(), name).Length > 0; }

		/// <summary>Calls the most-derived method of that name, as Unity's messages do; returns its result.</summary>
		internal static object Call(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo[] ms = Methods(mb.GetType(), name);
			if (ms.Length == 0) return null;
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasValue ? 1 : 0)) ?? ms[0];
			object[] args = new object[0];
			if (m.GetParameters().Length == 1)
			{
				Type p = m.GetParameters()[0].ParameterType;
				object v = value;
				if (v != null && !p.IsInstanceOfType(v)) v = Convert.ChangeType(v, p);
				if (v == null && p.IsValueType) v = Activator.CreateInstance(p);
				args = new[] { v };
			}
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Log(e.InnerException); return null; }
		}

		static void Log(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		/// <summary>A message that may be a coroutine: an IEnumerator result is started.</summary>
		static void Run(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			IEnumerator r = Call(mb, name, value, hasValue) as IEnumerator;
			if (r != null) StartCoroutine(mb, r);
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue)
		{
			if (go == null) return;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Run(mb, name, value, hasValue);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Live())
				if (go.activeInHierarchy)
					foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
						if (mb.enabled && mb.awoken) list.Add(mb);
			return list;
		}

		static void Broadcast(List<MonoBehaviour> list, string name)
		{
			foreach (MonoBehaviour mb in list)
				if (mb && mb.enabled && mb.started && mb.gameObject.activeInHierarchy && Has(mb, name)) Run(mb, name, null, false);
		}

		// ---- the frame ----

		/// <summary>Steps the loop for that many seconds of real time, in frames of Time.fixedDeltaTime.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / Time.fixedDeltaTime));
			for (int i = 0; i < frames; i++) Step(Time.fixedDeltaTime);
		}

		/// <summary>One frame: fixed steps with their overlap checks, Start, Update, Invoke, coroutines, LateUpdate, OnGUI.</summary>
		public static void Step(float dt)
		{
			inFrame = true;
			Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started && mb.enabled) { mb.started = true; Run(mb, "Start", null, false); }

			fixedAccumulator += Time.deltaTime;
			while (Time.timeScale > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Broadcast(Behaviours(), "FixedUpdate");
				CheckOverlaps();
			}

			List<MonoBehaviour> list = Behaviours();
			Broadcast(list, "Update");
			RunInvokes();
			RunCoroutines();
			foreach (GameObject go in Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToList())
						if (!c.destroyed) c.EngineUpdate(Time.deltaTime);
			Broadcast(Behaviours(), "LateUpdate");
			// OnGUI is called once a frame here, while Unity calls it at least twice a frame, once
			// to lay out and once to repaint, and again for each input event.
			Broadcast(Behaviours(), "OnGUI");

			foreach (KeyValuePair<Object, float> d in pendingDestroy.ToList())
				if (d.Value <= Time.time) { pendingDestroy.Remove(d); DestroyNow(d.Key); }
			inFrame = false;
			if (pendingLevel != null) LoadPending();
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { target = mb, method = method, at = Time.time + time, repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToList())
			{
				if (!i.target) { invokes.Remove(i); continue; }
				if (i.at > Time.time + 1e-5f) continue;
				if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
				Run(i.target, i.method, null, false);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
				if (c.waitingOn is WaitForSeconds && Time.time + 1e-5f < c.resumeAt) continue;
				Coroutine inner = c.waitingOn as Coroutine;
				if (inner != null && !inner.done) continue;
				// Any other yielded value, such as WaitForFixedUpdate or WaitForEndOfFrame,
				// resumes after the next frame's Update like a null yield, not at the point where
				// Unity resumes it.
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Advance(Coroutine c)
		{
			c.waitingOn = null;
			while (c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Log(e); c.done = true; return; }
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.waitingOn = y;
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) c.resumeAt = Time.time + w.seconds;
				return;
			}
			c.done = true;
		}

		// ---- destroying ----

		internal static void ScheduleDestroy(Object obj, float t) { pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = obj as Component;
				// Destroying a Transform destroys its whole object here, while Unity refuses and
				// logs an error.
				if (c == null || c is Transform) { if (c != null) DestroyNow(c.gameObject); else obj.destroyed = true; return; }
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			// No OnDestroy message is sent to the scripts being destroyed, unlike Unity.
			foreach (Transform t in go.transform.Walk(true).ToList())
			{
				t.gameObject.destroyed = true;
				foreach (Component c in t.gameObject.components) c.destroyed = true;
				objects.Remove(t.gameObject);
			}
			go.transform.SetParentKeepLocal(null);
		}

		// ---- scenes ----

		internal static void RequestLoad(string name)
		{
			pendingLevel = name;
			if (!inFrame) LoadPending();
		}

		static void LoadPending()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in objects.ToList())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.isPrefab) DestroyNow(go);
			foreach (GameObject go in objects.ToList())
				if (go.isPrefab) objects.Remove(go);
			pendingDestroy.RemoveAll(d => d.Key.destroyed);
			touching.Clear();
			Application.loadedLevel = Array.IndexOf(BuildOrder, name);
			Application.loadedLevelName = name;
			building = true;
			try { if (SceneBuilder != null) SceneBuilder(name); }
			finally { building = false; }
			AwakeAll();
			foreach (GameObject go in Live())
				if (go.transform.parent == null && go.activeInHierarchy) PlayAutomatically(go);
			foreach (GameObject go in Live())
				if (go.activeInHierarchy)
					foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
						if (Has(mb, "OnLevelWasLoaded")) Run(mb, "OnLevelWasLoaded", Application.loadedLevel, true);
		}

		// ---- overlaps ----

		static void CheckOverlaps()
		{
			List<Collider> c3 = new List<Collider>();
			List<Collider2D> c2 = new List<Collider2D>();
			foreach (GameObject go in Live())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (c is Collider && ((Collider)c).enabled) c3.Add((Collider)c);
					if (c is Collider2D && ((Collider2D)c).enabled) c2.Add((Collider2D)c);
				}
			}
			HashSet<Tuple<Object, Object>> now = new HashSet<Tuple<Object, Object>>();
			List<Action> messages = new List<Action>();
			// Whether each collider has a body is looked up once a step, not once a pair.
			bool[] body3 = c3.Select(c => c.gameObject.GetComponentInParent<Rigidbody>() != null).ToArray();
			bool[] body2 = c2.Select(c => c.gameObject.GetComponentInParent<Rigidbody2D>() != null).ToArray();
			for (int i = 0; i < c3.Count; i++)
				for (int j = i + 1; j < c3.Count; j++)
					Pair(c3[i], c3[j], c3[i].isTrigger, c3[j].isTrigger, c3[i].Overlaps(c3[j]), body3[i] || body3[j], false, now, messages);
			for (int i = 0; i < c2.Count; i++)
				for (int j = i + 1; j < c2.Count; j++)
					Pair(c2[i], c2[j], c2[i].isTrigger, c2[j].isTrigger, c2[i].Overlaps(c2[j]), body2[i] || body2[j], true, now, messages);
			foreach (Tuple<Object, Object> gone in touching)
			{
				if (now.Contains(gone)) continue;
				Component a = (Component)gone.Item1, b = (Component)gone.Item2;
				if (!a || !b || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
				if (!IsTrigger(a) && !IsTrigger(b)) continue;
				string msg = a is Collider2D ? "OnTriggerExit2D" : "OnTriggerExit";
				messages.Add(() => { Send(a.gameObject, msg, b, true); Send(b.gameObject, msg, a, true); });
			}
			touching = now;
			foreach (Action m in messages) m();
		}

		static bool IsTrigger(Component c) { return c is Collider ? ((Collider)c).isTrigger : ((Collider2D)c).isTrigger; }

		static void Pair(Component a, Component b, bool ta, bool tb, bool overlap, bool body, bool is2D,
			HashSet<Tuple<Object, Object>> now, List<Action> messages)
		{
			if (a.gameObject == b.gameObject || !overlap) return;
			Tuple<Object, Object> key = Tuple.Create<Object, Object>(a, b);
			now.Add(key);
			bool was = touching.Contains(key);
			string suffix = is2D ? "2D" : "";
			// Trigger messages are sent even when neither side has a Rigidbody, which Unity
			// requires of at least one of them; of collision messages only OnCollisionEnter2D is
			// sent, so 3D bodies never get OnCollisionEnter and no OnCollisionStay or
			// OnCollisionExit is sent, unlike Unity.
			if (ta || tb)
			{
				string msg = (was ? "OnTriggerStay" : "OnTriggerEnter") + suffix;
				messages.Add(() => { Send(a.gameObject, msg, b, true); Send(b.gameObject, msg, a, true); });
			}
			else if (body && !was && is2D)
				messages.Add(() => { Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject), true); Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject), true); });
		}
	}
}
