// Stand-in for the AdMob plugin, an ad service: every ad asked for loads at once and showing or
// hiding one prints a line.
using System;
using UnityEngine;

public class AdMobPlugin : MonoBehaviour {
	public enum AdSize { SmartBanner }

	public static event Action AdLoaded;
	public static event Action InterstitialLoaded;

	public void CreateBanner(string adUnitId, AdSize adSize, bool isTopPosition, string interstitialId, bool isTestDevice) {
		Debug.Log("AdMob: banner created " + (isTopPosition ? "at the top" : "at the bottom"));
	}

	public void RequestAd() {
		if (AdLoaded != null) AdLoaded();
	}

	public void ShowBanner() {
		Debug.Log("AdMob: banner shown");
	}

	public void HideBanner() {
		Debug.Log("AdMob: banner hidden");
	}

	public void RequestInterstitial() {
		if (InterstitialLoaded != null) InterstitialLoaded();
	}

	public void ShowInterstitial() {
		Debug.Log("AdMob: interstitial shown");
	}
}
