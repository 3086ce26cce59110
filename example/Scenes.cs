// The host's part: the game's scenes, built in code as the scripts expect to find them, with
// every field the scripts read wired and every button handed to its handler.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each builder runs inside Engine.LoadScene while building is flagged, so the components added
/// here get Awake and OnEnable only after the builder returns. Fields can therefore be wired after
/// AddComponent without a script finding them unset in Awake.
/// </summary>
public static class Scenes {
	/// <summary>
	/// This is the x position where answer tiles start and the end position given to their pop and
	/// fade clips; the move_in clips are given the origin instead.
	/// </summary>
	const float REST_X = 600f;

	public static void Register() {
		// These names are what Host.Boot passes to Engine.LoadScene; Host.Main starts menu by
		// default.
		SceneManager.Register("menu", BuildMenu);
		SceneManager.Register("game", BuildGame);
		SceneManager.Register("tagmanager", BuildTagManager);
	}

	/// <summary>
	/// A null parent makes a root, which show lists at top level. An object made inactive stays
	/// unwoken until something activates it, because SetActive does not propagate while a scene is
	/// building.
	/// </summary>
	static GameObject Make(string name, Transform parent, bool active = true) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		go.SetActive(active);
		return go;
	}

	static Text MakeText(string name, Transform parent, string text, bool active = true) {
		Text txt = Make(name, parent, active).AddComponent<Text>();
		txt.text = text;
		return txt;
	}

	/// <summary>
	/// onClick takes a UnityAction rather than a System.Action, so the handler is wrapped in a
	/// lambda.
	/// </summary>
	static Button MakeButton(string name, Transform parent, Action onClick, bool active = true) {
		GameObject go = Make(name, parent, active);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		button.onClick.AddListener(() => onClick());
		return button;
	}

	static T Add<T>(string name, Transform parent, bool active = true) where T : Component {
		return Make(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// The objects both game scenes share: camera, sound, canvas, scores, leaderboards, the
	/// scrolling line.
	/// </summary>
	static Transform MakeCommon() {
		Add<Camera>("Main Camera", null);
		Add<AudioSource>("AudioSource1", null);
		GameObject canvas = Make("Canvas", null);
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<GraphicRaycaster>();
		Add<Score>("Score", null);
		Add<Leaderboards>("Leaderboards", null);
		Add<Image>("Line", canvas.transform).gameObject.AddComponent<Line>();
		return canvas.transform;
	}

	/// <summary>
	/// Puts both ad components on one Ads root; the caller gets the AdMobPlugin through out and the
	/// AdmobAndroid as the result, and may drop either.
	/// </summary>
	static AdmobAndroid MakeAds(out AdMobPlugin ads) {
		GameObject go = Make("Ads", null);
		ads = go.AddComponent<AdMobPlugin>();
		return go.AddComponent<AdmobAndroid>();
	}

	static void BuildMenu() {
		Transform canvas = MakeCommon();
		// The menu and tagmanager scenes create a TagManagerObject; the game scene does not.
		Add<TagManagerObject>("TagManagerObject", null);
		Menu menu = Add<Menu>("Menu", null);
		AdMobPlugin ads;
		AdmobAndroid admob = MakeAds(out ads);
		// The ad button starts inactive, so its status text stays hidden and unwoken until the
		// button is activated, even though the text is active in itself.
		admob.m_ad_acf_GO = MakeButton("btnAdACF", canvas, menu.OnClickAdACF, false).gameObject;
		admob.m_ACF_status_txt = MakeText("txtACFStatus", admob.m_ad_acf_GO.transform, "Soon");

		menu.m_canvas = canvas.GetComponent<Canvas>();
		// Find already works during the build because MakeCommon created Score.
		menu.m_score_GO = GameObject.Find("Score");
		menu.m_ads = ads;
		menu.m_sndWhoosh = new AudioClip("whoosh");
		menu.m_sndBtnPress = new AudioClip("button");
		menu.m_title_GO = Add<Animator>("Title", canvas).gameObject;
		menu.m_hat_GO = Make("Hat", menu.m_title_GO.transform, false);
		menu.m_social_GO = Add<Animator>("Social", canvas).gameObject;
		MakeButton("btnYoutube", menu.m_social_GO.transform, menu.OnClickYoutube);
		MakeButton("btnFacebook", menu.m_social_GO.transform, menu.OnClickFacebook);
		MakeButton("btnTwitter", menu.m_social_GO.transform, menu.OnClickTwitter);

		// The three mode buttons and the loading text start inactive and stay out of show until a
		// script activates them.
		menu.m_btnClassic = MakeButton("btnClassic", canvas, menu.OnClickNormal, false).gameObject;
		menu.m_btnHacking = MakeButton("btnHacking", canvas, menu.OnClickHacker, false).gameObject;
		menu.m_btnDebug = MakeButton("btnDebug", canvas, menu.OnClickDebug, false).gameObject;
		menu.m_txtLoading = MakeText("txtLoading", canvas, "", false);

		menu.m_btnSettings_GO = MakeButton("btnSettings", canvas, menu.OnClickSettings).gameObject;
		// This is the only size set in the menu, so show prints size= for this button alone.
		menu.m_btnSettings_GO.GetComponent<RectTransform>().sizeDelta = new Vector2(256f, 256f);
		menu.m_settings = Make("Settings", canvas, false);
		Transform settings = menu.m_settings.transform;
		// Both audio buttons call the same handler, and both start inactive; showing one of them
		// is left to Menu.
		menu.m_btnAudioOn = MakeButton("btnAudioOn", settings, menu.OnClickAudio, false).gameObject;
		menu.m_btnAudioOff = MakeButton("btnAudioOff", settings, menu.OnClickAudio, false).gameObject;
		menu.m_btnReset = MakeButton("btnReset", settings, menu.OnClickReset, false).gameObject;
		menu.m_btnCredits = MakeButton("btnCredits", settings, menu.OnClickCredits, false).gameObject;

		// Reset, Credits and Exit are inactive panels with active children, so activating a panel
		// is enough to reveal its text and buttons.
		menu.m_reset = Make("Reset", canvas, false);
		MakeText("txtReset", menu.m_reset.transform, "Reset all best scores?");
		MakeButton("btnResetYes", menu.m_reset.transform, menu.OnClickResetYes);
		MakeButton("btnResetNo", menu.m_reset.transform, menu.OnClickResetNo);
		menu.m_resetSuccess_GO = MakeText("txtResetSuccess", canvas, "Scores reset", false).gameObject;

		menu.m_credits = Make("Credits", canvas, false);
		MakeText("txtCredits", menu.m_credits.transform, "Credits");
		MakeButton("btnCreditsCancel", menu.m_credits.transform, menu.OnClickCreditsCancel);

		menu.m_exit_GO = Make("Exit", canvas, false);
		MakeText("txtExit", menu.m_exit_GO.transform, "Exit the game?");
		MakeButton("btnExitYes", menu.m_exit_GO.transform, menu.OnExitYes);
		MakeButton("btnExitNo", menu.m_exit_GO.transform, menu.OnExitNo);

		menu.m_bottom_buttons_GO = Make("BottomButtons", canvas);
		// The handler sits on its own root and reaches the menu through m_menuScript. Its two
		// buttons and btnMoreGames are under BottomButtons, which is active.
		LeaderboardsBtnHandler handler = Add<LeaderboardsBtnHandler>("LeaderboardsBtnHandler", null);
		handler.m_menuScript = menu;
		MakeButton("btnLeaderboards", menu.m_bottom_buttons_GO.transform, handler.OnClickLeaderboards);
		MakeButton("btnAchievements", menu.m_bottom_buttons_GO.transform, handler.OnClickAchievements);
		MakeButton("btnMoreGames", menu.m_bottom_buttons_GO.transform, menu.OnClickMoreGames);

		// Snow gets six children, all starting inactive.
		Snow snow = Add<Snow>("Snow", canvas);
		snow.m_snow1_GO = Make("snow1", snow.transform, false);
		snow.m_snow2_GO = Make("snow2", snow.transform, false);
		snow.m_snow3_GO = Make("snow3", snow.transform, false);
		snow.m_snow4_GO = Make("snow4", snow.transform, false);
		snow.m_snow5_GO = Make("snow5", snow.transform, false);
		snow.m_snow6_GO = Make("snow6", snow.transform, false);
		// show reports this RawImage with scroll= once its uvRect offset moves off zero.
		Add<RawImage>("Monitor", canvas).gameObject.AddComponent<ScrollMonitor>();
	}

	/// <summary>
	/// Each tile starts at (REST_X, 0) and carries an Answer script. The two move_in clips are
	/// given 0.3, the origin and TriggerAnswerStop; the pop and fade clips are given 0.15, REST_X
	/// and null.
	/// </summary>
	static GameObject MakeTile(string name, Transform parent) {
		GameObject tile = Make(name, parent);
		tile.GetComponent<RectTransform>().anchoredPosition = new Vector2(REST_X, 0f);
		tile.AddComponent<Image>();
		Animator anim = tile.AddComponent<Animator>();
		anim.AddClip("move_in", 0.3f, new Vector2(0f, 0f), "TriggerAnswerStop");
		anim.AddClip("move_in_scale", 0.3f, new Vector2(0f, 0f), "TriggerAnswerStop");
		anim.AddClip("pop_in", 0.15f, new Vector2(REST_X, 0f), null);
		anim.AddClip("fade_out", 0.15f, new Vector2(REST_X, 0f), null);
		anim.AddClip("fade_out_scale", 0.15f, new Vector2(REST_X, 0f), null);
		tile.AddComponent<Answer>();
		return tile;
	}

	static void BuildGame() {
		Transform canvas = MakeCommon();
		// Only the game scene has a MusicSource.
		Add<AudioSource>("MusicSource", null);
		// AudioSource1 and Score already exist here because MakeCommon ran first.
		AudioSource sound = GameObject.Find("AudioSource1").GetComponent<AudioSource>();
		Score score = GameObject.Find("Score").GetComponent<Score>();
		Game game = Add<Game>("Game", null);
		// The AdMobPlugin goes straight into game.m_ads, and the returned AdmobAndroid is not
		// kept.
		MakeAds(out game.m_ads);

		game.m_black_spr = new Sprite("black");
		game.m_white_spr = new Sprite("white");
		game.m_pattern_0_spr = new Sprite("pattern_0");
		game.m_pattern_1_spr = new Sprite("pattern_1");
		game.m_pattern_2_spr = new Sprite("pattern_2");
		game.m_pattern_3_spr = new Sprite("pattern_3");
		game.m_audioOn_sprite = new Sprite("audio_on");
		game.m_audioOff_sprite = new Sprite("audio_off");
		game.m_sndBestScore = new AudioClip("best_score");
		game.m_sndTimeUp = new AudioClip("time_up");
		game.m_sndBtnPress = new AudioClip("button");
		game.m_sndGameOver = new AudioClip("game_over");

		game.m_modeTxt = MakeText("txtMode", canvas, "");
		Character character = Add<Character>("Character", canvas);
		Transform body = character.transform;
		character.m_head_GO = Add<Animator>("head", body).gameObject;
		character.m_frontHand_GO = Add<Animator>("frontHand", body).gameObject;
		character.m_backHand_GO = Add<Animator>("backHand", body).gameObject;
		// Of the head's four children only glare starts active.
		character.m_eyeClose_GO = Make("eyeClose", character.m_head_GO.transform, false);
		character.m_sadFace_GO = Make("sadFace", character.m_head_GO.transform, false);
		character.m_glare_GO = Make("glare", character.m_head_GO.transform);
		character.m_hat_GO = Make("hat", character.m_head_GO.transform, false);
		game.m_charScript = character;

		// Cage starts inactive, while both tiles and the zero and one buttons start active.
		game.m_cage_GO = Add<Image>("Cage", canvas, false).gameObject;
		game.m_answer_1_GO = MakeTile("answer_1", canvas);
		game.m_answer_2_GO = MakeTile("answer_2", canvas);
		game.m_btn_zero = MakeButton("btnZero", canvas, game.OnClickZero);
		game.m_btn_one = MakeButton("btnOne", canvas, game.OnClickOne);
		// The score display and the pause panel start hidden. btnPause is active, and the panel's
		// two buttons show once the panel is activated.
		game.m_score_GO = Make("ScoreDisplay", canvas, false);
		game.m_txtScore = MakeText("txtScore", game.m_score_GO.transform, "0");
		game.m_btnPause = MakeButton("btnPause", canvas, game.OnClickPause);
		game.m_pause_GO = Make("Pause", canvas, false);
		game.m_audioBtn_GO = MakeButton("btnAudio", game.m_pause_GO.transform, game.OnClickAudio).gameObject;
		MakeButton("btnPauseMenu", game.m_pause_GO.transform, game.OnClickPauseToMenu);
		game.m_gamePausedText_GO = MakeText("txtPaused", canvas, "Paused", false);

		// Overlay and its tap-to-start text are active at load; TimeUp, the game-over text and
		// GameLost are not.
		game.m_overlay = Add<Animator>("Overlay", canvas).gameObject;
		game.m_tapToStart = MakeText("txtTapToStart", game.m_overlay.transform, "Tap to start").gameObject;
		game.m_timeup_GO = Add<Animator>("TimeUp", canvas, false).gameObject;
		MakeText("txtTimeUp", game.m_timeup_GO.transform, "Time up!");
		game.m_gameOver_GO = MakeText("txtGameOver", canvas, "", false).gameObject;

		// Menu, retry and share are inactive in themselves inside the inactive GameLost panel.
		// Activating the panel alone therefore shows the score texts and the Facebook leaderboard
		// button, but not those three.
		game.m_gameLost_GO = Make("GameLost", canvas, false);
		Transform lost = game.m_gameLost_GO.transform;
		game.m_popup_currentScore_txt = MakeText("txtCurrentScore", lost, "");
		game.m_popup_bestScore_txt = MakeText("txtBestScore", lost, "");
		game.m_popup_newBestScore_GO = MakeText("txtNewBest", lost, "New best score!", false).gameObject;
		game.m_scoreBoardMenu_GO = MakeButton("btnMenu", lost, game.OnClickMenu, false).gameObject;
		game.m_scoreBoardReplay_GO = MakeButton("btnRetry", lost, game.OnClickRetry, false).gameObject;

		FacebookShare share = Add<FacebookShare>("FacebookShare", null);
		// The share script holds the canvas's only GraphicRaycaster, and while it is disabled
		// Host.Click reports every canvas button as taking no clicks.
		share.m_raycaster = canvas.GetComponent<GraphicRaycaster>();
		share.m_audioSource_1 = sound;
		share.m_sndBtnPress = game.m_sndBtnPress;
		share.m_loadingCircle_GO = Make("LoadingCircle", canvas, false);
		share.m_fbPost_txt = MakeText("txtShare", canvas, "", false);
		game.m_fbShare_GO = MakeButton("btnShare", lost, share.OnClickFacebookShare, false).gameObject;

		FacebookLeaderboard fb = Add<FacebookLeaderboard>("FacebookLeaderboard", null);
		fb.m_audioSource_1 = sound;
		fb.m_sndBtnPress = game.m_sndBtnPress;
		fb.m_scoreScript = score;
		fb.m_btnFb_GO = MakeButton("btnFacebookLeaderboard", lost, fb.OnClickFacebookLeaderboard).gameObject;
		fb.m_fbTxt = MakeText("txtFacebook", canvas, "", false);
		fb.m_fbDisplay_GO = Make("FacebookDisplay", canvas, false);
		// Five slots named 1 to 5, each with a pic RawImage and a score text, all start hidden
		// inside the hidden FacebookDisplay.
		for (int i = 1; i <= 5; i++) {
			GameObject slot = Make(i.ToString(), fb.m_fbDisplay_GO.transform, false);
			Add<RawImage>("pic", slot.transform);
			MakeText("score", slot.transform, "");
		}
		MakeButton("btnFacebookCancel", fb.m_fbDisplay_GO.transform, fb.OnClickCancelFb);
		game.fbLeaderboardScript = fb;
	}

	/// <summary>
	/// This scene builds only three script roots, with no canvas, camera or sound.
	/// </summary>
	static void BuildTagManager() {
		Add<TagManagerObject>("TagManagerObject", null);
		Add<TestTM>("TestTM", null);
		Add<MyTest>("MyTest", null);
	}
}
