/*
 * Shares a screenshot of the game to Facebook when a button is clicked. The click starts a
 * coroutine that plays a sound, blocks input and shows a loading circle, captures the screen, and
 * waits for the image file to appear. It then asks for a read-permission login. The Facebook
 * events subscribed in OnEnable carry the flow on: session opened, then publish reauthorization,
 * then the image upload, then completionHandler. Each failure and completion shows a status text
 * for 2.5 seconds and restores input.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Prime31;
using UnityEngine.UI;

public class FacebookShare : MonoBehaviour
{
	/// <summary>
	/// The coroutine and the upload handler both build the full path as persistentDataPath plus
	/// this name, so both must use the same name.
	/// </summary>
	public static string screenshotFilename = "someScreenshot.png";
    public GraphicRaycaster m_raycaster;
    public GameObject m_loadingCircle_GO;
    public Text m_fbPost_txt;
    public AudioSource m_audioSource_1;
    public AudioClip m_sndBtnPress;

	void Start()
	{
		FacebookAndroid.init( true );
	}

    private void Update()
    {

    }

	public void OnClickFacebookShare()
	{
        StartCoroutine("CaptureScreenAndPost");
	}

    IEnumerator CaptureScreenAndPost()
    {
        PlayBtnPressSound();
        // Disabling the raycaster at once stops further clicks from starting another capture while
        // this one runs.
        DisableGame();

        yield return new WaitForSeconds( 1.0f ); // wait for screen to update

        string pathToImage = Application.persistentDataPath + "/" + screenshotFilename;
        // Deleting any old screenshot makes the wait loop below see only the new capture, not a
        // stale file that would pass the check at once.
        if( File.Exists( pathToImage ) )
            File.Delete( pathToImage );

        Application.CaptureScreenshot( screenshotFilename );

        var startTime = Time.time;
        // The loop checks once per frame. If the file is still missing after more than 5 seconds
        // of Time.time, it shows "Capture failed", restores input and ends.
        while( !File.Exists( pathToImage ) )
        {
            if( Time.time - startTime > 5.0f )
            {
                m_fbPost_txt.text = "Capture failed";
                m_fbPost_txt.gameObject.SetActive( true );
                Invoke("DisableShareTxt", 2.5f);
                EnableGame();
                yield break;
            }

            yield return null;
        }

        // Login only starts the chain. Posting continues in sessionOpenedEvent once the session
        // opens.
        FacebookAndroid.loginWithReadPermissions( new string[] { "email", "user_birthday" } );
    }


	#region Event Listeners

	/// <summary>
	/// These subscriptions are mirrored in OnDisable, so handlers are not added twice when the
	/// object is enabled again.
	/// </summary>
	void OnEnable()
	{
		// listen for Facebook events
		FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
        FacebookManager.loginFailedEvent += loginFailedEvent;
		FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
	}

	void OnDisable()
	{
		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
        FacebookManager.loginFailedEvent -= loginFailedEvent;
		FacebookManager.reauthorizationFailedEvent -= reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
	}

    void DisableGame()
    {
        m_loadingCircle_GO.SetActive( true );
        m_raycaster.enabled = false;
    }

    void EnableGame()
    {
        m_loadingCircle_GO.SetActive( false );
        m_raycaster.enabled = true;
    }

    void sessionOpenedEvent()
	{
		Debug.Log( "Successfully logged in to Facebook" );
		// Posting needs publish permission, so it is requested as a second step after the
		// read-permission login.
		FacebookAndroid.reauthorizeWithPublishPermissions( new string[] { "publish_actions", "manage_friendlists" }, FacebookSessionDefaultAudience.Friends );
	}

	void loginFailedEvent( P31Error error )
	{
		Debug.Log( "Facebook login failed: " + error );

        EnableGame();

        m_fbPost_txt.text = "Login failed";
        m_fbPost_txt.gameObject.SetActive( true );
        Invoke("DisableShareTxt", 2.5f);
    }

    string GetModeName()
    {
        // A mode other than 1, 2 or 3 returns a single space, not an empty string.
        var mode = " ";
        switch( Menu.m_gameMode )
        {
            case 1: mode= "Classic";   break;
            case 2: mode= "Hacking";   break;
            case 3: mode= "De-Bug";    break;
        }

        return mode;
    }

    void reauthorizationSucceededEvent()
    {
        Debug.Log( "reauthorizationSucceededEvent" );

        string pathToImage = Application.persistentDataPath + "/" + screenshotFilename;
        if( File.Exists( pathToImage ) )
        {
            Debug.Log( "Posting screenshot...");
            // The whole image is read into memory and posted with an empty caption.
            byte[] imgData = File.ReadAllBytes( pathToImage );

            Facebook.instance.postImage( imgData, string.Empty, completionHandler );
        }
    }

	void reauthorizationFailedEvent( P31Error error )
	{
		Debug.Log( "reauthorizationFailedEvent: " + error );

        m_fbPost_txt.text = "Authorization failed";
        m_fbPost_txt.gameObject.SetActive( true );
        Invoke("DisableShareTxt", 2.5f);

        EnableGame();
	}

    void completionHandler( string error, object result )
    {
        EnableGame();

        m_fbPost_txt.gameObject.SetActive( true );

        // Any non-null error string, even an empty one, is reported as a failure.
        if( error != null )
        {
            m_fbPost_txt.text = "Share failed";
        }
        else
        {
            m_fbPost_txt.text = "Share successful !";
        }

        Invoke("DisableShareTxt", 2.5f);
    }

    void DisableShareTxt()
    {
        m_fbPost_txt.gameObject.SetActive(false);
    }

    void PlayBtnPressSound()
    {
        // The sound plays only while Menu.m_audio is true.
        if( Menu.m_audio )
            m_audioSource_1.PlayOneShot( m_sndBtnPress, 1.0f );
    }

	#endregion
}
