// Part of the stand-in for the Unity engine (stubs/UnityEngine): MonoBehaviour and its messages (found by reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Life-cycle bookkeeping (never copied by Instantiate).
		[NonSerialized] internal bool awoken, started, enableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			EngineHost.coroutines.Add(c);
			Coroutine.Advance(c);
			return c;
		}
	}

	// Finds and calls the messages of scripts: any access level, inherited too, cached per type.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
			cache[(type, name)] = m;
			return m;
		}

		// Calls the message if the script has it; a message returning IEnumerator runs as a coroutine.
		internal static void Send(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return;
			object r;
			try
			{
				r = m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { withArg ? arg : null } : null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
			catch (Exception e) { Debug.LogException(e); return; }
			if (r is IEnumerator en && !mb.destroyed) mb.StartCoroutine(en);
		}
	}
}
