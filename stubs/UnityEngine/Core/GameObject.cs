// Stand-in for the Unity engine (not rebuilt): GameObject, the holder of components, with activation,
// tags, layers, the component queries, the Find functions (active objects only) and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_Live;           // activeInHierarchy as the life cycle last saw it
		internal bool m_Asset;          // a prefab or resource: in no scene, no life cycle
		internal bool m_DontDestroy;
		internal bool m_Dying;          // being destroyed: OnDisable and OnDestroy are under way
		string m_Tag = "Untagged";

		/// <summary>
		/// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
		/// any other value.
		/// </summary>
		public int layer;

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool withTransform)
		{
			this.name = name;
			Engine.Register(this);
			if (withTransform)
			{
				Transform t = new Transform();
				t.m_GameObject = this;
				m_Components.Add(t);
				Engine.RefreshActive(this);
			}
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		/// <summary>
		/// Any string is taken as a tag here, and null becomes "Untagged"; Unity throws when the
		/// tag is not defined in its tag manager.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return !m_Asset && ActiveChain; } }

		internal bool ActiveChain
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			m_ActiveSelf = value;
			Engine.RefreshActive(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			if (typeof(Transform).IsAssignableFrom(componentType))
				return componentType == typeof(RectTransform) && !(transform is RectTransform) ? transform.ToRect() : transform;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Engine.Attach(this, c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in m_Components)
				if (c is T)
					found.Add((T)(object)c);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		// Depth first, this object first; inactive objects are skipped unless asked for.
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			if (includeInactive || ActiveChain)
				Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			foreach (Component c in go.m_Components)
				if (c is T)
					found.Add((T)(object)c);
			foreach (Transform child in go.transform.m_Children)
				if (includeInactive || child.m_GameObject.m_ActiveSelf)
					Collect(child.m_GameObject, includeInactive, found);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; (object)t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.ActiveChain)
					continue;
				T c = t.m_GameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		// Calls the method (with no parameter or the one value) on every script of this object, disabled ones
		// included; an inactive object gets nothing.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// By name, or by path "A/B/C" (matched from the end; a leading '/' asks for a root). Active objects only.
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			string last = parts[parts.Length - 1];
			foreach (GameObject go in Engine.objects)
			{
				if (go.m_Destroyed || go.name != last || !go.activeInHierarchy)
					continue;
				Transform t = go.transform.m_Parent;
				int i = parts.Length - 2;
				for (; i >= 0 && !(rooted && i == 0); i--, t = t.m_Parent)
					if ((object)t == null || t.name != parts[i])
						break;
				if ((rooted && i == 0 && (object)t == null) || (!rooted && i < 0))
					return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		/// <summary>
		/// An undefined tag simply finds nothing here, giving null (and an empty array from the
		/// plural search below), whereas Unity throws a UnityException for a tag that is not
		/// defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.objects)
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy)
					found.Add(go);
			return found.ToArray();
		}
	}
}
