/*
 * Checks single rules without playing a round: score packing round trips, first-run prefs and the
 * launch count, and how FacebookLeaderboard's private Graph callbacks, reached by reflection,
 * treat missing, empty and failed results.
 */
using System.Collections.Generic;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

public class RuleTests : Play {
	[Fact]
	public void ScorePackerKeepsEachModesPartApart() {
		// Each part reads back unchanged; 8191 and 511 are the top values tried for modes 1 and 2,
		// and mode 4 reads 0.
		int packed = ScorePacker.GetPackedScoreFrom(100, 5, 2);
		Assert.Equal(8429668, packed);
		Assert.Equal(100, ScorePacker.GetScoreForMode(packed, 1));
		Assert.Equal(5, ScorePacker.GetScoreForMode(packed, 2));
		Assert.Equal(2, ScorePacker.GetScoreForMode(packed, 3));

		int full = ScorePacker.GetPackedScoreFrom(8191, 511, 500);
		Assert.Equal(8191, ScorePacker.GetScoreForMode(full, 1));
		Assert.Equal(511, ScorePacker.GetScoreForMode(full, 2));
		Assert.Equal(500, ScorePacker.GetScoreForMode(full, 3));
		Assert.Equal(0, ScorePacker.GetScoreForMode(full, 4));
	}

	[Fact]
	public void ScoreWritesFirstRunDefaultsAndCountsEachLaunchOnce() {
		Launch();
		Assert.Contains("first_run=1", ReadData("PlayerPrefs.txt"));
		Assert.Contains("audio_setting=1", ReadData("PlayerPrefs.txt"));
		Assert.Contains("best_score_debug=0", ReadData("PlayerPrefs.txt"));
		Assert.Equal(1, PlayerPrefs.GetInt("run_count"));
		Get<Score>("Score").SetAudio(0);
		Do("wait 0.5", "click btnHacking");
		WaitFor(() => Application.loadedLevelName == "game");
		// Loading the game scene is not a launch; only the next Launch on the same data folder
		// counts, and the audio choice survives it.
		Assert.Equal(1, PlayerPrefs.GetInt("run_count"));

		Launch();
		Assert.Equal(2, PlayerPrefs.GetInt("run_count"));
		Assert.Equal(0, PlayerPrefs.GetInt("audio_setting"));
	}

	[Fact]
	public void FacebookLeaderboardLogsOutOnAMissingGraphResultAndWaitsOnAnEmptyOne() {
		Launch("game");
		FacebookLeaderboard fb = Get<FacebookLeaderboard>("FacebookLeaderboard");
		MethodInfo onScore = typeof(FacebookLeaderboard).GetMethod("OnGetScoreComplete", BindingFlags.Instance | BindingFlags.NonPublic);
		MethodInfo onBoard = typeof(FacebookLeaderboard).GetMethod("OnLeaderboardComplete", BindingFlags.Instance | BindingFlags.NonPublic);
		// A null result with an error, and a result without "data", both log out, show the
		// Facebook button and clear the logged-once flag; the session file is rewritten first so
		// each case starts logged in.
		foreach (object missing in new object[] { null, new Dictionary<string, object>() }) {
			WriteData("facebook_session.txt", "permissions=email");
			fb.m_scoreScript.SetFBLoggedOnce(1);
			fb.m_btnFb_GO.SetActive(false);
			onScore.Invoke(fb, new object[] { missing == null ? "no app" : null, missing });
			Assert.False(FacebookAndroid.isSessionValid());
			Assert.True(fb.m_btnFb_GO.activeSelf);
			Assert.Equal(0, fb.m_scoreScript.GetFBLoggedOnce());
		}

		WriteData("facebook_session.txt", "permissions=email");
		fb.m_scoreScript.SetFBLoggedOnce(1);
		// A "data" key, even a null one, keeps the session and the flag.
		onScore.Invoke(fb, new object[] { null, new Dictionary<string, object> { { "data", null } } });
		Assert.True(FacebookAndroid.isSessionValid());
		Assert.Equal(1, fb.m_scoreScript.GetFBLoggedOnce());

		onBoard.Invoke(fb, new object[] { "no app", null });
		onBoard.Invoke(fb, new object[] { null, new Dictionary<string, object> { { "data", new List<object>() } } });
		Assert.False(fb.m_fbDisplay_GO.activeSelf);
	}
}
