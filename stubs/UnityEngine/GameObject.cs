// Part of the stand-in for the Unity engine (stubs/UnityEngine): GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroy;
		bool m_Active = true;
		readonly Transform m_Transform;

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			EngineHost.objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted; Unity throws when the tag is not defined in its tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get { return m_Active && !destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (m_Active == value || destroyed) return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (activeInHierarchy != was) EngineHost.ActivationChanged(this, !was);
		}
		internal void SetActiveNoCallbacks(bool value) { m_Active = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_Transform;
			Component c = AddComponentNoCallbacks(type);
			if (c is MonoBehaviour mb && activeInHierarchy) EngineHost.Activate(mb);
			return c;
		}
		internal Component AddComponentNoCallbacks(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.m_GameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return GetComponent(typeof(T)) is T t ? t : default(T); }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			// A message that no script receives is silently dropped here; Unity's default
			// RequireReceiver option logs an error.
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) Messages.Send(mb, methodName, value, true);
		}

		// First object active in hierarchy with that name.
		public static GameObject Find(string name)
		{
			// Only an exact name matches here; Unity's Find treats a name containing '/' as a path
			// down the hierarchy.
			foreach (GameObject go in EngineHost.objects)
				if (go.activeInHierarchy && go.name == name) return go;
			return null;
		}
	}
}
