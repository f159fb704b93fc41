/*
 * Wraps the Android Twitter plugin in a singleton that logs the user in and posts status updates,
 * with or without an image. Init subscribes handlers to the plugin's static events once and
 * initializes it with the static keys; Reset then shows the login dialog or marks the manager
 * READY. Each Tweet allows one post at a time by storing the caller's callback, which the
 * request-finished or request-failed events invoke and clear.
 */
using UnityEngine;
using Prime31;
using System.IO;

public class PRINOTRATwitterManager : MonoSingleton<PRINOTRATwitterManager>
{
	
	public enum AuthStatus
	{
		AUTHENTICATING,
		READY,
		FAILED,
		LOGGED_OFF,
		/// <summary>
		/// NONE shares AUTHENTICATING's value, so the two compare equal.
		/// </summary>
		NONE = AUTHENTICATING
	}
	
	public delegate void TweetCallback(bool sucess);
	
	/// <summary>
	/// Must be assigned before Init, which passes them to TwitterAndroid.init.
	/// </summary>
	public static string ConsumerKey = string.Empty;
	public static string SecretKey = string.Empty;
	
	
	/// <summary>
	/// Static, so a second instance's Init does not subscribe the handlers again.
	/// </summary>
	private static bool _isInitialized = false;

	private AuthStatus _authStatus = AuthStatus.AUTHENTICATING;
	public AuthStatus Status
	{
		get { return _authStatus;}
	}
	
	private bool _posting = false;
	public bool IsPosting
	{
		get { return _posting ; }
	}
	public bool IsLoggedIn
	{
		get { return TwitterAndroid.isLoggedIn(); }
	}
	
	public bool IsInitilized
	{
		get { return _isInitialized; }
	}
	
	
	/// <summary>
	/// Status stays AUTHENTICATING until OnLoginOKAndroid or OnLoginFailed runs, and Tweet refuses
	/// to post meanwhile.
	/// </summary>
	public void Reset()
	{
		_authStatus = AuthStatus.AUTHENTICATING;
		_posting = false;
		
		if (!TwitterAndroid.isLoggedIn())
		{
			TwitterAndroid.showLoginDialog();
		}
		else
		{
			_authStatus = AuthStatus.READY;
		}
	}
	
	public override void Init()
	{
		base.Init();
		if (!_isInitialized)
		{
			_isInitialized = true;
			// Status is LOGGED_OFF even if the plugin already has a session, so Reset is needed
			// before tweeting.
			_authStatus = AuthStatus.LOGGED_OFF;
			TwitterManager.loginFailedEvent 		+= OnLoginFailed;
			TwitterManager.loginSucceededEvent 		+= OnLoginOKAndroid;
			TwitterManager.requestDidFailEvent 		+= OnRequestFailed;
			TwitterManager.requestDidFinishEvent 	+= OnRequestOK;
			TwitterAndroid.init(ConsumerKey, SecretKey);
		}
		
	}
	
	private void OnPostOK()
	{
		Debug.Log("Twitter: Post OK !");
		_posting = false;
		if (_currentCallback != null)
		{
			_currentCallback(true);
		}
		_currentCallback = null;
	}
	
	private void OnPostFailed(string ret)
	{
		Debug.Log("Twitter: Post failed " + ret);
		_posting = false;
		if (_currentCallback != null)
		{
			_currentCallback(false);
		}
		_currentCallback = null;
	}
	
	private void OnTwitterInitOK()
	{
		_isInitialized = true;
	}
	
	private void OnLoginFailed(string ret)
	{
		
		_authStatus = AuthStatus.FAILED;
		PRINOTRADebug.LogWarning("Twitter login Failed !" + ret);
	}

	private void OnLoginOK(string msg)
	{
		_authStatus = AuthStatus.READY;
		Debug.Log("Twitter Login OK: " + msg);
	}
	
	private void OnLoginOKAndroid(string name)
	{
		_authStatus = AuthStatus.READY;
		Debug.Log("Twitter Login OK ("+name+") ");
	}
	
	/// <summary>
	/// Any finished request ends the current post: _posting is cleared and the stored callback runs
	/// once, then is dropped.
	/// </summary>
	private void OnRequestOK(object obj)
	{
		Debug.Log("Twitter: Request OK!");
		_posting = false;
		if (_currentCallback != null)
		{
			_currentCallback(true);
		}
		_currentCallback = null;
	}
	
	private void OnRequestFailed(string err)
	{
		Debug.Log("Twitter: Request failed: "+err);
		_posting = false;
		if (_currentCallback != null)
		{
			_currentCallback(false);
		}
		_currentCallback = null;
	}
	
	
	
	public void Logout()
	{
		TwitterAndroid.logout();
		_authStatus = AuthStatus.LOGGED_OFF;
	}
	
	private TweetCallback _currentCallback = null;
	
	/// <summary>
	/// Posts only when READY and idle; otherwise the callback is called with false immediately and
	/// nothing is stored.
	/// </summary>
	public void Tweet(string text, TweetCallback cback)
	{
		if (!_posting)
		{
			switch(_authStatus)
			{
				case AuthStatus.READY:
					_posting = true;
					_currentCallback = cback;
					TwitterAndroid.postStatusUpdate(text);
				break;
				default:
					Debug.LogWarning("TwitterManager: auth state is " + _authStatus + " please Reset() first!");
					if (cback != null)
						cback(false);
				break;
			}
		}
		else
		{
			Debug.LogWarning("TwitterManager: Cannot launch two posts at a time !");
			if (cback != null)
				cback(false);
		}
	}
	
	public void Tweet(string text, string path, TweetCallback cback)
	{
		if (!_posting)
		{
			switch(_authStatus)
			{
				case AuthStatus.READY:
					_posting = true;
					_currentCallback = cback;
					byte[] data;
					try
					{
						data = File.ReadAllBytes(path);
					}
					catch (System.Exception e)
					{
						// A file read error is reported through OnPostFailed, which clears
						// _posting and calls the callback with false; break leaves the switch
						// without posting.
						OnPostFailed(e.Message);
						break;
					}
					TwitterAndroid.postStatusUpdate(text, data);
				break;
				default:
					Debug.LogWarning("TwitterManager: auth state is " + _authStatus + " please Reset() first!");
					if (cback != null)
						cback(false);
				break;
			}
		}
		else
		{
			Debug.LogWarning("TwitterManager: Cannot lauch two posts a a time");
			if (cback != null)
				cback(false);
		}
	}
	

}
