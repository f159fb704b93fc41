/*
 * Thin static facade that forwards each call unchanged to ChartboostAndroid, letting callers
 * cache, check and show interstitials or the more-apps page; Available reports true
 * unconditionally.
 */
using UnityEngine;

public class ChartBoostWrapper {

	public static bool Available {get{return true;}}

	public static void Init(string id, string secret, bool show_first)
	{
		ChartboostAndroid.init( id, secret, show_first );
	}

	public static void ShowAd(string code)
	{
		ChartboostAndroid.showInterstitial( code );	
	}

	public static void FetchAd(string code)
	{
		ChartboostAndroid.cacheInterstitial( code );
	}

	public static bool AdReady(string code)
	{
		return ChartboostAndroid.hasCachedInterstitial( code );
	}

	public static void ShowMoreApps()
	{
		ChartboostAndroid.showMoreApps();
	}

	public static void FetchMoreApps()
	{
		ChartboostAndroid.cacheMoreApps();
	}
}
