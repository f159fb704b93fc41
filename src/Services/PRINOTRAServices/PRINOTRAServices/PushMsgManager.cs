namespace PRINOTRA
{
	/// <summary>
	/// PushMsgManager.
	/// </summary>
	public class PushMsgManager
	{

		// ------------------------------------------------------------------
		//  Properties/Accessors
		// ------------------------------------------------------------------
		
		/// <summary>
		/// Gets a value indicating whether Push Messages kit is available
		/// </summary>
		/// <value><c>true</c> if available; otherwise, <c>false</c>.</value>
		public static bool Available
		{
			// Returns true on every device, even on Kindle where Ready is false.
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether Push Messages kit is ready
		/// </summary>
		/// <value><c>true</c> if ready; otherwise, <c>false</c>.</value>
		public static bool Ready
		{
			get
			{
				// On Kindle this is always false, and the other members here do nothing or return
				// empty.
				if (!BALF_Settings.Instance.IsKindle)
				{
					return AndoidNotificationHelper.NotificationIsReady();
				}
				
				return false;
				
			}
		}

		// ------------------------------------------------------------------
		//  public methods
		// ------------------------------------------------------------------

		/// <summary>
		/// Init this instance of Push Message manager.
		/// </summary>
		public static void Init()
		{			
			UnityEngine.Debug.Log ("Registering for push msgs ...");
			if (!BALF_Settings.Instance.IsKindle)
			{
				AndoidNotificationHelper.NotificationRegister ();
			}						
		}

		/// <summary>
		/// Gets the push msg token.
		/// </summary>
		/// <value>The token.</value>
		public static string Token
		{
			get
			{
				if (!BALF_Settings.Instance.IsKindle)
				{
					return AndoidNotificationHelper.NotificationGetToken();
				}
				
				// On Kindle the token is an empty string, not null.
				return "";
			}
		}


		public static void ClearLocalNotificationWithId(string id)
		{
			if (!BALF_Settings.Instance.IsKindle)
			{
					AndoidNotificationHelper.ClearLocalNotificationWithId(id);
			}
		}
		
		public static void PushLocalNotification(double segundos, string id, string msg, string action) 
		{
			if (!BALF_Settings.Instance.IsKindle)
			{
				// Seconds are truncated toward zero: 90.7 becomes 90.
				AndoidNotificationHelper.PushLocalNotification((int)segundos, id, msg, action);
			}
		}
		
		
	}
}
