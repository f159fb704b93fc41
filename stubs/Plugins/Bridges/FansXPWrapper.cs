// Stand-in for the project's FansXP ad/reward wrapper: FansXPWrapper.
// No unit is ready unless a test sets FansXPWrapper.AnuncioDisponible.
using UnityEngine;

public static class FansXPWrapper
{
	public static bool AnuncioDisponible;   // test-only: there is an ad to show

	public static void Request()
	{
		Debug.Log("[FansXP] Request");
	}

	public static bool IsReady()
	{
		return AnuncioDisponible;
	}
}
