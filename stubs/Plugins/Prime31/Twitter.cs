// Stand-in for the Prime31 Twitter (Android) plugin: TwitterAndroid, TwitterManager.
// It answers as a signed-in user (TwitterAndroid.NombreUsuario) through TwitterManager's events.
#pragma warning disable 67 // events the stand-in never raises (the failure paths)
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TwitterManager
{
	public static event Action<string> loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<object> requestDidFinishEvent;
	public static event Action<string> requestDidFailEvent;

	internal static void Entrado(string usuario) { if (loginSucceededEvent != null) loginSucceededEvent(usuario); }
	internal static void Terminado(object respuesta) { if (requestDidFinishEvent != null) requestDidFinishEvent(respuesta); }
	internal static void Fallado(string error) { if (requestDidFailEvent != null) requestDidFailEvent(error); }
}

public static class TwitterAndroid
{
	public static string NombreUsuario = "usuario_de_prueba";
	static bool _dentro;
	static int _tweets;

	public static void init(string consumerKey, string consumerSecret)
	{
		Debug.Log("[Twitter] init");
	}

	public static bool isLoggedIn()
	{
		return _dentro;
	}

	public static void showLoginDialog()
	{
		Debug.Log("[Twitter] showLoginDialog");
		_dentro = true;
		TwitterManager.Entrado(NombreUsuario);
	}

	public static void logout()
	{
		Debug.Log("[Twitter] logout");
		_dentro = false;
	}

	public static void postStatusUpdate(string status)
	{
		postStatusUpdate(status, null);
	}

	public static void postStatusUpdate(string status, byte[] image)
	{
		Debug.Log("[Twitter] postStatusUpdate " + status + (image != null ? " (+" + image.Length + " bytes)" : ""));
		// Any status succeeds while logged in, answered with only id_str, counting up from 1, and
		// the text.
		if (_dentro)
			TwitterManager.Terminado(new Dictionary<string, object> { { "id_str", (++_tweets).ToString() }, { "text", status } });
		else
			TwitterManager.Fallado("not logged in");
	}
}
