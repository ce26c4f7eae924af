// Stand-in for the Unity 4 engine's built-in components: colliders as plain shapes, rigidbodies
// that keep what is set on them, renderers, audio and particles that only report their state,
// animations that send their clips' events, a straight-line NavMeshAgent and a fixed camera
// projection. Only the members that the game's scripts and the start call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// ---- colliders ----

	public abstract class Collider : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isTrigger;
		public Vector3 center = Vector3.zero;

		internal Vector3 WorldCenter { get { return transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, center); } }
		public abstract Bounds bounds { get; }
		internal abstract bool Contains(Vector3 p);
		internal abstract bool RayHit(Ray ray, out float distance);

		internal bool Overlaps(Collider other)
		{
			SphereCollider a = this as SphereCollider, b = other as SphereCollider;
			if (a != null) return other.OverlapsSphere(a.WorldCenter, a.WorldRadius);
			if (b != null) return OverlapsSphere(b.WorldCenter, b.WorldRadius);
			// Box against box here, and box against sphere in OverlapsSphere, use world-aligned
			// bounds, which grow when a box turns, so contact can be reported where Unity, testing
			// the rotated box itself, finds a gap.
			Bounds x = bounds, y = other.bounds;
			return x.min.x <= y.max.x && y.min.x <= x.max.x && x.min.y <= y.max.y && y.min.y <= x.max.y && x.min.z <= y.max.z && y.min.z <= x.max.z;
		}

		/// <summary>Whether this shape meets a sphere: its nearest point to the centre is within the radius.</summary>
		internal bool OverlapsSphere(Vector3 c, float radius)
		{
			SphereCollider s = this as SphereCollider;
			if (s != null) return Vector3.Distance(s.WorldCenter, c) <= s.WorldRadius + radius;
			Bounds box = bounds;
			Vector3 min = box.min, max = box.max;
			Vector3 p = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
			return Vector3.Distance(p, c) <= radius;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2); } }
		internal override bool Contains(Vector3 p) { return Vector3.Distance(p, WorldCenter) <= WorldRadius; }
		internal override bool RayHit(Ray ray, out float distance)
		{
			Vector3 oc = ray.origin - WorldCenter;
			float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - WorldRadius * WorldRadius, h = b * b - c;
			// As in Unity, a ray that starts inside a collider does not hit it.
			distance = h < 0 ? 0 : -b - (float)Math.Sqrt(h);
			return h >= 0 && c > 0 && distance >= 0;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 half = Vector3.Scale(transform.lossyScale, size) / 2;
				Quaternion r = transform.rotation;
				Vector3 ext = Vector3.zero;
				foreach (Vector3 axis in new[] { new Vector3(half.x, 0, 0), new Vector3(0, half.y, 0), new Vector3(0, 0, half.z) })
				{
					Vector3 w = r * axis;
					ext = ext + new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z));
				}
				return new Bounds(WorldCenter, ext * 2);
			}
		}
		/// <summary>
		/// Contains and RayHit also use the world-aligned bounds, so for a rotated box they take in
		/// corners that Unity's rotated box does not.
		/// </summary>
		internal override bool Contains(Vector3 p)
		{
			Bounds b = bounds;
			return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y && p.z >= b.min.z && p.z <= b.max.z;
		}
		internal override bool RayHit(Ray ray, out float distance)
		{
			Bounds b = bounds;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			distance = tmin;
			return tmax >= tmin && tmin > 0;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal abstract Rect Box { get; }
		internal bool Overlaps(Collider2D other)
		{
			Rect a = Box, b = other.Box;
			return a.x <= b.x + b.width && b.x <= a.x + a.width && a.y <= b.y + b.height && b.y <= a.y + a.height;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 center = new Vector2(0, 0);
		internal override Rect Box
		{
			get
			{
				Vector3 s = transform.lossyScale, p = transform.position;
				// The rectangle ignores the transform's rotation, which Unity's 2D box follows.
				float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
				return new Rect(p.x + center.x * s.x - w / 2, p.y + center.y * s.y - h / 2, w, h);
			}
		}
	}

	public class Collision2D
	{
		readonly GameObject other;
		public Collision2D(GameObject other) { this.other = other; }
		public GameObject gameObject { get { return other; } }
		public Transform transform { get { return other.transform; } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		static IEnumerable<Collider> Colliders(int mask)
		{
			foreach (GameObject go in EngineLoop.Live())
				if (go.activeInHierarchy && (mask & (1 << go.layer)) != 0)
					foreach (Collider c in go.GetComponents<Collider>())
						if (c.enabled) yield return c;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider c in Colliders(layerMask))
			{
				float d;
				if (c.RayHit(ray, out d) && d <= distance && d < best)
				{
					best = d;
					hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			return Colliders(layerMask).Where(c => c.OverlapsSphere(position, radius)).ToArray();
		}
	}

	public static class Physics2D
	{
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = ~0)
		{
			foreach (GameObject go in EngineLoop.Live())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider2D c in go.GetComponents<Collider2D>())
				{
					if (!c.enabled) continue;
					Rect b = c.Box;
					float x = Mathf.Clamp(point.x, b.x, b.x + b.width), y = Mathf.Clamp(point.y, b.y, b.y + b.height);
					if ((x - point.x) * (x - point.x) + (y - point.y) * (y - point.y) <= radius * radius) return c;
				}
			}
			return null;
		}
	}

	// ---- bodies ----

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1;
		public Vector3 velocity;
		/// <summary>
		/// The whole force over mass is added at once, like Unity's impulse mode; Unity's default
		/// mode adds only force times the fixed time step over mass each step.
		/// </summary>
		public void AddForce(Vector3 force) { velocity = velocity + force / mass; }
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public bool fixedAngle;
		public float gravityScale = 1;
		public float mass = 1;
		public Vector2 velocity;
		public float angularVelocity;
		public void AddForce(Vector2 force) { velocity = velocity + force * (1 / mass); }
		/// <summary>
		/// The torque over mass is added at once here, not spread over a fixed step as by Unity's
		/// default mode.
		/// </summary>
		public void AddTorque(float torque) { angularVelocity += torque / mass; }
	}

	// ---- what is shown and heard ----

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
	}

	public class Renderer : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public int sortingOrder;
		Material mat;
		public Material material { get { if (mat == null) mat = new Material(); return mat; } set { mat = value; } }
	}

	public class SpriteRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// isPlaying stays true until Stop here, while in Unity a system that does not loop stops
		/// playing by itself once it has run its course.
		/// </summary>
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public float volume = 1;
		public bool loop;
		bool playing;
		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// The flag stays set for good, while Unity's isPlaying turns false once a clip that does
		/// not loop has ended.
		/// </summary>
		public void Play() { playing = true; }
		/// <summary>
		/// Empty here, while Unity creates a temporary object with an AudioSource at the position,
		/// plays the clip and destroys it afterwards.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Font : Object { }

	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset() { content = ""; }
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}

	// ---- animation ----

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
		public AnimationEvent(float time, string functionName, int intParameter = 0)
		{
			this.time = time; this.functionName = functionName; this.intParameter = intParameter;
		}
	}

	/// <summary>A clip's length and events, as the scene gives them; played states send the events.</summary>
	public class AnimationClip
	{
		public float length;
		public AnimationEvent[] events;
		/// <summary>Once entered, the state plays to its end even when its bool turns false, as a transition with exit time does.</summary>
		public bool hasExitTime;
		public AnimationClip(float length, params AnimationEvent[] events) { this.length = length; this.events = events; }
	}

	class PlayingState
	{
		public string name; public AnimationClip clip; public float time; public string holdBool;
	}

	public abstract class AnimatedBehaviour : Behaviour
	{
		internal Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		internal List<PlayingState> playing = new List<PlayingState>();
		/// <summary>The states started, most recent last, as a player would have seen them.</summary>
		public List<string> played = new List<string>();

		public void AddClip(string stateName, AnimationClip clip) { clips[stateName] = clip; }

		internal void Begin(string state, string holdBool)
		{
			played.Add(state);
			playing.RemoveAll(p => p.name == state);
			AnimationClip clip;
			if (clips.TryGetValue(state, out clip)) playing.Add(new PlayingState { name = state, clip = clip, holdBool = holdBool });
		}

		internal virtual float Speed(string state) { return 1; }
		internal virtual bool Holds(string boolName) { return false; }

		internal override void EngineUpdate(float dt)
		{
			foreach (PlayingState p in playing.ToList())
			{
				float from = p.time;
				p.time += dt * Speed(p.name);
				foreach (AnimationEvent e in p.clip.events)
					if (e.time > from - 1e-6f && e.time <= p.time + 1e-6f && !(from > 0 && e.time <= from + 1e-6f))
						EngineLoop.Send(gameObject, e.functionName, e.intParameter, true);
				if (p.time >= p.clip.length - 1e-6f)
				{
					if (p.holdBool != null && Holds(p.holdBool) && p.clip.length > 0) p.time = 0;
					else playing.Remove(p);
				}
				if (!gameObject.activeInHierarchy) return;
			}
		}
	}

	public class Animator : AnimatedBehaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public Vector3 rootPosition;
		public float speed = 1;

		public void SetBool(string name, bool value)
		{
			bool was = GetBool(name);
			parameters[name] = value;
			// A bool turning true, or a trigger, starts the state of the same name at once, while
			// in Unity parameters only drive the controller's transitions and a trigger stays set
			// until a transition uses it.
			if (value && !was) Begin(name, name);
			if (!value) playing.RemoveAll(p => p.holdBool == name && !p.clip.hasExitTime);
		}
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetTrigger(string name) { Begin(name, null); }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		internal override bool Holds(string boolName) { return GetBool(boolName); }
		internal override float Speed(string state) { return speed; }
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	public class Animation : AnimatedBehaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string defaultClip;
		/// <summary>Plays the default clip whenever the object becomes active, as Unity does.</summary>
		public bool playAutomatically;
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState();
				return s;
			}
		}
		public bool Play() { return defaultClip != null && Play(defaultClip); }
		/// <summary>
		/// Always returns true, even for a state with no clip, and leaves other states running,
		/// while Unity's Play returns false for a missing clip and by default stops the other
		/// animations on its layer.
		/// </summary>
		public bool Play(string animation) { Begin(animation, null); return true; }
		public bool isPlaying { get { return playing.Count > 0; } }
		internal override float Speed(string state) { return this[state].speed; }
	}

	// ---- navigation ----

	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	/// <summary>
	/// Walks in a straight line to its destination at its speed and stops exactly on it. Stop pauses
	/// the current path until Resume.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool updateRotation = true;
		bool hasPath, stopped;
		Vector3 target;
		Vector3 currentVelocity;

		public Vector3 destination
		{
			get { return hasPath ? target : transform.position; }
			set { target = value; hasPath = true; }
		}
		public float remainingDistance { get { return hasPath ? Vector3.Distance(Flat(transform.position), Flat(target)) : 0; } }
		/// <summary>
		/// Always PathComplete, while Unity reports PathPartial or PathInvalid for a goal it cannot
		/// reach.
		/// </summary>
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public Vector3 velocity { get { return currentVelocity; } set { currentVelocity = value; } }
		public Vector3 nextPosition { get { return transform.position; } }
		public Vector3 desiredVelocity { get { return hasPath && !stopped ? (Flat(target) - Flat(transform.position)).normalized * speed : Vector3.zero; } }

		static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

		public void Stop() { stopped = true; currentVelocity = Vector3.zero; }
		public void Resume() { stopped = false; }
		/// <summary>Drops the path, and with it a pause on that path.</summary>
		public void ResetPath() { hasPath = false; stopped = false; currentVelocity = Vector3.zero; }
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			// Always succeeds with a straight two-corner path, while Unity's follows the mesh
			// around obstacles and returns false when no path is found.
			path.corners = new[] { transform.position, targetPosition };
			return true;
		}

		internal override void EngineUpdate(float dt)
		{
			if (!enabled || !hasPath || stopped || dt <= 0) { currentVelocity = Vector3.zero; return; }
			Vector3 here = transform.position;
			Vector3 goal = new Vector3(target.x, here.y, target.z);
			Vector3 next = Vector3.MoveTowards(here, goal, speed * dt);
			currentVelocity = (next - here) / dt;
			// The agent faces its goal at once, while Unity's turns toward its movement at a
			// limited angular speed.
			if (updateRotation && (goal - here).magnitude > 1e-4f) transform.rotation = Quaternion.LookRotation(goal - here);
			transform.position = next;
			// stoppingDistance is never read, so the agent ends on the destination even where
			// Unity's would stop within that distance.
			if (next == goal) { target = goal; currentVelocity = Vector3.zero; }
		}
	}

	// ---- camera and the old GUI ----

	/// <summary>
	/// One fixed projection, ten pixels to a unit around the camera's position: a perspective
	/// (world) camera looks straight down on x and z, an orthographic one (GUI, 2D) looks along z on x and y.
	/// </summary>
	public class Camera : Behaviour
	{
		public const float PixelsPerUnit = 10;
		public bool orthographic;

		public static Camera main
		{
			get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go == null ? null : go.GetComponent<Camera>(); }
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			if (orthographic) return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
			return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.z - c.z) * PixelsPerUnit + Screen.height / 2f, c.y - p.y);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 c = transform.position;
			float x = (s.x - Screen.width / 2f) / PixelsPerUnit + c.x, y = (s.y - Screen.height / 2f) / PixelsPerUnit;
			if (orthographic) return new Ray(new Vector3(x, y + c.y, c.z), new Vector3(0, 0, 1));
			return new Ray(new Vector3(x, c.y, y + c.z), new Vector3(0, -1, 0));
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			float x = (v.x - 0.5f) * Screen.width / PixelsPerUnit + c.x, y = (v.y - 0.5f) * Screen.height / PixelsPerUnit;
			if (orthographic) return new Vector3(x, y + c.y, c.z + v.z);
			return new Vector3(x, c.y - v.z, y + c.z);
		}
	}

	public class GUIElement : Behaviour
	{
		/// <summary>Screen rectangle: the transform's viewport position plus pixelInset.</summary>
		internal virtual Rect ScreenRect { get { return new Rect(0, 0, 0, 0); } }
		public bool HitTest(Vector3 screenPosition)
		{
			return enabled && gameObject.activeInHierarchy && ScreenRect.Contains(new Vector2(screenPosition.x, screenPosition.y));
		}
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		internal override Rect ScreenRect
		{
			get
			{
				Vector3 p = transform.position;
				// The transform's scale is ignored here, while Unity adds it to the size as a
				// fraction of the screen.
				return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
			}
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
	}
}
