/*
 * Wraps the GoogleMobileAd interstitial calls in a persistent singleton. Start sets up the plugin
 * with the unit ids, loads the first ad and subscribes the private handlers to the plugin
 * controller's events. ShowInterstitialAd shows an ad only after the loaded event has set the
 * ready flag. Otherwise it can leave a pending request that OnInterstisialsLoaded carries out when
 * loading finishes. Closing an ad clears the flag and starts the next load, so a fresh ad is
 * prepared after each show.
 */
using UnityEngine;

public class AdManager : CustomUnitySingletonPersistent<AdManager> {
	public string AndroidInterstitialUnityId;
	public string IOSInterstitialUnityId;

	private bool IsInterstisialsAdReady = false;
	/// <summary>
	/// Set by ShowInterstitialAd when a caller asks to wait for an ad that is not loaded yet. The
	/// next loaded event uses it and clears it. A later call with delay_ad false overwrites it.
	/// </summary>
	private bool DelayedInterstisialsAd = false;

	/// <summary>
	/// Method to invoke on ad close 
	/// </summary>
	public tdVoidVoid OnClose;
	public tdVoidVoid OnClick;

	private void OnInterstisialsLoaded() {
		IsInterstisialsAdReady = true;
		if (DelayedInterstisialsAd) {
			DelayedInterstisialsAd = false;
			GoogleMobileAd.ShowInterstitialAd();
		}
	}

	private void OnInterstisialsOpen() {
	}

	/// <summary>
	/// The ready flag is cleared before reloading, so ShowInterstitialAd will not try to show the
	/// ad that just closed.
	/// </summary>
	private void OnInterstisialsClose() {
		IsInterstisialsAdReady = false;
		GoogleMobileAd.LoadInterstitialAd();
		OnClose();
	}

	private void OnInterstisialsLeave() {
		AnalyticsManager.sendEventHit("Ads", "Clicked");
		OnClick();
	}


	void Start () {
		dli.init(ref OnClose);
		dli.init(ref OnClick);
		if (GoogleMobileAd.IsInited) {
			string id = AndroidInterstitialUnityId;
			// The platform id is picked only to compare it with the plugin's current id. The
			// setter and Init always receive both ids.
			if(Application.platform == RuntimePlatform.IPhonePlayer )
				id = IOSInterstitialUnityId;
			//set the interstitial ad unit ID
			if(!GoogleMobileAd.InterstisialUnitId.Equals(id) )
				GoogleMobileAd.SetInterstisialsUnitID (AndroidInterstitialUnityId, IOSInterstitialUnityId);			
		} else {
			//init  
			GoogleMobileAd.Init(  AndroidInterstitialUnityId,  IOSInterstitialUnityId );
		}

		GoogleMobileAd.SetGender(  GoogleGender.Male);


		if (SingletonController<BundleData>.Instance.IsDevelopment) {			
			GoogleMobileAd.AddTestDevice(SystemInfo.deviceUniqueIdentifier);
		}
			
		GoogleMobileAd.LoadInterstitialAd();

		GoogleMobileAd.controller.addEventListener( "on_interstitial_ad_loaded", OnInterstisialsLoaded );
		GoogleMobileAd.controller.addEventListener( "on_interstitial_ad_opened", OnInterstisialsOpen );
		GoogleMobileAd.controller.addEventListener( "on_interstitial_ad_closed", OnInterstisialsClose );
		GoogleMobileAd.controller.addEventListener( "on_interstitial_ad_left_application", OnInterstisialsLeave );
	}

	public bool isAdReady()
	{
		return IsInterstisialsAdReady;
	}

	public bool ShowInterstitialAd (bool delay_ad = false) {
		// With UseAds false, OnClose fires at once, so callers waiting on it go on as if an ad had
		// been shown and dismissed.
		if( SingletonController<BundleData>.Instance.UseAds ) {
			if( IsInterstisialsAdReady ) {
				AnalyticsManager.sendEventHit("Ads", "Opened");
				GoogleMobileAd.ShowInterstitialAd();
				return true;
			} else {
				DelayedInterstisialsAd = delay_ad;
			}
		}
		else {
			//ok we have no ads, send message 
			OnClose();
		}
		return false;
	}
}
