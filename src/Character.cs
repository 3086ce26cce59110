/*
 * Places and scales the character to fit the screen's shape, and shows a hat from day Snow.date of
 * December onward. StartCharAnimation triggers the head and hand animators and begins two
 * random-timed loops, one for blinking and one for a flickering glare. StopCharAnimation triggers
 * stop, shows the sad face and ends the blinking.
 */
using UnityEngine;
using System.Collections;

public class Character : MonoBehaviour {
	public GameObject m_eyeClose_GO;
	public GameObject m_sadFace_GO;
	public GameObject m_head_GO;
	public GameObject m_frontHand_GO;
	public GameObject m_backHand_GO;
	public GameObject m_glare_GO;

	private Animator m_animHead;
	private Animator m_animFrontHand;
	private Animator m_animBackHand;

	public GameObject m_hat_GO;
	private System.DateTime currentDate;

	private float m_animSpeed = 1f;
	// Use this for initialization
	void Awake () {
		CheckChristmas();
	}

	void Start () {
		float aspect = 1.6f;

		if(Camera.main.aspect != 0f){
			aspect = 1f / Camera.main.aspect;
		}

		RectTransform rect = GetComponent<RectTransform>();

		Vector2 anchPos = rect.anchoredPosition;
		// aspect is height over width. At 16:9 portrait (about 1.778) y is about 3.7; at 4:3
		// (about 1.333) it starts near -105.9 before the correction below.
		anchPos.y = 246.606f * (aspect - 1.775f) + 3f;

		if(aspect <= 1.6f){
			// Scale runs linearly from about 0.8 at aspect 1.334 to 1.0 at 1.6. At 4:3 the offset
			// adds about 85.2, leaving y near -20.7.
			float characterScale = 0.7518796f * (aspect - 1.334f) + 0.8f;

			transform.localScale = new Vector3 (characterScale, characterScale, 1f);
			float addOffset = -314.81485f * (aspect - 1.334f) + 85f;
			anchPos.y = anchPos.y + addOffset;
		}

		rect.anchoredPosition = anchPos;
		m_animHead = m_head_GO.GetComponent<Animator>();
		m_animFrontHand = m_frontHand_GO.GetComponent<Animator>();
		m_animBackHand = m_backHand_GO.GetComponent<Animator>();
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void CheckChristmas(){
		currentDate = System.DateTime.Now;
		if(currentDate.Month == 12 && Snow.date <= currentDate.Day){
			m_hat_GO.SetActive(true);
		}
	}

	public void StartCharAnimation(){
		m_animHead.SetTrigger("start");
		m_animFrontHand.SetTrigger("start");
		m_animBackHand.SetTrigger("start");
		StartCoroutine("KeepBlinking");
		StartCoroutine("BlinkGlare");
	}

	IEnumerator BlinkGlare(){
		while(true){
			m_glare_GO.SetActive(false);
			float delay = Random.Range(0.01f, 0.05f);
			yield return new WaitForSeconds(delay);
			m_glare_GO.SetActive(true);

			delay = Random.Range(0.8f, 3f);
			yield return new WaitForSeconds(delay);
		}
	}

	IEnumerator KeepBlinking(){
		while(true){
			m_eyeClose_GO.SetActive(false);

			float delay = Random.Range(0.4f, 3f);
			yield return new WaitForSeconds(delay);

			m_eyeClose_GO.SetActive(true);
			delay = Random.Range(0.2f, 0.4f);
			yield return new WaitForSeconds(delay);
		}
	}

	public void StopCharAnimation(){
		m_animHead.SetTrigger("stop");
		m_animFrontHand.SetTrigger("stop");
		m_animBackHand.SetTrigger("stop");
		m_sadFace_GO.SetActive(true);
		m_eyeClose_GO.SetActive(false);
		// The loops were started by name so they can be stopped by name. Only the blink loop stops
		// here, and hiding the closed-eye object leaves the eyes open next to the sad face.
		StopCoroutine("KeepBlinking");
	}

	public void IncreaseAnimSpeed(){
		// Each call adds 0.1 and Min clamps the result to exactly 3. After about 20 calls from 1,
		// this check ends further changes to all three animators.
		if(m_animSpeed == 3f){
			return;
		}
		m_animSpeed = m_animSpeed + 0.1f;
		m_animSpeed = Mathf.Min(3f, m_animSpeed);
		m_animFrontHand.speed = m_animSpeed;
		m_animBackHand.speed = m_animSpeed;
		m_animHead.speed = m_animSpeed;
	}

}
