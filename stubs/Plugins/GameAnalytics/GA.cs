// Stand-in for the GameAnalytics Unity SDK 0.x: GA (SettingsGA, API.Design/Business/Error), GA_Queue.
// Events are printed, one line each, and submitted nowhere.
using UnityEngine;

public class GA_Settings
{
	public string Build;
	public bool CustomUserID;

	public void SetCustomUserID(string customID)
	{
		Debug.Log("[GA] SetCustomUserID " + customID);
	}
}

public class GA_Design
{
	public void NewEvent(string eventName) { Debug.Log("[GA] design " + eventName); }
	public void NewEvent(string eventName, float eventValue) { Debug.Log("[GA] design " + eventName + " " + eventValue); }
	/// <summary>
	/// The position is not printed.
	/// </summary>
	public void NewEvent(string eventName, Vector3 trackPosition) { Debug.Log("[GA] design " + eventName); }
}

public class GA_Business
{
	public void NewEvent(string eventName, string currency, int amount) { Debug.Log("[GA] business " + eventName + " " + amount + " " + currency); }
}

public class GA_Error
{
	public enum SeverityType { critical, error, warning, info, debug }

	public void NewErrorEvent(SeverityType severity, string message, float x, float y, float z)
	{
		// Only the message's first line is printed; x, y and z are dropped.
		Debug.Log("[GA] " + severity + " " + message.Split('\n')[0]);
	}
}

public class GA
{
	public static GA_Settings SettingsGA = new GA_Settings();

	public class API
	{
		public static GA_Design Design = new GA_Design();
		public static GA_Business Business = new GA_Business();
		public static GA_Error Error = new GA_Error();
	}
}

public static class GA_Queue
{
	public static void ForceSubmit()
	{
		Debug.Log("[GA] ForceSubmit");
	}
}
