/*
 * Checks the menu scene through the same scripted host: the mode buttons sliding in, the settings,
 * reset, credits and exit panels with their back-key handling, the stored sound setting and best
 * scores, the social links and the typed loading text before the game loads. Several tests open
 * settings with the same steps: half a second of wait, a click, then 0.6 seconds for the panel to
 * open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play {
	[Fact]
	public void StartSlidesInTheModeButtonsAppliesSoundAndDecoratesForChristmas() {
		Launch();
		Assert.True(Shown("btnClassic"));
		Assert.False(Shown("btnHacking"));
		Do("click btnClassic");
		// A click before the slide-in ends finds the button unable to take clicks, and the host
		// says so in its output.
		Assert.Contains("btnClassic takes no clicks now", Output);
		Do("wait 0.4");
		Assert.True(Shown("btnHacking") && Shown("btnDebug"));
		Assert.Equal(1f, Get<AudioSource>("AudioSource1").volume);

		// The expected state of the hat and snow is computed from the current date, so the test
		// holds on either side of the Christmas window.
		bool christmas = DateTime.Now.Month == 12 && DateTime.Now.Day >= 15;
		Do("wait 1");
		Assert.Equal(christmas, Shown("Hat"));
		Assert.Equal(christmas, Shown("snow1"));
	}

	[Fact]
	public void SettingsOpenWithAPulsingButtonAndClose() {
		Launch();
		Do("wait 0.5", "click btnSettings", "wait 0.6");
		Assert.True(Shown("btnAudioOn") && Shown("btnReset") && Shown("btnCredits"));
		Assert.False(Shown("btnClassic"));
		// While settings is open its button pulses wider than its resting 256, and it returns to
		// exactly 256 once closed.
		Assert.True(Get<RectTransform>("btnSettings").sizeDelta.x > 256f);

		Do("click btnSettings", "wait 0.5");
		Assert.False(Shown("Settings"));
		Assert.True(Shown("btnDebug"));
		Assert.Equal(256f, Get<RectTransform>("btnSettings").sizeDelta.x);
		Do("show");
		Assert.Contains("  btnSettings size=(256, 256)\n", Output);
		Assert.Contains("  Monitor scroll=(0, -0.", Output);
	}

	[Fact]
	public void SoundOffAndOnIsKeptForTheNextRun() {
		Launch();
		Do("wait 0.5", "click btnSettings", "wait 0.6", "click btnAudioOn");
		Assert.True(Shown("btnAudioOff"));
		Assert.Equal(0f, Get<AudioSource>("AudioSource1").volume);

		// The sound setting chosen in one launch is applied on the next, in both directions.
		Launch();
		Assert.Equal(0f, Get<AudioSource>("AudioSource1").volume);
		Do("wait 0.5", "click btnSettings", "wait 0.6", "click btnAudioOff");
		Launch();
		Assert.Equal(1f, Get<AudioSource>("AudioSource1").volume);
	}

	[Fact]
	public void ResetScoresAsksFirst() {
		Launch();
		// Mode 1 is stored under best_score_classic, as the reads below show.
		Get<Score>("Score").SetBestScoreForMode(1, 42);
		Do("wait 0.5", "click btnSettings", "wait 0.6", "click btnReset");
		Assert.True(Shown("Reset"));
		Assert.False(Shown("btnCredits"));
		// No leaves the score untouched; Yes clears it to 0 and shows a success text that is gone
		// within 1.3 seconds.
		Do("click btnResetNo");
		Assert.False(Shown("Reset"));
		Assert.Equal(42, PlayerPrefs.GetInt("best_score_classic"));

		Do("click btnReset", "click btnResetYes");
		Assert.Equal(0, PlayerPrefs.GetInt("best_score_classic"));
		Assert.True(Shown("txtResetSuccess") && Shown("btnCredits"));
		Do("wait 1.3");
		Assert.False(Shown("txtResetSuccess"));
	}

	[Fact]
	public void CreditsCloseByCancelOrAnyTouch() {
		Launch();
		Do("wait 0.5", "click btnSettings", "wait 0.6", "click btnCredits");
		Assert.True(Shown("Credits"));
		Assert.False(Shown("btnSettings") || Shown("BottomButtons"));
		Do("click btnCreditsCancel", "wait 0.6");
		Assert.False(Shown("Credits"));
		Assert.True(Shown("btnSettings") && Shown("btnCredits"));

		// Any touch, not only the cancel button, closes the credits.
		Do("click btnCredits", "tap");
		Assert.False(Shown("Credits"));
	}

	[Fact]
	public void ExitPromptQuitsOnYesAndReturnsOnNo() {
		Launch();
		// A back press in the first half second is ignored; after that the exit prompt opens and
		// hides the menu buttons.
		Do("back");
		Assert.False(Shown("Exit"));
		Do("wait 0.5", "back");
		Assert.True(Shown("Exit"));
		Assert.False(Shown("btnClassic") || Shown("BottomButtons"));
		Do("click btnExitNo", "wait 0.5");
		Assert.False(Shown("Exit"));
		Assert.True(Shown("btnDebug") && Shown("BottomButtons"));
		Assert.False(Engine.quitRequested);

		Do("back", "click btnExitYes");
		Assert.True(Engine.quitRequested);
		Launch();
		// A second back press while the prompt is open quits, as Yes does.
		Do("wait 0.5", "back", "back");
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void BackKeyClosesEachSettingsPanel() {
		Launch();
		// Each back press closes only the innermost open panel: reset, then credits, then
		// settings, and never quits.
		Do("wait 0.5", "click btnSettings", "wait 0.6", "click btnReset", "back");
		Assert.False(Shown("Reset"));
		Assert.True(Shown("btnReset"));
		Do("click btnCredits", "back", "wait 0.6");
		Assert.False(Shown("Credits"));
		Assert.True(Shown("btnCredits"));
		Do("back", "wait 0.5");
		Assert.False(Shown("Settings"));
		Assert.True(Shown("btnClassic"));
		Assert.False(Engine.quitRequested);
	}

	[Fact]
	public void SocialButtonsOpenTheirAddresses() {
		Launch();
		// Each click should print one OpenURL line, which is all the stub Application.OpenURL
		// does.
		Do("wait 0.5", "click btnYoutube", "click btnFacebook", "click btnTwitter", "click btnMoreGames");
		Assert.Contains("OpenURL: http://www.youtube.com/user/ExampleStudio/videos", Output);
		Assert.Contains("OpenURL: https://www.facebook.com/examplegame", Output);
		Assert.Contains("OpenURL: https://twitter.com/ExampleGame", Output);
		Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en", Output);
	}

	[Fact]
	public void ModeButtonTypesLoadingAndLoadsTheGameInThatMode() {
		Launch();
		Do("wait 0.5", "click btnDebug");
		// The loading text is typed a letter at a time, starting with L, until it reads
		// Loading..., and then the game scene loads in the chosen mode.
		Assert.Equal("L", Text("txtLoading"));
		WaitFor(() => Text("txtLoading") == "Loading...");
		WaitFor(() => Application.loadedLevelName == "game");
		Do("wait 0.1");
		Assert.Equal("DE-BUG", Text("txtMode"));
		Assert.True(Count("AdMob: banner hidden") >= 4);
	}
}
