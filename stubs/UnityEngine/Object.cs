// Stand-in for the game engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour), written for this project: the engine itself is not on these machines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;

		public string name
		{
			get { return this is Component ? ((Component)this).gameObject.m_name : m_name; }
			set { if (this is Component) ((Component)this).gameObject.m_name = value; else m_name = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		internal Object cloneRaw() { return (Object)MemberwiseClone(); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		static bool isNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static implicit operator bool(Object o) { return !isNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = isNull(a), bn = isNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.scheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) Engine.destroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			if (obj == null) throw new ArgumentNullException("target"); // the engine throws on a missing object too
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if (go) go.transform.root.gameObject.m_keep = true;
		}

		// The first active object's component of that type, as the engine finds it.
		public static Object FindObjectOfType(Type type) { foreach (GameObject go in Engine.objects()) if (go.activeInHierarchy && go.GetComponent(type)) return go.GetComponent(type); return null; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.instantiate(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.instantiate(original, position, rotation); }
	}

	public class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_keep;
		internal bool m_prefab;
		/// <summary>
		/// Any string can be set as a tag here, while Unity throws when the tag is not defined.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool prefab) : this(name, prefab, false) { }
		internal GameObject(string name, bool prefab, bool rect)
		{
			this.name = name;
			m_prefab = prefab;
			m_transform = rect ? new RectTransform() : new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!prefab) Engine.register(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return !m_prefab && m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (was != activeInHierarchy) Engine.activeChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			// A UI component turns the Transform into a RectTransform, as the engine does.
			if ((typeof(RectTransform).IsAssignableFrom(t) || typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(t) || t == typeof(UnityEngine.UI.Canvas))
				&& !(m_transform is RectTransform))
			{
				RectTransform rt = new RectTransform();
				rt.takeFrom(m_transform);
				m_components[0] = rt;
				m_transform = rt;
			}
			if (typeof(Transform).IsAssignableFrom(t)) return m_transform;
			Component c = (Component)Activator.CreateInstance(t);
			c.m_gameObject = this;
			m_components.Add(c);
			Engine.componentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in m_components) if (!c.m_destroyed && c is T) l.Add((T)(object)c);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			collect(this, includeInactive, l);
			return l.ToArray();
		}
		static void collect<T>(GameObject go, bool inactive, List<T> l)
		{
			if (!inactive && !go.activeInHierarchy && !go.m_prefab) return;
			l.AddRange(go.GetComponents<T>());
			foreach (Transform ch in go.m_transform.m_children.ToArray()) collect(ch.gameObject, inactive, l);
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null && (object)c is Object && (Object)(object)c) return c;
			}
			return default(T);
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in m_components.ToArray())
					if (c is MonoBehaviour && !c.m_destroyed && Engine.call(c, method, value, true)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		/// <summary>
		/// Find matches the whole name only, while Unity reads a name with slashes as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Engine.objects()) if (go.tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public bool CompareTag(string t) { return m_gameObject.tag == t; }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return m_gameObject.GetComponent(t); }
		public Component GetComponent(string t) { return m_gameObject.GetComponent(t); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string method) { m_gameObject.SendMessage(method); }
		public void SendMessage(string method, object value) { m_gameObject.SendMessage(method, value); }
		public void SendMessage(string method, SendMessageOptions o) { m_gameObject.SendMessage(method, o); }
		public void SendMessage(string method, object value, SendMessageOptions o) { m_gameObject.SendMessage(method, value, o); }

		// Called on the copy that Instantiate made, to give it collections of its own.
		internal virtual void cloned() { }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_gameObject != null && m_gameObject.activeInHierarchy && m_awoken)
					Engine.call(this, value ? "OnEnable" : "OnDisable", null, false);
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
		internal bool m_awoken, m_started;
	}

	public class YieldInstruction { }
	public class Coroutine : YieldInstruction
	{
		internal IEnumerator m_routine;
		internal MonoBehaviour m_owner;
		internal float m_waitUntil;
		internal Coroutine m_waitFor;
		internal bool m_done;
	}
	public class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string method, float time) { Engine.invoke(this, method, time, -1); }
		public void InvokeRepeating(string method, float time, float rate) { Engine.invoke(this, method, time, rate); }
		public void CancelInvoke() { Engine.cancelInvoke(this, null); }
		public void CancelInvoke(string method) { Engine.cancelInvoke(this, method); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.stopCoroutines(this, null); }
		public void StopCoroutine(Coroutine c) { Engine.stopCoroutines(this, c); }
	}
}
