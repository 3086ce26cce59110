// Stand-in for the Unity engine: objects, components and the scene hierarchy, with only the
// members that the game's scripts and the example host use. Engine.cs runs their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool m_destroyed;
		string m_name;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		/// <summary>
		/// As in Unity, a destroyed object compares equal to null.
		/// </summary>
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.m_destroyed;
			bool bNull = (object)b == null || b.m_destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			// Gives the bare name; Unity's ToString adds the type in parentheses after the name.
			return name;
		}

		public static void Destroy(Object obj) {
			Engine.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			Transform root = go.transform;
			while (root.parent != null) {
				root = root.parent;
			}
			root.gameObject.m_kept = true;
		}

		public static Object FindObjectOfType(Type type) {
			foreach (GameObject go in Engine.Objects) {
				if (go.activeInHierarchy) {
					foreach (Component c in go.m_components) {
						if (type.IsInstanceOfType(c)) {
							return c;
						}
					}
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_kept;
		readonly Transform m_transform;

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			// Every new object here gets a RectTransform, so GetComponent<RectTransform> finds one
			// on any object; Unity gives a new GameObject a plain Transform.
			m_transform = new RectTransform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.Register(this);
		}

		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy {
			get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			Engine.SetActive(this, value);
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component c in m_components) {
				if (c is T) {
					return (T)c;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component {
			return (T)Engine.AddComponent(this, typeof(T));
		}

		/// <summary>
		/// Finds an active object by name, as Unity does.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.Objects) {
				if (go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object {
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public T GetComponent<T>() where T : Component {
			return m_gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool m_awoken;
		internal bool m_started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Send(this, methodName), methodName);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Send(this, methodName, value), methodName);
		}

		public void StopCoroutine(string methodName) {
			Engine.StopCoroutines(this, methodName);
		}

		public void Invoke(string methodName, float time) {
			Engine.Invoke(this, methodName, time);
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour m_owner;
		internal string m_name;
		internal IEnumerator m_routine;
		internal object m_wait;
		internal float m_due;
		internal int m_frame;
		internal bool m_stopped;
	}

	public class Transform : Component {
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localScale { get; set; } = Vector3.one;
		public Transform parent { get { return m_parent; } }
		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index) {
			return m_children[index];
		}

		public void SetParent(Transform parent) {
			if (m_parent != null) {
				m_parent.m_children.Remove(this);
			}
			m_parent = parent;
			if (parent != null) {
				parent.m_children.Add(this);
			}
		}

		/// <summary>
		/// Finds a direct child by name, active or not.
		/// </summary>
		public Transform Find(string name) {
			// Matches only a direct child's exact name; Unity's Transform.Find also takes a
			// slash-separated path to deeper descendants.
			return m_children.Find(c => c.name == name);
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition { get; set; }
		public Vector2 sizeDelta { get; set; }
	}
}
