// Part of the stand-in for the Unity engine (stubs/UnityEngine): Component and Behaviour.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		/// <summary>
		/// Read-only in this stub; in Unity, setting Component.tag sets the object's tag.
		/// </summary>
		public string tag { get { return m_GameObject.tag; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb) EngineHost.EnabledChanged(mb);
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && !destroyed && m_GameObject.activeInHierarchy; } }
		internal void SetEnabledNoCallbacks(bool v) { m_Enabled = v; }
	}
}
