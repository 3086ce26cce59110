// Stand-in for the Google Play games services plugin and its service, a sign-in service:
// authenticate always signs the player in. The sign-in, each leaderboard's best score and the
// unlocked achievements are kept in play_games.txt in persistentDataPath.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GPGManager {
	public static event Action<string> authenticationSucceededEvent;

	internal static void AuthenticationSucceeded(string playerId) {
		if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId);
	}
}

public static class PlayGameServices {
	const string FILE = "play_games.txt";

	public static void enableDebugLog(bool shouldEnable) { }

	public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews) { }

	public static bool isSignedIn() {
		return DataFile.Read(FILE).ContainsKey("signed_in");
	}

	public static void authenticate() {
		Keep("signed_in", "player");
		GPGManager.AuthenticationSucceeded("player");
	}

	/// <summary>
	/// Keeps the best score of each leaderboard.
	/// </summary>
	public static void submitScore(string leaderboardId, long score) {
		string best;
		if (!DataFile.Read(FILE).TryGetValue("leaderboard " + leaderboardId, out best) || long.Parse(best) < score) {
			Keep("leaderboard " + leaderboardId, score.ToString());
		}
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification) {
		Keep("achievement " + achievementId, "unlocked");
	}

	public static void showLeaderboards() {
		Show("leaderboard ");
	}

	public static void showAchievements() {
		Show("achievement ");
	}

	static void Keep(string key, string value) {
		Dictionary<string, string> kept = DataFile.Read(FILE);
		kept[key] = value;
		DataFile.Write(FILE, kept);
	}

	static void Show(string prefix) {
		Debug.Log("Play games: " + prefix.Trim() + "s");
		foreach (KeyValuePair<string, string> kv in DataFile.Read(FILE)) {
			if (kv.Key.StartsWith(prefix)) {
				Debug.Log("  " + kv.Key.Substring(prefix.Length) + ": " + kv.Value);
			}
		}
	}
}
