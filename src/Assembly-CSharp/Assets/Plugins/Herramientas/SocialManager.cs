/*
 * Tracks the login state for the AndroidSocialHelper achievement and score calls and allows each
 * call only in the right state. Login starts a sign-in that runs asynchronously, and the helper
 * reports back by sending LoginSuccess or LoginFail to this object by name. ReportScore stores the
 * caller's callback, which SubmitSuccess or SubmitFail invokes later. Init must run before Login,
 * since Supported is set only there.
 */
using UnityEngine;

using System;

/// <summary>
/// SocialManager.
/// </summary>
public class SocialManager : MonoSingleton<SocialManager>
{

	// ------------------------------------------------------------------
	//  Classes
	// ------------------------------------------------------------------
	public enum LoginStatus
	{
	 	LOGGED_OFF,
		AUTHENTICATING,
		LOGGED_IN,
		LOGIN_FAILED,
		/// <summary>
		/// An alias with the same value as LOGGED_OFF.
		/// </summary>
		UNAUTHENTICATED = LOGGED_OFF,
	}

		
	private LoginStatus	_status;
	private bool		_supported;

    /// <summary>
    /// Holds only the latest ReportScore callback; a second report sent before the first answer
    /// replaces it.
    /// </summary>
    private System.Action<bool> submitCB;
	
	// ------------------------------------------------------------------
	//  Properties/Accessors
	// ------------------------------------------------------------------
	
	public LoginStatus Status
	{
		get
		{
			return _status;
		}
	}
	
	public bool Supported
	{
		get
		{
			return _supported;
		}
	}
	
	// ------------------------------------------------------------------
	//  public methods
	// ------------------------------------------------------------------
	public override void Init()
	{
		base.Init();

		_status = LoginStatus.LOGGED_OFF;
		_supported = AndroidSocialHelper.GPServices_IsReady();
	}
	
	public void Login()
	{
		if (Supported)
		{
			// A new login starts only from a logged-off or failed state, so calls made while
			// authenticating or logged in do nothing.
			if ((_status == LoginStatus.LOGGED_OFF) || (_status == LoginStatus.LOGIN_FAILED))
			{
				_status = LoginStatus.AUTHENTICATING;
				AndroidSocialHelper.GPServicesLogin(gameObject.name, "LoginSuccess", "LoginFail");
			}
		}
	}
	
	public bool ShowAchievements()
	{
		bool	ok = false;
		
		if (_status == LoginStatus.LOGGED_IN)
		{
			ok = true;
			AndroidSocialHelper.GPServicesShowAchievements();
		}
		
		return ok;
	}
	
	public bool ShowScores()
	{
		bool	ok = false;
		
		if (_status == LoginStatus.LOGGED_IN)
		{
			ok = true;
			AndroidSocialHelper.GPServicesShowScores();
		}

		return ok;		
	}
/// <summary>
/// Returns false without calling the helper unless logged in; true only means the report was sent,
/// and the outcome goes to cback.
/// </summary>
public bool ReportScore(int score, string id, System.Action<bool> cback)
	{
		bool	ok = false;
		
		if (_status == LoginStatus.LOGGED_IN)
		{
			ok = true;
            submitCB = cback;
			AndroidSocialHelper.GPServicesReportScore(score, id, gameObject.name, "SubmitSuccess", "SubmitFail");
		}
		
		return ok;		
	}
	
	public string GetUserName()
	{
		string	name = String.Empty;
		
		if (_status == LoginStatus.LOGGED_IN)
		{
		}
		
		return name;
	}
	
	public string GetUserID()
	{
		string	name = String.Empty;
		
		if (_status == LoginStatus.LOGGED_IN)
		{
		}

		return name;
	}		

	public void LoginSuccess()
	{
		_status = LoginStatus.LOGGED_IN;
	}
	
	public void LoginFail()
	{
		_status = LoginStatus.LOGIN_FAILED;
	}
    public void SubmitSuccess()
    {
        submitCB(true);
    }

    public void SubmitFail()
    {
        submitCB(false);
    }

}
