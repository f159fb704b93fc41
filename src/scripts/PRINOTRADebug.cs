/*
 * Routes failures either to a fatal path, which saves the message and stack trace under fixed
 * PlayerPrefs keys and loads the FatalError scene, or to a GA warning or error event. LogCallback
 * matches Unity's log handler signature and picks the path by log type.
 */
using System;
using System.Text;
using UnityEngine;


public class PRINOTRADebug {
	
	private static StringBuilder _logQueue;
	
	public static void LogError(string str)
	{
		PlayerPrefs.SetString("LastError",str);
		// Clears the stored stack trace so an earlier error's trace is not paired with this
		// message.
		PlayerPrefs.SetString("LastStackTrace",string.Empty);
		PlayerPrefs.SetString("PRINOTRADebug.FatalError",str);
		

		Application.LoadLevel("FatalError");	
	}

	public static void LogWarning(string str)
	{	
		GA.API.Error.NewErrorEvent( GA_Error.SeverityType.warning, str + "\n\n" + Environment.StackTrace, 0, 0, 0);
	}
	
	public static void LogWarning(string str, string stack)
	{	
		GA.API.Error.NewErrorEvent( GA_Error.SeverityType.warning, str + "\n\n" + stack, 0, 0, 0);
	}
	
	
	//dev errors
	public static void LogError(string str, string stacktrace)
	{
		PlayerPrefs.SetString("LastError",str);
		PlayerPrefs.SetString("LastStackTrace",stacktrace);
		
		string fullString = str + "\n\n--STACK_TRACE\n" + stacktrace;
		PlayerPrefs.SetString("PRINOTRADebug.FatalError",fullString);
		
		Application.LoadLevel("FatalError");
	}	

	/// <summary>
	/// Exceptions also save the last web request and response from WebRequestManager; Error entries
	/// only send a GA event, and other log types are ignored.
	/// </summary>
	public	static void LogCallback(string msg, string stack, LogType type)
	{
		if( type == LogType.Exception)
		{
			PlayerPrefs.SetString("LastError",msg);
			PlayerPrefs.SetString("LastStackTrace",stack);
		
			PlayerPrefs.SetString("LastRequest", WebRequestManager.Instance.LastRequest);
			PlayerPrefs.SetString("LastResponse", WebRequestManager.Instance.LastResponse);
			
			PlayerPrefs.SetString("PRINOTRADebug.FatalError",msg + "\n\n\n" + stack);
			
			Application.LoadLevel("FatalError");	
		}else if(type==LogType.Error)
		{
            //send only Errors
			GA.API.Error.NewErrorEvent(GA_Error.SeverityType.error, msg+ "\n\n\n" + stack, 0, 0, 0);
		}
	}	
}
