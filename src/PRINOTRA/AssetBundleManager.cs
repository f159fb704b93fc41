using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace PRINOTRA
{
	/// <summary>
	/// AssetBundle manager singleton. This class loads Asset bundles inside Unity Web streams
	/// WWW.LoadFromCacheOrDownload for android
	/// In order to avoid saturate the platform with web request simultaneously, class self controls a pool of calls  
	/// It keeps a reference of loaded assetbundles 
	/// </summary>


	public class AssetBundleManager : MonoBehaviour
	{
		/// <summary>
		/// A request is PENDING while queued and EXECUTING once dequeued. NOT_REACHABLE is only
		/// passed to the callback and is never stored in a request's status.
		/// </summary>
		public enum RequestStatus
		{
			PENDING,
			EXECUTING,
			ERROR,
			NOT_REACHABLE,
			DONE
		}

		public delegate void AssetBundleCallback(RequestStatus status, AssetBundle bundle);
		
		/// <summary>
		/// One queued load. Requests are run strictly one at a time, in the order they were added.
		/// </summary>
		private class Request
		{
			public int id;
			public string name;
			public string file;
			public string CDN;
			public WWW request;
			public int version;
			public bool cache;
			public RequestStatus status;
			public AssetBundleCallback callback;
		}

		//stores version of loaded bundle for cache
		private class CacheEntry
		{
			public string name;
			public int lastVersion;
			public AssetBundle bundle;
		}
	
		private static AssetBundleManager _instance;
		
		private Queue<Request> _requestQueue;
		private Dictionary<string,CacheEntry> _bundleCache;
		
		//for requests
		private int _currentRequestId;
		private Request _currentRequest;


		/// <summary>
		/// Created on first use on a GameObject that survives scene loads. Creating it also starts
		/// the request loop.
		/// </summary>
		public static AssetBundleManager Instance
		{
			get { 
				if( _instance == null)
				{
					GameObject go = new GameObject();
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<AssetBundleManager>();
					go.name="AssetBundleManager";
					_instance.Init();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Clears static instance. Call this if you want to destroy or reset asset bundle manager without exiting app
		/// </summary>
		public static void ClearInstance()
		{
			if( _instance != null)
			{
				// Destroying the object also ends its request loop. The next access to Instance
				// builds a new manager with an empty queue and cache. Bundles held in the cache
				// are not unloaded here.
				DestroyImmediate(_instance.gameObject);
				_instance = null;
			}
		}

		/// <summary>
		/// Return a reference to a loaded bundle asset or null if isn't update or doesn't exist.
		/// </summary>
		/// <returns>Cache entry.</returns>
		/// <param name="name">Name.</param>
		/// <param name="version">Version.</param>
		private CacheEntry GetCacheEntry(string name, int version)
		{
			// Gives null both when the name is missing and when the cached version differs. An
			// entry with another version stays in the cache.
			CacheEntry entry=null;

			if( _bundleCache.TryGetValue(name, out entry))
			{
				if( entry.lastVersion != version)
				{
					return null;
				}
			}

			return entry;
		}

		/// <summary>
		/// Unloads the a bundle from cache. Returns true if an asset was unloaded
		/// </summary>
		/// <returns><c>true</c>, if cache entry was unloaded, <c>false</c> otherwise.</returns>
		/// <param name="name">Name of bundle asset</param>
		public bool UnloadCacheEntry(string name)
		{
			CacheEntry entry=null;
			
			if( _bundleCache.TryGetValue(name, out entry))
			{
				// Unload(false) leaves assets already loaded from the bundle alive.
				entry.bundle.Unload(false);
				_bundleCache.Remove(name);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Unload the cache entries. Set clear to true if you wan't that method of the assets created from loaded bundle
		/// Unity does not provide a unload all bundles method https://forum.unity3d.com/threads/unloadall-and-loadfromcacheorupdate.263304/
		/// Because of Unity architecture after unload all bundles all references to assets loaded from them will
		/// be broken
		/// </summary>
		/// <param name="clear">If set to <c>true</c> destroys all assets loaded.</param>
		public void UnloadAllCaches(bool clear)
		{
			//can't access bundle:unloadall from script getting assetbundle from cache after unload all doesn't reload it!

			foreach (CacheEntry entry in _bundleCache.Values)
			{
				if( entry.bundle != null)
				{
					entry.bundle.Unload(clear);
				}
			}
			
			_bundleCache.Clear();
		}

		/// <summary>
		/// Adds a cache entry
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="version">Version.</param>
		/// <param name="bundle">Bundle.</param>
		private void AddCacheEntry(string name, int version, AssetBundle bundle)
		{
			// A null bundle is not cached, and any existing entry for the name stays.
			if( bundle != null)
			{
				// Unloads and drops an older entry of the same name first, so the Add below never
				// meets a duplicate key.
				UnloadCacheEntry(name);
				
				CacheEntry entry = new CacheEntry();
				
				entry.name = name;
				entry.lastVersion = version;
				entry.bundle = bundle;
				
				_bundleCache.Add(name, entry);
			}else{
				Debug.LogWarning("AssetBundleManager:AddCacheEntry null bundle !");
			}
		}

		/// <summary>
		/// Request loop. Inicialized by Init.
		/// It purges queue of bundle requests, loading before from cache then from CDN
		/// </summary>
		/// <returns>The loop.</returns>
		IEnumerator RequestLoop()
		{
			// Only this loop starts downloads, so at most one WWW is in flight at a time.
			while( true)
			{
				AssetBundle bundle=null;
				
				//hay algo en la cola?
				if (_requestQueue.Count == 0)
				{
					yield return new WaitForEndOfFrame();
					continue;
				}

				//sacamos la primera request
				_currentRequest = _requestQueue.Dequeue();
				_currentRequest.status=RequestStatus.EXECUTING;

				CacheEntry entry=null;

				if( _currentRequest.cache)
				{
					// Requests without cache always download: they skip this lookup and their
					// result is never stored.
					entry = GetCacheEntry(_currentRequest.name, _currentRequest.version);
				}
				
				//el bundle ya esta cargado?
				if( entry != null)
				{
					_currentRequest.status=RequestStatus.DONE;
					// A cache hit is served before the reachability check, so cached bundles still
					// load while offline.
					_currentRequest.callback(_currentRequest.status,entry.bundle);
					_currentRequest = null;
					
					//never submit this loop without a yield (if dosen't crashes!)
					yield return null;
					continue;
				}
				
				//ok no hay seņal done
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					_currentRequest.callback(RequestStatus.NOT_REACHABLE, null);
					_currentRequest = null;

					//never submit this loop without a yield (if dosen't crashes!)
					yield return null;
					continue;
				}

				//empezamos a descargar el asset bundle
				if( _currentRequest.cache)
				{
					// The download cache is keyed by URL and version, so a new version number
					// downloads again.
					_currentRequest.request = WWW.LoadFromCacheOrDownload(_currentRequest.CDN + "/" + _currentRequest.file, _currentRequest.version);
					_currentRequest.request.threadPriority = ThreadPriority.Low;
				}else{
					_currentRequest.request = new WWW(_currentRequest.CDN + "/" + _currentRequest.file);
				}
				
				// _currentRequest can become null while waiting, because CancelAllRequests runs
				// between frames. The wait ends on done, error or cancel.
				while (_currentRequest != null && !_currentRequest.request.isDone && string.IsNullOrEmpty(_currentRequest.request.error))
				{
					yield return new WaitForEndOfFrame();
				}

				if (_currentRequest == null)
				{
					// A cancelled request gets no callback.
					continue;
				}

				if (!string.IsNullOrEmpty(_currentRequest.request.error))
				{
					PRINOTRADebug.LogWarning("Error loading bundle : "+_currentRequest.name+" error " + _currentRequest.request.error + " for url "+_currentRequest.request.url);
					
					_currentRequest.status=RequestStatus.ERROR;
				}else{
					_currentRequest.status=RequestStatus.DONE;
					bundle = _currentRequest.request.assetBundle;
					
					//add bundle to cache
					if( _currentRequest.cache)
					{
						AddCacheEntry(  _currentRequest.name, _currentRequest.version, bundle);
					}
				}

				// On ERROR the bundle passed is null. An exception thrown by a callback ends this
				// coroutine, and queued requests are then never served.
				_currentRequest.callback(_currentRequest.status, bundle);
				_currentRequest = null;
				yield return null;
			}
		}

		// Use this for initialization
		void Init ()
		{
			_requestQueue = new Queue<Request>();
			_bundleCache=new Dictionary<string, CacheEntry>();

			StopCoroutine("RequestLoop");
			StartCoroutine("RequestLoop");
		}

		/// <summary>
		/// Loads an asset bundle.
		/// </summary>
		/// <returns>Request id</returns>
		/// <param name="name">Pet addressable name for this bundle.</param>
		/// <param name="file">bundle filename.</param>
		/// <param name="cdn">bundle cdn url.</param>
		/// <param name="version">bundle version.</param>
		/// <param name="cache">Use bundle cache.</param>
		/// <param name="callback">Call back invoked when bundle is loaded.</param>
		public int LoadAssetBundle(string name, string file, string cdn, int version, bool cache, AssetBundleCallback callback)
		{
			Request request = new Request();
			// Ids count up from 0 for each manager instance.
			request.id = _currentRequestId++;
			request.name = name;
			request.file = file;
			request.version = version;
			request.cache = cache;
			request.request = null;
			request.callback = callback;
			request.CDN=cdn;
			request.status = RequestStatus.PENDING;

			// Only queues the request. The callback always runs on a later frame from the loop,
			// never inside this call, even on a cache hit.
			_requestQueue.Enqueue(request);
			
			return request.id;
		}

		/// <summary>
		/// Unloads the asset bundle from cache
		/// </summary>
		/// <param name="name">bundle addressable name.</param>
		/// <param name="destroy">destroy already loaded assets or not.</param>
		public void UnloadAssetBundle( string name, bool destroy)
		{
			// Ignores the version: whatever bundle is cached under the name is unloaded.
			AssetBundle bundle = GetAssetBundle(name);

            if ( bundle != null)
            {
                bundle.Unload(destroy);
                _bundleCache.Remove(name);
            }
		}

		/// <summary>
		/// Returns the asset bundle load with specified name and version.
		/// </summary>
		/// <returns>The asset bundle.</returns>
		/// <param name="name">Name.</param>
		/// <param name="version">Version.</param>
		public AssetBundle GetAssetBundle(string name, int version)
		{
			CacheEntry entry=null;

			if( _bundleCache.TryGetValue(name, out entry))
			{
				if( entry.lastVersion == version)
				{
					return entry.bundle;
				}else{
					return null;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Returns the asset bundle loaded with specified name
		/// </summary>
		/// <returns>The asset bundle.</returns>
		/// <param name="name">Name.</param>
		public AssetBundle GetAssetBundle(string name)
		{
			CacheEntry entry=null;
			
			if( _bundleCache.TryGetValue(name, out entry))
			{
				return entry.bundle;
			}
			
			return null;
		}

		/// <summary>
		/// Cancels all requests in queue and current one if it's in process.
		/// </summary>
		public void CancelAllRequests()
		{
			_requestQueue.Clear();

			if( _currentRequest != null)
			{
				if( _currentRequest.request != null)
				{
					// Only a download that finished without error has a bundle to unload.
					// Unload(true) also destroys assets already loaded from it. Dropped queued
					// requests get no callback.
					if(string.IsNullOrEmpty(_currentRequest.request.error) && _currentRequest.request.isDone)
					{
						_currentRequest.request.assetBundle.Unload(true);
					}
					
					_currentRequest.request.Dispose();
				}
				
				_currentRequest=null;
			}
		}
		
		/// <summary>
		/// Gets the current progress.
		/// </summary>
		/// <value>The current progress.</value>
		public float CurrentProgres
		{
			get{
				if( _currentRequest != null)
				{
					// Outside the loop, a non-null _currentRequest always has its WWW set. The
					// loop assigns it, or clears _currentRequest, before yielding.
					return _currentRequest.request.progress;
				}

				return 0f;
			}
		}

		/// <summary>
		/// Gets the number of pending requests.
		/// </summary>
		/// <value>The pending ops.</value>
		public int PendingOps
		{
			get{
				int pending = _requestQueue.Count;
				if( _currentRequest != null)
				{
					// The request being run counts as pending too.
					pending++;
				}

				return pending;
			}
		}
	}
}
