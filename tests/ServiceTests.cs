/*
 * Plays whole rounds and checks what reaches the services as the host records them: Play Games
 * entries in play_games.txt, Kiip and AdMob lines on the console, Facebook scores and photos in
 * the data folder, and Tag Manager values from a container file.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ServiceTests : Play {
	string[] Kept(string prefix) {
		return ReadData("play_games.txt").Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Trim()).ToArray();
	}

	[Fact]
	public void LeaderboardsAndAchievementsSignInThenShowTheScoresPosted() {
		StartRound("btnClassic");
		Answer(true);
		Answer(false);
		// Before any sign-in the round posts nothing; clicking Achievements on the menu signs in,
		// and the next round's score of 2 then shows on the leaderboard.
		Assert.Empty(Kept("leaderboard"));

		Launch();
		Do("wait 0.5", "click btnAchievements");
		Assert.Contains("Play games: achievements", Output);
		StartRound("btnClassic");
		Answer(true);
		Answer(true);
		Answer(false);
		Do("wait 1.3", "click btnMenu", "wait 1", "click btnLeaderboards");
		Assert.Contains("Play games: leaderboards\n  YOUR_LEADERBOARD_ID_1: 2\n", Output);
	}

	[Fact]
	public void GameOverUnlocksAchievementsSavesKiipMomentsAndCapsFacebookScoresPerMode() {
		var rounds = new (string mode, int score, string achievements, bool kiip, int fb)[] {
			("btnClassic", 250, "", false, 250), ("btnClassic", 251, "1", true, 251), ("btnClassic", 1500, "1", true, 1500),
			("btnClassic", 1501, "1 2", true, 1501), ("btnClassic", 9000, "1 2", true, 8000),
			("btnHacking", 50, "", false, 50), ("btnHacking", 51, "", true, 51), ("btnHacking", 100, "", true, 100),
			("btnHacking", 101, "3", true, 101), ("btnHacking", 500, "3", true, 500), ("btnHacking", 501, "3 4", true, 500),
			("btnDebug", 50, "", false, 50), ("btnDebug", 51, "5", true, 51), ("btnDebug", 250, "5", true, 250),
			("btnDebug", 251, "5 6", true, 251), ("btnDebug", 600, "5 6", true, 500),
		};
		FieldInfo score = typeof(Game).GetField("m_score", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (var round in rounds) {
			// A new device per row keeps bests and achievements from carrying over; clicking
			// Leaderboards first signs in so results are recorded.
			NewDevice();
			Launch();
			Do("wait 0.5", "click btnLeaderboards");
			StartRound(round.mode);
			WaitFor(TimerRuns);
			// The score is set while the timer runs and a wrong answer ends the round with it:
			// classic 9000 unlocks 1 and 2, saves a Kiip moment, posts 9000 to the leaderboard and
			// 8000 to Facebook.
			score.SetValue(Get<Game>("Game"), round.score);
			int moments = Count("Kiip: moment saved: new_high_score");
			Answer(false);
			string ids = string.Join(" ", Kept("achievement").Select(l => l.Substring("achievement YOUR_ACHIEVEMENT_ID_".Length, 1)));
			Assert.Equal(round.achievements, ids);
			Assert.Equal(round.kiip, Count("Kiip: moment saved: new_high_score") > moments);
			Assert.Equal(round.fb, FacebookLeaderboard.myGameScore);
			Assert.Contains("leaderboard YOUR_LEADERBOARD_ID_" + Menu.m_gameMode + "=" + round.score, Kept("leaderboard"));
		}

		// StartRound relaunches on the last row's device, whose debug best is 600, so 300 saves no
		// Kiip moment.
		StartRound("btnDebug");
		WaitFor(TimerRuns);
		score.SetValue(Get<Game>("Game"), 300);
		int before = Count("Kiip: moment saved: new_high_score");
		Answer(false);
		Assert.Equal(before, Count("Kiip: moment saved: new_high_score"));
	}

	[Fact]
	public void MenuAdsFollowTheLaunchCount() {
		for (int launch = 1; launch <= 4; launch++) {
			Launch();
			Assert.Equal(launch, Count("AdMob: banner shown"));
			// Output is never cleared, so counts are running totals: a banner each launch, the
			// interstitial only on the third.
			Assert.Equal(launch >= 3 ? 1 : 0, Count("AdMob: interstitial shown"));
			Assert.False(Shown("btnAdACF"));
		}
		WriteData("GTM-XXXXX.txt", "acf_released=1\nacf_link=https://example.com/game\n");
		Launch();
		// With acf_released set, the fifth launch shows no banner but shows the ACF button, which
		// opens acf_link.
		Assert.Equal(4, Count("AdMob: banner shown"));
		Assert.Equal("Play!", Text("txtACFStatus"));
		Do("wait 0.5", "click btnAdACF");
		Assert.Contains("OpenURL: https://example.com/game", Output);
	}

	[Fact]
	public void EveryFifthGameOverShowsAnInterstitial() {
		StartRound("btnClassic");
		for (int loss = 1; loss <= 5; loss++) {
			Answer(false);
			Do("wait 2.1");
			// The running count stays 0 through four losses and reaches 1 on the fifth; retry then
			// taps to start again.
			Assert.Equal(loss == 5 ? 1 : 0, Count("AdMob: interstitial shown"));
			Do("click btnRetry", "wait 0.3", "tap", "wait 1.1");
		}
	}

	[Fact]
	public void FacebookLeaderboardPostsThePackedScoresAndShowsTheTopFive() {
		Launch();
		Get<Score>("Score").SetBestScoreForMode(2, 7);
		Get<Score>("Score").SetBestScoreForMode(3, 2);
		// Alice's value is the packing checked in RuleTests and shows as 100; the player's 3 and
		// Fay's 30 fall below fifth place.
		WriteData("facebook_scores.txt", "2001,Alice,8429668\n2002,Bob,50\n2003,Carol,70\n2004,Dan,60\n2005,Eve,40\n2006,Fay,30\n");
		StartRound("btnClassic");
		Answer(true);
		Answer(true);
		Answer(true);
		Answer(false);
		Do("wait 1.3", "click btnFacebookLeaderboard", "wait 0.1");
		Assert.Contains("100001,Player,8445955", ReadData("facebook_scores.txt"));
		Assert.Equal(new[] { "100", "70", "60", "50", "40" }, Enumerable.Range(1, 5).Select(i =>
			GameObject.Find("FacebookDisplay").transform.Find(i.ToString()).Find("score").GetComponent<UnityEngine.UI.Text>().text));
		Assert.False(Shown("txtFacebook"));
		Do("click btnFacebookCancel");
		Assert.False(Shown("FacebookDisplay"));
		Assert.True(Shown("btnFacebookLeaderboard"));

		Do("click btnRetry", "wait 0.3", "tap", "wait 1.1");
		for (int i = 0; i < 5; i++) {
			Answer(true);
		}
		Answer(false);
		Do("wait 0.1");
		// Five right answers lift the classic best from 3 to 5 and the posted value by 2; after
		// this game over the board shows without a click.
		Assert.Contains("100001,Player,8445957", ReadData("facebook_scores.txt"));
		Assert.True(Shown("FacebookDisplay"));
	}

	[Fact]
	public void FacebookShareBlocksInputWhileItPostsTheScreen() {
		StartRound("btnClassic");
		Answer(false);
		Do("wait 1.6", "click btnShare");
		// While the post runs the loading circle blocks Retry; then the success text shows, a
		// photo file is saved, and the text clears later.
		Assert.True(Shown("LoadingCircle"));
		Do("click btnRetry");
		Assert.Contains("btnRetry takes no clicks now", Output);
		Do("wait 1.1");
		Assert.Equal("Share successful !", Text("txtShare"));
		Assert.False(Shown("LoadingCircle"));
		Assert.NotEmpty(Directory.GetFiles(m_data, "facebook_photo_*.png"));
		Do("wait 2.6");
		Assert.False(Shown("txtShare"));
	}

	[Fact]
	public void TagManagerScreensShowTheContainersValues() {
		Launch("tagmanager");
		// The file is written after the scene loads, so buttons read it at click time; the first
		// six show labels, the last three write to the console, device id as an empty line.
		WriteData("GTM-XXXXX.txt", "ConstantString=hello\nStringValue=world\nLongValue=42\nDoubleValue=2.5\nBoolValue=true\n" +
			"screen resolution=1080x1920\nTestMacro=macro\napp version=1.2\n");
		Do("click Get constant string", "click Get collection string", "click Get collection long", "click Get collection double",
			"click Get collection boolean", "click Get screen resolution", "click Get string", "click app version", "click device id");
		Assert.Equal(new[] { "[label] hello", "[label] world", "[label] 42", "[label] 2.5", "[label] True", "[label] 1080x1920" },
			Engine.gui.Where(l => l.StartsWith("[label]")));
		Assert.Contains("macro\n1.2\n\n", Output);
		Assert.DoesNotContain("no button", Output);
	}
}
