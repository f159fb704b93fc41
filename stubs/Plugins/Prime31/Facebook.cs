// Stand-in for the Prime31 Facebook (Android) plugin: FacebookAndroid, FacebookManager, Facebook.
// It answers as a signed-in user: login and reauthorization succeed through FacebookManager's events,
// the access token is a plain made-up one, and graphRequest("me") gives a user built from Facebook.NombreUsuario.
#pragma warning disable 67 // events the stand-in never raises (the failure paths)
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FacebookSessionDefaultAudience { None, OnlyMe, Friends, Everyone }

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<P31Error> reauthorizationFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<P31Error> dialogFailedEvent;

	internal static void SesionAbierta() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
	internal static void Reautorizado() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
}

public static class FacebookAndroid
{
	static bool _sesion;

	public static void init(bool printDebugStatements)
	{
		Debug.Log("[Facebook] init");
	}

	public static bool isSessionValid()
	{
		return _sesion;
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		Debug.Log("[Facebook] loginWithReadPermissions " + string.Join(",", permissions));
		_sesion = true;
		Facebook.instance.accessToken = "token-facebook-de-prueba";
		FacebookManager.SesionAbierta();
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		Debug.Log("[Facebook] reauthorizeWithPublishPermissions " + string.Join(",", permissions));
		// Succeeds at once, without checking for an open session or for the permissions asked for.
		FacebookManager.Reautorizado();
	}

	public static void logout()
	{
		Debug.Log("[Facebook] logout");
		_sesion = false;
		Facebook.instance.accessToken = null;
	}
}

public class Facebook
{
	public static Facebook instance = new Facebook();
	public static string NombreUsuario = "Usuario de Prueba";

	public string accessToken;
	int _posts;

	public void graphRequest(string path, Action<string, object> completionHandler)
	{
		Debug.Log("[Facebook] graphRequest " + path);
		// Only "me" and paths starting with "me/friends" get an answer, the friends one always an
		// empty list; any other path gets an error string.
		if (!FacebookAndroid.isSessionValid())
			completionHandler("no session", null);
		else if (path == "me")
			completionHandler(null, new Dictionary<string, object> {
				{ "id", "1" },
				{ "name", NombreUsuario },
				{ "username", NombreUsuario.Replace(" ", ".").ToLowerInvariant() },
				{ "email", NombreUsuario.Replace(" ", ".").ToLowerInvariant() + "@example.com" } });
		else if (path.StartsWith("me/friends"))
			completionHandler(null, new Dictionary<string, object> { { "data", new List<object>() } });
		else
			completionHandler("unknown graph path " + path, null);
	}

	public void postImage(byte[] image, string message, Action<string, object> completionHandler)
	{
		Debug.Log("[Facebook] postImage " + image.Length + " bytes: " + message);
		Publicado(completionHandler);
	}

	public void postMessage(string message, Action<string, object> completionHandler)
	{
		Debug.Log("[Facebook] postMessage " + message);
		Publicado(completionHandler);
	}

	void Publicado(Action<string, object> completionHandler)
	{
		// Any post succeeds while a session is valid, with an id counting up from 1.
		if (FacebookAndroid.isSessionValid())
			completionHandler(null, new Dictionary<string, object> { { "id", (++_posts).ToString() } });
		else
			completionHandler("no session", null);
	}
}
