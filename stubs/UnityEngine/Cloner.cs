// Stand-in for Unity 4's Object.Instantiate: copies an object with its children and components and
// their field values as Unity serializes them; references that pointed inside the original point
// inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		internal static int holdAwake;

		internal static Object Clone(Object original) { return Clone(original, null, null); }

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject root = original as GameObject ?? (original as Component)?.gameObject;
			if (root == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>(), false);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone;
			holdAwake++;
			try
			{
				clone = Structure(root, null, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, map, true);
			}
			finally { holdAwake--; }
			clone.name = root.name + "(Clone)";
			clone.transform.localPosition = position ?? root.transform.position;
			clone.transform.localRotation = rotation ?? root.transform.rotation;
			clone.transform.localScale = root.transform.localScale;
			if (clone.activeInHierarchy) EngineLoop.Activated(clone);
			return map[original];
		}

		static GameObject Structure(GameObject orig, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(orig.name);
			copy.tag = orig.tag;
			copy.layer = orig.layer;
			copy.activeSelfFlag = orig.activeSelfFlag;
			map[orig] = copy;
			map[orig.transform] = copy.transform;
			if (parent != null) copy.transform.SetParentKeepLocal(parent);
			copy.transform.localPosition = orig.transform.localPosition;
			copy.transform.localRotation = orig.transform.localRotation;
			copy.transform.localScale = orig.transform.localScale;
			foreach (Component c in orig.components.ToList())
				if (!(c is Transform) && !c.destroyed) map[c] = copy.AddComponent(c.GetType());
			foreach (Transform child in orig.transform.children.ToList())
				if (!child.gameObject.destroyed) Structure(child.gameObject, copy.transform, map);
			return copy;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins"; }

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map, bool skipBookkeeping)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				if (t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					// In this stub a private field marked SerializeField, and a public field whose
					// type is one of the game's own Serializable classes or structs, is skipped
					// and keeps the new component's initial value, unlike Unity, whose Instantiate
					// copies both.
					if (!engine && (!f.IsPublic || !Serializable(f.FieldType))) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, engine));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
			if (t.IsArray) return Serializable(t.GetElementType()) && !t.GetElementType().IsArray;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type e = t.GetGenericArguments()[0];
				return Serializable(e) && !e.IsArray && !(e.IsGenericType);
			}
			return false;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, bool engine)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = value as Array;
			if (a != null)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, engine), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map, engine));
				return copy;
			}
			IDictionary dict = value as IDictionary;
			if (dict != null)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
				foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map, engine);
				return copy;
			}
			return value;
		}
	}
}
