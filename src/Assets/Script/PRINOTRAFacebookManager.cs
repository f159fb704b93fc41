/*
 * Wraps the Android Facebook plugin in a singleton that tracks login state, fetches the user's
 * profile and friends, and posts messages or photos. Init subscribes the private handlers to the
 * plugin's static events once, and OnDestroy removes them. StartLogin is a coroutine that logs in
 * with read permissions, then runs a "me" graph request to fill _userInfo, then optionally asks
 * for publish permissions. For each step it installs _loginCallback and polls flags once per
 * frame; the event handlers drive _authStatus and invoke that callback. Graph and post helpers
 * turn the plugin's error-string callbacks into a success flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

using System;

using JsonFx.Json;
using System.Text.RegularExpressions;

public class PRINOTRAFacebookManager : MonoSingleton<PRINOTRAFacebookManager>
{
	public class AppRequest
	{
		public string request_id;
		public string[] user_ids;
	}
	
	public class FriendInfo
	{
		public string id;
		public string name;
		public string picture_url;
		public bool default_picture;
		public string longname;
		public bool game_installed;
	}

	public enum AuthStatus
	{
		DISCONNECTED,
		AUTHENTICATING,
		FAILED,
		LOGGED_IN
	}
	
	
	/// <summary>
	/// Callback shapes used by callers; the bool is true only when the plugin reported no error.
	/// </summary>
	public delegate void LoginCallback(bool sucess, string message);
	public delegate void PostCallback(bool success, object obj);
	public delegate void FriendCallback(bool sucess, FriendInfo[] friends);
	public delegate void DialogCallback(bool success, string message);
	
	
	private GameObject _delegate = null;
	/// <summary>
	/// Parsed "me" graph response; null until RequestUserInfo succeeds with a dictionary, and the
	/// User* properties read keys from it, returning string.Empty when it or the key is missing.
	/// </summary>
	private IDictionary _userInfo = null;
	private bool _writeEnabled = false;
	
	private string[] _readPermissions   = { "email" };
	private string[] _writePermissions  = { "publish_stream", "publish_actions" };
	private bool _initialized = false;
	
	/// <summary>
	/// Non-null means a dialog is awaiting its result; the dialog event handlers invoke it once and
	/// then clear it.
	/// </summary>
	private DialogCallback _dialogCallback = null;
		
	/// <summary>
	/// Set only while a StartLogin run is active, and its being non-null blocks a second concurrent
	/// StartLogin; the login and reauthorization handlers report through it.
	/// </summary>
	private LoginCallback _loginCallback = null;
	
	/// <summary>
	/// Set by a failed "me" request so StartLogin's wait loop can end without user info.
	/// </summary>
	private bool _userInfoFailed = false;
	

	private AuthStatus _authStatus = AuthStatus.DISCONNECTED;
	public AuthStatus Status
	{
		get { return _authStatus; }
	}
	
	public bool CanWrite
	{
		get { return _writeEnabled; }
	}

	public static bool Supported
	{
		get { return true; }
	}
	
	public bool IsDialogOpened
	{
		get { return (_dialogCallback != null); }
	}
	
	public bool IsSessionValid
	{
		get
		{
				return  FacebookAndroid.isSessionValid();
		}
	}
	
	public string AuthToken
	{
		get	{ return Facebook.instance.accessToken; }
	}

	public bool UserInfoAvailable
	{
		get { return (_userInfo != null); }
	}
	
	public string UserId
	{
		// "as string" yields null when the stored value is not a string.
		get	{ if (_userInfo != null && _userInfo.Contains("id")) return  _userInfo["id"] as string;
		  return string.Empty; 
		 }
	}
	
	public string UserName
	{
		get { if (_userInfo != null && _userInfo.Contains("username")) return  _userInfo["username"] as string;
		  return string.Empty; 
			}
	}

	public string UserCompleteName
	{
		get	{ if (_userInfo != null && _userInfo.Contains("name")) return  _userInfo["name"] as string;
		  return string.Empty; 
		}
	}

	public string UserMail
	{
		get {
				     if (_userInfo != null && _userInfo.Contains("email")) return  _userInfo["email"] as string;
		  return string.Empty; 
			}
	}

	public override void Init()
	{
		base.Init();
		// InitAPI is guarded by _initialized, so a repeated Init does not subscribe the handlers
		// twice.
		this.InitAPI(BALF_Settings.Instance.FacebookID);
	}

	public void Login()
	{
		// Status is set before the plugin call; FacebookLoginOK or FacebookLoginFailed later moves
		// it to LOGGED_IN or FAILED.
		_authStatus = AuthStatus.AUTHENTICATING;
		FacebookAndroid.loginWithReadPermissions(_readPermissions);
	}

	/// <summary>
	/// Coroutine meant to be run with StartCoroutine; it ends silently, logging out on any failed
	/// step, so callers check Status, UserInfoAvailable and CanWrite afterwards.
	/// </summary>
	public IEnumerator StartLogin(bool request_write)
	{

		if (Supported && _loginCallback == null)
		{
			bool _loginOK = false;
			bool _loginFinished = false;
			
			// The closure writes the coroutine's locals, which the wait loops below poll every
			// frame.
			_loginCallback = delegate(bool suc, string msg) {
				_loginOK = suc;
				_loginFinished = true;
				if (!suc)
				{
					Debug.LogWarning("FacebookLoginFailed: " + msg);
				}
				
			};
			
			this.Login();
			
			while(!_loginFinished)
			{
				yield return new WaitForEndOfFrame();
			}
			
			if (!_loginOK)
			{
				// Clearing _loginCallback on every exit lets a later StartLogin run again.
				Logout();
				_loginCallback = null;
				yield break;
			}
			
			RequestUserInfo();
			
			// Ends when the graph request either fills _userInfo or sets _userInfoFailed.
			while(!UserInfoAvailable && !_userInfoFailed)
			{
				yield return new WaitForEndOfFrame();
			}
			
			if (!UserInfoAvailable)
			{
				Logout();
				_loginCallback = null;
				yield break;
			}
			
			if (request_write && !CanWrite)
			{
				// Flags are reset so the same callback reports the reauthorization result, through
				// FacebookReauthOK on success or FacebookLoginFailed on failure.
				_authStatus = AuthStatus.AUTHENTICATING;
				_loginOK = false;
				_loginFinished = false;
				RequestWritePermission();
			}
			
			// When no write request was made, _loginFinished is still true from the first phase,
			// so this loop exits at once.
			while(!_loginFinished)
			{
				yield return new WaitForEndOfFrame();
			}
			
			if (!_loginOK)
			{
				Logout();
				_loginCallback = null;
				yield break;
			}
			
			_loginCallback= null;
		}
		else
		{
			Debug.LogWarning("StartLogin:Facebook Not Supported!");
		}
	}
	
	public void Logout()
	{
		// With no valid session nothing happens and _authStatus is left unchanged.
		if (FacebookAndroid.isSessionValid())
		{
			FacebookAndroid.logout();
			_authStatus = AuthStatus.DISCONNECTED;
		}
	}
	
	public void SetDelegateGameObject(GameObject obj)
	{
		// This object receives "FacebookDidLogin" and "FacebookDidNotLogin" via SendMessage; a
		// missing receiver is tolerated.
		_delegate = obj;
	}

	
	public void RequestUserInfo()
	{
		// Reset first so a failure from an earlier request does not end StartLogin's wait early.
		_userInfoFailed = false;
		Facebook.instance.graphRequest( "me",
 
			delegate( string error, object user ) {
				if( string.IsNullOrEmpty(error) ) 
				{
					Utils.logObject( user );
					
					// A response that is not a dictionary leaves _userInfo null.
					_userInfo = user as IDictionary;
					if (_userInfo == null)
					{
						Debug.LogWarning("Userinfo is null argh !");
					}
				}
				else
				{
					PRINOTRADebug.LogWarning("PRINOTRAFacebookManager: error requesting user info " + error);
					_userInfoFailed = true;
				}		
			}
		);
	}
	
	
	public void RequestWritePermission()
	{
		if (_writeEnabled == false)
		{
			FacebookAndroid.reauthorizeWithPublishPermissions(_writePermissions, FacebookSessionDefaultAudience.Friends);
		}
	}
	
	public bool CheckPermission(string permission)
	{
		return false;
	}

	public void GetFriendInfo(FriendCallback callback)
	{
		// Expected reply shape:
		// {"data":[{"id","first_name","name","installed","picture":{"data":{"url","is_silhouette"}}}]}.
		GraphRequest("me/friends?fields=installed,first_name,name,picture", 		

		delegate(bool success, object obj)
		{ 
			if (callback != null)
			{
				if (success)
				{
					List<FriendInfo> friends = new List<FriendInfo>();
					
					IDictionary dict = obj as IDictionary;
					IList data = null;
					if (dict != null)
					{
						data	= dict["data"] as IList;
					}
					if (data != null)
					{
						foreach (var item in data)
						{
							IDictionary friend = item as IDictionary;
							if (friend != null)
							{
								FriendInfo info = new FriendInfo();
								info.name = friend["first_name"].ToString();
								info.longname = friend["name"].ToString();
								info.id = friend["id"].ToString();
								if (friend.Contains("installed"))
								{
									// The value's string form is compared, so a parsed boolean
									// true (which prints as "True") counts; an absent key means
									// false.
									info.game_installed = ((friend["installed"]).ToString() == "True");
								}
								else
								{
									info.game_installed = false;
								}
								
								if (friend.Contains("picture"))
								{
									IDictionary pic = friend["picture"] as IDictionary;
									if (pic != null && pic.Contains("data"))
									{
										IDictionary data_pic = pic["data"] as IDictionary;
										if (data_pic != null && data_pic.Contains("url"))
										{
											info.picture_url = data_pic["url"].ToString();
											if (data_pic.Contains("is_silhouette"))
											{
												// default_picture stays false when "is_silhouette"
												// is absent or when there is no picture url.
												info.default_picture = ((data_pic["is_silhouette"]).ToString() == "True");
											}
										}
									}
								}
								friends.Add(info);
							}
							else
							{
								PRINOTRADebug.LogWarning("PRINOTRAFacebookManager:GetFriendInfo null friend!");
							}
						}
						// Entries that are not dictionaries are skipped with a warning, so the
						// array may be shorter than the list, or empty; if "data" is missing only
						// the warning below is logged and the callback is not called.
						callback(true, friends.ToArray());
					}
					else
					{
						PRINOTRADebug.LogWarning("PRINOTRAFacebookManager:GetFriendInfo null list !");
					}
				}
				else
				{
					callback(false, null);
				}
			}
		});
		
	}
	
	/// <summary>
	/// On failure the plugin's object is still passed to the callback; it is logged in full only in
	/// debug builds.
	/// </summary>
	public void GraphRequest(string request, PostCallback callback)
	{
		
		Facebook.instance.graphRequest(request, 
			delegate( string error, object obj ) 
			{
				if (callback != null)
				{
					if( string.IsNullOrEmpty(error) ) 
					{
						if (Debug.isDebugBuild)
						{
							Utils.logObject( obj );
						}
						callback(true, obj);
					}
					else
					{
						callback(false, obj);
					}
				}
			}
		);
	}
	
	public void PostPhoto(string message, string photopath, PostCallback callback)
	{
		// The whole file is read synchronously before the upload, and a read exception propagates
		// to the caller.
		byte[] image = System.IO.File.ReadAllBytes(photopath);
		Facebook.instance.postImage(image, 
		message, 
		delegate(string error, object obj)
		{
			if (callback != null)
			{
				if (string.IsNullOrEmpty(error))
					callback(true, obj);
				else
					callback(false, obj);
			}
		});
	}
			            
	public void PostMessage(string message, PostCallback callback)
	{
		Facebook.instance.postMessage(message, 
			delegate(string error, object obj)
		{
			if (callback != null)
			{
				if (string.IsNullOrEmpty(error))
					callback(true, obj);
				else
					callback(false, obj);
			}
		});
	}
	
	public void ShowRequestDialog(string msg, string title, DialogCallback cb)
	{
		if (Supported && !IsDialogOpened && cb!=null)
		{
		}
	}
	
	
	/// <summary>
	/// Example: a query "?request=123&amp;to%5B0%5D=42&amp;to%5B1%5D=77" ("%5B"/"%5D" being encoded
	/// brackets) gives request_id "123" and user_ids ["42","77"].
	/// </summary>
	public static AppRequest ParseAppRequestURL(string url)
	{
		

		Regex pattern_id = new Regex(@"request=([^&]+)", RegexOptions.IgnoreCase);
		Regex pattern_user = new Regex(@"to%5B[0-9]+%5D=([^&]+)", RegexOptions.IgnoreCase);
		
		AppRequest req = new AppRequest();

		List<string> user_ids = new List<string>();

		// Uri throws for a relative or malformed string, so url must be absolute.
		Uri uri = new Uri(url);
		

		string query = uri.Query;
		

		Match m_id = pattern_id.Match(query);
		if (m_id.Success)
		{
			// request_id stays null when there is no "request=" parameter, while user_ids becomes
			// an empty array when there are no recipients.
			req.request_id = m_id.Groups[1].Value;
			
		}
		
		MatchCollection m_user = pattern_user.Matches(query);
		foreach(Match m in m_user)
		{
			if (m.Success)
			{
				user_ids.Add(m.Groups[1].Value);
			}
		}
		
		req.user_ids = user_ids.ToArray();
		
		return req;
			
		
	}
	
	
	#region Facebook Events
	/// <summary>
	/// Shared by login failure and reauthorization failure, so both end a waiting StartLogin phase
	/// with false.
	/// </summary>
	private void FacebookLoginFailed(P31Error error)
	{
		_authStatus  = AuthStatus.FAILED;
		PRINOTRADebug.LogWarning("Facebook Login Failed " + error.message);
		if (_delegate != null)
			_delegate.SendMessage("FacebookDidNotLogin", error.message, SendMessageOptions.DontRequireReceiver);
		if (_loginCallback != null)
		{
			_loginCallback(false, error.message);
		}
	}
	
	
	private void FacebookReauthOK()
	{
		_authStatus = AuthStatus.LOGGED_IN;
		// Only reauthorization grants write access, so CanWrite becomes true here and nowhere
		// else.
		_writeEnabled = true;
		if (_loginCallback != null)
		{
			_loginCallback(true, string.Empty);
		}		
	}
	
	private void FacebookLoginOK()
	{
		_authStatus = AuthStatus.LOGGED_IN;
		Debug.LogWarning("Facebook Login succeded");

		if (_delegate != null)
			_delegate.SendMessage("FacebookDidLogin", SendMessageOptions.DontRequireReceiver);
		if (_loginCallback != null)
		{
			_loginCallback(true, string.Empty);
		}
	}
	#endregion
		
	private void InitAPI(string appid)
	{
		
		
		if (!_initialized)
		{
			_authStatus = AuthStatus.DISCONNECTED;
			// Handlers are subscribed to static plugin events, which is why OnDestroy must remove
			// them.
			FacebookAndroid.init(true);
			FacebookManager.loginFailedEvent 				+= FacebookLoginFailed;
			FacebookManager.reauthorizationSucceededEvent 	+= FacebookReauthOK;
			FacebookManager.reauthorizationFailedEvent 		+= FacebookLoginFailed;
			FacebookManager.sessionOpenedEvent 				+= FacebookLoginOK;
			
			FacebookManager.dialogCompletedWithUrlEvent 	+= FacebookDialogComplete;
			FacebookManager.dialogFailedEvent 				+= FacebookDialogFailed;
			
			_writeEnabled = false;
			_initialized  = true;
		}
	}

	private void FacebookDialogFailed( P31Error err ) 
	{
		if (_dialogCallback != null)
		{
			_dialogCallback(false, err.message);
			_dialogCallback = null; 
		}
	}

	private void FacebookDialogComplete(string url) 
	{
		if (_dialogCallback != null)
		{
			_dialogCallback(true, url);
			_dialogCallback = null; 
		}
	}
	
	void OnDestroy()
	{
		// Outside play mode no subscriptions are removed.
		if (!Application.isPlaying)
		{
			return;
		}
		
		// Unsubscribing keeps the static events from calling into a destroyed instance.
		if (_initialized)
		{
			FacebookManager.loginFailedEvent 				-= FacebookLoginFailed;
			FacebookManager.reauthorizationSucceededEvent 	-= FacebookReauthOK;
			FacebookManager.reauthorizationFailedEvent 		-= FacebookLoginFailed;
			FacebookManager.sessionOpenedEvent 				-= FacebookLoginOK;
			FacebookManager.dialogCompletedWithUrlEvent 	-= FacebookDialogComplete;
			FacebookManager.dialogFailedEvent 				-= FacebookDialogFailed;
		}
	}
}
