using UnityEngine;

using GoogleMobileAds.Api;
using ChartboostSDK;

public class AdsManager : MonoBehaviour {

	public static AdsManager Instance;

	private InterstitialAd interstitial;

	private BannerView bannerView;

	private string adMobBannerID = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_AD_UNIT_ID";
	private string adMobInterstitialID = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_AD_UNIT_ID";

	/// <summary>
	/// Set in Awake so other scripts' Start can use it; a later instance replaces this one.
	/// </summary>
	void Awake () {

		Instance = this;

	}
	// Use this for initialization
	void Start () {

		LoadAdMobIntertitial();
		ShowAdMobBaner ();

		// Invoke finds the method by name, so a rename must change this string too; it runs two
		// seconds after Start.
		Invoke ("InitChartboost", 2);

	}

	// The native ads outlive the scene, so they are released with this object.
	void OnDestroy () {

		if (bannerView != null) bannerView.Destroy ();
		if (interstitial != null) interstitial.Destroy ();
	}
	
	public void ShowAdMobBaner () {
		
		RequestBanner ();
		Debug.Log ("banner is working  ");
	}

	public void InitChartboost () {

		Chartboost.Create ();
		Debug.Log ("chartboost is working ");
	}

	public void LoadAdMobIntertitial () {
		
		RequestInterstitial ();
		Debug.Log ("button is working fine, there should be interstitial ");
	}
	
	/// <summary>
	/// interstitial is null until LoadAdMobIntertitial has run.
	/// </summary>
	public void ShowAdMobIntertitial () {
		interstitial.Show ();
	}

	private void RequestBanner()
	{
		// A new request replaces the banner on screen.
		if (bannerView != null) bannerView.Destroy ();
		// Create a 320x50 banner at the top of the screen.
		bannerView = new BannerView(adMobBannerID, AdSize.Banner, AdPosition.Top);
		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);
		
	}
	
	private void RequestInterstitial()
	{
		// Initialize an InterstitialAd, releasing the one it replaces.
		if (interstitial != null) interstitial.Destroy ();
		this.interstitial = new InterstitialAd(adMobInterstitialID);
		AdRequest request = new AdRequest.Builder().Build();
		
		// Load the interstitial with the request.
		interstitial.LoadAd(request);
		
	}

}
