using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class ImageManager : MonoBehaviour 
{
	public delegate void ImageRequestCallback(RequestStatus status, Texture2D texture);		// delegate
	public enum RequestStatus			// Request possible states
	{ 
		PENDING, 		// Not executed yet
		EXECUTING, 	
		DONE, 
		DONE_CACHED,
		ERROR, 
		NOT_REACHABLE, 
		CANCELLED ,
		NOT_EXISTS
	};

	class ImageRequest					// Image request
	{
		public int id;
		public string image;
		public WWW request;
		public RequestStatus status;	// Request status
		public string	CDN;			// CDN are different for Online mode and local		
		public bool cache;				// Use Cache=true or not
		public ImageRequestCallback callback;	
		public int version;				// Version for cache
		public bool compress;
		public bool download_only;
	};
	
	class CacheEntry
	{
		public string image;			// Name
		public Texture2D texture;		// Image
		public int refcount;			// References in code
	};

	void Awake()		// just a little bit like MonoSingleton and singleton
	{
		Init ();
	}

	void PrepopulateCacheEntries() // If image Manager is used after a close the application, all png files with new entry
	{
		_cachePath = Application.persistentDataPath + "/ImageManagerCache/" ; 

		// Ensure the cache folder exists
		Directory.CreateDirectory (_cachePath);

		DirectoryInfo info = new DirectoryInfo (_cachePath);
		// GetPath and SaveImage append names directly to this path, so it must end with a
		// separator.
		_cachePath = info.FullName ;

		_imageCache = new Dictionary<string, CacheEntry> ();

		foreach(FileInfo file in info.GetFiles ())
		{
			CacheEntry entry = new CacheEntry ();
			// File names already have the "name_version" form SaveImage writes, so they match
			// lookup keys; textures load lazily on first use.
			entry.image = file.Name;
			entry.texture = null ;
			entry.refcount = 0 ;

			_imageCache.Add (entry.image,entry);
		}
	}

	void Init()				// Initialization of variables and coroutine
	{
		_requestQueue = new Queue<ImageRequest> ();
		PrepopulateCacheEntries ();

		StartCoroutine ("RequestLoop");			
	}

	void SaveImage(string name, Texture2D texture)		// Save image to disk
	{
		byte[] bytes = texture.EncodeToPNG();
		File.WriteAllBytes (_cachePath + name, bytes);
	}

	void RemoveImage(string name, int version)			// Remove image
	{
		File.Delete (GetPath (name, version));	// Delete in phone memory
	}

	public string GetPath(string name, int version = 0)
	{
		return _cachePath + name + "_"+ version;
	}

	Texture2D LoadImage(string name, int version, bool compress)			// Load Image from file
	{
		Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB24, false, true);		// 2x2
		tex.name = name;
		tex.filterMode = FilterMode.Trilinear;	
		
		byte[] byteTexture = File.ReadAllBytes(GetPath (name, version));
		
		tex.LoadImage(byteTexture);
		tex.wrapMode = TextureWrapMode.Clamp;	
		tex.filterMode = FilterMode.Trilinear;
		tex.Compress (true);									// Compress
		// Apply with makeNoLongerReadable drops the CPU copy, so this texture can no longer be
		// encoded to PNG or read back.
		tex.Apply(false,true);									// Remove Cpu copy
		byteTexture = null;
		
		return tex;
	}		

	public byte[] GetBytes(string name, int version = 0)			// Get bytes from a entry
	{
		string path = GetPath (name, version);

		return File.ReadAllBytes (path);
	}
	
	/// <summary>
	/// Serves one request at a time, idling a frame while the queue is empty.
	/// </summary>
	IEnumerator RequestLoop()			// Main Loop
	{
		_currentRequest = null;

		while (true)
		{
			Texture2D image = null;
			CacheEntry entry = null;

			// See if there is something to do
			if (_requestQueue.Count == 0)
			{
				yield return new WaitForEndOfFrame(); 		// Rest
				continue;									// Loop
			}
			
			// Dequeue next 
			_currentRequest = _requestQueue.Dequeue();
			_currentRequest.status = RequestStatus.EXECUTING;
			
			// Really, we need to check once again here, because we enqueue a request
			// when the image doesn't exist in the cache
			if (_currentRequest.cache)
			{
				if (!_currentRequest.download_only)
				{
					entry = getCacheEntry(_currentRequest.image, _currentRequest.version, _currentRequest.compress);
					if (entry != null)
					{
						_currentRequest.status = RequestStatus.DONE_CACHED;
						if (_currentRequest.callback != null)
						{
							// The request is done, the image is cached, the callback is valid, let's call THE callback
							// SUCESSS CASE, is cached!, we leave the code simplified
							if (entry.texture == null)
							{
								entry.texture = LoadImage (_currentRequest.image, _currentRequest.version, true);
							}
							// The count only rises when a texture is handed to a callback; each
							// one must be balanced by ReleaseImage.
							entry.refcount++;
							
							_currentRequest.callback (RequestStatus.DONE_CACHED,entry.texture);
						}
						// Cleared so GetRequestStatus and CancelRequest no longer see a finished
						// request.
						_currentRequest = null; // To avoid _currentRequest == null in cancelrequest function
						yield return null;
						continue;
					}
				}
				else
				{
					if (IsCached (_currentRequest.image, _currentRequest.version))
					{
						_currentRequest.status = RequestStatus.DONE_CACHED;
						if (_currentRequest.callback != null)
						{
							_currentRequest.callback (RequestStatus.DONE_CACHED,null);
						}
						
						
						_currentRequest = null;
						yield return null;	// Back to loop
						continue;
					}
				}
			}  // It is not in the cache, we want no cached OR we need to download the image


			// Download from CDN
			float t = 30;
			while(Application.internetReachability == NetworkReachability.NotReachable)
			{
				yield return new WaitForEndOfFrame();
				t -= Time.deltaTime;
				if(t <= 0)
				{	
					if(I18N.ExisteCadena("aviso_sin_red"))
					{
						PRINOTRADebug.LogError(I18N.GetString("aviso_sin_red"));
					}
					else
					{
						PRINOTRADebug.LogError("Connection lost!. Please check your network settings");
					}
					break;
				}
			}		

			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				_currentRequest.status = RequestStatus.NOT_REACHABLE;
				if (_currentRequest.callback != null)
				{
					_currentRequest.callback(RequestStatus.NOT_REACHABLE,null);
				}
				if (_currentRequest.request != null)
				{
					_currentRequest.request.Dispose (); // Avoid memory leak
				}
				_currentRequest = null;
				continue;
			}
			
			try
			{
				_currentRequest.request = new WWW(_currentRequest.CDN + "/" + _currentRequest.image);
			}
			catch (Exception e)
			{
				PRINOTRADebug.LogWarning ("ImageManager:Bad URL " + e.Message);
				if (_currentRequest.callback != null)
				{
					_currentRequest.callback(RequestStatus.ERROR,null);
				}
				_currentRequest = null;
			}

			// Timeout for a 30s now
			t = 30;
			while (_currentRequest != null && !_currentRequest.request.isDone)
			{
				yield return new WaitForEndOfFrame();
				t -= Time.deltaTime;
				if (t <= 0)										 
				{
					PRINOTRADebug.LogWarning ("ImageManager:Timeout: " + _currentRequest.request.url);
					if (_currentRequest.callback != null)
					{
						_currentRequest.callback(RequestStatus.ERROR,null);
					}
					_currentRequest = null;
					yield return null;
				}
			}

			// Cancelled, so I dont want to report an error, just cancelled
			if (_currentRequest == null)
			{
				yield return null;	// Back to loop
				continue;
			}
	

			if (!string.IsNullOrEmpty(_currentRequest.request.error))
			{
				PRINOTRADebug.LogWarning ("ImageManager:Error loading" + _currentRequest.request.error + " for url " + _currentRequest.request.url);
				_currentRequest.status = RequestStatus.ERROR;

				if (_currentRequest.callback != null)
				{
					_currentRequest.callback(_currentRequest.status, null);
				}
				_currentRequest = null;
				yield return null;	// Back to loop
				continue;
			}

			// Sucess, let's cache and compress image
			Texture2D new_texture = new Texture2D(2, 2, TextureFormat.RGB24, false, true);		// 2x2
			new_texture.name = _currentRequest.image;
			new_texture.filterMode = FilterMode.Trilinear;

			new_texture.wrapMode = TextureWrapMode.Clamp;					// Clamp wrapMode

			_currentRequest.request.LoadImageIntoTexture(new_texture);

			// A failed decode leaves a tiny placeholder texture, so anything 8 pixels or smaller
			// on either side is treated as an error.
			if (new_texture.width <= 8 || new_texture.height <= 8)
			{
				PRINOTRADebug.LogWarning ("Error loading iPhone image, default icon detected for url "+ _currentRequest.request.url) ;
				_currentRequest.status = RequestStatus.ERROR;
				if (_currentRequest.callback != null)
				{
					_currentRequest.callback(_currentRequest.status, null);
				}
				UnityEngine.Object.DestroyImmediate( new_texture );
				_currentRequest.request.Dispose();
				_currentRequest = null;
				yield return null;	// Back to loop
				continue;
			}
			
			if (_currentRequest.cache)
			{
				// I've got to manage cache saving...
				entry = new CacheEntry();
				entry.image = _currentRequest.image + "_" + _currentRequest.version;
				entry.texture = new_texture; 
				// One reference for the texture handed to the callback below.
				entry.refcount = 1;
				bool contains = _imageCache.ContainsKey(entry.image);
				if (contains)
				{
					// Replacing an entry destroys its old texture, so any caller still holding it
					// gets a destroyed object.
					CacheEntry old_entry = _imageCache[entry.image];	// Update the cache
					if (old_entry.texture != null)	// Object previously cached
					{
						UnityEngine.Object.DestroyImmediate(old_entry.texture);
					}
					_imageCache.Remove(entry.image);
				}
				_imageCache.Add(entry.image,entry);
				// The PNG must be encoded here, before Compress and Apply below, because
				// EncodeToPNG needs a readable, uncompressed texture.
				SaveImage(entry.image,new_texture);						// Save image to storage
			}
			
			new_texture.Compress(true);										// Compress
			new_texture.Apply(false,true);									// Remove Cpu copy
			
			// Send back
			_currentRequest.status = RequestStatus.DONE;
			image = new_texture;

			// A download-only request keeps just the file and the entry, with refcount 0; a later
			// request reloads it from disk.
			if (_currentRequest.download_only && entry != null)
			{
				// Delete the texture, and leave the entry only
				UnityEngine.Object.DestroyImmediate(entry.texture);

				entry.refcount = 0 ;
				entry.texture = null;
			}
			if (_currentRequest.callback != null)
			{
				_currentRequest.callback(_currentRequest.status,image);
			}
			_currentRequest.request.Dispose();								// Avoid memory leak
			_currentRequest = null;
		}
		
	}

	// Search cache for image and version
	private CacheEntry getCacheEntry(string id, int version, bool compress)
	{
		CacheEntry entry = null;

		_imageCache.TryGetValue(id + "_" + version, out entry);

		return entry;
	}
	
	// Release an image from memmory
	public void ReleaseImage(string image, int version)
	{
		CacheEntry entry = getCacheEntry( image, version, true);
		
		if (entry != null)
		{
			if (entry.texture != null)		// PRINOTRA-443 bug, multiple free,
			{
				entry.refcount --;
				// At zero the texture is destroyed, but the entry and file stay. A release with no
				// texture loaded resets the count to 0 instead of going negative.
				if (entry.refcount <= 0)
				{
					entry.refcount = 0;
					UnityEngine.Object.DestroyImmediate(entry.texture);
					entry.texture = null;
				}
			}
			else
			{
				entry.refcount = 0; 
			}
		}
	}
	
	public int RequestImage(string cdn, string image, int version, bool use_cache, ImageRequestCallback callback)
	{
		return RequestImage (cdn, image, version, use_cache, false, false,callback);	
	}

	public int RequestImage(string cdn, string image, int version, bool use_cache, bool compress_image, ImageRequestCallback callback)
	{	
		return RequestImage (cdn, image, version, use_cache, compress_image, false, callback);	
	}

	// Only download a image
	public int DownloadImage(string cdn, string image, int version, bool compressed)
	{
		return RequestImage(cdn, image, version, true, compressed, true , null);	
	}

	// Main function to  request an image ( Returns the call back ID to make it, can be used to cancel the operation, etc....
	public int RequestImage(string cdn, string image, int version, bool use_cache, bool compress_image, bool download_only, ImageRequestCallback callback)
	{
		if (use_cache && IsCached (image, version)) 
		{
			CacheEntry cache_entry = null;

			if (download_only)
			{
				if (callback != null)
				{
					callback(RequestStatus.DONE_CACHED , null);
				}
			
				return _nextCallbackId ++;
			}

			cache_entry = getCacheEntry (image, version, compress_image);
		
			if (callback != null) 
			{
				// Never null here, because IsCached just found the same "image_version" key.
				if (cache_entry.texture == null) 
				{
					cache_entry.texture = LoadImage (image, version, true); 			// Necesita ser comprimida siempre
				}
				
				cache_entry.refcount ++;
			
				callback (RequestStatus.DONE_CACHED, cache_entry.texture);
			}
		
			// A cache hit answers synchronously and never queues, so GetRequestStatus reports
			// NOT_EXISTS for this id.
			return _nextCallbackId ++;
		}			
		
		ImageRequest request = new ImageRequest ();			// New request and queued
		request.CDN = cdn;
		request.status = RequestStatus.PENDING;
		request.id = _nextCallbackId ++;
		request.image = image;
		request.request = null;
		request.callback = callback;
		request.cache = use_cache;
		request.version = version;
		request.compress = compress_image ; 
		request.download_only = download_only;
		
		_requestQueue.Enqueue (request);
		
		return request.id;
	}
	
	public RequestStatus GetRequestStatus(int request_id)	// Returns the status of a request
	{
		if (_currentRequest != null && _currentRequest.id == request_id)
		{
			return _currentRequest.status;
		}

		foreach (ImageRequest request in _requestQueue)
		{
			if (request.id == request_id)
			{
				return request.status;
			}
		}

		return RequestStatus.NOT_EXISTS;
	}

	// Number of request outstanding (including processing, not done ones)
	public int PendingRequests
	{
		get 
		{ 
			// Counts queued requests, plus the current one while it is PENDING or EXECUTING.
			int result = _requestQueue.Count;
			if (_currentRequest != null)
			{
				switch(_currentRequest.status)
				{
				case RequestStatus.PENDING:
				case RequestStatus.EXECUTING:
				result ++; 
					break;
				default: break;
				}
			}
			return result;
		}
	}
	
	// Total bytes downloaded
	int _totalDownloaded = 0;

	public int TotalBytesDownloaded
	{
		get { return _totalDownloaded; }
	}
	
	// Private variables
	int _nextCallbackId = 0;												// Triky but works
	
	ImageRequest _currentRequest;											// Current request
	
	Dictionary<string,CacheEntry> _imageCache;								// This cache keeps a copy of already cached images in RAM
	
	Queue<ImageRequest> _requestQueue;										// Stores request as they're queued

	string _defaultCDN;
	
	void RemoveFilesCache()													// Removes files and clears cache
	{
		DirectoryInfo info = new DirectoryInfo(_cachePath);
		
		foreach( FileInfo file in info.GetFiles() )
		{
			File.Delete(file.FullName);
		}
	}

	// Clears the textures, forces the ImageManager to realod the images
	public void ClearTextures()
	{
		// Entries and files stay; any texture a caller still holds is destroyed.
		foreach(CacheEntry entry in _imageCache.Values)
		{
			if (entry.texture != null)
			{
				entry.refcount = 0;
				UnityEngine.Object.DestroyImmediate(entry.texture);
				entry.texture = null ;
			}
		}
	}

	// Clear Cache, flush ALL images in the cache
	public void ClearCache(bool remove_files)
	{
		// Clear ram of textures
		ClearTextures ();

		if(remove_files)
		{
			// Remove files
			RemoveFilesCache ();

			// Prepopulate entries
			PrepopulateCacheEntries ();
		}
	}
	
	private string _cachePath;										// Cache path
	
	// Stop all request
	public void StopAllRequests()
	{
		// A string name only stops coroutines started by name, which matches how Init and
		// CancelAllRequests start RequestLoop.
		StopCoroutine ("RequestLoop");

		// Queued requests are dropped without a callback; only the current one is told CANCELLED.
		_requestQueue.Clear ();
		if (_currentRequest != null)
		{
			if (_currentRequest.status == RequestStatus.EXECUTING || _currentRequest.status == RequestStatus.PENDING)
			{
				if (_currentRequest.callback != null)
				{
					_currentRequest.callback(RequestStatus.CANCELLED,null);
				}
			}
		}
	}

	public void CancelAllRequests()
	{
		StopAllRequests ();

		StartCoroutine ("RequestLoop");						// and again
	}

	// Return if exists on cache
	public bool IsCached(string texture, int version)			// Check if a cached file is on Cache
	{	
		CacheEntry cache_entry = null;
		_imageCache.TryGetValue (texture + "_" + version, out cache_entry);
		
		return (cache_entry != null);
	}
	
	// If the cache has that entry, destroy it
	public void SaveCacheEntry(Texture2D tex, string texture, int version, bool compressed, bool save_only)
	{
		string id = texture + "_" + version;

		CacheEntry prev = getCacheEntry (texture, version, compressed);

		if (prev != null)
		{
			if (prev.image != null)		// client can pass a fake texture
			{
				UnityEngine.Object.DestroyImmediate(prev.texture);
			}
			_imageCache.Remove(id);
		}

		
		CacheEntry entry = new CacheEntry();
		entry.image = id;
		entry.texture = save_only ? null : tex ;
		
		_imageCache.Add(entry.image,entry);

		// Saved before Compress, since EncodeToPNG needs the uncompressed texture; with save_only
		// the entry holds no texture.
		SaveImage(id, tex);
		tex.Compress(true);	
	}
	
	public bool DeleteCacheEntry(string id, int version, bool delete_file)	// Removes from the cache
	{
		CacheEntry entry = getCacheEntry(id, version, true);
		
		if(entry != null)
		{
			string image = id + "_" + version;
			
			if (entry.texture != null)								// Remove texture object
			{
				UnityEngine.Object.DestroyImmediate(entry.texture);
			}

			if (delete_file)												// Possible not to delete file but leave it
			{
				RemoveImage(id, version);								// Delete from phone memory
			}
			
			_imageCache.Remove(image);									// Remove it from dictionary
		}
		return false;
	}

	// Used to cancel a given by image id
	public void CancelRequest( int id)
	{
		if (_currentRequest != null && _currentRequest.id == id) 
		{
			// Cancel it
			_currentRequest.callback = null;		// We can't do nothing more, we cancel response, we can't cancel the WWW
			return;
		}

		foreach(ImageRequest request in _requestQueue.ToArray())
		{
			if (request.id == id)
			{
				request.callback = null;
				break;
			}
		}
	}
	
	private static ImageManager _instance = null;

	public static ImageManager Instance
	{
		get 
		{ 
			if (_instance == null)
			{
				GameObject go = new GameObject();
				DontDestroyOnLoad(go); // For scene switching
				// AddComponent runs Awake at once, so the queue exists and RequestLoop is running
				// before this returns.
				_instance = go.AddComponent<ImageManager>();
				go.name = "SingletonImageManager";
			}

			return _instance;  
		}
	}
	
	static public void ClearGameObject()
	{
		if (_instance != null)
		{
			// Antes de morir cancelamos todas nuestras peoticiones
			// y purgamos la cache. El componente se destruye inmediatamente y no sabemos cuando
			// se hace efectivo el final de la corrutina.
			_instance.CancelAllRequests();
			_instance.ClearCache(false);	// Limpiamos las texturas pero no borramos los ficheros
			
			DestroyImmediate(_instance.gameObject);
			_instance = null;
		}
	}
}
