using UnityEngine;

public class ScorePacker : MonoBehaviour
{

	
	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{

	}

	/*
		Classic: low 13 bits
		Hacking: next 9 bits
		Debug: remaining upper bits

		Pack = debugScore << 22 | hackingScore << 13 | classicScore
		Classic = Pack & 8191
		Hacking = Pack >> 13 & 511
		Debug = Pack >> 22
	 */

	public static int GetPackedScoreFrom (int classicScore , int hackingScore, int debugScore) 	
	{
		// Inputs are not masked, so classic must fit in 0 to 8191 and hacking in 0 to 511. For
		// example, classic 100, hacking 5, debug 2 gives 8388608 + 40960 + 100 = 8429668.
		int packed = debugScore << 22 | hackingScore << 13 | classicScore;
		return packed;
	}	

	public static int GetScoreForMode ( int packed, int mode ) 
	{
		int unpacked = 0;
		
		switch ( mode )
		{
		case 1:
			unpacked = packed & 8191;
			break;
		case 2:
			unpacked = packed >> 13;
			unpacked &= 511;
			break;
		case 3:
			// The shift is signed, so debug stays correct only while it fits in 0 to 511.
			unpacked = packed >> 22;
			break;
		}
		
		return unpacked;
	}

}
