/*
 * Polls Application.internetReachability every ten seconds; on losing the network it reports a
 * localized message, or an English fallback when the aviso_sin_red string is missing, through
 * PRINOTRADebug.LogError and ends the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConnectivityManager : MonoSingleton<ConnectivityManager>
{
    public void Start()
    {
        // Stopping first keeps a repeated Start from running two polling loops.
        Stop();
        StartCoroutine("WatchNetworkStatus");
    }

    public void Stop()
    {
        StopCoroutine("WatchNetworkStatus");
    }

    IEnumerator WatchNetworkStatus()
    {
        while (true)
        {
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
                if (I18N.ExisteCadena("aviso_sin_red")) 
                {
                    PRINOTRADebug.LogError(I18N.GetString("aviso_sin_red"));
                } else {
                    PRINOTRADebug.LogError("Connection lost!. Please check your network settings");
                }
				yield break;
            }

            yield return new WaitForSeconds(10f);
        }
    }
}
