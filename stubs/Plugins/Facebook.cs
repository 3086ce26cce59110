// Stand-in for Prime31's Facebook plugin for Android and for the Facebook service behind it, a
// sign-in service: login always opens a session for one fixed player. The session's permissions
// are kept in facebook_session.txt and the app's scores in facebook_scores.txt, both in
// persistentDataPath; the scores file holds one player a line, "id,name,score", so that friends'
// scores can be written there. Posted pictures are stored beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Prime31 {
	public enum HTTPVerb { GET, POST }

	public enum FacebookSessionDefaultAudience { OnlyMe, Friends, Everyone }

	public class P31Error {
		public string message;
		public P31Error(string message) { this.message = message; }
		public override string ToString() { return message; }
	}

	public static class FacebookManager {
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;

		internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
		internal static void ReauthorizationSucceeded() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
		internal static void ReauthorizationFailed(P31Error error) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(error); }
	}

	public static class FacebookAndroid {
		public const string PLAYER_ID = "100001";
		public const string PLAYER_NAME = "Player";
		const string SESSION_FILE = "facebook_session.txt";

		/// <summary>
		/// The body is empty, so nothing is set up here, whereas the real plugin initialises the
		/// Facebook SDK.
		/// </summary>
		public static void init(bool printDebugStatements) { }

		public static bool isSessionValid() {
			return File.Exists(DataFile.PathOf(SESSION_FILE));
		}

		public static List<object> getSessionPermissions() {
			string permissions;
			if (!DataFile.Read(SESSION_FILE).TryGetValue("permissions", out permissions) || permissions == "") {
				return new List<object>();
			}
			return permissions.Split(',').Cast<object>().ToList();
		}

		/// <summary>
		/// Unlike the real plugin, no login dialog is shown and loginFailedEvent is never raised;
		/// sessionOpenedEvent fires before this call returns.
		/// </summary>
		public static void loginWithReadPermissions(string[] permissions) {
			Grant(permissions);
			FacebookManager.SessionOpened();
		}

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience) {
			if (!isSessionValid()) {
				FacebookManager.ReauthorizationFailed(new P31Error("no open session"));
				return;
			}
			Grant(permissions);
			FacebookManager.ReauthorizationSucceeded();
		}

		public static void logout() {
			File.Delete(DataFile.PathOf(SESSION_FILE));
		}

		static void Grant(string[] permissions) {
			var granted = getSessionPermissions().Cast<string>().Union(permissions);
			DataFile.Write(SESSION_FILE, new Dictionary<string, string> { { "permissions", string.Join(",", granted) } });
		}
	}

	/// <summary>
	/// The Graph API: "me/scores" read and written for the player, "/APP_ID/scores" for every
	/// player in the scores file; any other path answers an error.
	/// </summary>
	public class Facebook {
		public static readonly Facebook instance = new Facebook();
		const string SCORES_FILE = "facebook_scores.txt";

		public void graphRequest(string graphPath, Action<string, object> completionHandler) {
			graphRequest(graphPath, HTTPVerb.GET, null, completionHandler);
		}

		public void graphRequest(string graphPath, HTTPVerb httpMethod, Action<string, object> completionHandler) {
			graphRequest(graphPath, httpMethod, null, completionHandler);
		}

		public void graphRequest(string graphPath, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler) {
			if (!FacebookAndroid.isSessionValid()) {
				// Every answer comes synchronously, before graphRequest returns, whereas the real
				// plugin answers after a network request; errors here are plain strings.
				completionHandler("no open session", null);
				return;
			}
			List<string[]> players = ReadScores();
			bool appScores = graphPath.StartsWith("/") && graphPath.EndsWith("/scores");
			if (graphPath == "me/scores" && httpMethod == HTTPVerb.POST) {
				players.RemoveAll(p => p[0] == FacebookAndroid.PLAYER_ID);
				players.Add(new[] { FacebookAndroid.PLAYER_ID, FacebookAndroid.PLAYER_NAME, long.Parse(parameters["score"].ToString()).ToString() });
				File.WriteAllLines(DataFile.PathOf(SCORES_FILE), players.Select(p => string.Join(",", p)));
				completionHandler(null, new Dictionary<string, object> { { "success", true } });
			}
			else if (graphPath == "me/scores" || (appScores && httpMethod == HTTPVerb.GET)) {
				var data = players.Where(p => appScores || p[0] == FacebookAndroid.PLAYER_ID).Select(p => (object)new Dictionary<string, object> {
					{ "user", new Dictionary<string, object> { { "id", p[0] }, { "name", p[1] } } },
					{ "score", long.Parse(p[2]) }
				});
				completionHandler(null, new Dictionary<string, object> { { "data", data.ToList() } });
			}
			else {
				completionHandler("unknown path: " + graphPath, null);
			}
		}

		public void postImage(byte[] image, string message, Action<string, object> completionHandler) {
			string id = "photo_" + DateTime.Now.Ticks;
			File.WriteAllBytes(DataFile.PathOf("facebook_" + id + ".png"), image);
			completionHandler(null, new Dictionary<string, object> { { "id", id } });
		}

		static List<string[]> ReadScores() {
			string path = DataFile.PathOf(SCORES_FILE);
			if (!File.Exists(path)) {
				return new List<string[]>();
			}
			return File.ReadAllLines(path).Where(l => l.Trim() != "").Select(l => l.Split(',').Select(s => s.Trim()).ToArray()).ToList();
		}
	}

	public static class Utils {
		public static void logObject(object obj) {
			Console.WriteLine(Format(obj));
		}

		static string Format(object obj) {
			var dict = obj as Dictionary<string, object>;
			if (dict != null) {
				return "{" + string.Join(", ", dict.Select(kv => kv.Key + ": " + Format(kv.Value))) + "}";
			}
			var list = obj as List<object>;
			if (list != null) {
				return "[" + string.Join(", ", list.Select(Format)) + "]";
			}
			return obj == null ? "null" : obj.ToString();
		}
	}
}
