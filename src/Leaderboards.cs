/*
 * Opens the Play Games leaderboard and achievement screens from the menu, signing the player in
 * first when needed, and submits scores and achievement unlocks only while signed in. A click flag
 * carries the pending request across the asynchronous sign-in until the success event opens the
 * matching screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Leaderboards : MonoBehaviour
{
	/// <summary>
	/// At most one of these pending flags is true, because each click method clears the other one.
	/// </summary>
	private bool leaderboardsClicked;
	private bool achievementsClicked;

	private static Leaderboards _instance;

	/// <summary>
	/// The first instance survives scene loads, and any later copy destroys its own game object.
	/// </summary>
	void Awake()
    {
        if (_instance == null){
            _instance = this;
            DontDestroyOnLoad(this);
        } else {
            if (this != _instance) {
                Destroy(this.gameObject);
            }
        }
    }

	// Use this for initialization
	void Start ()
    {
        PlayGameServices.enableDebugLog(true);
        PlayGameServices.init("YOUR_CLIENT_ID.apps.googleusercontent.com", true, true, true);
	}

	// Update is called once per frame
	void Update ()
    {
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable means a disabled instance receives no
	/// sign-in events.
	/// </summary>
	void OnEnable()
	{
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;	
	}

	void OnDisable()
	{
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
	}

	void authenticationSucceededEvent( string param )
	{
		// Leaderboards win if both flags are set, and the return makes sure only one screen opens
		// per sign-in.
		if( leaderboardsClicked ){
			leaderboardsClicked = false;
			PlayGameServices.showLeaderboards();
			return;
		}

		if( achievementsClicked ){
			achievementsClicked = false;
			PlayGameServices.showAchievements();
		}
	}

	public void OnClickLeaderboards()
	{
		leaderboardsClicked = true;
		achievementsClicked = false;
		bool signedIn = PlayGameServices.isSignedIn();
		if( !signedIn )
			PlayGameServices.authenticate();
		else {
			// The flag is cleared at once so that a later sign-in does not reopen this screen.
			leaderboardsClicked = false;
			PlayGameServices.showLeaderboards();
		}
	}

	public void OnClickAchievements()
	{
		achievementsClicked = true;
		leaderboardsClicked = false;
		bool signedIn = PlayGameServices.isSignedIn();
		if( !signedIn )
			PlayGameServices.authenticate();
		else {
			achievementsClicked = false;
			PlayGameServices.showAchievements();
		}
	}

	public void PostScoresToMode(int mode, int score)
	{
		bool signedIn = PlayGameServices.isSignedIn();
		if( !signedIn )
			return;
		
		string id = string.Empty;
		// Only modes 1 to 3 map to a leaderboard id, and any other value leaves the id empty.
		switch( mode ){
			case 1: id = "YOUR_LEADERBOARD_ID_1"; break;
			case 2: id = "YOUR_LEADERBOARD_ID_2"; break;
			case 3: id = "YOUR_LEADERBOARD_ID_3"; break;
		}
		
		PlayGameServices.submitScore( id, score );
	}

	public void PostAchievement(int achievementID)
	{
		bool signedIn = PlayGameServices.isSignedIn();
		if( !signedIn )
			return;
		
		string id = string.Empty;
		switch( achievementID ){
			case 1: id = "YOUR_ACHIEVEMENT_ID_1"; break;
			case 2: id = "YOUR_ACHIEVEMENT_ID_2"; break;
			case 3: id = "YOUR_ACHIEVEMENT_ID_3"; break;
			case 4: id = "YOUR_ACHIEVEMENT_ID_4"; break;
			case 5: id = "YOUR_ACHIEVEMENT_ID_5"; break;
			case 6: id = "YOUR_ACHIEVEMENT_ID_6"; break;
		}

		PlayGameServices.unlockAchievement( id, true );
	}
}
