/*
 * Plays whole rounds of the game from the menu and checks what the scene shows after each step.
 * Each test sends waits, taps, clicks and back presses as strings to Do, then reads texts,
 * visibility, animator speeds and private fields of the live objects. Tests build on one another's
 * steps through StartRound and Answer, and some compare against the game's own delays, so a change
 * to those delays shows up here as failed timings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play {
	[Fact]
	public void TapStartsTheRound() {
		Launch();
		Do("wait 0.5", "click btnClassic");
		WaitFor(() => Application.loadedLevelName == "game");
		Do("wait 2");
		// Two seconds after the game scene loads, the tap prompt and the music are up while the
		// cage is still hidden, so the round has not begun.
		Assert.True(Shown("txtTapToStart") && Get<AudioSource>("MusicSource").isPlaying);
		Assert.False(Shown("Cage"));

		Do("tap", "wait 1.2");
		Assert.False(Shown("Overlay"));
		Assert.True(Shown("Cage") && Shown("txtScore"));
		WaitFor(TimerRuns);
		// Once the timer runs the tile is in place, and its x has settled at 0.
		Assert.Equal(0f, Get<RectTransform>("answer_1").anchoredPosition.x);
	}

	[Fact]
	public void ClassicRoundCountsTheScoreAndSpeedsUpUntilAWrongAnswer() {
		StartRound("btnClassic");
		Assert.Equal("CLASSIC", Text("txtMode"));
		Answer(true);
		Answer(true);
		Assert.Equal("2", Text("txtScore"));
		// Two correct answers raise the tile animator's speed to 1.1 and the cage speed to 0.2,
		// checked to three decimals.
		Assert.Equal(1.1f, Get<Animator>("answer_1").speed, 3);
		Assert.Equal(0.2f, (float)Field(Get<Game>("Game"), "m_cageSpeed"), 3);
		Do("show");
		// The regex needs the answer_2 line of the show listing to end right after speed=1.1, so a
		// longer number such as 1.15 fails it.
		Assert.Matches(@"answer_2 .*speed=1\.1\n", Output);
		Assert.Contains("  head speed=", Output);

		Answer(false);
		// After a wrong answer the game-over texts are up within 1.2 seconds, and the current
		// score keeps the 2 earned.
		Do("wait 1.2");
		Assert.Equal("Game Over", Text("txtGameOver"));
		Assert.Equal("2", Text("txtCurrentScore"));
	}

	[Fact]
	public void HackingRoundTakesTwoTapsPerPattern() {
		StartRound("btnHacking");
		Assert.Equal(new Vector2(470f, 256f), Get<RectTransform>("answer_1").sizeDelta);
		WaitFor(TimerRuns);
		int pattern = Tile();
		// The tile's pattern is read as two bits, high one first: pattern 2 gives btnOne (2 / 2 =
		// 1) and then btnZero (2 % 2 = 0).
		Do("click " + (pattern / 2 == 0 ? "btnZero" : "btnOne"), "wait 0.2");
		// Half a pattern scores nothing and leaves the timer running and the cage unshrunk at
		// scale 1.
		Assert.Equal("0", Text("txtScore"));
		Assert.True(TimerRuns());
		Assert.Equal(1f, Get<Transform>("Cage").localScale.x);
		Do("click " + (pattern % 2 == 0 ? "btnZero" : "btnOne"));
		Assert.Equal("1", Text("txtScore"));

		Answer(false);
		Assert.True(Shown("txtGameOver"));
	}

	[Fact]
	public void DebugRoundFlickersTheTileUntilItIsInPlace() {
		StartRound("btnDebug");
		var seen = new HashSet<string>();
		// Frames are stepped one at a time so that every sprite the tile shows before the timer
		// starts is seen.
		while (!TimerRuns()) {
			Sprite tile = Get<Image>("answer_1").overrideSprite;
			if (tile != null) {
				seen.Add(tile.name);
			}
			Engine.Frame();
		}
		// Both sprite names must turn up, and no third one.
		Assert.Equal(new[] { "black", "white" }, new SortedSet<string>(seen));
		Answer(true);
		Assert.Equal("1", Text("txtScore"));
	}

	[Fact]
	public void WrongAnswerEndsTheRoundAndKeepsTheBestScoreAcrossRuns() {
		StartRound("btnClassic");
		Answer(true);
		Answer(true);
		Answer(false);
		// The first round sets a best of 2 and flags a new best; the second, scoring 1, keeps the
		// best at 2 without the flag.
		Do("wait 1.5");
		Assert.Equal("Game Over", Text("txtGameOver"));
		Assert.Equal("2", Text("txtBestScore"));
		Assert.True(Shown("txtNewBest") && Shown("btnMenu") && Shown("btnRetry"));

		StartRound("btnClassic");
		Answer(true);
		Answer(false);
		Do("wait 1.5");
		Assert.Equal("1", Text("txtCurrentScore"));
		Assert.Equal("2", Text("txtBestScore"));
		Assert.False(Shown("txtNewBest"));
	}

	[Fact]
	public void TimeRunningOutEndsTheRound() {
		StartRound("btnClassic");
		WaitFor(TimerRuns);
		// Four seconds into the timer the cage has turned red; 1.6 seconds more bring up TimeUp,
		// and 0.6 after that the lost screen, with the cage gone.
		Do("wait 4");
		Assert.Equal(Color.red, Get<Image>("Cage").color);
		Do("wait 1.6");
		Assert.True(Shown("TimeUp"));
		Do("wait 0.6");
		Assert.True(Shown("GameLost"));
		Assert.False(Shown("Cage"));
	}

	[Fact]
	public void PauseAndResumeWithTheButtonTheBackKeyOrTheApp() {
		StartRound("btnClassic");
		WaitFor(TimerRuns);
		Do("click btnPause");
		Assert.True(Shown("Pause") && Shown("txtPaused"));
		Assert.False(Get<Button>("btnZero").interactable);
		float scale = Get<Transform>("Cage").localScale.y;
		// While paused the cage's scale stays put through a full second of waiting.
		Do("wait 1");
		Assert.Equal(scale, Get<Transform>("Cage").localScale.y);

		// The back key resumes as the pause button does and puts timeScale back to 1.
		Do("back");
		Assert.False(Shown("Pause"));
		Assert.Equal(1f, Time.timeScale);
		// An app pause and resume leaves the pause panel open rather than resuming play.
		Do("pause", "resume");
		Assert.True(Shown("Pause"));
		Do("click btnPause");
		Assert.False(Shown("Pause"));
		// Once resumed the timer moves again, so the cage has shrunk below the scale it had when
		// paused.
		Assert.True(Get<Transform>("Cage").localScale.y < scale);
	}

	[Fact]
	public void SoundTurnsOffAndOnInPause() {
		StartRound("btnClassic");
		Do("click btnPause", "click btnAudio");
		Assert.False(Get<AudioSource>("MusicSource").isPlaying);
		// Sound off stops the music, mutes AudioSource1, swaps the button sprite and stores 0
		// under audio_setting; turning it on again stores 1.
		Assert.Equal(0f, Get<AudioSource>("AudioSource1").volume);
		Assert.Equal("audio_off", Get<Image>("btnAudio").overrideSprite.name);
		Assert.Equal(0, PlayerPrefs.GetInt("audio_setting"));
		Do("click btnAudio");
		Assert.True(Get<AudioSource>("MusicSource").isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("audio_setting"));
	}

	[Fact]
	public void MenuFromPauseRestoresTime() {
		StartRound("btnClassic");
		Do("click btnPause", "click btnPauseMenu");
		Assert.Equal("menu", Application.loadedLevelName);
		// Leaving for the menu from pause must not carry the paused time scale into the menu.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void RetryAndMenuFromTheGameOverScreen() {
		StartRound("btnClassic");
		Answer(false);
		Do("wait 1.3", "click btnRetry", "wait 0.3");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.True(Shown("txtTapToStart"));
		Do("tap", "wait 1.1");
		Answer(false);
		Do("wait 1.3", "click btnMenu", "wait 0.3");
		Assert.Equal("menu", Application.loadedLevelName);
		// Counts every banner-hidden line over the whole test, from the first launch through both
		// game loads and the return to the menu.
		Assert.Equal(4 + 2, Count("AdMob: banner hidden"));
	}

	[Fact]
	public void MusicFadesAfterALoss() {
		StartRound("btnClassic");
		Answer(false);
		Do("wait 4");
		float volume = Get<AudioSource>("MusicSource").volume;
		// Four seconds after a loss the music is partway down, between 0.5 and 0.7; five seconds
		// later it rests at 0.2.
		Assert.InRange(volume, 0.5f, 0.7f);
		Do("wait 5");
		Assert.Equal(0.2f, Get<AudioSource>("MusicSource").volume);
	}

	[Fact]
	public void SpeedStopsAtEachModesCap() {
		StartRound("btnClassic");
		// Forty correct answers in classic reach the caps: tile animators at 2.8, the cage at 1
		// and the head at 3; twenty-six in hacking reach 2.2 and 0.85.
		for (int i = 0; i < 40; i++) {
			Answer(true);
		}
		Assert.Equal(2.8f, Get<Animator>("answer_2").speed);
		Assert.Equal(1f, (float)Field(Get<Game>("Game"), "m_cageSpeed"));
		Assert.Equal(3f, Get<Animator>("head").speed);

		StartRound("btnHacking");
		for (int i = 0; i < 26; i++) {
			Answer(true);
		}
		Assert.Equal(2.2f, Get<Animator>("answer_1").speed);
		Assert.Equal(0.85f, (float)Field(Get<Game>("Game"), "m_cageSpeed"));
	}

	[Fact]
	public void TapsAreIgnoredBeforeTheTileIsInPlaceOrWhilePaused() {
		StartRound("btnClassic");
		// Clicks before the tile is in place are dropped, so only the one answer after them
		// counts.
		Do("click btnZero", "click btnOne");
		Answer(true);
		Assert.Equal("1", Text("txtScore"));

		WaitFor(TimerRuns);
		Do("click btnPause");
		// onClick.Invoke calls the listeners whatever the button's interactable flag, so the game
		// script itself must drop these taps while paused.
		Get<Button>("btnZero").onClick.Invoke();
		Get<Button>("btnOne").onClick.Invoke();
		Do("click btnPause");
		Assert.False(Shown("txtGameOver"));
		Answer(true);
		Assert.Equal("2", Text("txtScore"));
	}

	[Fact]
	public void DecorationsMoveByTheClock() {
		Launch();
		float lineY = Get<RectTransform>("Line").anchoredPosition.y;
		float monitorY = Get<RawImage>("Monitor").uvRect.y;
		Do("wait 1");
		// In one second the scan line climbs more than 35 units and fades to an alpha of at most
		// 0.1, and the monitor texture scrolls down by 0.1.
		Assert.True(Get<RectTransform>("Line").anchoredPosition.y > lineY + 35f);
		Assert.InRange(Get<Image>("Line").color.a, 0f, 0.1f);
		Assert.Equal(monitorY - 0.1f, Get<RawImage>("Monitor").uvRect.y, 2);

		StartRound("btnClassic");
		float aspect = 1920f / 1080f;
		// With the stub's 1080 by 1920 screen the ratio is 1920 / 1080 = 1.7778, so the expected y
		// is 246.606 × 0.0028 + 3, about 3.685.
		Assert.Equal(246.606f * (aspect - 1.775f) + 3f, Get<RectTransform>("Character").anchoredPosition.y, 3);
		bool closed = false, open = false;
		// Over 300 frames the eye must be seen both closed and open at least once.
		for (int i = 0; i < 300; i++) {
			Engine.Frame();
			closed |= Shown("eyeClose");
			open |= !Shown("eyeClose");
		}
		Assert.True(closed && open);
		Answer(true);
		// One correct answer speeds the head animator up to 1.1, as it does the tiles.
		Assert.Equal(1.1f, Get<Animator>("head").speed);
	}
}
