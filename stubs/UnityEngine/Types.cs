// Stand-in for the Unity engine: values, time, input, application, player preferences, camera,
// audio, animator, the immediate-mode GUI and the Android Java bridge, with only the members that
// the game's scripts and the example host use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public override string ToString() { return "(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf {
		public const float Deg2Rad = (float)Math.PI / 180f;
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
	}

	public static class Random {
		static readonly System.Random s_random = new System.Random();

		/// <summary>
		/// An int from min up to but not including max.
		/// </summary>
		public static int Range(int min, int max) { return s_random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Escape }
	public enum RuntimePlatform { Android }

	public struct Touch {
		public TouchPhase phase;
	}

	public static class Input {
		public static int touchCount { get { return Engine.s_touch == null ? 0 : 1; } }
		public static Touch GetTouch(int index) { return new Touch { phase = Engine.s_touch.Value }; }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Escape && Engine.s_backUp; }
	}

	public static class Screen {
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Application {
		// A 1x1 blank PNG: what the stand-in captures, having no renderer.
		static readonly byte[] s_blankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

		/// <summary>
		/// The stand-in plays the Android build.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get; internal set; }
		public static string persistentDataPath { get; internal set; } = Path.GetFullPath("data");
		public static int targetFrameRate { get; set; }

		/// <summary>
		/// Loads the named scene at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name) {
			Engine.RequestLoad(name);
		}

		public static void OpenURL(string url) {
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit() {
			Engine.quitRequested = true;
		}

		public static void CaptureScreenshot(string filename) {
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), s_blankPng);
		}
	}

	/// <summary>
	/// Kept as key=value lines in a file in persistentDataPath, so that they outlive a run.
	/// </summary>
	public static class PlayerPrefs {
		internal static Dictionary<string, string> s_prefs;

		static Dictionary<string, string> Prefs {
			get { return s_prefs ?? (s_prefs = DataFile.Read("PlayerPrefs.txt")); }
		}

		public static int GetInt(string key) {
			string value;
			return Prefs.TryGetValue(key, out value) ? int.Parse(value) : 0;
		}

		public static void SetInt(string key, int value) {
			Prefs[key] = value.ToString();
			Save();
		}

		public static void Save() {
			DataFile.Write("PlayerPrefs.txt", Prefs);
		}
	}

	/// <summary>
	/// The stand-ins' files of key=value lines in persistentDataPath; a missing file reads empty.
	/// </summary>
	internal static class DataFile {
		public static string PathOf(string name) {
			return Path.Combine(Application.persistentDataPath, name);
		}

		public static Dictionary<string, string> Read(string name) {
			var values = new Dictionary<string, string>();
			if (File.Exists(PathOf(name))) {
				foreach (string line in File.ReadAllLines(PathOf(name))) {
					int eq = line.IndexOf('=');
					if (eq > 0) {
						values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
					}
				}
			}
			return values;
		}

		public static void Write(string name, Dictionary<string, string> values) {
			File.WriteAllLines(PathOf(name), values.Select(kv => kv.Key + "=" + kv.Value));
		}
	}

	public static class Resources {
		/// <summary>
		/// No assets ship with the stand-in.
		/// </summary>
		public static Object Load(string path) {
			return null;
		}
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject, new() {
			return new T();
		}
	}

	public class Camera : Behaviour {
		public static Camera main { get { return (Camera)FindObjectOfType(typeof(Camera)); } }
		public float aspect { get; set; } = (float)Screen.width / Screen.height;
	}

	/// <summary>
	/// Blank named placeholders: no art or sound ships.
	/// </summary>
	public class Sprite : Object {
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	public class Texture2D : Object {
		public Texture2D(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour {
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	/// <summary>
	/// A trigger plays the clip the scene registered under its name: after the clip's length over
	/// speed, in scaled time, the object is put at the clip's end position and the clip's event,
	/// if any, is sent to the object's scripts. A new trigger replaces the clip playing.
	/// </summary>
	public class Animator : Behaviour {
		readonly Dictionary<string, Clip> m_clips = new Dictionary<string, Clip>();
		Clip m_playing;
		float m_played;

		class Clip {
			public float length;
			public Vector2 end;
			public string animationEvent;
		}

		public float speed { get; set; } = 1f;

		public void AddClip(string trigger, float length, Vector2 end, string animationEvent) {
			m_clips[trigger] = new Clip { length = length, end = end, animationEvent = animationEvent };
		}

		public void SetTrigger(string name) {
			Clip clip;
			if (name != null && m_clips.TryGetValue(name, out clip)) {
				m_playing = clip;
				m_played = 0f;
			}
		}

		internal void Advance(float deltaTime) {
			if (m_playing == null) {
				return;
			}
			m_played += deltaTime * speed;
			if (m_played >= m_playing.length) {
				Clip clip = m_playing;
				m_playing = null;
				GetComponent<RectTransform>().anchoredPosition = clip.end;
				if (clip.animationEvent != null) {
					Engine.SendToObject(gameObject, clip.animationEvent);
				}
			}
		}
	}

	public class WaitForSeconds {
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public class WaitForEndOfFrame {
	}

	/// <summary>
	/// Makes no network call: it is done at once with a blank texture.
	/// </summary>
	public class WWW {
		public WWW(string url) { texture = new Texture2D(url); }
		public bool isDone { get { return true; } }
		public Texture2D texture { get; private set; }
	}

	public class GUIStyle {
		public int fontSize;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; }
	}

	public class GUISkin {
		public GUIStyle button = new GUIStyle();
		public GUIStyle label = new GUIStyle();
	}

	/// <summary>
	/// Records what OnGUI draws; a button returns true when the host clicks its caption.
	/// </summary>
	public static class GUI {
		public static GUISkin skin { get; } = new GUISkin();

		public static bool Button(Rect position, string text) {
			Engine.gui.Add("[button] " + text);
			if (Engine.guiClick != text) {
				return false;
			}
			Engine.guiClick = null;
			return true;
		}

		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
		public static void Label(Rect position, string text) { Engine.gui.Add("[label] " + text); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
	}

	/// <summary>
	/// Creates the stand-in of the named Java class (a class of that full name in stubs/) and
	/// calls its methods by name.
	/// </summary>
	public class AndroidJavaObject {
		internal object m_instance;

		internal AndroidJavaObject() { }

		public AndroidJavaObject(string className, params object[] args) {
			object[] values = args.Select(a => a is AndroidJavaObject ? ((AndroidJavaObject)a).m_instance : a).ToArray();
			m_instance = Activator.CreateInstance(JavaClass(className), values);
		}

		internal static Type JavaClass(string className) {
			return typeof(AndroidJavaObject).Assembly.GetType(className, true);
		}

		internal static T Wrap<T>(object value) {
			if (typeof(T) == typeof(AndroidJavaObject)) {
				return (T)(object)new AndroidJavaObject { m_instance = value };
			}
			return (T)value;
		}

		public T Call<T>(string methodName, params object[] args) {
			return Wrap<T>(m_instance.GetType().GetMethod(methodName).Invoke(m_instance, args));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		readonly Type m_class;

		public AndroidJavaClass(string className) {
			m_class = JavaClass(className);
		}

		public T GetStatic<T>(string fieldName) {
			return Wrap<T>(m_class.GetField(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null));
		}
	}
}
