// Stand-in for the Unity engine: the engine's own loop, which the host program and the tests drive. Holds the
// scene's objects, calls the scripts' messages by name, runs invokes and coroutines, destroys and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// One RunFrame: time advances; Start for behaviours not yet started; FixedUpdate (not when time stands
	/// still); Update; due invokes; coroutines; LateUpdate; end of frame: WaitForEndOfFrame coroutines, due
	/// Destroys, then a pending scene load. Objects made while a scene is built or a resource loaded get Awake /
	/// OnEnable only when that is done, as Unity awakes a loaded scene at once.
	/// </summary>
	public static class EngineHost
	{
		/// <summary>Builds the named scene's objects; called by a scene load.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Resources.Load asks it (path, type); a GameObject it returns becomes a prefab.</summary>
		public static Func<string, Type, Object> ResourceLoader;
		/// <summary>Raised by Reset, for stand-ins that keep static state.</summary>
		public static event Action Resetting;
		/// <summary>No network: every WWW ends with an error (cleared by Reset).</summary>
		public static bool Offline;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<InvokeItem> invokes = new List<InvokeItem>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static string pendingScene;
		internal static int loading;

		class InvokeItem
		{
			public MonoBehaviour target;
			public string method;
			public float due;
		}

		/// <summary>Every live scene object, active or not, in creation order (prefabs are not in the scene).</summary>
		public static IEnumerable<GameObject> AllGameObjects { get { return objects.ToArray(); } }

		/// <summary>Every PlayerPrefs key with its value (the host's `prefs` command).</summary>
		public static IEnumerable<KeyValuePair<string, object>> Prefs { get { return PlayerPrefs.All(); } }

		internal static GameObject[] Live() { return objects.ToArray(); }
		internal static void Register(GameObject go) { objects.Add(go); }

		/// <summary>Destroys every object at once without messages, clears the engine's state, sets the data folder
		/// and reloads PlayerPrefs from it.</summary>
		public static void Reset(string dataPath)
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			destroys.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingScene = null;
			loading = 0;
			Offline = false;
			Time.Restart();
			SceneManager.Restart();
			Application.Restart(dataPath);
			PlayerPrefs.Load();
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			AudioListener.volume = 1f;
			RenderSettings.Restart();
			Screen.SetResolution(1920, 1080, true);
			RemoteSettings.Restart();
			if (Resetting != null) Resetting();
		}

		/// <summary>Makes the object (with its children) a prefab: out of the scene, never sent messages, not found by
		/// Find, untouched by scene loads; Instantiate gives live copies.</summary>
		public static GameObject Prefab(GameObject go)
		{
			SetFlags(go, true, true);
			return go;
		}

		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			List<MonoBehaviour> all = Behaviours();
			foreach (MonoBehaviour mb in all)
				if (!mb.started && mb.onEnabled && !mb.destroyed)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			if (Time.deltaTime > 0f) Each(all, "FixedUpdate");
			Each(all, "Update");
			RunInvokes();
			RunCoroutines(false);
			Each(all, "LateUpdate");
			RunCoroutines(true);
			RunDestroys();
			if (pendingScene == null) return;
			LoadScene();
			RunDestroys(); // what the new scene's Awakes destroyed is gone before its first Start, as in Unity
		}

		/// <summary>A physics contact: calls the message (OnTriggerEnter, OnCollisionEnter...) with its argument on every
		/// script of an active target; Unity sends these to disabled scripts too.</summary>
		public static void SendContact(GameObject target, string message, object arg)
		{
			if (target == null || !target.activeInHierarchy) return;
			foreach (Component c in target.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, message, arg);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb) all.Add(mb);
			return all;
		}

		static void Each(List<MonoBehaviour> all, string message)
		{
			foreach (MonoBehaviour mb in all)
				if (mb.onEnabled && mb.started && !mb.destroyed) Send(mb, message);
		}

		internal static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.onEnabled && !mb.destroyed) Send(mb, message);
		}

		// ---- messages by name -------------------------------------------------------------------------------

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			if (methods.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
			if (found == null && argCount == 1) found = FindMethod(type, name, 0);
			methods[(type, name, argCount)] = found;
			return found;
		}

		/// <summary>Calls the message if the target's class has it; an exception is printed, not thrown; an
		/// IEnumerator it returns runs as a coroutine.</summary>
		internal static void Send(Object target, string message, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), message, args.Length);
			if (m == null) return;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) args = Array.Empty<object>();
			else if (args[0] != null && !ps[0].ParameterType.IsInstanceOfType(args[0])) return;
			object result;
			try { result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.LogException(e); return; }
			if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
		}

		// ---- activation ---------------------------------------------------------------------------------------

		/// <summary>Brings a behaviour's messages in line with its state: Awake once its object is active in the
		/// hierarchy, OnEnable / OnDisable as it becomes active and enabled or stops being so.</summary>
		internal static void Sync(MonoBehaviour mb)
		{
			if (loading > 0 || mb.destroyed || mb.go == null || mb.go.isAsset) return;
			bool live = mb.go.activeInHierarchy;
			if (live && !mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
				if (mb.destroyed) return;
				live = mb.go.activeInHierarchy;
			}
			bool on = live && mb.enabledRaw;
			if (on && !mb.onEnabled)
			{
				mb.onEnabled = true;
				Send(mb, "OnEnable");
			}
			else if (!on && mb.onEnabled)
			{
				mb.onEnabled = false;
				Send(mb, "OnDisable");
			}
			if (!live) StopCoroutines(mb, null);
		}

		internal static void SyncTree(GameObject go)
		{
			if (loading > 0) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) Sync(mb);
			foreach (Transform child in go.transform.children.ToArray())
				SyncTree(child.gameObject);
		}

		static void SyncAll()
		{
			if (loading > 0) return;
			foreach (GameObject go in Live())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb) Sync(mb);
		}

		internal static void Reparented(GameObject go, bool wasActive)
		{
			Transform p = go.transform.parent;
			if (p != null) SetFlags(go, p.gameObject.kept, p.gameObject.isAsset);
			if (wasActive != go.activeInHierarchy) SyncTree(go);
		}

		static void SetFlags(GameObject go, bool kept, bool asset)
		{
			go.kept = kept;
			if (asset && !go.isAsset)
			{
				go.isAsset = true;
				objects.Remove(go);
			}
			foreach (Transform child in go.transform.children) SetFlags(child.gameObject, kept, asset);
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.parent != null)
				Debug.LogWarning("DontDestroyOnLoad(" + go.name + ") ignored: not a root object");
			else
				SetFlags(go, true, go.isAsset);
		}

		// ---- destroying ---------------------------------------------------------------------------------------

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (obj != null) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			for (int i = destroys.FindIndex(d => d.Value <= Time.time); i >= 0; i = destroys.FindIndex(d => d.Value <= Time.time))
			{
				Object obj = destroys[i].Key;
				destroys.RemoveAt(i);
				DestroyNow(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = new List<GameObject>();
				Gather(go, tree);
				foreach (MonoBehaviour mb in tree.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
					if (mb.onEnabled)
					{
						mb.onEnabled = false;
						Send(mb, "OnDisable");
					}
				foreach (MonoBehaviour mb in tree.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
					if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					objects.Remove(g);
					foreach (Component c in g.components) Forget(c);
				}
			}
			else if (obj is Transform)
				Debug.LogError("Destroy(" + obj.name + ") ignored: a Transform goes only with its GameObject");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.onEnabled)
					{
						mb.onEnabled = false;
						Send(mb, "OnDisable");
					}
					if (mb.awoken) Send(mb, "OnDestroy");
				}
				c.go.components.Remove(c);
				Forget(c);
			}
			else obj.destroyed = true;
		}

		static void Gather(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children) Gather(child.gameObject, tree);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			invokes.RemoveAll(i => ReferenceEquals(i.target, c));
			foreach (Coroutine co in coroutines.Where(co => ReferenceEquals(co.owner, c)).ToList()) Finish(co);
		}

		// ---- invokes --------------------------------------------------------------------------------------------

		internal static void AddInvoke(MonoBehaviour mb, string method, float time)
		{
			if (FindMethod(mb.GetType(), method, 0) == null)
				Debug.LogError("Invoke: " + mb.GetType().Name + "." + method + " has no such method");
			else
				invokes.Add(new InvokeItem { target = mb, method = method, due = Time.time + time });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.target, mb) && (method == null || i.method == method));
		}

		/// <summary>Calls the due invokes in time order; they run on disabled and
		/// inactive scripts too, as in Unity.</summary>
		static void RunInvokes()
		{
			foreach (InvokeItem item in invokes.OrderBy(i => i.due).ToList())
			{
				if (item.due > Time.time || !invokes.Contains(item)) continue;
				invokes.Remove(item);
				Send(item.target, item.method);
			}
		}

		// ---- coroutines -----------------------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (!mb.go.activeInHierarchy)
			{
				Debug.LogError("StartCoroutine ignored: " + mb.name + " is inactive");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Coroutine only)
		{
			foreach (Coroutine co in coroutines.Where(co => ReferenceEquals(co.owner, mb) && (only == null || co == only)).ToList()) Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		/// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested at once.</summary>
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count > 0) continue;
					Finish(co);
					// A coroutine waiting on this one (yield return StartCoroutine(...)) goes on at once.
					foreach (Coroutine waiter in coroutines.Where(w => w.waitingOn == co).ToList()) Step(waiter);
					return;
				}
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction))
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitingOn = y;
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount <= co.yieldFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt;
			if (w is CustomYieldInstruction custom) return !custom.keepWaiting;
			if (w is Coroutine other) return other.done;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner == null || !co.owner.go.activeInHierarchy) Finish(co);
				else if (Ready(co, endOfFrame)) Step(co);
			}
		}

		// ---- scenes and resources -------------------------------------------------------------------------------

		/// <summary>Destroys every root object not kept by DontDestroyOnLoad, builds the scene, awakes its objects,
		/// then raises sceneLoaded.</summary>
		static void LoadScene()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject go in Live())
				if (!go.destroyed && go.transform.parent == null && !go.kept) DestroyNow(go);
			Scene scene = SceneManager.Activate(name);
			loading++;
			try
			{
				if (SceneBuilder != null) SceneBuilder(name);
			}
			catch (Exception e) { Debug.LogException(e); }
			finally { loading--; }
			SyncAll();
			SceneManager.RaiseLoaded(scene);
		}

		internal static Object LoadResource(string path, Type type)
		{
			if (ResourceLoader == null) return null;
			Object found;
			loading++;
			try { found = ResourceLoader(path, type); }
			finally { loading--; }
			if (found is GameObject go) Prefab(go);
			SyncAll();
			return found;
		}
	}
}
