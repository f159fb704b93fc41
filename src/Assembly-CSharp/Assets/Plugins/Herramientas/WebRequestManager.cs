/*
 * Runs HTTP requests one at a time through a single coroutine, so only one WWW download is active
 * at a time. Request queues the url, form data and callback. RequestLoop takes requests in order,
 * waits while the device is offline, then polls the download each frame until it finishes or 30
 * seconds pass, and reports DONE, ERROR or TIMEOUT to the callback. LastRequest and LastResponse
 * keep the form body and the outcome of the latest request. Init or Reset must run before Request,
 * because the queue is created there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Net;

/// <summary>
/// WebRequestManager: Takes care of requesting HTTP json data for you. Only send requests with this manager so we avoid
/// concurrent data requests that crash the mobile device
/// </summary>
public class WebRequestManager : MonoSingleton<WebRequestManager>
{
	public enum WebRequestStatus
	{
		UNDEFINED,
		DONE,
		ERROR,
		TIMEOUT
	}
	public delegate void WebRequestCallback(WebRequestStatus status, string text, string error);
	
	bool				_wasInit	=	false;
	
	Queue<WebRequest>	_requestQueue;

    public string LastRequest = "";
    public string LastResponse = "";

	private class WebRequest
	{
		public string					url;
		public WebRequestCallback 		callback;
		public WWWForm					postdata;
	}
	
	public override void Init()
	{
		base.Init();
		
		if (_wasInit)
			return;
		
		_wasInit	=	true;
		Reset();
	}

	/// <summary>
	/// Replaces the queue, which drops pending requests, and restarts the loop by name; stopping
	/// the loop also abandons a request in progress without calling its callback.
	/// </summary>
	public void Reset()
	{		
		_requestQueue = new Queue<WebRequest>();
		StopCoroutine("RequestLoop");
		StartCoroutine("RequestLoop");	
	}
	
	public void Request(string url, WWWForm postdata, WebRequestCallback callback)
	{

		WebRequest req = new WebRequest();
		req.url = url;
		req.callback = callback;
		req.postdata = postdata;
		_requestQueue.Enqueue(req);
	}

	public void ClearRequests()
	{
		_requestQueue.Clear();
	}

	IEnumerator RequestLoop() 
	{
		while (true)
		{
			while (_requestQueue.Count == 0) 
			{
				yield return new WaitForEndOfFrame();
			}

			int seconds = 0;
			// Counts one-second waits while offline and logs the localized notice, or the fallback
			// text, every 30 seconds; the request stays queued until the network returns.
			while (Application.internetReachability == NetworkReachability.NotReachable)
			{
				seconds ++;
				if (seconds >= 30)
				{
					if (I18N.ExisteCadena("aviso_sin_red") )
					{
						PRINOTRADebug.LogError(I18N.GetString("aviso_sin_red"));
					} else {

						PRINOTRADebug.LogError("Connection lost!. Please check your network settings");
					}
					seconds = 0;
				}
				yield return new WaitForSeconds(1);
			}

			WebRequest req = _requestQueue.Dequeue();

			var www = new WWW(req.url, req.postdata);
            // Decodes the form body as UTF-8 for LastRequest, so postdata must be non-null here.
            LastRequest = Encoding.UTF8.GetString(req.postdata.data);
            LastResponse = string.Empty;

			float time = Time.time;
			bool timedOut = false;
			while (!www.isDone) 
			{
				if (!string.IsNullOrEmpty(www.error))
				{
					LastResponse = www.error;
					req.callback(WebRequestStatus.ERROR, string.Empty, www.error);
				}
				
				// Time.time counts seconds, so after 30 s the callback gets TIMEOUT, the download
				// is disposed and the loop moves to the next request.
				if ((Time.time - time) > 30) 
				{
                    LastResponse = WebRequestStatus.TIMEOUT.ToString();
					req.callback(WebRequestStatus.TIMEOUT, string.Empty, "WebRequestManager: Timeout");
					timedOut = true;
					break;
				}
				else
				{
					yield return new WaitForEndOfFrame();
				}
			}

			if (timedOut)
			{
				www.Dispose();
				continue;
			}
			
			// Once the download is done, an empty error means success and the body text goes to
			// the callback.
			if (string.IsNullOrEmpty(www.error))
			{
                LastResponse = www.text;
				req.callback(WebRequestStatus.DONE, www.text, string.Empty);
			}
			else
			{
                LastResponse = www.error;
				req.callback(WebRequestStatus.ERROR, string.Empty, www.error);
			}

			www.Dispose();
		}

	}

}
