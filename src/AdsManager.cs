using System;
using Heyzap;
using UnityEngine;

/// <summary>
/// Wraps banner, interstitial and rewarded ads and the UniRate prompt; one shared instance through
/// instance.
/// </summary>
public class AdsManager {

	public delegate void AdsManagerHandler();
	public event AdsManagerHandler IncentivizedAdSuccess;
	public event AdsManagerHandler IncentivizedAdFailed;

	/// <summary>
	/// No interstitial or rewarded ad is shown before this many games have been played.
	/// </summary>
	const int INTERSTITIALS_START_AFTER_GAME = 3;

	public bool bannersActive;
	
	static AdsManager _instance;
	bool _uniRatePromptAllowed;
	System.DateTime	_lastIncentivizedAdTime;

	public AdsManager() {
	}

	public void Init() {

		// Ad networks
		HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		
		AudienceNetwork.AdSettings.AddTestDevice("YOUR_TEST_DEVICE_ID_1"); // Iphone 5 device
		AudienceNetwork.AdSettings.AddTestDevice("YOUR_TEST_DEVICE_ID_2"); // Ipad 2 device

		// UniRate Settings
		UniRate.Instance.messageTitle	= TextManager.GetInstance().GetText("RATE_TITLE");
		UniRate.Instance.message		= TextManager.GetInstance().GetText("RATE_MESSAGE");
		
		UniRate.Instance.rateButtonLabel = TextManager.GetInstance().GetText("RATE_BUTTON_RATE");
		UniRate.Instance.cancelButtonLabel = TextManager.GetInstance().GetText("RATE_BUTTON_CANCEL");
		UniRate.Instance.remindButtonLabel = TextManager.GetInstance().GetText("RATE_BUTTON_LATER");
	}

	// Banners

	public void CreateBanner() {

		// bannersActive keeps show and hide calls from repeating.
		if(bannersActive)
			return;

		HZBannerAd.show("bottom");
		bannersActive = true;
	}

	public void DestroyBanner() {

		if(!bannersActive)
			return;

		HZBannerAd.hide();
		bannersActive = false;
	}

	// Interstitials

	public bool ShowInterstitial() {

		if(Stats.instance.gamesPlayed < INTERSTITIALS_START_AFTER_GAME)
			return false;

		var success = false;
		
		// Is available?
		if(Stats.instance.nextInterstitialAdCount <= 0 && HZInterstitialAd.isAvailable()) {

			// Disable session in-app review reset
			Stats.instance.skipNextSessionReset = true;

			// Show ad
			HZInterstitialAd.show();

			success = true;

			// Reset ad call EVERY time
			Stats.instance.nextInterstitialAdCount = 5;
		}

		return success;
	}

	// Incentivized Ads

	public void FetchIncentivizedAd() {

		HZIncentivizedAd.fetch();
	}

	public bool IncentivizedAdAvailable() {

		if(Stats.instance.gamesPlayed < INTERSTITIALS_START_AFTER_GAME)
			return false;

		// Available?
		if(Stats.instance.nextIncentivizedAdCount <= 0) {

			// If last incentivized ad time is < 2 seconds, fetch sometime later
			if((System.DateTime.Now - _lastIncentivizedAdTime).TotalSeconds < 2) {

				// Will cause fetch on next retry
				Stats.instance.nextIncentivizedAdCount = 1;
				Debug.Log("Wait longer!");
				return false;
			}

			if(HZIncentivizedAd.isAvailable())
				return true;

			return false;
		}

		return false;
	}

	public bool ShowIncentivizedAd() {

		if(Stats.instance.gamesPlayed < INTERSTITIALS_START_AFTER_GAME)
			return false;

		var success = false;

		// Available?
		if(Stats.instance.nextIncentivizedAdCount <= 0 && HZIncentivizedAd.isAvailable()) {

			// Disable session in-app review reset
			Stats.instance.skipNextSessionReset = true;

			// Show ad
			HZIncentivizedAd.show();
			
			
			success = true;

			// The listener is set again on each show and replaces the previous one.
			HZIncentivizedAd.AdDisplayListener listener = (string adState, string adTag) => {
				if (adState.Equals("show")) {
				}
				
				if (adState.Equals("hide")) {
				}
				
				if (adState.Equals("click")) {
				}
				
				if (adState.Equals("failed")) {

					if(IncentivizedAdFailed != null)
						IncentivizedAdFailed();
				}
				
				if (adState.Equals("available")) {
				}
				
				if (adState.Equals("fetch_failed")) {
				}
				
				if (adState.Equals("incentivized_result_complete")) {
					// The user has watched the entire video and 
					// should be given a reward.
					Stats.instance.nextIncentivizedAdCount = 5;
					// After a rewarded video the interstitial counter is set one above the
					// rewarded one.
					Stats.instance.nextInterstitialAdCount = 6; // Reset interstitials just to be sure

					Stats.instance.incenticizedAdsWatched++;
					Stats.instance.Save();

					_lastIncentivizedAdTime = System.DateTime.Now;

					if(IncentivizedAdSuccess != null)
						IncentivizedAdSuccess();
				}
				
				if (adState.Equals("incentivized_result_incomplete")) {

					if(IncentivizedAdFailed != null)
						IncentivizedAdFailed();
					
					// The user did not watch the entire video and
					// should not be given a reward.
				}
			};
			
			HZIncentivizedAd.setDisplayListener(listener);

		}

		return success;
	}


	bool ShouldUniRatePromptForRating()
	{
		// Can ask for an unirate review
		return _uniRatePromptAllowed;
	}
	
	public bool uniRatePromptAllowed {

		get {return _uniRatePromptAllowed;}
		set {_uniRatePromptAllowed = value;}
	}

	public bool UserDeclinedToRate() {
	
		return UniRate.Instance.declinedThisVersion;
	}

	public void LogUniRateEvent() {

		UniRate.Instance.LogEvent(true);
	}

	public void OnEnable() 
	{
		// Init runs only if no instance has been created yet; the enabled object becomes the
		// instance, so the handler below reads the flag that the game sets through instance.
		if(_instance == null) {
			_instance = this;
			Init();
		}

		// UniRate asks this handler whether it may prompt, so it must be removed again in
		// OnDisable.
		UniRate.Instance.ShouldUniRatePromptForRating += ShouldUniRatePromptForRating;
	}

	public void OnDisable()
	{
		UniRate.Instance.ShouldUniRatePromptForRating -= ShouldUniRatePromptForRating;
	}

	public static AdsManager instance {
		get {
			
			if(_instance == null) {
				_instance = new AdsManager();
			}
			
			return _instance;
		}
	}

}
