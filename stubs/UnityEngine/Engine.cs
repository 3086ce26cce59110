// Stand-in for the Unity engine: the player loop. It loads scenes from the registry in
// UnityEngine.SceneManagement, calls the scripts' Awake, OnEnable, Start, Update, OnGUI and
// OnDisable, runs coroutines, Invoke and animator clips, and holds the input of the frame.
// The host (example/) drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public static class Engine {
		public const float FrameTime = 1f / 60f;

		static List<GameObject> s_objects = new List<GameObject>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<Coroutine> s_invokes = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static bool s_building;
		static string s_pendingLevel;
		static int s_frame;

		internal static TouchPhase? s_touch;
		internal static bool s_backUp;

		/// <summary>
		/// Caption of the OnGUI button to click in the next frame; cleared once a button takes it.
		/// </summary>
		public static string guiClick;
		/// <summary>
		/// The buttons and labels that OnGUI drew in the last frame.
		/// </summary>
		public static readonly List<string> gui = new List<string>();
		public static bool quitRequested { get; internal set; }

		internal static List<GameObject> Objects { get { return s_objects; } }

		public static IEnumerable<GameObject> Roots {
			get { return s_objects.FindAll(go => go.transform.parent == null); }
		}

		/// <summary>
		/// Starts the device afresh: every object is destroyed and the data folder is set.
		/// </summary>
		public static void Reset(string dataPath) {
			foreach (GameObject go in Roots) {
				Destroy(go);
			}
			s_objects = new List<GameObject>();
			s_coroutines = new List<Coroutine>();
			s_invokes = new List<Coroutine>();
			s_pendingLevel = null;
			s_frame = 0;
			s_touch = null;
			s_backUp = false;
			guiClick = null;
			gui.Clear();
			quitRequested = false;
			Time.timeScale = 1f;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Directory.CreateDirectory(dataPath);
			Application.persistentDataPath = Path.GetFullPath(dataPath);
			Application.loadedLevelName = null;
			PlayerPrefs.s_prefs = null;
		}

		public static void SetTouch(TouchPhase phase) {
			s_touch = phase;
		}

		public static void PressBack() {
			s_backUp = true;
		}

		public static void ApplicationPause(bool pause) {
			foreach (MonoBehaviour mb in Active()) {
				Send(mb, "OnApplicationPause", pause);
			}
		}

		/// <summary>
		/// Destroys every object not kept by DontDestroyOnLoad, builds the named scene, then wakes
		/// its active objects, so that their fields are wired before Awake, as in a loaded scene.
		/// </summary>
		public static void LoadScene(string name) {
			Action build = SceneManagement.SceneManager.Get(name);
			foreach (GameObject go in Roots) {
				if (!go.m_kept) {
					Destroy(go);
				}
			}
			Application.loadedLevelName = name;
			int first = s_objects.Count;
			s_building = true;
			try {
				build();
			}
			finally {
				s_building = false;
			}
			foreach (GameObject go in s_objects.GetRange(first, s_objects.Count - first)) {
				if (go.activeInHierarchy) {
					foreach (Component c in go.m_components.ToArray()) {
						if (!go.m_destroyed) {
							Wake(c);
						}
					}
				}
			}
		}

		/// <summary>
		/// One frame: Start, Update, coroutines and Invoke, animators, OnGUI, the end of the frame
		/// and a pending level load, in Unity's order.
		/// </summary>
		public static void Frame() {
			s_frame++;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour mb in Active()) {
				if (!mb.m_started && !mb.m_destroyed) {
					mb.m_started = true;
					Send(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in Active()) {
				if (mb.m_started && !mb.m_destroyed) {
					Send(mb, "Update");
				}
			}
			foreach (Coroutine co in s_coroutines.ToArray()) {
				if (!co.m_stopped && co.m_frame < s_frame && !(co.m_wait is WaitForEndOfFrame) && Time.time >= co.m_due) {
					Step(co);
				}
			}
			foreach (Coroutine inv in s_invokes.ToArray()) {
				if (Time.time >= inv.m_due) {
					s_invokes.Remove(inv);
					if (!inv.m_owner.m_destroyed) {
						Send(inv.m_owner, inv.m_name);
					}
				}
			}
			foreach (GameObject go in s_objects.ToArray()) {
				Animator anim = go.GetComponent<Animator>();
				if (anim != null && go.activeInHierarchy && anim.enabled) {
					anim.Advance(Time.deltaTime);
				}
			}
			gui.Clear();
			foreach (MonoBehaviour mb in Active()) {
				if (mb.m_started && !mb.m_destroyed) {
					Send(mb, "OnGUI");
				}
			}
			foreach (Coroutine co in s_coroutines.ToArray()) {
				if (!co.m_stopped && co.m_wait is WaitForEndOfFrame) {
					Step(co);
				}
			}
			s_coroutines.RemoveAll(co => co.m_stopped);
			s_touch = null;
			s_backUp = false;
			if (s_pendingLevel != null) {
				string level = s_pendingLevel;
				s_pendingLevel = null;
				LoadScene(level);
			}
		}

		internal static void RequestLoad(string name) {
			s_pendingLevel = name;
		}

		static List<MonoBehaviour> Active() {
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects) {
				if (go.activeInHierarchy) {
					foreach (Component c in go.m_components) {
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.m_awoken && mb.enabled) {
							list.Add(mb);
						}
					}
				}
			}
			return list;
		}

		internal static void Register(GameObject go) {
			s_objects.Add(go);
		}

		internal static Component AddComponent(GameObject go, Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_components.Add(c);
			if (!s_building && go.activeInHierarchy) {
				Wake(c);
			}
			return c;
		}

		static void Wake(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) {
				return;
			}
			if (!mb.m_awoken) {
				mb.m_awoken = true;
				Send(mb, "Awake");
			}
			if (!mb.m_destroyed && mb.enabled) {
				Send(mb, "OnEnable");
			}
		}

		internal static void SetActive(GameObject go, bool value) {
			bool was = go.activeInHierarchy;
			go.m_activeSelf = value;
			if (!s_building && was != go.activeInHierarchy) {
				Propagate(go, value);
			}
		}

		/// <summary>
		/// Runs OnEnable (and a first Awake) or OnDisable down an object's active children;
		/// deactivating stops the object's coroutines.
		/// </summary>
		static void Propagate(GameObject go, bool active) {
			foreach (Component c in go.m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (go.m_destroyed || mb == null) {
					continue;
				}
				if (active) {
					Wake(mb);
				}
				else if (mb.m_awoken) {
					StopCoroutines(mb, null);
					if (mb.enabled) {
						Send(mb, "OnDisable");
					}
				}
			}
			foreach (Transform child in go.transform.m_children.ToArray()) {
				if (child.gameObject.m_activeSelf) {
					Propagate(child.gameObject, active);
				}
			}
		}

		internal static void Destroy(Object obj) {
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			if (go.m_destroyed) {
				return;
			}
			if (go.activeInHierarchy) {
				Propagate(go, false);
			}
			go.transform.SetParent(null);
			Kill(go);
		}

		static void Kill(GameObject go) {
			go.m_destroyed = true;
			foreach (Component c in go.m_components) {
				c.m_destroyed = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					StopCoroutines(mb, null);
					s_invokes.RemoveAll(inv => inv.m_owner == mb);
				}
			}
			foreach (Transform child in go.transform.m_children) {
				Kill(child.gameObject);
			}
			s_objects.Remove(go);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name) {
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_name = name };
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		/// <summary>
		/// Runs a coroutine up to its next yield and notes what it waits for: null or a done WWW
		/// for the next frame, WaitForSeconds in scaled time, WaitForEndOfFrame.
		/// </summary>
		static void Step(Coroutine co) {
			if (!co.m_routine.MoveNext()) {
				co.m_stopped = true;
				return;
			}
			co.m_wait = co.m_routine.Current;
			co.m_frame = s_frame;
			WaitForSeconds wait = co.m_wait as WaitForSeconds;
			co.m_due = Time.time + (wait != null ? wait.m_seconds : 0f);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name) {
			foreach (Coroutine co in s_coroutines) {
				if (co.m_owner == owner && (name == null || co.m_name == name)) {
					co.m_stopped = true;
				}
			}
		}

		/// <summary>
		/// A pending Invoke is kept as a coroutine that only has an owner, a method and a due time.
		/// </summary>
		internal static void Invoke(MonoBehaviour owner, string name, float time) {
			s_invokes.Add(new Coroutine { m_owner = owner, m_name = name, m_due = Time.time + time });
		}

		/// <summary>
		/// Calls a script's method by name, private ones too, as Unity's messages do; returns
		/// null when the script has no such method.
		/// </summary>
		internal static object Send(MonoBehaviour target, string method, params object[] args) {
			Type type = target.GetType();
			string key = type.FullName + ":" + method + "/" + args.Length;
			MethodInfo info;
			if (!s_methods.TryGetValue(key, out info)) {
				for (Type t = type; info == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == method && m.GetParameters().Length == args.Length) {
							info = m;
						}
					}
				}
				s_methods[key] = info;
			}
			if (info == null) {
				return null;
			}
			try {
				return info.Invoke(target, args);
			}
			catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static void SendToObject(GameObject go, string method) {
			foreach (Component c in go.m_components.ToArray()) {
				if (c is MonoBehaviour) {
					Send((MonoBehaviour)c, method);
				}
			}
		}
	}
}
