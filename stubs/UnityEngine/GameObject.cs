// Stand-in for UnityEngine.GameObject (Unity engine): a named holder of components with a
// Transform, an active flag, a tag and a layer. Live objects are those in the scene; an asset
// (a prefab from Resources) is not live until it is instantiated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_Live = new List<GameObject>();

		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_DontDestroyOnLoad;
		internal bool m_IsAsset;
		private bool m_ActiveSelf = true;
		private Transform m_Transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_IsAsset = asset;
			m_Transform = new Transform();
			m_Transform.Attach(this);
			m_Components.Add(m_Transform);
			if (!asset) s_Live.Add(this);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_IsAsset) return false;
				for (Transform t = m_Transform; t != null; t = t.parent)
				{
					if (!t.gameObject.m_ActiveSelf) return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Any string is simply compared here; Unity reports an error for a tag missing from the
		/// project's tag list.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now) PlayerLoop.ActivationChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent req = (RequireComponent)a;
				foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
				{
					if (t != null && GetComponent(t) == null) AddComponent(t);
				}
			}
			Component c;
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				// RectTransform replaces the plain Transform, keeping parent and children.
				c = (Component)Activator.CreateInstance(componentType, true);
				((Transform)c).TakeOver(m_Transform);
				m_Components[m_Components.IndexOf(m_Transform)] = c;
				m_Transform = (Transform)c;
				c.Attach(this);
				return c;
			}
			c = (Component)Activator.CreateInstance(componentType, true);
			c.Attach(this);
			m_Components.Add(c);
			PlayerLoop.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		public Component[] GetComponents(Type type)
		{
			return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}

		private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeSelf) return;
			found.AddRange(go.GetComponents(type));
			foreach (Transform child in go.transform.m_Children.ToArray()) Collect(child.gameObject, type, includeInactive, found);
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		/// <summary>
		/// Inactive objects are searched too; Unity's GetComponentInParent without includeInactive
		/// skips inactive GameObjects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
			}
			return found.ToArray();
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				GameObject root = s_Live.FirstOrDefault(g => !g.m_Destroyed && g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
				if (root == null) return null;
				Transform t = root.transform.Find(parts[1]);
				return t != null ? t.gameObject : null;
			}
			return s_Live.FirstOrDefault(g => !g.m_Destroyed && g.activeInHierarchy && g.name == name);
		}

		internal GameObject CloneInto(Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CopyTree(this, parent, name + "(Clone)", map);
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
			{
				Component c = pair.Key as Component;
				if (c != null && !(c is Transform)) c.CopyTo((Component)pair.Value, map);
			}
			PlayerLoop.Awaken(clone);
			return clone;
		}

		private static GameObject CopyTree(GameObject source, Transform parent, string name, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name, parent != null && parent.gameObject.m_IsAsset);
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			if (source.transform.GetType() != typeof(Transform)) copy.SilentAdd(source.transform.GetType());
			copy.transform.CopyFrom(source.transform);
			copy.transform.SetParent(parent, false);
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				map[c] = copy.SilentAdd(c.GetType());
			}
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Transform child in source.transform.m_Children.ToArray()) CopyTree(child.gameObject, copy.transform, child.gameObject.name, map);
			return copy;
		}

		private Component SilentAdd(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			if (c is Transform)
			{
				((Transform)c).TakeOver(m_Transform);
				m_Components[0] = c;
				m_Transform = (Transform)c;
			}
			else
			{
				m_Components.Add(c);
			}
			c.Attach(this);
			return c;
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			foreach (Transform child in transform.m_Children.ToArray()) child.gameObject.DestroyNow();
			bool wasActive = activeInHierarchy;
			foreach (Component c in m_Components.ToArray()) c.DestroyComponent(wasActive);
			if (transform.parent != null) transform.parent.m_Children.Remove(transform);
			s_Live.Remove(this);
			m_Destroyed = true;
		}
	}
}
