// Stand-ins for the Java classes that TagManagerObject creates through AndroidJavaObject: the
// Unity player's current activity, and the tag-manager plugin, a remote configuration service.
// The container it reads is a file of key=value lines named after the container id with .txt,
// in persistentDataPath; a missing file or key gives null, 0 or false, as from Java.
using System.Globalization;
using UnityEngine;

namespace com.unity3d.player {
	public static class UnityPlayer {
		public static readonly object currentActivity = new object();
	}
}

namespace com.branovan.tagmanagerplugin {
	public class TagManagerObject {
		readonly string m_containerId;

		public TagManagerObject(object activity, string containerId) {
			m_containerId = containerId;
		}

		public string getString(string key) {
			string value;
			return DataFile.Read(m_containerId + ".txt").TryGetValue(key, out value) ? value : null;
		}

		public double getDouble(string key) {
			string value = getString(key);
			return value == null ? 0.0 : double.Parse(value, CultureInfo.InvariantCulture);
		}

		public long getLong(string key) {
			string value = getString(key);
			return value == null ? 0L : long.Parse(value, CultureInfo.InvariantCulture);
		}

		public bool getBoolean(string key) {
			return string.Equals(getString(key), "true", System.StringComparison.OrdinalIgnoreCase);
		}
	}
}
