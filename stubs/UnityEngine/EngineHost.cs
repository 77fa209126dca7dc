// Part of the stand-in for the Unity engine (stubs/UnityEngine): EngineHost, the host-facing side (frame loop, input, scenes, reset) and the object life cycle.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;

		internal enum Phase { Idle, BeforeEndOfFrame, EndOfFrame }

		// World state.
		internal static readonly List<GameObject> objects = new List<GameObject>();      // live, creation order
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // live, creation order
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<MonoBehaviour> deferred;  // Awake/OnEnable held back while a scene builder runs
		internal static string pendingLevel;
		internal static Phase phase = Phase.Idle;

		// Time.
		internal static double time;
		internal static int frameCount;
		internal static float timeScale = 1f;

		// Input: what the host gave for the next frame, and what this frame sees.
		static readonly List<KeyCode> nextKeys = new List<KeyCode>();
		static readonly List<UnityEngine.Touch> nextTouches = new List<UnityEngine.Touch>();
		internal static KeyCode[] keys = new KeyCode[0];
		internal static UnityEngine.Touch[] touches = new UnityEngine.Touch[0];
		internal static bool hasFix;
		internal static float latitude, longitude;

		public static bool QuitRequested { get; internal set; }

		public static void Reset(string dataPath)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			scenes.Clear();
			deferred = null;
			pendingLevel = null;
			phase = Phase.Idle;
			time = 0;
			frameCount = 0;
			timeScale = 1f;
			nextKeys.Clear();
			nextTouches.Clear();
			keys = new KeyCode[0];
			touches = new UnityEngine.Touch[0];
			hasFix = false;
			Input.location.status = LocationServiceStatus.Stopped;
			QuitRequested = false;
			Application.loadedLevelName = "";
			Application.ClearLogHandlers();
			Random.Seed(0);
			TriggerSystem.Reset();
			Directory.CreateDirectory(dataPath);
			Application.persistentDataPath = dataPath;
			PlayerPrefs.Drop();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		internal static bool HasScene(string name) { return name != null && scenes.ContainsKey(name); }

		public static void Run(float seconds)
		{
			int n = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < n && !QuitRequested; i++) Step();
		}

		// One frame, in Unity's order.
		public static void Step()
		{
			frameCount++;
			time += FrameTime * timeScale;
			keys = nextKeys.ToArray();
			touches = nextTouches.ToArray();
			nextKeys.Clear();
			nextTouches.Clear();
			phase = Phase.BeforeEndOfFrame;
			try
			{
				RunStarts();
				TriggerSystem.Step();
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, "Update");
				foreach (Coroutine c in coroutines.ToArray())
					if (c.Due(Coroutine.Wait.Frame)) Coroutine.Advance(c);
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, "LateUpdate");
				phase = Phase.EndOfFrame;
				foreach (Coroutine c in coroutines.ToArray())
					if (c.Due(Coroutine.Wait.EndOfFrame)) Coroutine.Advance(c);
				coroutines.RemoveAll(c => c.done);
				// Queued destroys take effect here, after the end-of-frame coroutines. In Unity
				// they take effect after the Update loop and before rendering, so
				// WaitForEndOfFrame code there no longer finds those objects. Destroys queued
				// during this pass are handled by later turns of the loop.
				while (pendingDestroy.Count > 0)
				{
					Object[] list = pendingDestroy.ToArray();
					pendingDestroy.Clear();
					foreach (Object o in list) if (o) DestroyNow(o);
				}
				if (pendingLevel != null)
				{
					string level = pendingLevel;
					pendingLevel = null;
					LoadLevelNow(level);
				}
			}
			finally
			{
				phase = Phase.Idle;
				keys = new KeyCode[0];
				touches = new UnityEngine.Touch[0];
			}
		}

		// Start once, before the first Update; Start may create more, so repeat until none are left.
		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
					{
						mb.started = true;
						any = true;
						Messages.Send(mb, "Start");
					}
			}
		}

		static void LoadLevelNow(string level)
		{
			Debug.Log("LoadLevel " + level);
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
			Application.loadedLevelName = level;
			deferred = new List<MonoBehaviour>();
			try { scenes[level](); }
			catch (Exception e) { Debug.LogException(e); }
			List<MonoBehaviour> list = deferred;
			deferred = null;
			foreach (MonoBehaviour mb in list)
				if (!mb.destroyed && mb.gameObject.activeInHierarchy) Activate(mb);
		}

		/// <summary>
		/// Calls OnMouseDown on the first object active in hierarchy with that name. No collider,
		/// camera or raycast is involved, unlike Unity's mouse events. It returns false when no
		/// such object exists.
		/// </summary>
		public static bool Click(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null) return false;
			go.SendMessage("OnMouseDown");
			return true;
		}
		public static void Key(KeyCode key) { nextKeys.Add(key); }
		public static void Touch(Vector2 position)
		{
			UnityEngine.Touch t = new UnityEngine.Touch();
			t.position = position;
			t.phase = TouchPhase.Began;
			nextTouches.Add(t);
		}
		public static void SetLocation(float latitude, float longitude)
		{
			hasFix = true;
			EngineHost.latitude = latitude;
			EngineHost.longitude = longitude;
		}
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnApplicationPause", paused, true);
		}
		public static void Seed(int seed) { Random.Seed(seed); }

		// ---- Life cycle ----

		// A behaviour on an object active in hierarchy: Awake once, then OnEnable if enabled.
		internal static void Activate(MonoBehaviour mb)
		{
			if (deferred != null) { if (!deferred.Contains(mb)) deferred.Add(mb); return; }
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Send(mb, "Awake");
			}
			if (mb.destroyed || !mb.isActiveAndEnabled || mb.enableCalled) return;
			mb.enableCalled = true;
			Messages.Send(mb, "OnEnable");
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (mb.enableCalled)
			{
				mb.enableCalled = false;
				Messages.Send(mb, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled) { if (mb.awoken) Activate(mb); }
			else Deactivate(mb);
		}

		// go's activeInHierarchy changed (and so did its subtree's, down to inactive children).
		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (go.activeInHierarchy != active) return; // a callback changed it again
				if (active) Activate(mb);
				else { Deactivate(mb); StopCoroutines(mb); }
			}
			foreach (Transform ch in go.transform.children.ToArray())
				if (ch.gameObject.activeSelf && !ch.gameObject.destroyed) ActivationChanged(ch.gameObject, active);
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == mb) c.Finish();
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				Transform p = go.transform.parent;
				DestroyTree(go);
				if (p != null) p.children.Remove(go.transform);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component c) DestroyComponent(c);
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) Deactivate(mb);
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) Messages.Send(mb, "OnDestroy");
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb) behaviours.Remove(mb);
			}
			foreach (Component c in go.components)
				if (c is MonoBehaviour mb) StopCoroutines(mb);
			foreach (Transform ch in go.transform.children.ToArray())
				if (!ch.gameObject.destroyed) DestroyTree(ch.gameObject);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Deactivate(mb);
				if (mb.awoken) Messages.Send(mb, "OnDestroy");
				mb.destroyed = true;
				behaviours.Remove(mb);
				StopCoroutines(mb);
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}
	}
}
