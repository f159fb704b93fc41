// Stand-in for the project's AppsFlyer tracking wrapper: ApsFlyerWrapper. Events are printed and sent nowhere.
using UnityEngine;

public static class ApsFlyerWrapper
{
	public static void SetSession()
	{
		Debug.Log("[AppsFlyer] SetSession");
	}

	public static void LogEvent(string name, string value)
	{
		Debug.Log("[AppsFlyer] LogEvent " + name + " " + value);
	}
}
