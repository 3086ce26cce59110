/*
 * Chooses on start which ads this scene gets: in the menu scene the saved run count decides, and
 * every other scene always gets a banner plus an interstitial. Each ad is shown only when the
 * plugin's static load events report it ready.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AdmobAndroid: MonoBehaviour {
	private AdMobPlugin admob;
	private bool m_testDevice = false;

	private const string AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
	private const string INTERSTITIAL_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	private string KEY_RUN_COUNT = "run_count";
	private string KEY_ACF_RELEASED = "acf_released";

	public GameObject m_ad_acf_GO;
	public Text m_ACF_status_txt;

	void Start(){
		admob = GetComponent<AdMobPlugin>();

		if(Application.loadedLevelName == "menu"){
			// GetInt returns 0 when the key is unset, and 0 % 5 == 0. So a missing count, like 5
			// or 10, shows the promo object instead of a banner; a count of 15 also requests an
			// interstitial.
			if(PlayerPrefs.GetInt(KEY_RUN_COUNT) % 5 == 0){ // Ad to hide 
				string checkACF_released = TagManagerObject.Instance.GetString(KEY_ACF_RELEASED);
				if(checkACF_released == "1"){
					m_ACF_status_txt.text = "Play!";
				}
				m_ad_acf_GO.SetActive(true);
			}
			else{
				admob.CreateBanner(AD_UNIT_ID, AdMobPlugin.AdSize.SmartBanner, false, INTERSTITIAL_ID, m_testDevice);
				admob.RequestAd();
			}

			if(PlayerPrefs.GetInt(KEY_RUN_COUNT) % 3 == 0){ // Interstitial on start
				admob.RequestInterstitial();
			}
		}
		else{
			admob.CreateBanner(AD_UNIT_ID, AdMobPlugin.AdSize.SmartBanner, true, INTERSTITIAL_ID, m_testDevice);
			admob.RequestAd();
			admob.RequestInterstitial();
		}
	}

	void Update(){

	}

	void OnEnable() {
		AdMobPlugin.AdLoaded += HandleAdLoaded;
		AdMobPlugin.InterstitialLoaded += HandleInterstitialLoaded;
	}
	


	void OnDisable(){
		AdMobPlugin.AdLoaded -= HandleAdLoaded;
		AdMobPlugin.InterstitialLoaded -= HandleInterstitialLoaded;
	}
	
	void HandleAdLoaded () {
		admob.ShowBanner();
	}

	/// <summary>
	/// Interstitials are requested in every scene but are shown on load only in the menu.
	/// </summary>
	void HandleInterstitialLoaded(){
		if(Application.loadedLevelName != "menu"){
			return;
		}

		admob.ShowInterstitial();
	}

}
