using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Starting one second after the scene begins, it checks the date. From day date of December onward
/// it turns on six snow objects one by one.
/// </summary>
public class Snow : MonoBehaviour {

	public GameObject m_snow1_GO;
	public GameObject m_snow2_GO;
	public GameObject m_snow3_GO;
	public GameObject m_snow4_GO;
	public GameObject m_snow5_GO;
	public GameObject m_snow6_GO;
	/// <summary>
	/// Static day-of-month threshold, also read by Menu.CheckChristmas for the hat.
	/// </summary>
	public static int date = 15; 
	private DateTime	currentDate;
	
	#region UNITY LIFECYCLE
	void Start () 
	{
		Invoke("CheckChristmas", 1.0f);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	#endregion
	
	void CheckChristmas()
	{
		currentDate = System.DateTime.Now;
		if( currentDate.Month == 12 && date <= currentDate.Day)
		{
			StartCoroutine("StartSnow");		
		}
	}
	
	/// <summary>
	/// Turns on snow 1, 3, 6, 2, 4, 5 at 0, 1.2, 4.0, 7.0, 11.5 and 14.5 s.
	/// </summary>
	IEnumerator StartSnow() 
	{
		m_snow1_GO.SetActive(true);
		yield return new WaitForSeconds(1.2f);
		
		m_snow3_GO.SetActive(true);
		yield return new WaitForSeconds(2.8f);
		
		m_snow6_GO.SetActive(true);
		yield return new WaitForSeconds(3f);
		
		m_snow2_GO.SetActive(true);
		yield return new WaitForSeconds(4.5f);
		
		m_snow4_GO.SetActive(true);
		yield return new WaitForSeconds(3);
		
		m_snow5_GO.SetActive(true);
	}
	
}
