/*
 * Forwards menu button presses to the persistent Leaderboards component after playing the menu's
 * click sound.
 */
using UnityEngine;

public class LeaderboardsBtnHandler : MonoBehaviour
{
    private Leaderboards m_leaderboardsScript;

    public Menu m_menuScript;

	// Use this for initialization
	void Start()
    {
        // This lookup by name must run before either click method is called.
        m_leaderboardsScript = GameObject.Find("Leaderboards").GetComponent<Leaderboards>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void OnClickLeaderboards()
    {
        m_menuScript.PlayKeyClickSound();
        m_leaderboardsScript.OnClickLeaderboards();
    }

    public void OnClickAchievements()
    {
        m_menuScript.PlayKeyClickSound();
        m_leaderboardsScript.OnClickAchievements();
    }
}
