// Stand-in for Applifier Impact (the Unity Ads predecessor): ApplifierImpactMobile.
// No campaign is available (the fetch-failed delegate is called when set) unless a test sets ApplifierImpactMobile.AnuncioDisponible; a shown video
// opens, completes unskipped with reward item ApplifierImpactMobile.RecompensaPorDefecto, and closes at once.
using UnityEngine;

public static class ApplifierImpactMobile
{
	public delegate void ApplifierImpactDelegate();
	public delegate void ApplifierImpactVideoCompletedDelegate(string rewardItemKey, bool videoSkipped);

	public static bool AnuncioDisponible;   // test-only: there is a video to show
	public static string RecompensaPorDefecto = "default";

	static ApplifierImpactDelegate _abierto, _cerrado;
	static ApplifierImpactVideoCompletedDelegate _videoCompletado;
	static string _recompensa = "";

	public static void setCampaignsAvailableDelegate(ApplifierImpactDelegate action) { if (AnuncioDisponible) action(); }
	public static void setCampaignsFetchFailedDelegate(ApplifierImpactDelegate action) { if (!AnuncioDisponible) action(); }
	public static void setOpenDelegate(ApplifierImpactDelegate action) { _abierto = action; }
	public static void setCloseDelegate(ApplifierImpactDelegate action) { _cerrado = action; }
	public static void setVideoCompletedDelegate(ApplifierImpactVideoCompletedDelegate action) { _videoCompletado = action; }

	public static void setDefaultRewardItemAsRewardItem()
	{
		_recompensa = RecompensaPorDefecto;
	}

	public static bool canShowCampaigns()
	{
		return AnuncioDisponible;
	}

	public static bool canShowImpact()
	{
		return AnuncioDisponible;
	}

	public static bool showImpact()
	{
		Debug.Log("[ApplifierImpact] showImpact");
		if (!AnuncioDisponible)
			return false;
		if (_abierto != null) _abierto();
		if (_videoCompletado != null) _videoCompletado(_recompensa, false);
		if (_cerrado != null) _cerrado();
		return true;
	}
}
