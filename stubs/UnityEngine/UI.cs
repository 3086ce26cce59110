// Stand-in for the Unity engine's UI module (UnityEngine.UI) and its scene registry
// (UnityEngine.SceneManagement), with only the members that the game's scripts and the example
// host use.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color { get; set; } = Color.white;
	}

	public class Text : Graphic {
		public string text { get; set; }
	}

	public class Image : Graphic {
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get; set; }
	}

	public class RawImage : Graphic {
		public Texture2D texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}

	public class Canvas : Behaviour {
	}

	/// <summary>
	/// While it is off, no button on its canvas takes a click.
	/// </summary>
	public class GraphicRaycaster : Behaviour {
	}

	public class Button : Behaviour {
		public bool interactable { get; set; } = true;
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

		public class ButtonClickedEvent {
			readonly List<Action> m_listeners = new List<Action>();

			public void AddListener(Action call) {
				m_listeners.Add(call);
			}

			public void Invoke() {
				foreach (Action call in m_listeners) {
					call();
				}
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	/// <summary>
	/// The scenes that Application.LoadLevel can load, each built in code by the host.
	/// </summary>
	public static class SceneManager {
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();

		public static void Register(string name, Action build) {
			s_scenes[name] = build;
		}

		internal static Action Get(string name) {
			return s_scenes[name];
		}
	}
}
