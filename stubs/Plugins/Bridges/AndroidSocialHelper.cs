// Stand-in for the project's Google Play Games Services bridge (Java plugin): AndroidSocialHelper.
// It answers as a signed-in player: login and score reports send their ok method to the named object.
using UnityEngine;

public static class AndroidSocialHelper
{
	public static bool GPServices_IsReady()
	{
		return true;
	}

	public static void GPServicesLogin(string goName, string okMethod, string failMethod)
	{
		Debug.Log("[GooglePlayGames] Login");
		GameObject.Find(goName).SendMessage(okMethod);
	}

	public static void GPServicesShowAchievements()
	{
		Debug.Log("[GooglePlayGames] ShowAchievements");
	}

	public static void GPServicesShowScores()
	{
		Debug.Log("[GooglePlayGames] ShowScores");
	}

	public static void GPServicesReportScore(int score, string leaderboardId, string goName, string okMethod, string failMethod)
	{
		Debug.Log("[GooglePlayGames] ReportScore " + score + " " + leaderboardId);
		GameObject.Find(goName).SendMessage(okMethod);
	}
}
