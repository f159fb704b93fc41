// Stand-in for the Tapjoy Unity plugin: TapjoyPlugin, TapjoyViewType.
// No full-screen ad is available unless a test sets TapjoyPlugin.AnuncioDisponible; a shown view closes at once.
using System;
using UnityEngine;

public enum TapjoyViewType { OFFERWALL, FULL_SCREEN_AD }

public static class TapjoyPlugin
{
	public static bool AnuncioDisponible;   // test-only: there is an ad to show

	public static event Action getFullScreenAdSucceeded;
	public static event Action getFullScreenAdFailed;
	public static event Action<TapjoyViewType> viewClosed;

	public static void RequestTapjoyConnect(string appID, string secretKey)
	{
		Debug.Log("[Tapjoy] RequestTapjoyConnect");
	}

	public static void SetUserID(string userID)
	{
		Debug.Log("[Tapjoy] SetUserID " + userID);
	}

	public static void GetFullScreenAd()
	{
		Debug.Log("[Tapjoy] GetFullScreenAd");
		Action evento = AnuncioDisponible ? getFullScreenAdSucceeded : getFullScreenAdFailed;
		if (evento != null) evento();
	}

	public static void ShowFullScreenAd()
	{
		Debug.Log("[Tapjoy] ShowFullScreenAd");
		if (AnuncioDisponible && viewClosed != null) viewClosed(TapjoyViewType.FULL_SCREEN_AD);
	}

	public static void ShowOffers()
	{
		Debug.Log("[Tapjoy] ShowOffers");
		if (AnuncioDisponible && viewClosed != null) viewClosed(TapjoyViewType.OFFERWALL);
	}
}
