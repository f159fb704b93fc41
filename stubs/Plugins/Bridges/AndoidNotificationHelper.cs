// Stand-in for the project's Android push/local notification bridge (Java plugin): AndoidNotificationHelper (sic).
// Local notifications are kept in AndoidNotificationHelper.Programadas and printed; the push token is a plain made-up one.
using System.Collections.Generic;
using UnityEngine;

public static class AndoidNotificationHelper
{
	public class Notificacion
	{
		public int segundos;
		public string id;
		public string mensaje;
		public string accion;
	}

	public static readonly List<Notificacion> Programadas = new List<Notificacion>();
	static string _token = "";

	public static bool NotificationIsReady()
	{
		return true;
	}

	public static void NotificationRegister()
	{
		Debug.Log("[Notificaciones] NotificationRegister");
		_token = "token-push-de-prueba";
	}

	public static string NotificationGetToken()
	{
		return _token;
	}

	public static void PushLocalNotification(int seconds, string id, string msg, string action)
	{
		Debug.Log("[Notificaciones] PushLocalNotification " + id + " in " + seconds + " s: " + msg);
		ClearLocalNotificationWithId(id);
		Programadas.Add(new Notificacion { segundos = seconds, id = id, mensaje = msg, accion = action });
	}

	public static void ClearLocalNotificationWithId(string id)
	{
		Programadas.RemoveAll(n => n.id == id);
	}
}
