/*
 * Stores menu settings and per-mode best scores in PlayerPrefs. Awake writes defaults on the first
 * run and raises a run counter once per process. Modes 1, 2 and 3 map to the classic, hacker and
 * debug score keys.
 */
using UnityEngine;

public class Score : MonoBehaviour
{

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so 0 is read as "not stored yet".
	/// </summary>
	private const int 	NOT_EXISTING_KEY = 0;
	private string  KEY_FIRST_RUN 			= "first_run";
	private string  KEY_BESTSCORE_CLASSIC 	= "best_score_classic";
	private string  KEY_BESTSCORE_HACKER 	= "best_score_hacker";
	private string  KEY_BESTSCORE_DEBUG 	= "best_score_debug";
	private string  KEY_AUDIO 				= "audio_setting";
	private string  KEY_RUN_COUNT 			= "run_count";
	private string  KEY_FB_LOGGED_ONCE 		= "fb_logged_once";

	/// <summary>
	/// Static, so it stays true when a new scene creates another Score. The run count therefore
	/// rises once per launch, not once per menu load.
	/// </summary>
	static bool     m_running = false;

	void Awake()
	{
		// First run: the flag is stored as 1, so later launches skip this block.
		if( PlayerPrefs.GetInt( KEY_FIRST_RUN ) == NOT_EXISTING_KEY )
		{
			PlayerPrefs.SetInt( KEY_FIRST_RUN, 1 );
			PlayerPrefs.SetInt( KEY_AUDIO, 1 );	// Audio on.
			PlayerPrefs.SetInt( KEY_RUN_COUNT, 0 );
			ResetScores();
		}

		if( !m_running ) 
		{
			int count = PlayerPrefs.GetInt( KEY_RUN_COUNT );
			PlayerPrefs.SetInt( KEY_RUN_COUNT, count + 1 );
			m_running = true;
		}
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void ResetScores ()
	{
		PlayerPrefs.SetInt( KEY_BESTSCORE_CLASSIC, 0 );
		PlayerPrefs.SetInt( KEY_BESTSCORE_HACKER, 0 );
		PlayerPrefs.SetInt( KEY_BESTSCORE_DEBUG, 0 );
	}

	public int GetCurrentBestScoreForMode (int mode)
	{
		// Any mode other than 1 to 3 returns 0.
		int score = NOT_EXISTING_KEY;
		switch (mode)
		{
			case 1:
				score = PlayerPrefs.GetInt(KEY_BESTSCORE_CLASSIC);
				break;
			case 2:
				score = PlayerPrefs.GetInt( KEY_BESTSCORE_HACKER);
				break;
			case 3:
				score = PlayerPrefs.GetInt( KEY_BESTSCORE_DEBUG);
				break;
		}

		return score;
	}



	public void SetBestScoreForMode (int mode, int score)
	{
		switch (mode)
		{
			case 1:
				PlayerPrefs.SetInt( KEY_BESTSCORE_CLASSIC, score );
				break;
			case 2:
				PlayerPrefs.SetInt( KEY_BESTSCORE_HACKER, score );
				break;
			case 3:
				PlayerPrefs.SetInt( KEY_BESTSCORE_DEBUG, score );
				break;
		}

		// Only this setter calls Save here.
		PlayerPrefs.Save();
	}

	// Audio prefs
	public void SetAudio( int On )
	{
		PlayerPrefs.SetInt( KEY_AUDIO, On );
	}

	public int GetAudio () 
	{
		return PlayerPrefs.GetInt( KEY_AUDIO );
	}

	// Current run count
	public int GetRunCount()
	{
		return PlayerPrefs.GetInt( KEY_RUN_COUNT );
	}

	// Check if attempt to log in has been made atleast once.
	public void SetFBLoggedOnce( int On )
	{
		PlayerPrefs.SetInt( KEY_FB_LOGGED_ONCE, On );
	}

	// Get Fb login attempt flag.
	public int GetFBLoggedOnce () 
	{
		return PlayerPrefs.GetInt( KEY_FB_LOGGED_ONCE );
	}

}
