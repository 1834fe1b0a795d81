// Stand-in for the game engine's player loop, written for this project: the object registry,
// the script messages in the engine's order, Instantiate, Destroy, coroutines, Invoke timers and
// scene loads through the builders that the start registers. The start (host/) and the tests
// drive it through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> s_objects = new List<GameObject>();
		static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static string s_pendingScene;
		static bool s_loading;
		static List<Component> s_loadAwake = new List<Component>();
		static List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		class Timer { public MonoBehaviour owner; public string method; public float at, rate; }
		static List<Timer> s_timers = new List<Timer>();
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		// Everything the scripts logged, and the exceptions they threw (the engine logs and goes on).
		public static List<string> log = new List<string>();
		public static List<Exception> exceptions = new List<Exception>();
		public static Action<string> output = Console.WriteLine;
		public static string loadedLevelName = "";

		// The project's root: the folder that holds Resources/ and ProjectSettings/.
		public static string root = findRoot();
		static string findRoot()
		{
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && Directory.Exists(Path.Combine(d.FullName, "ProjectSettings")))
						return d.FullName;
			return Directory.GetCurrentDirectory();
		}

		internal static void write(string line)
		{
			log.Add(line);
			if (output != null) output(line);
		}

		// Starts the world anew: no objects, no timers, time at 0, settings read again.
		public static void reset()
		{
			foreach (GameObject go in s_objects.ToArray()) { go.m_destroyed = true; foreach (Component c in go.m_components) c.m_destroyed = true; }
			s_objects.Clear(); s_loadAwake.Clear(); s_destroy.Clear(); s_coroutines.Clear(); s_timers.Clear();
			s_pendingScene = null; s_loading = false; loadedLevelName = "";
			log.Clear(); exceptions.Clear();
			Time.reset(); Input.reset(); PlayerPrefs.reset(); GUI.reset(); Physics2D.reset();
		}

		public static void registerScene(string name, Action builder) { s_scenes[name] = builder; }

		internal static void register(GameObject go)
		{
			s_objects.Add(go);
		}
		public static GameObject[] objects() { return s_objects.ToArray(); }

		// ---- script messages ----
		static MethodInfo method(Type t, string name)
		{
			string key = t.FullName + ":" + name;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type b = t; b != null && b != typeof(MonoBehaviour) && m == null; b = b.BaseType)
				foreach (MethodInfo mi in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; if (mi.GetParameters().Length == 0) break; }
			s_methods[key] = m;
			return m;
		}
		internal static bool has(Component c, string name) { return c is MonoBehaviour && method(c.GetType(), name) != null; }

		// Calls a script method by name; with an argument it may take one parameter or none.
		internal static bool call(Component c, string name, object arg, bool withArg)
		{
			if (!(c is MonoBehaviour)) return false;
			MethodInfo m = method(c.GetType(), name);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 1 ? new object[] { withArg ? arg : null } : null;
			try
			{
				object r = m.Invoke(c, args);
				if (r is IEnumerator) startCoroutine((MonoBehaviour)c, (IEnumerator)r);
			}
			catch (TargetInvocationException e) { logException(e.InnerException); }
			catch (ArgumentException e) { logException(e); }
			return true;
		}
		internal static void logException(Exception e)
		{
			exceptions.Add(e);
			write(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- lifecycle ----
		internal static void componentAdded(Component c)
		{
			if (s_loading) s_loadAwake.Add(c);
			else if (c.gameObject.activeInHierarchy) awake(c);
		}
		static void awake(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.m_awoken || c.m_destroyed) return;
			b.m_awoken = true;
			call(b, "Awake", null, false);
			if (b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy) call(b, "OnEnable", null, false);
		}
		static void awakeTree(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.m_components.ToArray()) awake(c);
			foreach (Transform t in go.transform.m_children.ToArray()) awakeTree(t.gameObject);
		}
		internal static void activeChanged(GameObject go, bool nowActive)
		{
			if (s_loading || go.m_prefab) return;
			foreach (Component c in go.m_components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || c.m_destroyed) continue;
				if (nowActive) { if (!b.m_awoken) awake(b); else if (b.enabled) call(b, "OnEnable", null, false); }
				else if (b.m_awoken && b.enabled) call(b, "OnDisable", null, false);
			}
			foreach (Transform t in go.transform.m_children.ToArray())
				if (t.gameObject.activeSelf) activeChanged(t.gameObject, nowActive);
		}

		// ---- Instantiate ----
		internal static Object instantiate(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = clone(src, map, null);
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map) if (p.Value is Component) remap((Component)p.Value, map);
			if (pos.HasValue) copy.transform.position = pos.Value;
			if (rot.HasValue) copy.transform.rotation = rot.Value;
			if (!s_loading) awakeTree(copy);
			else foreach (Component c in copy.GetComponentsInChildren<Component>(true)) s_loadAwake.Add(c);
			return map[original];
		}
		static GameObject clone(GameObject src, Dictionary<Object, Object> map, Transform parent)
		{
			GameObject go = new GameObject(src.name, false, src.transform is RectTransform);
			map[src] = go;
			go.tag = src.tag; go.layer = src.layer; go.m_activeSelf = src.m_activeSelf;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			if (t is RectTransform) { ((RectTransform)t).sizeDelta = ((RectTransform)src.transform).sizeDelta; ((RectTransform)t).pivot = ((RectTransform)src.transform).pivot; }
			map[src.transform] = t;
			if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n;
				if (c is MonoBehaviour)
				{
					n = (Component)Activator.CreateInstance(c.GetType());
					foreach (FieldInfo f in serialized(c.GetType())) f.SetValue(n, f.GetValue(c));
					((Behaviour)n).enabled = ((Behaviour)c).enabled;
				}
				else
				{
					n = (Component)c.cloneRaw();
					if (n is Behaviour) { ((Behaviour)n).m_awoken = false; ((Behaviour)n).m_started = false; }
				}
				n.m_gameObject = go; n.m_destroyed = false;
				n.cloned();
				go.m_components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in src.transform.m_children) clone(ch.gameObject, map, t);
			return go;
		}
		static List<FieldInfo> serialized(Type t)
		{
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
						&& !(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
						l.Add(f);
			return l;
		}
		// References into the copied hierarchy point at the copies; arrays and lists are copied.
		static void remap(Component c, Dictionary<Object, Object> map)
		{
			IEnumerable<FieldInfo> fields = c is MonoBehaviour ? serialized(c.GetType()) : allFields(c.GetType());
			foreach (FieldInfo f in fields)
			{
				object v = f.GetValue(c);
				if (v is Object) { Object o; if (map.TryGetValue((Object)v, out o)) f.SetValue(c, o); }
				else if (v is Array && typeof(Object).IsAssignableFrom(v.GetType().GetElementType()))
				{
					Array a = (Array)((Array)v).Clone();
					for (int i = 0; i < a.Length; i++) { Object o; if (a.GetValue(i) is Object && map.TryGetValue((Object)a.GetValue(i), out o)) a.SetValue(o, i); }
					f.SetValue(c, a);
				}
				else if (v is IList && v.GetType().IsGenericType)
				{
					IList l = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in (IList)v) { Object o; l.Add(e is Object && map.TryGetValue((Object)e, out o) ? o : e); }
					f.SetValue(c, l);
				}
			}
		}
		static List<FieldInfo> allFields(Type t)
		{
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type b = t; b != null && b != typeof(Component); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.Name != "m_gameObject") l.Add(f);
			return l;
		}

		// ---- Destroy ----
		internal static void scheduleDestroy(Object obj, float t) { s_destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		internal static void destroyNow(Object obj)
		{
			// A Transform falls to the last branch below and is only marked destroyed while
			// staying on its object, unlike Unity, which refuses to destroy a Transform and logs
			// an error.
			if (obj.m_destroyed) return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				Transform p = go.transform.parent;
				destroyTree(go);
				if (p != null) p.m_children.Remove(go.transform);
			}
			else if (obj is Component && !(obj is Transform))
			{
				Component c = (Component)obj;
				destroyComponent(c);
				c.gameObject.m_components.Remove(c);
			}
			else obj.m_destroyed = true;
		}
		static void destroyTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) destroyComponent(c);
			foreach (Transform t in go.transform.m_children.ToArray()) destroyTree(t.gameObject);
			go.m_destroyed = true;
			s_objects.Remove(go);
		}
		static void destroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			Behaviour b = c as Behaviour;
			if (b != null && b.m_awoken)
			{
				if (b.enabled && b.gameObject.activeInHierarchy) call(b, "OnDisable", null, false);
				call(b, "OnDestroy", null, false);
			}
			c.m_destroyed = true;
		}

		// ---- coroutines and Invoke ----
		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_owner = owner; co.m_routine = routine;
			s_coroutines.Add(co);
			step(co);
			return co;
		}
		static void step(Coroutine co)
		{
			if (!co.m_owner || !co.m_owner.gameObject.activeInHierarchy) { co.m_done = true; return; }
			if (co.m_waitFor != null && !co.m_waitFor.m_done) return;
			if (Time.time < co.m_waitUntil) return;
			co.m_waitFor = null;
			bool more;
			try { more = co.m_routine.MoveNext(); }
			catch (Exception e) { logException(e); more = false; }
			if (!more) { co.m_done = true; return; }
			object y = co.m_routine.Current;
			if (y is WaitForSeconds) co.m_waitUntil = Time.time + ((WaitForSeconds)y).m_seconds;
			else if (y is Coroutine) co.m_waitFor = (Coroutine)y;
			else if (y is IEnumerator) co.m_waitFor = startCoroutine(co.m_owner, (IEnumerator)y);
		}
		internal static void stopCoroutines(MonoBehaviour owner, Coroutine which)
		{
			foreach (Coroutine co in s_coroutines) if (co.m_owner == owner && (which == null || co == which)) co.m_done = true;
		}
		internal static void invoke(MonoBehaviour owner, string method, float time, float rate)
		{
			Timer t = new Timer();
			t.owner = owner; t.method = method; t.at = Time.time + time; t.rate = rate;
			s_timers.Add(t);
		}
		internal static void cancelInvoke(MonoBehaviour owner, string method)
		{
			s_timers.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));
		}

		// ---- frames ----
		static List<Behaviour> behaviours()
		{
			List<Behaviour> l = new List<Behaviour>();
			foreach (GameObject go in s_objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components.ToArray())
						if (c is MonoBehaviour) l.Add((Behaviour)c);
			return l;
		}
		static void send(List<Behaviour> l, string message)
		{
			foreach (Behaviour b in l)
				if (!b.m_destroyed && b.m_started && b.isActiveAndEnabled && has(b, message)) call(b, message, null, false);
		}

		// Script code runs on the main thread with this scheduler as the current one, so that the
		// continuations of the cloud's tasks (ContinueWith) come back to the main thread, queued
		// and run after the script code that started them, as a main-thread dispatcher does.
		class MainThread : TaskScheduler
		{
			internal Queue<Task> m_queue = new Queue<Task>();
			protected override void QueueTask(Task task) { m_queue.Enqueue(task); }
			// A task not queued yet (Engine.run's, through RunSynchronously) runs inline; queued ones wait for drain.
			protected override bool TryExecuteTaskInline(Task task, bool wasQueued) { return !wasQueued && TryExecuteTask(task); }
			protected override IEnumerable<Task> GetScheduledTasks() { return m_queue; }
			internal void drain()
			{
				while (m_queue.Count > 0)
				{
					Task t = m_queue.Dequeue();
					TryExecuteTask(t);
					if (t.IsFaulted) logException(t.Exception.InnerException);
				}
			}
		}
		static MainThread s_main = new MainThread();
		public static void run(Action action)
		{
			Task t = new Task(action);
			t.RunSynchronously(s_main);
			s_main.drain();
			if (t.IsFaulted) throw t.Exception.InnerException;
		}

		public static void frames(int n) { for (int i = 0; i < n; i++) frame(); }
		public static void frame() { run(tick); }
		static void tick()
		{
			Time.advance();
			Input.beginFrame();
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (Behaviour b in behaviours())
					if (b.m_awoken && !b.m_started && b.isActiveAndEnabled && !b.m_destroyed)
					{
						b.m_started = true; any = true;
						call(b, "Start", null, false);
					}
				if (!any) break;
			}
			if (Time.timeScale > 0)
			{
				// FixedUpdate runs exactly once a frame here while timeScale is above 0, unlike
				// Unity, which runs it zero or more times a frame to keep a fixed timestep;
				// counters driven by it therefore count frames in this stub.
				send(behaviours(), "FixedUpdate");
				Physics2D.simulate();
			}
			send(behaviours(), "Update");
			foreach (Timer t in s_timers.ToArray())
			{
				if (t.at > Time.time) continue;
				if (t.rate >= 0) t.at += Mathf.Max(t.rate, 0.0001f); else s_timers.Remove(t);
				if (t.owner) call(t.owner, t.method, null, false);
				else s_timers.Remove(t);
			}
			foreach (Coroutine co in s_coroutines.ToArray()) if (!co.m_done) step(co);
			s_coroutines.RemoveAll(co => co.m_done);
			send(behaviours(), "LateUpdate");
			Renderer.checkVisibility();
			GUI.begin();
			// OnGUI gets one call a frame here, unlike Unity, which calls it at least twice a
			// frame, for layout and repaint, plus once for each input event.
			send(behaviours(), "OnGUI");
			GUI.end();
			foreach (KeyValuePair<Object, float> d in s_destroy.ToArray())
				if (d.Value <= Time.time) { s_destroy.Remove(d); if (d.Key) destroyNow(d.Key); }
			if (s_pendingScene != null)
			{
				string name = s_pendingScene;
				s_pendingScene = null;
				load(name);
			}
		}

		// ---- scenes ----
		internal static void requestScene(string name)
		{
			if (!s_scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			s_pendingScene = name;
		}
		public static void loadScene(string name) { run(() => load(name)); }
		static void load(string name)
		{
			if (!s_scenes.ContainsKey(name)) { requestScene(name); return; }
			foreach (GameObject go in s_objects.ToArray())
				if (go.transform.parent == null && !go.m_keep && !go.m_destroyed) destroyNow(go);
			// Every pending timed Destroy is dropped on a scene load, even for objects kept across
			// the load, unlike Unity, where such a Destroy still happens after the load.
			s_destroy.Clear();
			loadedLevelName = name;
			s_loading = true;
			try { s_scenes[name](); }
			finally { s_loading = false; }
			List<Component> l = new List<Component>(s_loadAwake);
			s_loadAwake.Clear();
			foreach (Component c in l) if (!c.m_destroyed && c.gameObject.activeInHierarchy) awake(c);
		}
	}
}
