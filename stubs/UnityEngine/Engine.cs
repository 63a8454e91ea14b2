// Stand-in for the Unity player loop: the frame loop that the host drives, messages by name, coroutines,
// Invoke, deferred Destroy, scene loads and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The loop the host drives: scenes, frames on a simulated clock (nothing sleeps).</summary>
	public static class Engine
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Component> ticking = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<(string name, Action setUp)> scenes = new List<(string, Action)>();
		static readonly List<(int index, bool additive, AsyncOperation op)> loads = new List<(int, bool, AsyncOperation)>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<Type, bool> tickCache = new Dictionary<Type, bool>();
		static int suspended, eofPass;
		static bool quitting;
		static float fixedTime;

		internal static string loadedLevelName = "";
		internal static int loadedLevel = -1;
		internal static LogCallback logCallback;

		sealed class InvokeEntry { public MonoBehaviour owner; public string name; public float at, rate; public bool cancelled; }

		/// <summary>The per-frame messages of a class (null where it has none).</summary>
		internal sealed class Hooks { public MethodInfo[] start, update, lateUpdate, fixedUpdate; }
		static readonly Dictionary<Type, Hooks> hooksCache = new Dictionary<Type, Hooks>();

		/// <summary>Set (by Application.Quit or the host) to end the loop; sends OnApplicationQuit and saves PlayerPrefs once.</summary>
		public static bool quit
		{
			get => quitting;
			set
			{
				if (!value || quitting) return;
				quitting = true;
				SendToAll("OnApplicationQuit", null);
				PlayerPrefs.Save();
			}
		}

		public static void RegisterScene(string name, Action setUp) => scenes.Add((name, setUp));

		/// <summary>Back to the start (for tests that run the game more than once in one process): every object
		/// destroyed, no scenes, the clock at zero; persistentDataPath and PlayerPrefs are read again.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.tr.parentTransform == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); ticking.Clear(); coroutines.Clear(); invokes.Clear();
			toDestroy.Clear(); scenes.Clear(); loads.Clear();
			quitting = false;
			loadedLevelName = "";
			loadedLevel = -1;
			logCallback = null;
			Application.dataPath = null;
			PlayerPrefs.store = null;
			fixedTime = 0;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Input.Reset();
			Random.Reset();
		}
		internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

		/// <summary>Loads a registered scene now: destroys the old scene's objects (not DontDestroyOnLoad ones) and runs its set-up.</summary>
		public static void LoadScene(string name) => Load(SceneIndex(name), false, null);

		/// <summary>Sends a message (e.g. OnApplicationPause with true) to every script on an active object.</summary>
		public static void SendToAll(string message, object value)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.go.activeInHierarchy) Call(mb, message, value, false);
		}

		/// <summary>Runs frames for the given seconds of unscaled time, or until quit.</summary>
		public static void Run(float seconds)
		{
			for (int frames = (int)Math.Round(seconds * 60); frames > 0 && !quit; frames--) Step();
		}

		/// <summary>One frame: FixedUpdate, Start, Update, Invoke, coroutines, built-in ticks, LateUpdate, end of frame, destroys, loads.</summary>
		public static void Step()
		{
			if (quit) return;
			Time.frameCount++;
			// Every frame lasts exactly 1/60 s of unscaled time, and realtimeSinceStartup counts
			// these simulated frames. In Unity both follow the real clock, so Run(2) here always
			// steps 120 frames, however long they take.
			Time.unscaledDeltaTime = 1f / 60f;
			Time.realtimeSinceStartup += Time.unscaledDeltaTime;
			float dt = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += dt;

			MonoBehaviour[] all = behaviours.ToArray();
			Time.deltaTime = Time.fixedDeltaTime;
			// Unlike in Unity, the catch-up loop has no maximum-timestep cap, so a large timeScale
			// runs every fixed step that is due. Time.time also keeps the frame's value inside
			// FixedUpdate, where Unity gives fixedTime. Because the loop needs started, a script's
			// first FixedUpdate comes in a later frame than its Start, while Unity can run both in
			// the same frame.
			while (fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				fixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in all)
					if (mb.hooks.fixedUpdate != null && Runs(mb) && mb.started) Hook(mb, mb.hooks.fixedUpdate);
			}
			Time.deltaTime = dt;

			foreach (MonoBehaviour mb in all)
				if (!mb.started && Runs(mb)) { mb.started = true; Hook(mb, mb.hooks.start); }
			foreach (MonoBehaviour mb in all)
				if (mb.hooks.update != null && Runs(mb) && mb.started) Hook(mb, mb.hooks.update);

			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.cancelled || Time.time < e.at) continue;
				if (e.owner.destroyed) { e.cancelled = true; continue; }
				if (e.rate < 0) e.cancelled = true; else e.at += Math.Max(e.rate, 0);
				if (!Call(e.owner, e.name, null, false)) Report("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.", "", LogType.Error);
			}
			invokes.RemoveAll(e => e.cancelled);

			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.endOfFrame) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c)) Advance(c);
			}

			foreach (Component c in ticking.ToArray())
				if (!c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
					Safe(c.EngineTick);

			foreach (MonoBehaviour mb in all)
				if (mb.hooks.lateUpdate != null && Runs(mb) && mb.started) Hook(mb, mb.hooks.lateUpdate);

			eofPass++;
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || !c.endOfFrame || eofPass < c.resumeFrame) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done);

			while (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			while (loads.Count > 0)
			{
				var l = loads[0];
				loads.RemoveAt(0);
				Load(l.index, l.additive, l.op);
			}
			Compact();
		}

		static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.awoken && mb.go.activeInHierarchy;

		static void Compact()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			ticking.RemoveAll(c => c.destroyed);
		}

		// ---- scenes ----

		internal static AsyncOperation RequestLoad(int index, bool additive)
		{
			var op = new AsyncOperation();
			if (index < 0 || index >= scenes.Count)
			{
				Report("Level couldn't be loaded because it has not been added to the build settings.", "", LogType.Error);
				op.isDone = true;
				return op;
			}
			loads.Add((index, additive, op));
			return op;
		}

		static void Load(int index, bool additive, AsyncOperation op)
		{
			if (index < 0 || index >= scenes.Count) { Report("Level " + index + " is not registered.", "", LogType.Error); return; }
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.tr.parentTransform == null && !go.dontDestroyOnLoad) DestroyNow(go);
				Compact();
				loadedLevel = index;
				loadedLevelName = scenes[index].name;
			}
			Safe(scenes[index].setUp);
			if (op != null) op.isDone = true;
		}

		// ---- objects ----

		internal static void Register(GameObject go) => objects.Add(go);

		internal static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			if (go.isAsset) return;
			Type t = c.GetType();
			if (c is MonoBehaviour mb)
			{
				if (!hooksCache.TryGetValue(t, out mb.hooks))
					hooksCache[t] = mb.hooks = new Hooks { start = Has(t, "Start"), update = Has(t, "Update"), lateUpdate = Has(t, "LateUpdate"), fixedUpdate = Has(t, "FixedUpdate") };
				behaviours.Add(mb);
			}
			if (!tickCache.TryGetValue(t, out bool ticks))
				tickCache[t] = ticks = t.GetMethod("EngineTick", BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(Component);
			if (ticks) ticking.Add(c);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = CreateComponent(go, type, true);
			if (c is MonoBehaviour mb && suspended == 0 && go.activeInHierarchy) Wake(mb);
			return c;
		}

		/// <summary>A component on the object, without Awake. Only if created (AddComponent): with the components
		/// that its class requires, and EngineCreated (a clone or a view calls that after setting the fields).</summary>
		internal static Component CreateComponent(GameObject go, Type type, bool created = false)
		{
			if (Object.IsNull(go)) return null;
			if (type == typeof(Transform)) return go.tr;
			if (created)
				foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (go.GetComponent(r.type) == null) CreateComponent(go, r.type, true);
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (Exception e) { Report(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); return null; }
			Attach(go, c);
			if (created) Safe(c.EngineCreated);
			return c;
		}

		/// <summary>Wires the empty Component and GameObject fields of the scripts under a root that the host built,
		/// as a view's are (see View.cs), except the fields named in keepEmpty. Build the root inactive, wire it, then
		/// activate it, so Awake sees the fields.</summary>
		public static void Wire(GameObject root, params string[] keepEmpty)
		{
			suspended++;
			try { View.WireTree(root, keepEmpty); }
			finally { suspended--; }
			if (root.activeInHierarchy) Activate(root, true);
		}

		/// <summary>A scene root object made from the view at that Resources path, keeping the view's name.</summary>
		public static GameObject Spawn(string viewPath)
		{
			GameObject template = View.Load(viewPath) ?? throw new ArgumentException("no view " + viewPath);
			return (GameObject)Clone(template, false, Vector3.zero, Quaternion.identity, template.name);
		}

		/// <summary>Instantiate: clones the hierarchy with its components and fields; references into it go to the clones.</summary>
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation, string name = null)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.go;
			if (source == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			GameObject root;
			suspended++;
			try
			{
				root = CopyTree(source, null, map, pairs);
				root.name = name ?? source.name + "(Clone)";
				if (place) { root.tr.localPosition = position; root.tr.localRotation = rotation; }
				foreach (var p in pairs) View.CopyFields(p.from, p.to, map);
				foreach (var p in pairs) View.WireClone(p.from, p.to, root);
				foreach (var p in pairs) Safe(p.to.EngineCreated);
			}
			finally { suspended--; }
			if (suspended == 0 && root.activeInHierarchy) Activate(root);
			return original is Component c ? map.TryGetValue(c, out Object o) ? o : null : root;
		}

		static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(from.name) { layer = from.layer, tag = from.tag };
			go.SetActive(from.activeSelf);
			map[from] = go;
			map[from.tr] = go.tr;
			go.tr.localPosition = from.tr.localPosition;
			go.tr.localRotation = from.tr.localRotation;
			go.tr.localScale = from.tr.localScale;
			if (parent != null) { go.tr.parentTransform = parent; parent.children.Add(go.tr); }
			foreach (Component c in from.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = CreateComponent(go, c.GetType());
				if (n == null) continue;
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (Transform child in from.tr.children) CopyTree(child.go, go.tr, map, pairs);
			return go;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null, false);
			}
			if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable", null, false);
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (suspended > 0) return;
			if (nowActive) Activate(go); else Deactivate(go);
		}

		/// <summary>Awake (once) and OnEnable down the active part of the tree; onlyNew: for scripts not awake yet.</summary>
		static void Activate(GameObject go, bool onlyNew = false)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.destroyed && !(onlyNew && mb.awoken)) Wake(mb);
			}
			foreach (Transform child in go.tr.children.ToArray())
				if (child.go.activeSelf && go.activeInHierarchy) Activate(child.go, onlyNew);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					StopCoroutines(mb, x => true);
					if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null, false);
				}
			foreach (Transform child in go.tr.children.ToArray())
				if (child.go.activeSelf) Deactivate(child.go);
		}

		internal static void EnabledChanged(MonoBehaviour mb, bool value)
		{
			if (!mb.awoken || mb.destroyed || !mb.go.activeInHierarchy) return;
			Call(mb, value ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void SetParent(Transform t, Transform parent, bool keepWorld)
		{
			if (t.parentTransform == parent) return;
			for (Transform p = parent; p != null; p = p.parentTransform)
				if (p == t) return;
			bool was = t.go.activeInHierarchy;
			Vector3 pos = t.position, scale = t.lossyScale;
			Quaternion rot = t.rotation;
			t.parentTransform?.children.Remove(t);
			t.parentTransform = parent;
			parent?.children.Add(t);
			if (keepWorld) t.KeepWorld(pos, rot, scale);
			if (was != t.go.activeInHierarchy) ActivationChanged(t.go, !was);
		}

		internal static void DestroyLater(Object obj)
		{
			if (!Object.IsNull(obj)) toDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if ((obj as GameObject ?? (obj as Component)?.go)?.isAsset == true)
			{
				Report("Destroying assets is not permitted to avoid data loss.", "", LogType.Error);
				return;
			}
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				go.tr.parentTransform?.children.Remove(go.tr);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Report("Can't destroy Transform component of '" + c.name + "'.", "", LogType.Error); return; }
				if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.go.activeInHierarchy) Call(mb, "OnDisable", null, false);
				DestroyComponent(c);
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (!c.destroyed) DestroyComponent(c);
			foreach (Transform child in go.tr.children.ToArray()) DestroyTree(child.go);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, x => true);
				CancelInvoke(mb, null);
				if (mb.awoken) Call(mb, "OnDestroy", null, false);
			}
			Safe(c.EngineDestroyed);
			c.destroyed = true;
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		internal static GameObject Find(string name)
		{
			int slash = name.IndexOf('/');
			if (slash < 0)
			{
				foreach (GameObject go in objects)
					if (go.name == name && go.activeInHierarchy) return go;
				return null;
			}
			string path = name.TrimStart('/');
			slash = path.IndexOf('/');
			if (slash < 0) return Find(path);
			string rootName = path.Substring(0, slash);
			foreach (GameObject go in objects)
			{
				if (go.tr.parentTransform != null || go.name != rootName || go.destroyed) continue;
				Transform t = go.tr.Find(path.Substring(slash + 1));
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}

		/// <summary>The live root objects of the scene.</summary>
		internal static IEnumerable<GameObject> Roots()
		{
			foreach (GameObject go in objects)
				if (!go.destroyed && go.tr.parentTransform == null) yield return go;
		}

		// ---- messages ----

		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool found = false;
			if (go.activeInHierarchy)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && Call(mb, name, value, value != null)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver)
				Report("SendMessage " + name + " has no receiver!", "", LogType.Error);
		}

		/// <summary>The method of that name on the class or its bases, public or private; [0] without, [1] with one parameter.</summary>
		static MethodInfo[] FindMethod(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			found = new MethodInfo[2];
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found[0] == null && found[1] == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Members))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n < 2 && found[n] == null) found[n] = m;
				}
			methodCache[(type, name)] = found;
			return found;
		}

		static MethodInfo[] Has(Type t, string name)
		{
			MethodInfo[] m = FindMethod(t, name);
			return m[0] != null || m[1] != null ? m : null;
		}

		static void Hook(MonoBehaviour mb, MethodInfo[] m)
		{
			if (m != null) Invoke(mb, m, null, false, out _);
		}

		/// <summary>Calls a message; false when the class has no such method. Exceptions are reported and swallowed.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object value, bool withValue)
		{
			MethodInfo[] m = FindMethod(mb.GetType(), name);
			if (m[0] == null && m[1] == null) return false;
			Invoke(mb, m, value, withValue, out _);
			return true;
		}

		internal static object CallForResult(MonoBehaviour mb, string name, object value)
		{
			MethodInfo[] m = FindMethod(mb.GetType(), name);
			if (m[0] == null && m[1] == null)
			{
				Report("Coroutine '" + name + "' couldn't be started!", "", LogType.Error);
				return null;
			}
			Invoke(mb, m, value, value != null, out object result);
			return result;
		}

		static void Invoke(object target, MethodInfo[] m, object value, bool withValue, out object result)
		{
			result = null;
			MethodInfo method = withValue && m[1] != null || m[0] == null ? m[1] : m[0];
			object[] args = null;
			if (method == m[1])
			{
				Type p = method.GetParameters()[0].ParameterType;
				object arg = value;
				if (arg == null ? p.IsValueType : !p.IsInstanceOfType(arg))
				{
					try { arg = arg == null ? Activator.CreateInstance(p) : p.IsEnum ? Enum.ToObject(p, arg) : Convert.ChangeType(arg, p, System.Globalization.CultureInfo.InvariantCulture); }
					catch (Exception) { Report("Failed to call function " + method.Name + " of class " + target.GetType().Name + ": wrong parameter", "", LogType.Error); return; }
				}
				args = new[] { arg };
			}
			try { result = method.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
		}

		static void Safe(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e); }
		}

		/// <summary>Logs an exception and hands it to the log callback; the loop goes on.</summary>
		internal static void Report(Exception e) => Report(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);

		internal static void Report(string condition, string stackTrace, LogType type)
		{
			Console.Error.WriteLine(stackTrace.Length > 0 ? condition + "\n" + stackTrace : condition);
			LogCallback cb = logCallback;
			if (cb == null) return;
			try { cb(condition, stackTrace, type); }
			catch (Exception e) { Console.Error.WriteLine(e); }
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (mb.destroyed || !mb.go.activeInHierarchy)
			{
				Report("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!", "", LogType.Error);
				return null;
			}
			var c = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			switch (c.waitingOn)
			{
				case WaitForSeconds _: return Time.time >= c.resumeAt;
				case Coroutine nested: return nested.done;
				case IEngineWait w: return !w.KeepWaiting;
				default: return Time.frameCount >= c.resumeFrame;
			}
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more || c.done) { c.done = true; return; }
			object y = c.routine.Current;
			c.waitingOn = y;
			c.endOfFrame = y is WaitForEndOfFrame;
			c.resumeFrame = c.endOfFrame ? eofPass + 1 : Time.frameCount + 1;
			if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)mb && !c.done && which(c)) c.done = true;
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			if (!mb.destroyed) invokes.Add(new InvokeEntry { owner = mb, name = name, at = Time.time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			foreach (InvokeEntry e in invokes)
				if (e.owner == (object)mb && (name == null || e.name == name)) e.cancelled = true;
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name) =>
			invokes.Exists(e => !e.cancelled && e.owner == (object)mb && e.name == name);
	}
}
