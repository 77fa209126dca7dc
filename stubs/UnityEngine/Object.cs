// Part of the stand-in for the Unity engine (stubs/UnityEngine): Object, the base of every engine object (fake null, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string m_Name = "";
		[NonSerialized] internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.m_Name : m_Name; }
			set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
		}

		// Unity's fake null: a destroyed object equals null.
		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null)) return !Alive(b);
			if (ReferenceEquals(b, null)) return !Alive(a);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { if (Alive(obj)) EngineHost.pendingDestroy.Add(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyImmediate(Object obj) { if (Alive(obj)) EngineHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (Alive(go)) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.destroyed = false; return o; }

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// Objects active in hierarchy only, in creation order; the array has the requested element type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			// For Object or Component as the type, this stub collects only components and never
			// the GameObjects, while Unity's own search returns the active GameObjects too.
			bool wantGo = typeof(GameObject).IsAssignableFrom(type);
			foreach (GameObject go in EngineHost.objects)
			{
				if (!go.activeInHierarchy) continue;
				if (wantGo) { found.Add(go); continue; }
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
	}
}
