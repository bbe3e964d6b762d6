// Stand-in for the Unity engine (not rebuilt): the runtime behind the objects. It keeps the live objects,
// runs the life cycle (message methods found by name, private and inherited ones included), the frame
// loop, coroutines, invokes, end-of-frame destroys, cloning and scene loads. The host drives it through
// Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal sealed class SceneDef
		{
			public string name;
			public Action build;
			public int index;
		}

		sealed class Load
		{
			public SceneDef scene;
			public bool additive;
			public AsyncOperation op;
		}

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
			public bool done;
		}

		// Scene objects in creation order (assets are kept out); destroyed ones are dropped at the frame's end.
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, double>> toDestroy = new List<KeyValuePair<Object, double>>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Load> loads = new List<Load>();
		internal static readonly List<SceneDef> scenes = new List<SceneDef>();
		internal static readonly List<string> sceneLog = new List<string>();
		internal static SceneDef activeScene;
		internal static bool quitRequested;
		internal static int prefabDepth;
		static int deferDepth, fixedStep;

		// ---- objects and the life cycle ----

		internal static void Register(GameObject go)
		{
			go.m_Asset = prefabDepth > 0;
			if (!go.m_Asset)
				objects.Add(go);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null || go.m_Asset)
				return;
			mb.m_Update = Action(mb, "Update");
			mb.m_FixedUpdate = Action(mb, "FixedUpdate");
			mb.m_LateUpdate = Action(mb, "LateUpdate");
			mb.m_OnGUI = Action(mb, "OnGUI");
			behaviours.Add(mb);
			Wake(mb);
		}

		// Awake and OnEnable once the object is active; while a scene or a clone is being built, afterwards.
		static void Wake(MonoBehaviour mb)
		{
			if (mb.m_Awoken || mb.m_Destroyed || !mb.m_GameObject.m_Live)
				return;
			if (deferDepth > 0)
			{
				deferred.Add(mb);
				return;
			}
			mb.m_Awoken = true;
			Call(mb, "Awake", null);
			RefreshEnabled(mb);
			toStart.Add(mb);
		}

		internal static void Defer(Action build)
		{
			deferDepth++;
			try
			{
				build();
			}
			finally
			{
				if (--deferDepth == 0)
				{
					MonoBehaviour[] list = deferred.ToArray();
					deferred.Clear();
					foreach (MonoBehaviour mb in list)
						Wake(mb);
				}
			}
		}

		internal static void RefreshEnabled(MonoBehaviour mb)
		{
			bool want = mb.m_Awoken && !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.m_Live;
			if (want == mb.m_EnabledSent)
				return;
			mb.m_EnabledSent = want;
			Call(mb, want ? "OnEnable" : "OnDisable", null);
		}

		// After activeSelf or the parent changed: wake, enable or disable what changed, parents first.
		internal static void RefreshActive(GameObject go)
		{
			if (go.m_Dying || go.m_Destroyed)
				return;
			bool now = go.activeInHierarchy;
			if (now == go.m_Live)
				return;
			go.m_Live = now;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed)
					continue;
				if (now && !mb.m_Awoken)
					Wake(mb);
				else
					RefreshEnabled(mb);
				if (!now)
					StopCoroutines(mb, co => true);
			}
			foreach (Transform t in go.transform.m_Children.ToArray())
				RefreshActive(t.m_GameObject);
		}

		// ---- messages ----

		sealed class Message
		{
			public MethodInfo method;
			public bool withArg;
		}

		static readonly Dictionary<KeyValuePair<Type, string>, Message> messages = new Dictionary<KeyValuePair<Type, string>, Message>();

		static Message Find(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			Message msg;
			if (messages.TryGetValue(key, out msg))
				return msg;
			MethodInfo m = FindMethod(type, name);
			msg = m == null ? null : new Message { method = m, withArg = m.GetParameters().Length == 1 };
			messages[key] = msg;
			return msg;
		}

		// The most derived instance method of that name with at most one parameter, up to MonoBehaviour.
		internal static MethodInfo FindMethod(Type type, string name)
		{
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
						return m;
			return null;
		}

		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			Message msg = Find(mb.GetType(), name);
			if (msg == null)
				return false;
			try
			{
				IEnumerator routine = msg.method.Invoke(mb, msg.withArg ? new[] { arg } : null) as IEnumerator;
				if (routine != null)
					StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		static Action Action(MonoBehaviour mb, string name)
		{
			Message msg = Find(mb.GetType(), name);
			if (msg == null)
				return null;
			if (!msg.withArg && msg.method.ReturnType == typeof(void))
				return (Action)Delegate.CreateDelegate(typeof(Action), mb, msg.method);
			return () => Call(mb, name, null);
		}

		// SendMessage: every script of an active object, disabled ones included.
		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy)
				return false;
			bool found = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_Destroyed)
					found |= Call(mb, name, value);
			}
			return found;
		}

		static void Run(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		// ---- the frame ----

		internal static void Frame()
		{
			Time.Advance();
			RunStarts();
			double fdt = Time.fixedDeltaTime;
			while (fdt > 0 && Time.s_FixedTime + fdt <= Time.s_Time + 1e-9)
			{
				Time.s_FixedTime += fdt;
				Time.s_InFixed = true;
				RunPhase(mb => mb.m_FixedUpdate);
				fixedStep++;
				ResumeCoroutines(Coroutine.Wait.Fixed);
				Time.s_InFixed = false;
				fdt = Time.fixedDeltaTime;
			}
			RunStarts();
			RunPhase(mb => mb.m_Update);
			ResumeCoroutines(Coroutine.Wait.Frame);
			RunInvokes();
			RunPhase(mb => mb.m_LateUpdate);
			// OnGUI is called once per frame here, with no GUI event behind it, whereas Unity
			// calls OnGUI several times a frame, once for each GUI event such as layout and
			// repaint.
			RunPhase(mb => mb.m_OnGUI);
			RunDestroys();
			RunLoads();
			Compact();
		}

		// Start before the first update, once the script is enabled.
		static void RunStarts()
		{
			if (toStart.Count == 0)
				return;
			MonoBehaviour[] list = toStart.ToArray();
			toStart.Clear();
			foreach (MonoBehaviour mb in list)
			{
				if (mb.m_Destroyed || mb.m_Started)
					continue;
				if (!mb.m_EnabledSent)
				{
					toStart.Add(mb);
					continue;
				}
				mb.m_Started = true;
				Call(mb, "Start", null);
			}
		}

		static void RunPhase(Func<MonoBehaviour, Action> pick)
		{
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (!mb.m_Started || !mb.m_EnabledSent)
					continue;
				Action a = pick(mb);
				if (a != null)
					Run(a);
			}
		}

		static void Compact()
		{
			objects.RemoveAll(go => go.m_Destroyed);
			behaviours.RemoveAll(mb => mb.m_Destroyed);
			coroutines.RemoveAll(co => co.m_Done);
			invokes.RemoveAll(inv => inv.done);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in coroutines)
				if (co.m_Owner == (object)owner && !co.m_Done && match(co))
					co.m_Done = true;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (co.m_Done)
				return;
			if (!more)
			{
				co.m_Done = true;
				Coroutine waiter = co.m_Waiter;
				if (waiter != null && !waiter.m_Done && waiter.m_Wait == Coroutine.Wait.Nested)
					Step(waiter);
				return;
			}
			object y = co.m_Routine.Current;
			co.m_WaitFrame = Time.s_FrameCount;
			co.m_Wait = Coroutine.Wait.Frame;
			if (y is WaitForSeconds)
			{
				co.m_Wait = Coroutine.Wait.Seconds;
				co.m_WaitUntil = Time.Now + ((WaitForSeconds)y).m_Seconds;
			}
			else if (y is WaitForFixedUpdate)
			{
				co.m_Wait = Coroutine.Wait.Fixed;
				co.m_WaitStep = fixedStep;
			}
			else if (y is AsyncOperation)
			{
				co.m_Wait = Coroutine.Wait.Async;
				co.m_Async = (AsyncOperation)y;
			}
			else if (y is Coroutine || y is IEnumerator)
			{
				Coroutine inner = y as Coroutine ?? StartCoroutine(co.m_Owner, (IEnumerator)y);
				if (inner != null && !inner.m_Done)
				{
					inner.m_Waiter = co;
					co.m_Wait = Coroutine.Wait.Nested;
				}
			}
		}

		static void ResumeCoroutines(Coroutine.Wait phase)
		{
			int n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine co = coroutines[i];
				if (co.m_Done)
					continue;
				if (co.m_Owner.m_Destroyed)
				{
					co.m_Done = true;
					continue;
				}
				bool due;
				switch (co.m_Wait)
				{
					case Coroutine.Wait.Frame: due = phase == Coroutine.Wait.Frame && co.m_WaitFrame < Time.s_FrameCount; break;
					case Coroutine.Wait.Seconds: due = phase == Coroutine.Wait.Frame && co.m_WaitFrame < Time.s_FrameCount && Time.s_Time + 1e-9 >= co.m_WaitUntil; break;
					case Coroutine.Wait.Async: due = phase == Coroutine.Wait.Frame && co.m_Async.isDone; break;
					case Coroutine.Wait.Fixed: due = phase == Coroutine.Wait.Fixed && co.m_WaitStep < fixedStep; break;
					default: due = false; break;
				}
				if (due)
					Step(co);
			}
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.Now + time });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			foreach (Invocation inv in invokes)
				if (inv.owner == (object)owner && (method == null || inv.method == method))
					inv.done = true;
		}

		static void RunInvokes()
		{
			int n = invokes.Count;
			for (int i = 0; i < n; i++)
			{
				Invocation inv = invokes[i];
				if (inv.done || Time.s_Time + 1e-9 < inv.due)
					continue;
				if (inv.owner.m_Destroyed)
				{
					inv.done = true;
					continue;
				}
				inv.done = true;
				if (!Call(inv.owner, inv.method, null))
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		// ---- destroying ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			toDestroy.Add(new KeyValuePair<Object, double>(obj, delay > 0f ? Time.Now + delay : double.MinValue));
		}

		static void RunDestroys()
		{
			for (int round = 0; round < 10 && toDestroy.Count > 0; round++)
			{
				List<Object> due = new List<Object>();
				toDestroy.RemoveAll(p =>
				{
					if (p.Value > Time.s_Time + 1e-9)
						return false;
					due.Add(p.Key);
					return true;
				});
				if (due.Count == 0)
					return;
				foreach (Object o in due)
					if (o)
						DestroyNow(o);
			}
		}

		/// <summary>
		/// Nothing here checks m_Asset, so a prefab or resource GameObject is torn down like a
		/// scene object; Unity refuses to destroy assets with Destroy and logs an error instead.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				DestroyTree(go);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted; destroy the game object instead.");
				return;
			}
			Component c = obj as Component;
			if ((object)c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					if (mb.m_EnabledSent)
					{
						mb.m_EnabledSent = false;
						Call(mb, "OnDisable", null);
					}
					if (mb.m_Awoken)
						Call(mb, "OnDestroy", null);
				}
				c.m_Destroyed = true;
				c.m_GameObject.m_Components.Remove(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		// OnDisable on the whole tree, then OnDestroy, then all of it is gone.
		static void DestroyTree(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(root.transform, tree);
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject go in tree)
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour && !c.m_Destroyed)
						scripts.Add((MonoBehaviour)c);
			foreach (GameObject go in tree)
			{
				go.m_Dying = true;
				go.m_Live = false;
			}
			foreach (MonoBehaviour mb in scripts)
				if (mb.m_EnabledSent)
				{
					mb.m_EnabledSent = false;
					Call(mb, "OnDisable", null);
				}
			foreach (MonoBehaviour mb in scripts)
				if (mb.m_Awoken)
					Call(mb, "OnDestroy", null);
			foreach (GameObject go in tree)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
			}
			Transform parent = root.transform.m_Parent;
			if ((object)parent != null)
				parent.m_Children.Remove(root.transform);
		}

		static void Collect(Transform t, List<GameObject> tree)
		{
			if (t.m_GameObject.m_Destroyed || t.m_GameObject.m_Dying)
				return;
			tree.Add(t.m_GameObject);
			foreach (Transform c in t.m_Children)
				Collect(c, tree);
		}

		// ---- cloning ----

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if ((object)source == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = null;
			Defer(() =>
			{
				clone = CloneTree(source, map);
				clone.name = source.name + "(Clone)";
				foreach (object o in new List<object>(map.Values))
					if (o is Component && !(o is Transform))
						RemapFields(o, map);
				Transform t = clone.transform, st = source.transform;
				if (position.HasValue)
				{
					t.SetParent(parent, false);
					t.position = position.Value;
					t.rotation = rotation.Value;
				}
				else if ((object)parent != null && !worldSpace)
					t.SetParent(parent, false);
				else
				{
					t.m_LocalPosition = st.position;
					t.m_LocalRotation = st.rotation;
					t.SetParent(parent, true);
				}
				RefreshActive(clone);
			});
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_ActiveSelf = source.m_ActiveSelf;
			map[source] = go;
			foreach (Component c in source.m_Components)
			{
				Component copy = (Component)c.ShallowCopy();
				copy.m_Destroyed = false;
				MonoBehaviour mb = copy as MonoBehaviour;
				if ((object)mb != null)
				{
					mb.m_Awoken = mb.m_Started = mb.m_EnabledSent = false;
					mb.m_Update = mb.m_FixedUpdate = mb.m_LateUpdate = mb.m_OnGUI = null;
				}
				Transform t = copy as Transform;
				if ((object)t != null)
				{
					t.m_Parent = null;
					t.m_Children = new List<Transform>();
				}
				Attach(go, copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				Transform ct = CloneTree(child.m_GameObject, map).transform;
				ct.m_Parent = go.transform;
				go.transform.m_Children.Add(ct);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// The fields a script declares (not the engine's own bookkeeping).
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
			return fieldCache[type] = list.ToArray();
		}

		static void RemapFields(object target, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				object v = f.GetValue(target);
				object n = CopyValue(v, map);
				if (!ReferenceEquals(v, n))
					f.SetValue(target, n);
			}
		}

		// References into the copied hierarchy point at the copy; arrays, lists and serializable
		// classes are copied so that the clone does not share them with the original.
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null)
				return null;
			object mapped;
			if (map.TryGetValue(v, out mapped))
				return mapped;
			Type t = v.GetType();
			if (v is Object || t.IsValueType || v is string || v is Delegate)
				return v;
			if (t.IsArray)
			{
				Array src = (Array)v, copy = (Array)src.Clone();
				map[v] = copy;
				if (src.Rank == 1 && !t.GetElementType().IsValueType)
					for (int i = 0; i < src.Length; i++)
						copy.SetValue(CopyValue(src.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v, copy = (IList)Activator.CreateInstance(t);
				map[v] = copy;
				foreach (object e in src)
					copy.Add(CopyValue(e, map));
				return copy;
			}
			// A dictionary field is copied entry for entry, with its keys and values left pointing
			// at the original objects rather than remapped into the clone; Unity does not
			// serialize dictionaries, so its Instantiate does not carry their contents into the
			// copy.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				Type[] args = t.GetGenericArguments();
				object copy = t.GetConstructor(new[] { typeof(IDictionary<,>).MakeGenericType(args) }).Invoke(new[] { v });
				map[v] = copy;
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "System" && !(t.Namespace ?? "").StartsWith("System."))
			{
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				map[v] = copy;
				RemapFields(copy, map);
				return copy;
			}
			return v;
		}

		// ---- scenes ----

		internal static SceneDef FindScene(string name)
		{
			foreach (SceneDef s in scenes)
				if (s.name == name)
					return s;
			return null;
		}

		internal static AsyncOperation RequestLoad(SceneDef scene, string what, bool additive, bool async)
		{
			AsyncOperation op = async ? new AsyncOperation() : null;
			if (scene == null)
			{
				Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings.");
				return op;
			}
			loads.Add(new Load { scene = scene, additive = additive, op = op });
			return op;
		}

		static void RunLoads()
		{
			if (loads.Count == 0)
				return;
			Load[] list = loads.ToArray();
			loads.Clear();
			foreach (Load l in list)
			{
				if (l.op != null && (l.op.m_FramesLeft > 1 || !l.op.allowSceneActivation))
				{
					l.op.m_FramesLeft--;
					l.op.progress = Math.Min(0.9f, l.op.progress + 0.3f);
					loads.Add(l);
					continue;
				}
				LoadNow(l.scene, l.additive);
				if (l.op != null)
				{
					l.op.progress = 1f;
					l.op.isDone = true;
				}
			}
		}

		// A single load drops every object not kept by DontDestroyOnLoad; then the scene is built, woken,
		// and every script hears OnLevelWasLoaded.
		internal static void LoadNow(SceneDef scene, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.m_Destroyed && (object)go.transform.m_Parent == null && !go.m_DontDestroy)
						DestroyNow(go);
				activeScene = scene;
			}
			sceneLog.Add(scene.name);
			Defer(scene.build);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.m_Live)
					Call(mb, "OnLevelWasLoaded", scene.index);
			Compact();
		}

		/// <summary>
		/// Only the flag and the OnApplicationQuit messages happen here: no object is destroyed and
		/// frames can still be run afterwards, whereas a Unity player closes after
		/// Application.Quit.
		/// </summary>
		internal static void Quit()
		{
			quitRequested = true;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Awoken)
					Call(mb, "OnApplicationQuit", null);
		}

		// ---- reset ----

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.m_Destroyed && (object)go.transform.m_Parent == null)
					DestroyNow(go);
			// Whatever was made while tearing down goes too, silently.
			foreach (GameObject go in objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			toStart.Clear();
			deferred.Clear();
			toDestroy.Clear();
			coroutines.Clear();
			invokes.Clear();
			loads.Clear();
			scenes.Clear();
			sceneLog.Clear();
			activeScene = null;
			quitRequested = false;
			prefabDepth = deferDepth = fixedStep = 0;
		}
	}
}
