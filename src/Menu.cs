/*
 * Runs the main menu scene. Start reads the saved audio choice from the Score component and slides
 * in the three mode buttons. m_screen records which panel is open, so the Android back key in
 * Update calls the matching close or quit handler. The coroutines that stagger buttons onto the
 * screen turn off the GraphicRaycaster until the last button is shown, so taps made during an
 * animation are ignored. Picking a mode stores it in static m_gameMode, types out a loading text
 * and loads the "game" scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class Menu : MonoBehaviour 
{
	#region VARIABLES
	/// <summary>
	/// Static, so the value is still there after LoadLevel switches scenes. LoadGame sets it to 1,
	/// 2 or 3, the same mode numbers Score uses for its best-score keys.
	/// </summary>
	public static int 		m_gameMode;
	
	/// <summary>
	/// Key passed to the tag manager in OnClickAdACF, whose result overwrites m_strACF_Link when
	/// that button is tapped.
	/// </summary>
	private string 			KEY_ACF_LINK = "acf_link";
	private string 			m_strACF_Link = "https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en";
	
	// Buttons
	public GameObject 		m_btnClassic;
	public GameObject 		m_btnHacking;
	public GameObject 		m_btnDebug;
	public GameObject 		m_settings;
	public GameObject 		m_btnAudioOff;
	public GameObject 		m_btnAudioOn;
	public GameObject 		m_btnReset;
	public GameObject 		m_btnCredits;
	public GameObject 		m_btnSettings_GO;
	/// <summary>
	/// Flipped by OnClickSettings on each call, so the same method both opens and closes the
	/// settings panel.
	/// </summary>
	private bool 			m_settingsShown = false;

	// Loading text.
	public Text 			m_txtLoading;


	// Audio
	AudioSource 			m_audioSource_1;
	/// <summary>
	/// Static. Start sets it from the saved preference and OnClickAudio toggles it. Every Play
	/// helper checks it before making any sound.
	/// </summary>
	public static bool 		m_audio = true;

	// Loading
	bool 					m_loading = false;

	// Canvas and ray caster.
	public Canvas 			m_canvas;
	/// <summary>
	/// Turning this off blocks every UI click on m_canvas. The coroutines turn it off while buttons
	/// appear, and Update reads it to tell whether the mode buttons have finished appearing.
	/// </summary>
	GraphicRaycaster 		m_rayCaster;

	// Reset
	public GameObject 		m_reset;

	// Credits
	public GameObject 		m_credits;
	
	// Misc
	public GameObject 		m_title_GO;
	public GameObject 		m_social_GO;
	public GameObject 		m_score_GO;
	public GameObject 		m_bottom_buttons_GO;
	/// <summary>
	/// True only while the credits panel is open; Update closes the panel on any new touch.
	/// </summary>
	bool 					m_creditsShown = false;

	public AudioClip 		m_sndWhoosh;
	public AudioClip 		m_sndBtnPress;


	/// <summary>
	/// Screen codes: 0 mode buttons, 1 settings, 2 reset confirm, 3 credits, 4 exit confirm. Each
	/// open and close handler sets it, and the back-key branch in Update reads it.
	/// </summary>
	int 					m_screen = 0;

	// Exit
	public GameObject 		m_exit_GO;

	// Reset success display
	public GameObject 		m_resetSuccess_GO;
	
	// ADS
	public AdMobPlugin 		m_ads;
	
	// Christmas
	public GameObject 		m_hat_GO;
	private DateTime 		currentDate;

	#endregion

	#region UNITY LIFECYCLE FUNCTIONS
	// Use this for initialization
	void Awake () 
	{
		Application.targetFrameRate = 300;
		CheckChristmas();
	}
	
	void Start () 
	{
		// Must be assigned before ShowModeButtons starts, because that coroutine's first step runs
		// at once and disables the raycaster.
		m_rayCaster = m_canvas.GetComponent<GraphicRaycaster>();

		// Get audio source.
		m_audioSource_1 = GameObject.Find ("AudioSource1").GetComponent<AudioSource>();

		// Slide in mode buttons.
		StartCoroutine("ShowModeButtons");

		m_title_GO.GetComponent<Animator>().SetTrigger( "move_in" );
		m_social_GO.GetComponent<Animator>().SetTrigger( "move_in" );

		// Score.Awake stores 1 on the first run; 1 means sound on and any other value means off.
		int pref = m_score_GO.GetComponent<Score>().GetAudio();

		m_audio = ( pref == 1 ) ? true : false;
		if( !m_audio ) 	// Sound off
		{
			m_audioSource_1.volume = 0.0f;
		}
		else 
		{
			PlayWhooshSound();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Checks for Back Key Press
		if(Application.platform == RuntimePlatform.Android )
		{
		    // On Android the back button arrives as KeyCode.Escape. Each screen code maps to the
		    // handler that closes that screen.
		    if( Input.GetKeyUp(KeyCode.Escape))
		    {   
		    	if( m_screen == 0 )
		    	{
		    		// While ShowModeButtons is still running the raycaster is off, so back is
		    		// ignored until all three mode buttons are shown.
		    		if( m_rayCaster.enabled )
		    		{
		    			OnExitShow ();
		    		}
		    		
		    	}
		    	else if( m_screen == 1 )
		    	{
		    		OnClickSettings();
		    	}
		    	else if( m_screen == 2 )
		    	{
		    		OnClickResetNo();
		    	}
		    	else if( m_screen == 3 )
		    	{
		    		OnClickCreditsCancel();
		    	}
		    	else if( m_screen == 4 )
		    	{
		    		// Back pressed while the exit dialog is open quits rather than cancelling.
		    		OnExitYes_2();
		    	}
		    }
		}

		if( m_creditsShown )
		{
			bool isTouchBegan = false;
			// Only the first touch counts, and only in its Began phase, so a finger held down
			// closes the credits once rather than every frame.
			if( Input.touchCount > 0 )
			{
				Touch touch = Input.GetTouch(0);
				if( touch.phase == TouchPhase.Began )
				{
					isTouchBegan = true;
				}
			}

			if( isTouchBegan )
			{
				OnClickCreditsCancel();
			}
		}



	}
	#endregion

	void CheckChristmas()
	{
		currentDate = System.DateTime.Now;
		// True from day Snow.date of December to the month's end; with the default 15 that is the
		// 15th to the 31st. Snow uses the same threshold.
		if( currentDate.Month == 12 && Snow.date <= currentDate.Day)
		{
			// Show christmas hat
			m_hat_GO.SetActive(true);
		}

	}

	#region AUDIO FUNCTIONS
	public void PlayKeyClickSound() 
	{
		if( m_audio )
		{
			// Picks a random pitch between 0.7 and 1.3 so repeated clicks sound different. The
			// pitch stays set on the shared source afterwards.
			m_audioSource_1.pitch = UnityEngine.Random.Range(0.7f,1.3f);
			m_audioSource_1.Play();
		}

	}

	void PlayWhooshSound() 
	{
		if( m_audio )
		{
			// PlayOneShot plays the clip on top of whatever is playing, without replacing the
			// source's own clip.
			m_audioSource_1.PlayOneShot(m_sndWhoosh);
		}
	}

	void PlayBtnPressSound() 
	{
		if( m_audio )
		{
			m_audioSource_1.PlayOneShot(m_sndBtnPress);
		}
	}
	#endregion

	#region MODE BUTTONS
	/// <summary>
	/// Shows the buttons 0.2 s apart, with a click for each. Taps stay blocked for about 0.4 s
	/// until the last button is active.
	/// </summary>
	IEnumerator ShowModeButtons () 
	{
		m_rayCaster.enabled = false;
		PlayKeyClickSound();
		m_btnClassic.SetActive ( true );
		yield return new WaitForSeconds ( 0.2f );

		PlayKeyClickSound();
		m_btnHacking.SetActive ( true );
		yield return new WaitForSeconds ( 0.2f );

		PlayKeyClickSound();
		m_btnDebug.SetActive ( true );

		m_rayCaster.enabled = true;
	}

	public void OnClickNormal () 
	{
		// assign game mode.
		StartCoroutine ( "LoadGame", 1 );
	}

	public void OnClickHacker ()
	{
		// assign game mode.
		StartCoroutine ( "LoadGame", 2 );
	}

	public void OnClickDebug ()
	{
		StartCoroutine ( "LoadGame", 3 );
	}

	/// <summary>
	/// The raycaster stays off for the whole sequence, so a second mode tap cannot start another
	/// load. Nine random waits of 0.05 to 0.12 s, plus one frame and 0.2 s, make the delay before
	/// loading roughly 0.65 to 1.28 s.
	/// </summary>
	IEnumerator LoadGame ( int mode ) 
	{
        m_ads.HideBanner();
		m_rayCaster.enabled = false;
		// Set game mode.
		m_gameMode = mode;
		// Start game with sound and animations.
		PlayKeyClickSound();
		m_txtLoading.gameObject.SetActive( true );
		m_txtLoading.text = "L";

		yield return new WaitForSeconds( UnityEngine.Random.Range( 0.05f, 0.12f) );

		m_txtLoading.text += "o";
		yield return new WaitForSeconds( UnityEngine.Random.Range( 0.05f, 0.12f) );

		PlayKeyClickSound();

		m_txtLoading.text += "a";
		yield return new WaitForSeconds( UnityEngine.Random.Range( 0.05f, 0.12f) );

		m_txtLoading.text += "d";
		yield return new WaitForSeconds( UnityEngine.Random.Range( 0.05f, 0.12f) );

		PlayKeyClickSound();

		m_txtLoading.text += "i";
		yield return new WaitForSeconds( UnityEngine.Random.Range( 0.05f, 0.12f) );

		m_txtLoading.text += "n";
		yield return new WaitForSeconds( UnityEngine.Random.Range( 0.05f, 0.12f) );

		PlayKeyClickSound();

		m_txtLoading.text += "g";
		yield return new WaitForSeconds( UnityEngine.Random.Range( 0.05f, 0.12f) );

		m_txtLoading.text += ".";
		yield return new WaitForSeconds( UnityEngine.Random.Range( 0.05f, 0.12f) );

		m_txtLoading.text += ".";
		yield return new WaitForSeconds( UnityEngine.Random.Range( 0.05f, 0.12f) );

		m_txtLoading.text += ".";

		PlayKeyClickSound();
        m_ads.HideBanner();
		yield return new WaitForEndOfFrame ();
        m_ads.HideBanner();
        yield return new WaitForSeconds( 0.2f );
        m_ads.HideBanner();

		// The newly loaded scene reads the mode from static m_gameMode.
		Application.LoadLevel("game");
	}

	void HideModeButtons () 
	{
		m_btnClassic.SetActive( false );
		m_btnDebug.SetActive(false);
		m_btnHacking.SetActive( false );
	}

	#endregion

	#region SETTINGS FUNCTIONS

	public void OnClickSettings() 
	{
		m_settingsShown = ( m_settingsShown == false ) ? true : false;

		if( m_settingsShown )
		{
			PlayWhooshSound();

			// Mode buttons are hidden at once, while the settings buttons stagger in.
			HideModeButtons();

			// Show settings buttons
			StartCoroutine ( "ShowSettingsButtons" );

			m_title_GO.GetComponent<Animator>().SetTrigger( "move_out" );
			m_social_GO.GetComponent<Animator>().SetTrigger( "move_out" );

			// Start settings button pulsate.
			StartCoroutine( "PulsateSettingsButton" );

			// With screen 1, the back key calls this method again, which takes the close branch.
			m_screen = 1;

		}
		else 
		{
			// Stop any slide-in still running, so it cannot enable taps while the mode buttons come in.
			StopCoroutine( "ShowSettingsButtons" );
			// Hide settings buttons
			HideSettings();

			// HideSettings above also closes the reset and credits panels, so none of them stays
			// over the returning mode buttons.
			StartCoroutine ( "ShowModeButtons" );

			m_title_GO.GetComponent<Animator>().SetTrigger( "move_in" );
			m_social_GO.GetComponent<Animator>().SetTrigger( "move_in" );
			PlayWhooshSound();

			// Reset settings button's scale to original.
			ResetSettingsButton();
			
			m_screen = 0;
		}

	}

	/// <summary>
	/// Loops until ResetSettingsButton stops it. The size changes by 50 units a second between 256
	/// and 300, and the direction flips at each bound. At 60 fps that is about 0.83 units a frame,
	/// so each 44-unit swing takes about 0.88 s.
	/// </summary>
	IEnumerator PulsateSettingsButton () 
	{
		int sign = 1;
		float speed = 50f;
		while ( true )
		{
			RectTransform rectTrans = m_btnSettings_GO.GetComponent<RectTransform>();

			rectTrans.sizeDelta += sign * new Vector2( speed * Time.deltaTime, speed * Time.deltaTime );


			if( rectTrans.sizeDelta.x > 300 )
			{
				sign = -1;
				// Clamps just inside the bound so the following frame does not trip the same check
				// again.
				rectTrans.sizeDelta = new Vector2( 299.99f, 299.99f );
			}

			if( rectTrans.sizeDelta.x < 256 )
			{
				sign = 1;
				rectTrans.sizeDelta = new Vector2( 256.01f, 256.01f );
			}
			
			yield return null;
		}
	}

	void ResetSettingsButton () 
	{
		// Stopping by string name matches only because OnClickSettings starts this coroutine by
		// that same name.
		StopCoroutine( "PulsateSettingsButton" );

		RectTransform rectTrans = m_btnSettings_GO.GetComponent<RectTransform>();
		// Puts the button back at 256, the lower bound of the pulse.
		rectTrans.sizeDelta = new Vector2( 256.0f, 256.0f );
	}

	/// <summary>
	/// Same buttons as ShowSettingsButtons, but with no delay and no raycaster change; used when
	/// the reset dialog closes. The on button is always shown, and the off button is added only
	/// when muted.
	/// </summary>
	void ShowSettingsButtonInstantly () 
	{
		m_btnReset.SetActive(true);

		m_btnAudioOn.SetActive (true);
		if ( m_audio == false )
			m_btnAudioOff.SetActive (true);

		m_btnCredits.SetActive (true);

	}

	/// <summary>
	/// Taps stay blocked from the first step until the credits button appears about 0.5 s later.
	/// </summary>
	IEnumerator ShowSettingsButtons() 
	{
		m_rayCaster.enabled = false;
		m_settings.SetActive(true);
				
		yield return new WaitForSeconds(0.1f);

		PlayKeyClickSound();
		m_btnAudioOn.SetActive (true);
		if ( m_audio == false )
			m_btnAudioOff.SetActive (true);

		yield return new WaitForSeconds(0.2f);

		PlayKeyClickSound();
		m_btnReset.SetActive(true);
		yield return new WaitForSeconds(0.2f);

		PlayKeyClickSound();
		m_btnCredits.SetActive (true);

		m_rayCaster.enabled = true;
	}

	void HideSettings() 
	{
		HideSettingsButtons();

		m_reset.SetActive(false);
		m_credits.SetActive(false);

		// Hide settings buttons
		m_settings.SetActive(false);

	}

	void HideSettingsButtons () 
	{
		m_btnAudioOn.SetActive (false);
		m_btnAudioOff.SetActive (false);

		m_btnReset.SetActive (false);
		m_btnCredits.SetActive (false);
	}

	/// <summary>
	/// Shows the reset confirmation for 1.2 s, then hides it.
	/// </summary>
	IEnumerator ResetSuccessShow() 
	{
		m_resetSuccess_GO.SetActive(true);
		yield return new WaitForSeconds(1.2f);
		m_resetSuccess_GO.SetActive(false);
	}


	#endregion

	#region OnClick-Settings-Buttons
	public void OnClickAudio () 
	{
		PlayKeyClickSound();

		m_audio = ( m_audio == true ) ? false : true;
		if ( m_audio == false )
		{
			m_btnAudioOff.SetActive (true);
			// Zero volume also silences PlayOneShot calls, in addition to the m_audio checks.
			m_audioSource_1.volume = 0.0f;

			// Save preference
			m_score_GO.GetComponent<Score>().SetAudio( 0 );
		}
		else 
		{
			m_btnAudioOff.SetActive (false);
			m_audioSource_1.volume = 1.0f;
			
			// Save preference
			m_score_GO.GetComponent<Score>().SetAudio( 1 );
		}
	}

	public void OnClickReset () 
	{
		PlayKeyClickSound();

		m_reset.SetActive(true);
		HideSettingsButtons();	

		// On this screen the back key calls OnClickResetNo.
		m_screen = 2;
	}

	public void OnClickResetYes () 
	{
		// Sets all three per-mode best scores to 0 through Score.
		m_score_GO.GetComponent<Score>().ResetScores ();
		
		PlayKeyClickSound();

		m_reset.SetActive(false);

		ShowSettingsButtonInstantly();

		m_screen = 1;

		StartCoroutine( "ResetSuccessShow" );


	}

	public void OnClickResetNo () 
	{
		PlayKeyClickSound();

		m_reset.SetActive(false);

		ShowSettingsButtonInstantly();
		m_screen = 1;

	}

	#endregion

	#region DLG CREDITS
	public void OnClickCredits () 
	{
		// Lets Update close the credits on the next touch anywhere.
		m_creditsShown = true;
		PlayKeyClickSound();

		HideSettingsButtons();

		m_bottom_buttons_GO.SetActive( false );
        // The settings button is hidden too, so it cannot be tapped while the credits cover the
        // screen.
        m_btnSettings_GO.SetActive(false);

		m_credits.SetActive(true);

		m_screen = 3;

	}

	public void OnClickCreditsCancel() 
	{
		m_creditsShown = false;
		PlayKeyClickSound();
		PlayWhooshSound();
		
		m_credits.SetActive(false);		
		m_bottom_buttons_GO.SetActive( true );
        m_btnSettings_GO.SetActive(true);

		// Show the settings buttons.
		StartCoroutine ( "ShowSettingsButtons" );
		// Back now closes settings again through OnClickSettings.
		m_screen = 1;

	}

	#endregion

	#region DLG EXIT
	/// <summary>
	/// Reached from the back key on screen 0. Hides the mode and bottom buttons behind the exit
	/// dialog.
	/// </summary>
	public void OnExitShow () 
	{
		m_screen = 4;
		m_bottom_buttons_GO.SetActive( false );
        HideModeButtons();
		m_exit_GO.SetActive(true);
		PlayBtnPressSound();
	}

	public void OnExitYes () 
	{
		PlayKeyClickSound();
		Application.Quit();
	}

	public void OnExitYes_2 () 
	{
		PlayBtnPressSound();
		// Differs from OnExitYes only in its sound; this is the one the back key uses on screen 4.
		Application.Quit();
	}

	public void OnExitNo () 
	{
		// Returns to screen 0 and slides the mode buttons back in, so taps are blocked again until
		// they appear.
		m_screen = 0;
		PlayKeyClickSound();
		PlayWhooshSound();
		StartCoroutine ( "ShowModeButtons" );
		m_exit_GO.SetActive(false);
		m_bottom_buttons_GO.SetActive( true );
	}
    #endregion

    #region SOCIAL
    public void OnClickYoutube () 
	{
		PlayBtnPressSound();
		Application.OpenURL ( "http://www.youtube.com/user/ExampleStudio/videos" );
	}

	public void OnClickFacebook () 
	{
		PlayBtnPressSound();
		Application.OpenURL ( "https://www.facebook.com/examplegame" );
	}

	public void OnClickTwitter () 
	{
		PlayBtnPressSound();
		Application.OpenURL ( "https://twitter.com/ExampleGame" );
	}

	public void OnClickMoreGames () 
	{
    	PlayKeyClickSound();
		Application.OpenURL ( "https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en" );
	}

	public void OnClickAdACF () 
	{
		// The link is fetched when tapped, so whatever the tag manager returns for KEY_ACF_LINK
		// replaces the field's initial value.
		m_strACF_Link = GTM_Singleton<TagManagerObject>.Instance.GetString( KEY_ACF_LINK );
    	PlayBtnPressSound();
		Application.OpenURL ( m_strACF_Link );
	}
    #endregion
}
