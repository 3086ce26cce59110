// Stand-in for the Kiip plugin, a reward service: a saved moment prints a line.
using UnityEngine;

public static class Kiip {
	public static void saveMoment(string momentId) {
		Debug.Log("Kiip: moment saved: " + momentId);
	}
}
