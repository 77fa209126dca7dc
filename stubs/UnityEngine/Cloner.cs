// Part of the stand-in for the Unity engine (stubs/UnityEngine): Instantiate's copy of a hierarchy, done like Unity's serializer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly object Skip = new object();

		internal static Object Clone(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = CopyTree(src, null, map, made);
			root.name = src.name + "(Clone)";
			Transform rt = root.transform;
			// Unity's Instantiate with no position or parent gives the clone the original's world
			// position and rotation at the root, as here.
			rt.m_LocalPosition = src.transform.position;
			rt.m_LocalRotation = src.transform.rotation;
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component oc && !(oc is Transform)) CopyFields(oc, (Component)kv.Value, map);
			foreach (GameObject go in made)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) EngineHost.Activate(mb);
			}
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(src.name);
			made.Add(go);
			map[src] = go;
			map[src.transform] = go.transform;
			go.tag = src.tag;
			go.SetActiveNoCallbacks(src.activeSelf);
			Transform t = go.transform, st = src.transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			if (parent != null) t.Attach(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = go.AddComponentNoCallbacks(c.GetType());
				if (c is Behaviour b) ((Behaviour)n).SetEnabledNoCallbacks(b.enabled);
				map[c] = n;
			}
			foreach (Transform ch in st.children) CopyTree(ch.gameObject, t, map, made);
			return go;
		}

		static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		// Fields Unity would serialize: engine types all but [NonSerialized]; scripts public or [SerializeField].
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					if (IsEngine(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
				}
			fs = list.ToArray();
			fieldCache[type] = fs;
			return fs;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			bool engine = IsEngine(from.GetType());
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				object v = Copy(f.GetValue(from), f.FieldType, map, engine || IsEngine(f.DeclaringType));
				if (v != Skip) f.SetValue(to, v);
			}
		}

		static object Copy(object v, Type type, Dictionary<Object, Object> map, bool engine)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			// An array or List of a type Unity does not serialize, such as a Dictionary, is still
			// copied here, with those elements set to null; Unity does not serialize such a field,
			// so the clone keeps its own field initializer.
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = Copy(a.GetValue(i), t.GetElementType(), map, engine);
					n.SetValue(e == Skip ? null : e, i);
				}
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, n = (IList)Activator.CreateInstance(t);
				foreach (object e in l) { object x = Copy(e, t.GetGenericArguments()[0], map, engine); n.Add(x == Skip ? null : x); }
				return n;
			}
			if (t.IsValueType && IsEngine(t)) return v;
			if (!IsEngine(t) && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
			{
				object n = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
				CopyFields(v, n, map);
				return n;
			}
			return engine ? v : Skip;
		}
	}
}
