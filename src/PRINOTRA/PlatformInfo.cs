/*
 * Exposes device identifiers as static, lazily filled properties. The device UUID is read once
 * from Unity's SystemInfo. The keychain UUID, IMEI hash and MAC hash all come from a single
 * Android Java call, which whichever getter first finds its value empty will trigger.
 */
using UnityEngine;
using System.Xml.Serialization;



namespace PRINOTRA
{
public class PlatformInfo 
{
	private static string _deviceUUID = string.Empty;

	private static string _llaveroUUID 	= string.Empty;
	private static string _vendorID 	= string.Empty;

	public static string SystemLanguage{

		get{
			return Application.systemLanguage.ToString();
		}
	}
	
	public static string DeviceUUID
	{
		get 
		{
			// An empty identifier is not remembered, so it is read again on the next access.
			if (string.IsNullOrEmpty(_deviceUUID))
			{
				_deviceUUID =  SystemInfo.deviceUniqueIdentifier;
				
			}
			return PlatformInfo._deviceUUID;
			
	}
	}
	
	public static string LlaveroUUID
	{
		get 
		{
			if (string.IsNullOrEmpty(_llaveroUUID))
			{
				RellenarDatosAndroid();
			}
			return _llaveroUUID;	
		}
	}

    public static string VendorUUID
    {
        get
        {
            return _vendorID;
        }
    }

	/// <summary>
	/// Each call overwrites all three fields, so a refill started by one getter also refreshes the
	/// other two values.
	/// </summary>
	public static void RellenarDatosAndroid(){
		AndroidJavaClass sender = new AndroidJavaClass("com.elmerel.BeALegendFootball.AndroidLibrary");
		
		AndroidJavaObject instance = sender.GetStatic<AndroidJavaObject>("instance");
		
		imei = instance.Call<string>("GetIMEISHA1");
		mac  = instance.Call<string>("GetMacSHA1");	
		_llaveroUUID = instance.Call<string>("GetLlaveroUID");		
	}
	
		
	static private string imei = null;
	static private string mac = null;			
	
	public static string GetSHA1IMEI(){
		
		// If the Java side returns null or empty, every later call repeats the Android query.
		if(string.IsNullOrEmpty(imei)){
			RellenarDatosAndroid();
		}
		
		    return imei;
	}
	
	public static string GetSHA1Mac(){
		if(string.IsNullOrEmpty(mac)){
			RellenarDatosAndroid();
		}
		return mac;
	}			
	
}
}
