// Stand-in for the Prime31 Chartboost (Android) plugin: ChartboostAndroid, ChartboostAndroidManager.
// No ad is available unless a test sets ChartboostAndroid.AnuncioDisponible; a shown ad finishes at once.
using System;
using UnityEngine;

public static class ChartboostAndroidManager
{
	public static event Action<string> didFailToCacheInterstitialEvent;
	public static event Action<string> didFinishInterstitialEvent;
	public static event Action didFailToCacheMoreAppsEvent;
	public static event Action<string> didFinishMoreAppsEvent;

	internal static void FalloInterstitial(string sitio) { if (didFailToCacheInterstitialEvent != null) didFailToCacheInterstitialEvent(sitio); }
	internal static void FinInterstitial(string sitio) { if (didFinishInterstitialEvent != null) didFinishInterstitialEvent(sitio); }
	internal static void FalloMoreApps() { if (didFailToCacheMoreAppsEvent != null) didFailToCacheMoreAppsEvent(); }
	internal static void FinMoreApps(string sitio) { if (didFinishMoreAppsEvent != null) didFinishMoreAppsEvent(sitio); }
}

public static class ChartboostAndroid
{
	public static bool AnuncioDisponible;   // test-only: there is an ad to show

	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Debug.Log("[Chartboost] init");
	}

	public static void cacheInterstitial(string location)
	{
		Debug.Log("[Chartboost] cacheInterstitial " + location);
		if (!AnuncioDisponible)
			ChartboostAndroidManager.FalloInterstitial(location);
	}

	/// <summary>
	/// Answers from the test flag alone, ignoring the location and whether cacheInterstitial ran,
	/// whereas Chartboost reports true only once an interstitial for that location has been cached.
	/// </summary>
	public static bool hasCachedInterstitial(string location)
	{
		return AnuncioDisponible;
	}

	public static void showInterstitial(string location)
	{
		Debug.Log("[Chartboost] showInterstitial " + location);
		if (AnuncioDisponible)
			ChartboostAndroidManager.FinInterstitial(location);
		else
			ChartboostAndroidManager.FalloInterstitial(location);
	}

	public static void cacheMoreApps()
	{
		Debug.Log("[Chartboost] cacheMoreApps");
		if (!AnuncioDisponible)
			ChartboostAndroidManager.FalloMoreApps();
	}

	public static void showMoreApps()
	{
		Debug.Log("[Chartboost] showMoreApps");
		if (AnuncioDisponible)
			ChartboostAndroidManager.FinMoreApps("");
		else
			ChartboostAndroidManager.FalloMoreApps();
	}
}
