using UnityEngine;

public class ScrollMonitor : MonoBehaviour
{
	UnityEngine.UI.RawImage m_img;
	// Use this for initialization
	void Start ()
	{
		m_img = GetComponent<UnityEngine.UI.RawImage>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		Rect rect = m_img.uvRect;
		// Scrolls 0.1 of the texture height per second, one full cycle every 10 seconds.
		rect.y -= 0.1f * Time.deltaTime;
		m_img.uvRect = rect;
	}


}
