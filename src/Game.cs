/*
 * Runs one round of a reaction game. Once the first touch ends, a coroutine slides answers in,
 * alternating between two answer objects, and waits for the zero and one buttons. The round ends
 * on a wrong answer or when a shrinking cage runs out. Menu.m_gameMode chooses the kind of answer:
 * black or white (1), one of four patterns entered as two taps (2), or a flickering black or white
 * that is fixed only once it settles (3). The flags m_answerInPlace and m_btnPressed pass control
 * between button callbacks, other coroutines and the sequence loop. On a loss it stops those
 * coroutines, records scores and achievements, and shows the score screen through timed Invoke
 * calls.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
  public GameObject m_answer_1_GO;
  public GameObject m_answer_2_GO;

  /// <summary>
  /// m_currentAnswer is the value the player must match. m_nextAnswer is rolled for the object that
  /// has just popped in and is copied into m_currentAnswer when that object moves in. -1 means no
  /// answer yet.
  /// </summary>
  private int m_currentAnswer = -1;
  private int m_nextAnswer = -1;
  /// <summary>
  /// In modes 1 and 3 this holds 0 or 1. In mode 2 it holds firstTap * 2 + secondTap, so it ranges
  /// from 0 to 3.
  /// </summary>
  private int m_answerClicked = -1;
  private GameObject m_answerGO;
  private GameObject m_answerNextGO;

  public Button m_btn_zero;
  public Button m_btn_one;

  /// <summary>
  /// m_btnPressed is set by HandleAnswerButtonTap and cleared by GenerateSequence after each
  /// judgement. m_answerInPlace gates OnClickZero and OnClickOne and is set by
  /// TriggerAnswerInPlace, ScaleDownCage and AnswerDebugMode.
  /// </summary>
  private bool m_btnPressed = false;
  private bool m_answerInPlace = false;

  public GameObject m_cage_GO;

  public GameObject m_gameLost_GO;

  private int m_correctAnswersClicked = 0;
  private int m_score = 0;
  public GameObject m_score_GO;
  public Text m_txtScore;

  public GameObject m_timeup_GO;
  public GameObject m_gameOver_GO;

  /// <summary>
  /// ScaleDownCage stops early once this is 2, and TriggerCage does nothing unless it is 1.
  /// </summary>
  public int m_gameState = 0; // 0: not playing, 1: playing, 2: game over

  public Sprite m_black_spr;
  public Sprite m_white_spr;
  public Sprite m_pattern_0_spr;
  public Sprite m_pattern_1_spr;
  public Sprite m_pattern_2_spr;
  public Sprite m_pattern_3_spr;

  /// <summary>
  /// Counts the taps on the current answer in mode 2 only. ResetHackerTaps clears it after the
  /// second tap.
  /// </summary>
  private int m_tapCount = 0;

  private AudioSource m_audioSource_1;
  private AudioSource m_musicSource;

  public GameObject m_pause_GO;
  private bool m_gamePaused = false;
  public GameObject m_audioBtn_GO;

  private bool m_gameStarted = false;
  public GameObject m_overlay;
  public GameObject m_tapToStart;
  public GameObject m_popup_newBestScore_GO;
  public Text m_popup_currentScore_txt;
  public Text m_popup_bestScore_txt;

  private Score m_scoreScript;
  /// <summary>
  /// It is static, so the count survives the scene reloads done by Application.LoadLevel and can
  /// time the interstitial to every fifth game over.
  /// </summary>
  private static int m_scoreBoardShowCount = 0;
  public GameObject m_scoreBoardMenu_GO;
  public GameObject m_scoreBoardReplay_GO;
  public AudioClip m_sndBestScore;
  public AudioClip m_sndTimeUp;
  public AudioClip m_sndBtnPress;
  public AudioClip m_sndGameOver;

  private void Start()
  {
    // These lookups search by object name, so objects named Score, Leaderboards, AudioSource1 and
    // MusicSource must exist in the scene.
    m_scoreScript = GameObject.Find("Score").GetComponent<Score>();
    m_leaderboardsScript = GameObject.Find("Leaderboards").GetComponent<Leaderboards>();

    // check button scale
    CheckButtonScaleByAspect();

    m_audioSource_1 = GameObject.Find("AudioSource1").GetComponent<AudioSource>();
    m_musicSource = GameObject.Find("MusicSource").GetComponent<AudioSource>();

    // With audio off the music is simply never started, while the effects source is muted by
    // volume.
    if(Menu.m_audio)
      m_musicSource.Play();
    else
      m_audioSource_1.volume = 0;

    // Mode 2 shows patterns, so both answer objects are resized to 470 by 256 before play begins.
    if(Menu.m_gameMode == 2)
    {
      RectTransform t = m_answer_1_GO.GetComponent<RectTransform>();
      t.sizeDelta = new Vector2(470, 256);
      t = m_answer_2_GO.GetComponent<RectTransform>();
      t.sizeDelta = new Vector2(470, 256);
    }
    
    m_imgCage = m_cage_GO.GetComponent<Image>();
    m_imgCage.color = Color.green;

    SetGameModeTxt();
  }

  public Character m_charScript;
  /// <summary>
  /// On Android, Escape depends on m_screen: from the menu (0) or the game-over screen (3) it
  /// leaves for the menu, and from the game (1) or pause (2) it toggles pause.
  /// </summary>
  private void Update()
  {
    if(Application.platform == RuntimePlatform.Android)
    {
      if (Input.GetKeyUp(KeyCode.Escape)) 
      {
        if(m_screen == 0)
        {
          OnClickPauseToMenu();
          return;
        }
        if(m_screen == 1)
        {
          OnClickPause();
          return;
        }
        if(m_screen == 2)
        {
          OnClickPause();
          return;
        }
        if(m_screen == 3)
        {
          OnClickPauseToMenu();
          return;
        }
      }
    }

    // Only a touch that ends starts the round, and m_gameStarted makes this happen once per scene
    // load. The overlay is disabled at 0.7 s and the answer sequence starts at 1.1 s.
    if(!m_gameStarted)
    {
      bool isTouchEnd = false;
      if (Input.touchCount > 0)
      {
        if (Input.GetTouch(0).phase == TouchPhase.Ended)
        {
          isTouchEnd = true;
        }
      }
      
      if(isTouchEnd)
      {
        PlayBtnPressSound();
        m_overlay.GetComponent<Animator>().SetTrigger("fade_out");
        Invoke("DisableOverlay", 0.7f);
        m_gameStarted = true;
        Invoke("InvokeSequence", 1.1f);
        m_gameState = 1;
        m_screen = 1;
      }
    }
  }

  /// <summary>
  /// Pauses automatically only during play on the game screen. If the game is already paused,
  /// m_screen is 2, so this cannot toggle it back on.
  /// </summary>
  private void OnApplicationPause(bool pause)
  {
    if(pause)
    {
      if(m_gameState == 1 && m_screen == 1)
        OnClickPause();
    }
  }

  /// <summary>
  /// The aspect is height over width, the inverse of the camera's aspect. Example: a camera aspect
  /// of 0.5625 gives 1.78, so the buttons scale to 1.1. An aspect of 0.75 gives 1.33, so they scale
  /// to 0.75. Values from 1.6 to 1.7, and the 1.6 default used when the camera aspect is 0, leave
  /// the scale unchanged.
  /// </summary>
  private void CheckButtonScaleByAspect()
  {
    float aspect = 1.6f;
    float cameraAspect = Camera.main.GetComponent<Camera>().aspect;
    if(cameraAspect != 0.0f)
      aspect = 1.0f / cameraAspect;
    if(aspect < 1.6f)
    {
      m_btn_zero.transform.localScale = new Vector3(0.75f, 0.75f, 1);
      m_btn_one.transform.localScale = new Vector3(0.75f, 0.75f, 1);
    }

    if(aspect > 1.7f)
    {
      m_btn_zero.transform.localScale = new Vector3(1.1f, 1.1f, 1);
      m_btn_one.transform.localScale = new Vector3(1.1f, 1.1f, 1);
    }
  }

  public Text m_modeTxt;
  private string m_strMoveIn;
  private string m_strFadeOut;
  /// <summary>
  /// Besides the label, this selects the animation trigger names: mode 2 uses the scaled move-in
  /// and fade-out variants.
  /// </summary>
  private void SetGameModeTxt()
  {
    switch(Menu.m_gameMode)
    {
      case 1: m_modeTxt.text = "CLASSIC";
              m_strMoveIn = "move_in";
              m_strFadeOut = "fade_out";
              break;
      case 2: m_modeTxt.text = "HACKING";
              m_strMoveIn = "move_in_scale";
              m_strFadeOut = "fade_out_scale";
              break;
      case 3: m_modeTxt.text = "DE-BUG";
              m_strMoveIn = "move_in";
              m_strFadeOut = "fade_out";
              break;
    }
  }

  private void DisableOverlay()
  {
    m_overlay.SetActive(false);
    m_cage_GO.SetActive(true);
    m_score_GO.SetActive(true);
  }

  private void InvokeSequence()
  {
    StartCoroutine("GenerateSequence");
  }

  public Text m_gamePausedText_GO;
  private int m_screen = 0; // 0: menu, 1: game, 2: pause, 3: game over
  public AdMobPlugin m_ads;
  public Button m_btnPause;
  private Leaderboards m_leaderboardsScript;

  /// <summary>
  /// Before the loop, the first answer pops into answer 1. Each pass then toggles sequence between
  /// 1 and 2, so the object that last received a pop-in becomes the current one and moves in. After
  /// 0.4 s the next answer pops into the other object. The loop then waits for the answer to be in
  /// place and for a press, ends the round on a mismatch, and otherwise scores and fades the answer
  /// out.
  /// </summary>
  private IEnumerator GenerateSequence()
  {
    m_charScript.StartCharAnimation();

    Animator anim_1 = m_answer_1_GO.GetComponent<Animator>();
    Animator anim_2 = m_answer_2_GO.GetComponent<Animator>();
    Animator anim = null;

    m_answerNextGO = m_answer_1_GO;
    PopinNextAnswer();
    int sequence = 0;
    while(true)
    {
      sequence++;
      if(sequence == 3)
        sequence = 1;
      if(sequence == 1)
      {
        anim = anim_1;
        m_answerGO = m_answer_1_GO;
        m_answerNextGO = m_answer_2_GO;
      }
      else
      {
        anim = anim_2;
        m_answerGO = m_answer_2_GO;
        m_answerNextGO = m_answer_1_GO;
      }
      // In mode 3 m_nextAnswer is never assigned. AnswerDebugMode writes m_currentAnswer itself
      // once its object reaches x = 0.
      m_currentAnswer = m_nextAnswer;
      anim.SetTrigger(m_strMoveIn);
      yield return new WaitForSeconds(0.4f);
      PopinNextAnswer();
      
      while(!m_answerInPlace) {yield return null;} // wait for answer to finish move in
      while(!m_btnPressed) {yield return null;} // wait for button to be pressed

      // Both flags are cleared before judging, so every answer must raise both again before the
      // next judgement.
      m_btnPressed = false;
      m_answerInPlace = false;
      if(m_answerClicked != m_currentAnswer)
      {
        StartCoroutine("GameOverText");
        GameLost();
        yield break;
      }
      UpdateCorrectAnswers();
      ResetCage();
      anim.SetTrigger(m_strFadeOut);
      yield return new WaitForSeconds(0.2f);
    }
  }

  /// <summary>
  /// Every second correct answer speeds things up. Cage speed rises by 0.1, capped at 1 in mode 1
  /// and 0.85 otherwise. Example: starting from 0.1, mode 1 reaches 1.0 after 18 correct answers.
  /// Animator speed follows anim_1's current speed plus 0.1, capped at 2.8 in mode 1 or 2.2
  /// otherwise, and is applied to both answers.
  /// </summary>
  private void UpdateCorrectAnswers()
  {
    m_correctAnswersClicked++;
    if(m_correctAnswersClicked % 2 == 0)
    {
      float capSpeed = 0.85f;
      if(Menu.m_gameMode == 1)
        capSpeed = 1;
      m_cageSpeed += 0.1f;
      m_cageSpeed = Mathf.Min(capSpeed, m_cageSpeed);

      float capAnimSpeed = 2.2f;
      if(Menu.m_gameMode == 1)
        capAnimSpeed = 2.8f;
      Animator anim_1 = m_answer_1_GO.GetComponent<Animator>();
      Animator anim_2 = m_answer_2_GO.GetComponent<Animator>();
      float as_speed = anim_1.speed;
      as_speed = as_speed + 0.1f;
      as_speed = Mathf.Min(capAnimSpeed, as_speed);
      anim_1.speed = as_speed;
      anim_2.speed = as_speed;
    }
    m_charScript.IncreaseAnimSpeed();
    m_score++;
    m_txtScore.text = m_score.ToString(); 
  }

  private Image m_imgCage;
  /// <summary>
  /// The cage shrinks by this many scale units per second. At the starting 0.1 it takes 5.5 s to
  /// fall from 1 to 0.45.
  /// </summary>
  private float m_cageSpeed = 0.1f;

  public GameObject m_fbShare_GO;

  int m_firstTap = -1;
  int m_secondTap = -1;

  private bool m_kiipReward = false;

  public FacebookLeaderboard fbLeaderboardScript;

  /// <summary>
  /// Reached either from a wrong answer in GenerateSequence or from the cage timing out, and it
  /// stops both coroutines by name. The score screen then appears in steps: panel at 0.5 s, menu
  /// button at 1.0 s, replay at 1.2 s, the share button at 1.5 s (only when GetFBLoggedOnce returns
  /// 0), and the interstitial check at 2.0 s.
  /// </summary>
  void GameLost()
  {
    m_scoreBoardShowCount++;
    PlayGameOverSound();
    m_screen = 3;
    m_charScript.StopCharAnimation();
    m_gameState = 2;

    m_overlay.SetActive(true);
    m_tapToStart.SetActive(false);
    m_overlay.GetComponent<Animator>().SetTrigger("fade_in");
    m_txtScore.gameObject.SetActive(false);

    DisableAnswerButtons();
    StopCoroutine("GenerateSequence");
    StopCoroutine("ScaleDownCage");
    Invoke("ShowScoreMenu", 0.5f);
    Invoke("ShowScoreMenuBtn", 1.0f);
    Invoke("ShowScoreReplayBtn", 1.2f);
    if(m_scoreScript.GetFBLoggedOnce() == 0)
      Invoke("ShowFbShareBtn", 1.5f);
    SetScoresForPopup();
    StartCoroutine("ReduceMusicVolume");
    Invoke("CheckInterstitial", 2.0f);
    StartCoroutine("ScoreButtonsAnimate");
  }

  /// <summary>
  /// After 5 s, each cycle turns the menu button off and on, then the replay button 0.2 s later.
  /// This replays whatever they do on enable, once every 3.2 s.
  /// </summary>
  private IEnumerator ScoreButtonsAnimate()
  {
    yield return new WaitForSeconds(5.0f);
    while(true)
    {
      m_scoreBoardMenu_GO.SetActive(false);
      m_scoreBoardMenu_GO.SetActive(true);
      yield return new WaitForSeconds(0.2f);
      m_scoreBoardReplay_GO.SetActive(false);
      m_scoreBoardReplay_GO.SetActive(true);
      yield return new WaitForSeconds(3.0f);
    }
  }

  /// <summary>
  /// Fires on the 5th, 10th, 15th game over and so on. It is skipped if m_kiipReward was set in
  /// this round.
  /// </summary>
  private void CheckInterstitial()
  {
    // check every 5 times, and only if you havent been awarded instant reward
    if(!m_kiipReward && (m_scoreBoardShowCount > 0 && m_scoreBoardShowCount % 5 == 0))
    {
      m_ads.ShowInterstitial();
    }
  }

  /// <summary>
  /// Lowers music volume by 0.1 per second down to a floor of 0.2, so a start at 1.0 takes 8 s. A
  /// start at or below 0.2 skips the loop and is set straight to 0.2, so 0.1 would be raised.
  /// </summary>
  private IEnumerator ReduceMusicVolume()
  {
    float vol = m_musicSource.volume;
    while(vol > 0.2f)  
    {
      m_musicSource.volume = vol;
      vol -= (0.1f * Time.deltaTime);
      vol = Mathf.Max(vol, 0.2f);
      yield return null;
    }
    m_musicSource.volume = 0.2f;
  }

  private void ShowFbShareBtn()
  {
    m_fbShare_GO.SetActive(true);
  }
  private void ShowScoreMenuBtn()
  {
    m_scoreBoardMenu_GO.SetActive(true);
  }
  private void ShowScoreReplayBtn()
  {
    m_scoreBoardReplay_GO.SetActive(true);
  }

  /// <summary>
  /// Only a score strictly above the stored best for the mode becomes the new best. In that case it
  /// is saved, the reward check runs, and the popup appears after 1.3 s. A tie is not a new best.
  /// The leaderboard post and the achievement check happen for every score.
  /// </summary>
  private void SetScoresForPopup()
  {
    CheckFacebookLeaderboard();
    m_popup_currentScore_txt.text = m_score.ToString();
    
    int bestScore = m_scoreScript.GetCurrentBestScoreForMode(Menu.m_gameMode);
    if(m_score > bestScore)
    {
      CheckGiveKiipReward();
      bestScore = m_score;
      m_scoreScript.SetBestScoreForMode(Menu.m_gameMode, bestScore);
      Invoke("NewBestScore", 1.3f);
    }
    m_popup_bestScore_txt.text = bestScore.ToString();

    m_leaderboardsScript.PostScoresToMode(Menu.m_gameMode, m_score);
    CheckUnlockAchievements();
  }

  /// <summary>
  /// Caps the value handed to FacebookLeaderboard.myGameScore: 8000 in mode 1 and 500 in modes 2
  /// and 3. Example: 9000 in mode 1 becomes 8000. The leaderboard call is made only when
  /// GetFBLoggedOnce returns 1.
  /// </summary>
  private void CheckFacebookLeaderboard()
  {
    FacebookLeaderboard.myGameScore = m_score;
    switch(Menu.m_gameMode)
    {
      case 1:
        FacebookLeaderboard.myGameScore = Mathf.Min(FacebookLeaderboard.myGameScore, 8000);
        break;
      case 2:
        FacebookLeaderboard.myGameScore = Mathf.Min(FacebookLeaderboard.myGameScore, 500);
        break;
      case 3:
        FacebookLeaderboard.myGameScore = Mathf.Min(FacebookLeaderboard.myGameScore, 500);
        break;
    }
    if(m_scoreScript.GetFBLoggedOnce() == 1)
    {
      fbLeaderboardScript.OnClickFacebookLeaderboard();
    }
  }

  /// <summary>
  /// Runs only for a new best. Thresholds are strict: above 250 in mode 1 and above 50 otherwise.
  /// Once set, m_kiipReward stays true until the scene reloads.
  /// </summary>
  private void CheckGiveKiipReward()
  {
    switch(Menu.m_gameMode)
    {
      case 1:
        if(m_score > 250)
          m_kiipReward = true;
        break;
      case 2:
        if(m_score > 50)
          m_kiipReward = true;
        break;
      case 3:
        if(m_score > 50)
          m_kiipReward = true;
        break;
    }
    if(m_kiipReward)
      Kiip.saveMoment("new_high_score");
  }

  /// <summary>
  /// The higher tier posts both achievement ids. Example: in mode 1, a score of 251 posts 1, a
  /// score of 1501 posts 1 and 2, and exactly 250 posts nothing.
  /// </summary>
  private void CheckUnlockAchievements()
  {
    // normal
    if(Menu.m_gameMode == 1)
    {
      if(m_score > 1500)
      {
        m_leaderboardsScript.PostAchievement(1);
        m_leaderboardsScript.PostAchievement(2);
      }
      else if(m_score > 250)
        m_leaderboardsScript.PostAchievement(1);
      return;
    }
    // Hacker
    if(Menu.m_gameMode == 2)
    {
      if(m_score > 500)
      {
        m_leaderboardsScript.PostAchievement(3);
        m_leaderboardsScript.PostAchievement(4);
      }
      else if(m_score > 100)
        m_leaderboardsScript.PostAchievement(3);
      return;
    }
    // Debug
    if(Menu.m_gameMode == 3)
    {
      if(m_score > 250)
      {
        m_leaderboardsScript.PostAchievement(5);
        m_leaderboardsScript.PostAchievement(6);
      }
      else if(m_score > 50)
        m_leaderboardsScript.PostAchievement(5);
      return;
    }
  }

  private void NewBestScore()
  {
    m_popup_newBestScore_GO.SetActive(true);
    PlayBestScoreSound();
  }

  /// <summary>
  /// Sets up m_answerNextGO's image for the mode, then triggers its pop-in. In mode 3 the flicker
  /// coroutine keeps running alongside.
  /// </summary>
  private void PopinNextAnswer()
  {
    switch(Menu.m_gameMode)
    {
      case 1: AnswerNormalMode();
              break;
      case 2: AnswerHackerMode();
              break;
      case 3: StartCoroutine("AnswerDebugMode");
              break;
    }
    Animator anim = m_answerNextGO.GetComponent<Animator>();
    anim.SetTrigger("pop_in");
  }

  private void SetImageByColor(Image img, int color)
  {
    if(color == 0)
      img.overrideSprite = m_black_spr;
    else
      img.overrideSprite = m_white_spr;
  }

  private void AnswerNormalMode()
  {
    Image img = m_answerNextGO.GetComponent<Image>();
    m_nextAnswer = Random.Range(0, 2);
    SetImageByColor(img, m_nextAnswer);
  }

  /// <summary>
  /// The pattern index uses the same encoding as the two taps. Example: pattern 2 is matched by
  /// tapping one and then zero (1 * 2 + 0).
  /// </summary>
  private void AnswerHackerMode()
  {
    Image img = m_answerNextGO.GetComponent<Image>();
    m_nextAnswer = Random.Range(0, 4); // patterns 0 - 3 
    switch(m_nextAnswer)
    {
      case 0: img.overrideSprite = m_pattern_0_spr;
              break;
      case 1: img.overrideSprite = m_pattern_1_spr;
              break;
      case 2: img.overrideSprite = m_pattern_2_spr;
              break;
      case 3: img.overrideSprite = m_pattern_3_spr;
              break;
    }
  }

  /// <summary>
  /// Flickers between black and white every 0.2 s until the object's anchoredPosition.x is exactly
  /// 0. It then marks the answer in place, picks the real answer and starts the cage.
  /// </summary>
  private IEnumerator AnswerDebugMode()
  {
    // Captures the target at start, so the later reassignment of m_answerNextGO by
    // GenerateSequence does not redirect this coroutine.
    GameObject answerGO = m_answerNextGO == m_answer_1_GO ? m_answer_1_GO : m_answer_2_GO;
    Image img = answerGO.GetComponent<Image>();
    int color = 0;
    Vector3 answerPos = answerGO.GetComponent<RectTransform>().anchoredPosition;
    while(answerPos.x != 0)
    {
      color++;
      if(color == 2)
        color = 0;
      SetImageByColor(img, color);
      yield return new WaitForSeconds(0.2f);
      answerPos = answerGO.GetComponent<RectTransform>().anchoredPosition;
    }
    m_answerInPlace = true;
    m_currentAnswer = Random.Range(0, 2);
    SetImageByColor(img, m_currentAnswer);
    StartScaleCage();
  }

  public void TriggerAnswerInPlace()
  {
    m_answerInPlace = true;
  }

  /// <summary>
  /// Does nothing outside play. In mode 3 the cage is started by AnswerDebugMode instead.
  /// </summary>
  public void TriggerCage()
  {
    if(m_gameState != 1)  
      return;
    if(Menu.m_gameMode == 3)// debug
      return;
    StartScaleCage();
  }

  /// <summary>
  /// Stopping before starting keeps at most one shrink running at a time.
  /// </summary>
  private void StartScaleCage()
  {
    StopCoroutine("ScaleDownCage");
    StartCoroutine("ScaleDownCage");
  }

  /// <summary>
  /// Starts green at full size and turns red below 0.7. Modes 1 and 3 shrink both axes, while mode
  /// 2 shrinks only the height. Reaching 0.45 means time is up and calls GameLost. Because it uses
  /// Time.deltaTime, it freezes while paused at timeScale 0.
  /// </summary>
  private IEnumerator ScaleDownCage()
  {
    m_answerInPlace = true;
    float scale = 1;
    m_cage_GO.transform.localScale = new Vector3(1, 1, 1);
    m_imgCage.color = Color.green;
    while(scale > 0.45f)
    {
      if(scale < 0.7f)
        m_imgCage.color = Color.red;
      if(m_gameState == 2) 
        yield break;
      scale -= (m_cageSpeed * Time.deltaTime);
      if(Menu.m_gameMode == 1 || Menu.m_gameMode == 3)
        m_cage_GO.transform.localScale = new Vector3(scale, scale, 1);
      else
        m_cage_GO.transform.localScale = new Vector3(1, scale, 1);
      yield return null;
    }
    PlayTimeUpSound();
    m_timeup_GO.SetActive(true);
    m_timeup_GO.GetComponent<Animator>().SetTrigger("popup");
    GameLost();
  }

  /// <summary>
  /// Called on every tap in modes 1 and 3, and only on the second tap in mode 2, before the answer
  /// is judged.
  /// </summary>
  private void ResetCage()
  {
    StopCoroutine("ScaleDownCage");
    m_cage_GO.transform.localScale = new Vector3(1, 1, 1);
    m_imgCage.color = Color.green;
  }

  private void DisableAnswerButtons()
  {
    m_btn_zero.interactable = false;
    m_btn_one.interactable = false;
  }

  private void EnableAnswerButtons()
  {
    m_btn_zero.interactable = true;
    m_btn_one.interactable = true;
  }

  private void ResetHackerTaps()
  {
    m_tapCount = 0;
    m_firstTap = -1;
    m_secondTap = -1;
  }

  /// <summary>
  /// Example: taps of one then one give 3, and zero then one give 1.
  /// </summary>
  private void CalculateHackerAnswerTapped()
  {
    m_answerClicked = (m_firstTap * 2) + m_secondTap;
  }

  /// <summary>
  /// Plays the source's own assigned clip at a random pitch between 0.7 and 1.3.
  /// </summary>
  private void PlayKeyClickSound()
  {
    if(Menu.m_audio)
    {
      m_audioSource_1.pitch = Random.Range(0.7f, 1.3f);
      m_audioSource_1.Play();
    }
  }

  private void PlayBestScoreSound()
  {
    if(Menu.m_audio)
      m_audioSource_1.PlayOneShot(m_sndBestScore, 1.0f);
  }

  private void PlayTimeUpSound()
  {
    if(Menu.m_audio)
      m_audioSource_1.PlayOneShot(m_sndTimeUp, 1.0f);
  }

  private void PlayBtnPressSound()
  {
    if(Menu.m_audio)
      m_audioSource_1.PlayOneShot(m_sndBtnPress, 1.0f);
  }

  private void PlayGameOverSound()
  {
    if(Menu.m_audio)
      m_audioSource_1.PlayOneShot(m_sndGameOver, 1.0f);
  }
  
  /// <summary>
  /// In modes 1 and 3 a single tap resolves the answer. In mode 2 the first tap is only stored, and
  /// the second completes the pair and resolves it.
  /// </summary>
  private void HandleAnswerButtonTap(int button)
  {
    PlayKeyClickSound();
    if(Menu.m_gameMode == 1  || Menu.m_gameMode == 3) // normal || debug
    {
      m_btnPressed = true;
      m_answerClicked = button;
      ResetCage();
    }
    if(Menu.m_gameMode == 2) // hacker
    {
      m_tapCount++;
      if(m_tapCount == 1)
        m_firstTap = button;
      if(m_tapCount == 2)
      {
        m_secondTap = button;
        m_btnPressed = true;
        CalculateHackerAnswerTapped();
        ResetHackerTaps();
        ResetCage();
      }
    }
  }

  /// <summary>
  /// Reveals the text letter by letter, with random gaps of 0.05 to 0.12 s.
  /// </summary>
  private IEnumerator GameOverText()
  {
    m_gameOver_GO.SetActive(true);
    Text txt = m_gameOver_GO.GetComponent<Text>();
    
    txt.text = "G";
    yield return new WaitForSeconds(Random.Range(0.05f, 0.12f));
    txt.text += "a";
    yield return new WaitForSeconds(Random.Range(0.05f, 0.12f));
    txt.text += "m";
    yield return new WaitForSeconds(Random.Range(0.05f, 0.12f));
    txt.text += "e";
    yield return new WaitForSeconds(Random.Range(0.05f, 0.12f));
    txt.text += " O";
    yield return new WaitForSeconds(Random.Range(0.05f, 0.12f));
    txt.text += "v";
    yield return new WaitForSeconds(Random.Range(0.05f, 0.12f));
    txt.text += "e";
    yield return new WaitForSeconds(Random.Range(0.05f, 0.12f));
    txt.text += "r";
  }

  public void ShowScoreMenu()
  {
    m_cage_GO.SetActive(false);
    m_gameLost_GO.SetActive(true);
  }

  /// <summary>
  /// Taps are ignored until the answer is in place and while paused.
  /// </summary>
  public void OnClickZero()
  {
    if(!m_answerInPlace || m_gamePaused)
      return;
    HandleAnswerButtonTap(0);
  }

  public void OnClickOne()
  {
    if(!m_answerInPlace || m_gamePaused)
      return;
    HandleAnswerButtonTap(1);
  }

  /// <summary>
  /// The reload runs 0.3 s after the click sound starts.
  /// </summary>
  public void OnClickRetry()
  {
    PlayKeyClickSound();
    Invoke("InvokeRetryLevel", 0.3f);
  }

  private void InvokeRetryLevel()
  {
    m_ads.HideBanner();
    Application.LoadLevel("game");
  }

  public void OnClickMenu()
  {
    PlayKeyClickSound();
    Invoke("InvokeMenuLevel", 0.3f);
  }

  /// <summary>
  /// Time.timeScale is global and pause sets it to 0, so it is restored to 1 before the menu loads.
  /// </summary>
  private void InvokeMenuLevel()
  {
    m_ads.HideBanner();
    Time.timeScale = 1;
    Application.LoadLevel("menu");
  }

  public void OnClickPauseToMenu()
  {
    PlayBtnPressSound();
    InvokeMenuLevel();
  }

  /// <summary>
  /// Pausing sets timeScale to 0, which freezes WaitForSeconds, Invoke and the cage, and tints the
  /// pause button green. Unpausing reverses each step and returns m_screen to 1.
  /// </summary>
  public void OnClickPause()
  {
    m_gamePaused = m_gamePaused ? false : true;
    PlayBtnPressSound();
    if(m_gamePaused)
    {
      DisableAnswerButtons();
      m_pause_GO.SetActive(true);
      SetAudioBtnSprite();
      m_gamePausedText_GO.gameObject.SetActive(true);
      Time.timeScale = 0;
      m_screen = 2;
      Image img = m_btnPause.GetComponent<Image>();
      img.color = new Color(0.43137254901961f, 0.88235294117647f, 0.25098039215686f, 1);
    }
    else
    {
      EnableAnswerButtons();
      m_pause_GO.SetActive(false);
      Time.timeScale = 1;
      m_gamePausedText_GO.gameObject.SetActive(false);
      Image img = m_btnPause.GetComponent<Image>();
      img.color = Color.white;
      m_screen = 1;
    }
  }

  public Sprite m_audioOff_sprite;
  public Sprite m_audioOn_sprite;
  private void SetAudioBtnSprite()
  {
    Image img = m_audioBtn_GO.GetComponent<Image>();
    if(!Menu.m_audio)
      img.overrideSprite = m_audioOff_sprite;
    else
      img.overrideSprite = m_audioOn_sprite;
  }

  /// <summary>
  /// Toggles Menu.m_audio. Music is stopped or played, effects volume is set to 0 or 1, and 0 or 1
  /// is passed to m_scoreScript.SetAudio.
  /// </summary>
  public void OnClickAudio()
  {
    PlayBtnPressSound();
    Menu.m_audio = Menu.m_audio ? false : true;
    SetAudioBtnSprite();
    if(!Menu.m_audio)
    {
      m_musicSource.Stop();
      m_audioSource_1.volume = 0;
      m_scoreScript.SetAudio(0);
    }
    else
    {
      m_musicSource.Play();
      m_audioSource_1.volume = 1;
      m_scoreScript.SetAudio(1);
    }
  }
}
