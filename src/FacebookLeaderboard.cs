/*
 * Links the player to the Facebook Graph API through the Prime31 plugin. It merges the current
 * best into a stored packed score and shows the top five friends' scores with profile pictures. A
 * click either logs in with email read permission or asks for publish and friends permission, and
 * the SDK events then lead to GetMyScore. The score reply posts a first score, saves a better one,
 * or goes straight to GetLeaderBoard, whose reply starts one picture-loading coroutine per shown
 * friend. The Score script's logged-once flag decides whether failures show a message, and it is
 * set once a leaderboard is displayed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class FacebookLeaderboard : MonoBehaviour {
	private const int MAX_FRIENDS_TO_SHOW = 5;
	/// <summary>
	/// Only read here. OnGetScoreComplete compares the stored value for Menu.m_gameMode against it,
	/// and SaveScore writes it into that mode's slot.
	/// </summary>
	public static int myGameScore = 0;
	public GameObject m_btnFb_GO;
	public GameObject m_fbDisplay_GO;

	public Text m_fbTxt;
	public AudioSource m_audioSource_1;
	public AudioClip m_sndBtnPress;
	public Score m_scoreScript;

	private List<FriendInfo> m_listFriendInfo;

	private int m_friendsLoaded = 0;
	private int m_friendsCount = 0;
	private string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";




	/// <summary>
	/// One leaderboard entry: the score already unpacked for the current mode, and the user id used
	/// to build the picture URL.
	/// </summary>
	public struct FriendInfo{
		public int score;
		public string strID;
	}

	// Use this for initialization
	void Awake () {
		// initialize Facebook SDK before app start
		FacebookAndroid.init(true);
	}

	void OnEnable() {
		// listen to all the events so we can log them
		FacebookManager.sessionOpenedEvent += LoginSuccess;
		FacebookManager.loginFailedEvent += loginFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += ReauthSuccess;
		FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
	}


	void OnDisable() {
		// remove all the event handlers
		FacebookManager.sessionOpenedEvent -= LoginSuccess;
		FacebookManager.loginFailedEvent -= loginFailedEvent;
		FacebookManager.reauthorizationSucceededEvent -= ReauthSuccess;
		FacebookManager.reauthorizationFailedEvent -= reauthorizationFailedEvent;
	}


	void ResetMyScore(){

	}

	public void OnGetAppAccessToken( string accessToken )
	{
	}

	public void OnClickFacebookLeaderboard(){
		// The wait message appears only before the first displayed leaderboard. Hiding the button
		// blocks repeat clicks until a failure or a cancel restores it.
		if(m_scoreScript.GetFBLoggedOnce() == 0){
			m_fbTxt.text = "Please wait...";
			m_fbTxt.gameObject.SetActive(true);
		}
		m_btnFb_GO.SetActive(false);

		bool isSessionValid = FacebookAndroid.isSessionValid();
		if (isSessionValid){
			if(IsReauthDone()){
				GetMyScore();
			}else{
				RequestPermissions();
			}

		}else{
			string[] readPermissions = new string[] { "email" };
			FacebookAndroid.loginWithReadPermissions( readPermissions );
		}
	}

	void PlayBtnPressSound(){
		if(Menu.m_audio){
			m_audioSource_1.PlayOneShot(m_sndBtnPress, 1f);
		}
	}


	/// <summary>
	/// True only when email, publish_actions and user_friends are all found among the session's
	/// permissions. A null or empty list gives false.
	/// </summary>
	bool IsReauthDone(){
		int validCount = 0;
		List<object> permissions = FacebookAndroid.getSessionPermissions();
		if(permissions != null && permissions.Count > 0){


			foreach(string p in permissions){
				if(p == "email" || p == "publish_actions" || p == "user_friends"){
					validCount++;
				}
			}

		}

		if(validCount >= 3){
			return true;
		}

		return false;
	}

	void LoginSuccess() {
		Debug.Log("Facebook >> LoginSuccess *** ");
		RequestPermissions();
	}
	void loginFailedEvent( P31Error error )
	{
		Debug.Log( "Facebook login failed: " + error );
		if(m_scoreScript.GetFBLoggedOnce() == 1){ // if user already logs in
			return;
		}
		// Only a user who has never reached the leaderboard sees the failure and gets the button
		// back.
		m_fbTxt.text = "Login failed";
		m_fbTxt.gameObject.SetActive(true);
		m_btnFb_GO.SetActive(true);
	}

	public void GetMyScore(){

		Debug.Log("Facebook >> GetMyScore");
		string methodPath = "me/scores";
		Facebook.instance.graphRequest( methodPath, HTTPVerb.GET, OnGetScoreComplete );
	}

	// Post My First Score 
	void PostMyFirstScore(){
		Debug.Log("Facebook >> First score post");
		Debug.Log("Classic first score = " + m_scoreScript.GetCurrentBestScoreForMode(1));
		Debug.Log("Hacking first score = " + m_scoreScript.GetCurrentBestScoreForMode(2));
		Debug.Log("Debug first score = " + m_scoreScript.GetCurrentBestScoreForMode(3));
		int finalScore = ScorePacker.GetPackedScoreFrom(m_scoreScript.GetCurrentBestScoreForMode(1), 
		                                                m_scoreScript.GetCurrentBestScoreForMode(2), 
		                                                m_scoreScript.GetCurrentBestScoreForMode(3));
		Debug.Log("Packed first score = " + finalScore);
		string methodPath = "me/scores";
		var dict = new Dictionary<string,object>();
		dict.Add("score", finalScore.ToString());
		Facebook.instance.graphRequest( methodPath, HTTPVerb.POST, dict, OnPostGraphComplete );
	}

	void OnGetScoreComplete(string error, object result){
		Debug.Log("Facebook >> OnGetScoreComplete >> result: " + result);

		var dict = result as Dictionary<string, object>;

		// A result that is not a dictionary, or one without data, leads to logout and a cleared
		// flag, so the next click starts a fresh login.
		if(dict == null){
			Debug.Log("No app found");
			FacebookAndroid.logout();
			m_btnFb_GO.SetActive(true);
			m_scoreScript.SetFBLoggedOnce(0);
			return;
		}
		if(!dict.ContainsKey("data")){
			Debug.Log("Dictionary does not have data key");
			FacebookAndroid.logout();
			m_btnFb_GO.SetActive(true);
			m_scoreScript.SetFBLoggedOnce(0);
			return;
		}

		var dataList = dict["data"] as List<object>;
		if(dataList == null){
			Debug.Log("fb null list !");
			return;
		}
		Debug.Log("List count = " + dataList.Count);

		if(dataList.Count == 0){ // if no score means this is the first one
			PostMyFirstScore();
			return;
		}

		// The first entry of me/scores is taken as the player's own packed score, cast from long
		// to int and unpacked for the current mode. For example, a stored mode score of 120
		// against myGameScore 90 skips saving and shows the leaderboard.
		var idDict = dataList[0] as Dictionary<string, object>;
		var userDict = idDict["user"] as Dictionary<string, object>;
		long fb_score = (long)idDict["score"];
		int score = (int)fb_score;
		int modifiedScore = ScorePacker.GetScoreForMode(score, Menu.m_gameMode);

		if(modifiedScore >= myGameScore){
			GetLeaderBoard();
			return;
		}
		SaveScore(score);
	}


	public void SaveScore(int score){

		// All three mode scores are unpacked from the stored value so that only the current mode's
		// slot is replaced by myGameScore. A mode outside 1 to 3 leaves finalScore at 0.
		int classicScore = ScorePacker.GetScoreForMode(score, 1);
		int hackingScore = ScorePacker.GetScoreForMode(score, 2);
		int debugScore = ScorePacker.GetScoreForMode(score, 3);
		int finalScore = 0;
		switch(Menu.m_gameMode){
		case 1:
			finalScore = ScorePacker.GetPackedScoreFrom(myGameScore, hackingScore, debugScore);
			break;
		case 2:
			finalScore = ScorePacker.GetPackedScoreFrom(classicScore, myGameScore, debugScore);
			break;
		case 3:
			finalScore = ScorePacker.GetPackedScoreFrom(classicScore, hackingScore, myGameScore);
			break;
		}

		string methodPath = "me/scores";
		var dict = new Dictionary<string,object>();
		dict.Add("score", finalScore.ToString());
		Facebook.instance.graphRequest( methodPath, HTTPVerb.POST, dict, OnPostGraphComplete );

	}

	void OnPostGraphComplete(string error, object result){
		Debug.Log("Facebook >> OnPostGraphComplete");
		Utils.logObject(result);
		// The leaderboard is fetched after every post reply; error is not inspected.
		GetLeaderBoard();
	}

	public void GetLeaderBoard(){
		Debug.Log("Facebook >> GetFriendScores");
		// Requests every score stored under the app id; the reply goes to OnLeaderboardComplete.
		string methodPath = "/" + FB_APP_ID + "/scores";
		Facebook.instance.graphRequest( methodPath, OnLeaderboardComplete );
	}

	void OnLeaderboardComplete(string error, object result){
		Debug.Log("Facebook >> OnLeaderboardComplete");
		var dict = result as Dictionary<string, object>;
		var dataList = (dict != null && dict.ContainsKey("data")) ? dict["data"] as List<object> : null;
		if(dataList == null){
			Debug.Log("fb leaderboard null list !");
			return;
		}
		Debug.Log("Leaderboard Friend List count = " + dataList.Count);

		m_friendsCount = dataList.Count;
		if(m_friendsCount == 0){
			Debug.Log("Friend list count = 0");
			return;
		}

		if(m_listFriendInfo != null){
			m_listFriendInfo.Clear();
		}

		m_listFriendInfo = new List<FriendInfo>();
		m_friendsLoaded = 0;
		// Every entry is parsed and unpacked before sorting, so the top five come from the whole
		// list, not from the first five returned.
		for(int i=0;i<m_friendsCount;i++){
			var idDict = dataList[i] as Dictionary<string, object>;
			var userDict = idDict["user"] as Dictionary<string, object>;
			string userID = userDict["id"] as string;
			string friendName = userDict["name"] as string;
			long fb_score = (long)idDict["score"];
			int score = (int)fb_score;
			score = ScorePacker.GetScoreForMode(score, Menu.m_gameMode);

			FriendInfo info = new FriendInfo();
			info.score = score;
			info.strID = userID;
			m_listFriendInfo.Add(info);
		}

		// Comparing p2 to p1 sorts in descending order, so index 0 holds the highest score.
		m_listFriendInfo.Sort(delegate (FriendInfo p1, FriendInfo p2) {
			return p2.score.CompareTo(p1.score);
		});

		m_fbDisplay_GO.SetActive(true);
		// With 8 entries only 5 are shown. m_friendsCount is capped here because LoadFriendInfo
		// compares its load counter against it.
		m_friendsCount = Mathf.Min(MAX_FRIENDS_TO_SHOW, m_friendsCount);
		for(int i=0;i<m_friendsCount;i++){
			FriendInfo info = m_listFriendInfo[i];
			// Positions are 1-based to match the child objects named 1 to 5 under the display.
			StartCoroutine(LoadFriendInfo(i+1, info.strID, "no-name", info.score));
		}

		m_scoreScript.SetFBLoggedOnce(1);
	}

	IEnumerator LoadFriendInfo(int position, string userID, string name, int score){
		string picURL = "http://graph.facebook.com/" + userID +"/picture?type=small";
		WWW www = new WWW (picURL);
		
		// Yielding the WWW waits for the download. The loop below gives up after 5 seconds of
		// frame time and shows a retry message only to a user who has never logged in; the texture
		// is applied either way.
		yield return www;
		float elapsedTime = 0f;
		while(!www.isDone){
			elapsedTime += Time.deltaTime;
			if(elapsedTime >= 5f){
				if(m_scoreScript.GetFBLoggedOnce() == 0){
					m_fbTxt.text = "Time out. Please try again";
					m_fbTxt.gameObject.SetActive(true);
					m_btnFb_GO.SetActive(true);
				}
				break;
			}
			yield return null;
		}
		Texture2D texPic = www.texture;
		GameObject pos_GO = m_fbDisplay_GO.transform.Find(position.ToString()).gameObject;
		pos_GO.SetActive(true);
		GameObject pic_GO = pos_GO.transform.Find("pic").gameObject;
		GameObject score_GO = pos_GO.transform.Find("score").gameObject;
		Text scoreTxt = score_GO.GetComponent<Text>();
		RawImage picTexture = pic_GO.GetComponent<RawImage>();
		scoreTxt.text = score.ToString();
		picTexture.texture = texPic;

		m_friendsLoaded++;
		// The status text hides once the last shown friend has loaded.
		if(m_friendsCount == m_friendsLoaded){
			m_fbTxt.gameObject.SetActive(false);
		}
	}

	void ReauthSuccess() {
		Debug.Log(" *** Facebook >> ReauthSuccess *** ");
		GetMyScore();
	}

	void reauthorizationFailedEvent(P31Error error){
		Debug.Log ("reauthorizationFailedEvent: " + error);
		if(m_scoreScript.GetFBLoggedOnce() == 1){ // if user already logs in
			return;
		}
		m_fbTxt.text = "Authorization failed";
		m_fbTxt.gameObject.SetActive(true);
		m_btnFb_GO.SetActive(true);
	}

	public void RequestPermissions(){
		Debug.Log("Facebook >> RequestPermissions");
		string[] permissions = new string[] { "publish_actions", "user_friends" };
		// Success raises reauthorizationSucceededEvent, which ReauthSuccess handles by continuing
		// to GetMyScore.
		FacebookAndroid.reauthorizeWithPublishPermissions(permissions , FacebookSessionDefaultAudience.Friends);
	}

	public void OnClickCancelFb(){
		m_fbDisplay_GO.SetActive(false);
		m_btnFb_GO.SetActive(true);
		PlayBtnPressSound();
	}
}
