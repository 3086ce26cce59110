using UnityEngine;

public class Answer : MonoBehaviour {
	private Game m_gameScript;
	// Use this for initialization
	void Start () {
		m_gameScript = GameObject.Find("Game").GetComponent<Game>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Forwards to the Game object's TriggerCage; m_gameScript is set in Start.
	/// </summary>
	public void TriggerAnswerStop(){
		m_gameScript.TriggerCage();
	}
}
