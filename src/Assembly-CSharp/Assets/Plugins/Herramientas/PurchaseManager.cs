/*
 * Runs in-app purchases as a two-stage pipeline driven by two coroutines that Init starts.
 * StartPurchase queues a request. PurchaseManagerMainLoop takes one request at a time: it asks the
 * server for a Tienda.Transaccion, saves the request to prefs, calls the store and waits for the
 * PurchaseSuccess or PurchaseFailed message through _purchaseCallback. Receipts go onto
 * _signQueue, where PurchaseManagerSignatureLoop sends them to the server for validation, consumes
 * the product outside IsKindle builds and then invokes the request's callback. The main loop
 * starts no new request while _signQueue holds anything, and both loops wait until Ready.
 */
using UnityEngine;

using System.Text;
using System.Collections;
using System.Collections.Generic;
using LibDict = System.Collections.Generic.Dictionary<string, object>;
using LibList = System.Collections.Generic.List<object>;
using Crypto = PRINOTRA.CryptoManager;


/// <summary>
/// PurchaseManager.
/// </summary>
public class PurchaseManager : MonoSingleton<PurchaseManager>
{

	// ------------------------------------------------------------------
	//  Classes
	// ------------------------------------------------------------------	
	
	private class ProductRequest
	{
		/// <summary>
		/// Sent with dinero to UtilidadesRedTienda.SetCompra to obtain the server transaction for
		/// this request.
		/// </summary>
		public string								id;
		/// <summary>
		/// Store product identifier: it is passed to Purchase, appended to the prefs key in
		/// SetTransaccionPendiente and, outside IsKindle, used to consume the product after
		/// validation.
		/// </summary>
		public string								product;
		public bool									dinero;
		/// <summary>
		/// Filled from the SetCompra response; its idtransaccion is sent to CancelarCompra and
		/// ValidarCompra.
		/// </summary>
		public Tienda.Transaccion					transaction;
		/// <summary>
		/// String from the store's success message; the signature loop sends it, encrypted, to
		/// ValidarCompra.
		/// </summary>
		public string								receipt;
	}
	
	/// <summary>
	/// Queue entry for both loops; callback is null for purchases restored from prefs, so their
	/// validation result reaches no caller.
	/// </summary>
	private class ProductRequestWithCallback : ProductRequest
	{
		public PurchaseCallback						callback;		
	}
	
	public class Product
	{
		public string								id;
		public string								title;
		public string								description;
		public int									cents;
		public string								price;
		public string								currency_code;
	}
	public delegate void PurchaseCallback(ErrorRedBase error);
	/// <summary>
	/// Bridge from the store's message handlers to the waiting main loop: ok tells success, and the
	/// string is the receipt on success or the error text on failure.
	/// </summary>
	private delegate void InternalPurchaseCallback(bool ok, string signature);
	
	// ------------------------------------------------------------------
	//  Private vars
	// ------------------------------------------------------------------

    private GameObject m_Delegate;						

	/// <summary>
	/// Set by the main loop only while it waits for the store and cleared right after, so
	/// PurchaseSuccess can tell a live purchase from a leftover receipt.
	/// </summary>
	private InternalPurchaseCallback				    _purchaseCallback;
	/// <summary>
	/// Receipts awaiting server validation; while it is non-empty, the main loop does not start
	/// another purchase.
	/// </summary>
	private Queue<ProductRequestWithCallback>			_signQueue;
	private Queue<ProductRequestWithCallback>			_requestQueue;

	/// <summary>
	/// Transaction of the purchase in progress; PurchaseSuccess restores a saved request from prefs
	/// only while this is null.
	/// </summary>
	private Tienda.Transaccion							_currentTransaction;

	/// <summary>
	/// Stops repeated Init calls from re-creating the queues and restarting the coroutines.
	/// </summary>
	private bool										_initialized = false;

	// ------------------------------------------------------------------
	//  Properties/Accessors
	// ------------------------------------------------------------------
	    
	/// <summary>
	/// Gets a value indicating whether the store kit is available
	/// </summary>
	/// <value><c>true</c> if available; otherwise, <c>false</c>.</value>
	public bool Available
	{
		get
		{
			return true;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether the store kit is ready
	/// </summary>
	/// <value><c>true</c> if ready; otherwise, <c>false</c>.</value>
	public bool Ready
	{
		get
		{
			// Picks the billing helper; each store call in this class branches on IsKindle the
			// same way.
			if (BALF_Settings.Instance.IsKindle)
			{
				return AmazonBillingHelper.StoreKitIsReady();
			}
			return AndroidBillingHelper.StoreKitIsReady();
		}
	}
	
	// ------------------------------------------------------------------
	//  private methods
	// ------------------------------------------------------------------
	public override void Init()
	{
		base.Init();
		
		// base.Init runs on every call, but the queues and coroutines are set up only once.
		if (_initialized)
        {
		    return;
        }
			
		_initialized = true;

		if (BALF_Settings.Instance.IsKindle)
		{
			// Makes the store report results as messages to PurchaseSuccess and PurchaseFailed on
			// this object; the Amazon helper takes the GameObject and the Android helper takes its
			// name.
			AmazonBillingHelper.StoreKitSetNotificationObject(gameObject, "PurchaseSuccess", "PurchaseFailed");	
		}else{
			AndroidBillingHelper.StoreKitSetNotificationObject(gameObject.name, "PurchaseSuccess", "PurchaseFailed");	
		}	

		_requestQueue	= new Queue<ProductRequestWithCallback>();
		_signQueue		= new Queue<ProductRequestWithCallback>();

		// Stopping by name before starting keeps one copy of each loop running; coroutines started
		// by string can only be stopped by that same string.
		StopCoroutine("PurchaseManagerMainLoop");
		StopCoroutine("PurchaseManagerSignatureLoop");
		StartCoroutine("PurchaseManagerMainLoop");
		StartCoroutine("PurchaseManagerSignatureLoop");
	}

	/// <summary>
	/// Gets the product list.
	/// </summary>
	/// <returns>The product list.</returns>
	/// <param name="ids">Identifiers.</param>
	public Product[] GetProductList(string[] ids)
	{
		List<Product>		products	= new List<Product>();
		
		for(int i = 0; i < ids.Length; i++)
		{
			string productID	= ids[i];
			AndroidBillingHelper.Product prod = null;
			if (BALF_Settings.Instance.IsKindle)
			{
				prod = AmazonBillingHelper.GetProduct(productID);
			}else{
				prod = AndroidBillingHelper.GetProduct(productID);	
			}

			// Unknown or unfetched products come back null and are skipped, so the result can be
			// shorter than ids: three ids with one unfetched give two entries.
			if (prod == null)
				continue;
			
			products.Add(new Product(){
				id				= prod.id,
				title			= prod.title,
				description		= prod.description,
                price           = prod.price,
			    currency_code	= prod.currency_code,
				cents			= prod.cents
	                });
		}
		
		return products.ToArray();
	}
	
	public void AddProductId(string id)
	{
		if (BALF_Settings.Instance.IsKindle)
		{
			AmazonBillingHelper.StoreKitAddProductId(id);
		}else{
			AndroidBillingHelper.StoreKitAddProductId(id);
		}
	}
	
	public void FetchProducts()
	{
		if (BALF_Settings.Instance.IsKindle)
		{
			AmazonBillingHelper.StoreKitFetchProducts();
		}else{
			AndroidBillingHelper.StoreKitFetchProducts();
		}
	}

    /// <summary>
	/// Purchase
	/// </summary>
    public bool Purchase(string id)
    {
		if (BALF_Settings.Instance.IsKindle)
		{
			// Returns the helper's result at once; the outcome arrives later through
			// PurchaseSuccess or PurchaseFailed.
			return AmazonBillingHelper.StoreKitPurchaseProduct(id);
		}
		return AndroidBillingHelper.StoreKitPurchaseProduct(id);
    }

	/// <summary>
	/// Only queues the request; the main loop handles it once Ready holds and _signQueue is empty.
	/// _requestQueue is created in Init, so Init must run first.
	/// </summary>
	public void StartPurchase(string id, string product, bool dinero, PurchaseCallback callback)
	{
		ProductRequestWithCallback request = new ProductRequestWithCallback();
		request.id				= id;
		request.product			= product;
		request.dinero			= dinero;
		request.callback		= callback;
		_requestQueue.Enqueue(request);
	}
	
	public void SetNotificationObject(GameObject obj)
	{
		// When set, store results are forwarded to this object by SendMessage, and that takes
		// priority over _purchaseCallback and the restore path.
		m_Delegate = obj;
	}
	
	/// <summary>
	/// Handles a store success in priority order: forward it to m_Delegate, else complete the
	/// waiting purchase, else treat it as a leftover receipt and queue it for validation with its
	/// saved request.
	/// </summary>
	void PurchaseSuccess(string receipt)
    {
		Debug.Log("PurchaseManager:Success ");
        if (m_Delegate != null)
        {
            m_Delegate.SendMessage("PurchaseSuccess", receipt, SendMessageOptions.DontRequireReceiver);
        }
        else if (_purchaseCallback != null)
        {
			_purchaseCallback(true,receipt);
        } else
		{
			// With no purchase in progress, the receipt comes from an earlier run, so the request
			// saved by SetTransaccionPendiente is rebuilt from prefs.
			if( _currentTransaction == null )
			{
				Debug.Log ("PurchaseManager: Enqueue saved and unfinished last transaction ... ");
				
				ProductRequest request	= GetTransaccionPendiente(receipt);
				
				// When no saved request is found, nothing is queued and the receipt is dropped.
				if(request != null )
				{
					ProductRequestWithCallback requestWithCallback = new ProductRequestWithCallback();
					requestWithCallback.dinero		= request.dinero;
					requestWithCallback.id			= request.id;
					requestWithCallback.product		= request.product;
					requestWithCallback.transaction	= request.transaction;
					// A restored purchase has no callback, so its validation result is only
					// logged.
					requestWithCallback.callback	= null;
					requestWithCallback.receipt		= receipt;
					_signQueue.Enqueue(requestWithCallback);
				}
			}
			
		}
    }

	/// <summary>
	/// Failures are only forwarded; with neither a delegate object nor a waiting purchase, the
	/// error goes nowhere.
	/// </summary>
	void PurchaseFailed(string error)
	{
		Debug.Log ("PurchaseManager:Failed");
		if (m_Delegate != null)
		{
			m_Delegate.SendMessage("PurchaseFailed", error, SendMessageOptions.DontRequireReceiver);
		}
		else if (_purchaseCallback != null)
		{
			_purchaseCallback(false, error);
		}
	}

	IEnumerator PurchaseManagerMainLoop()
	{

		Debug.Log ("Starting PurchaseManager Loop ... ");
		while (!Ready)
		{
			yield return new WaitForEndOfFrame();
		}		
		Debug.Log ("Loop Started !");
		
		// Cleanup leftover receipts
		string json;
		// Receipts left unconsumed by earlier runs are replayed through PurchaseSuccess; while
		// m_Delegate is unset and no purchase is live, each receipt is requeued for validation
		// from prefs.
		if (BALF_Settings.Instance.IsKindle)
		{
			json = AmazonBillingHelper.StoreKitGetProductWaitingConsume();
		}else{
			json		= AndroidBillingHelper.StoreKitGetProductWaitingConsume();
		}
		
		if (!string.IsNullOrEmpty(json))
		{
			// The helper returns a JSON array of receipt strings.
			var recibos  = JsonFx.Json.JsonReader.Deserialize<string[]>(json);

			Debug.Log("Restoring android receipts ... ");
			
			foreach (string receipt in recibos)
			{
				PurchaseSuccess(receipt);
			}
		}
		
		while (true)
		{
			
			// Waits while validation is pending or nothing is queued, so a new purchase starts
			// only after every queued receipt has been validated.
			while ((_signQueue.Count > 0) || (_requestQueue.Count == 0))
			{
				
				yield return new WaitForEndOfFrame();
				
			}
			
			ProductRequestWithCallback _currentRequest	= _requestQueue.Dequeue();
			_currentTransaction		= null;
			
			// Get transaction ID from the server
			bool								_validateFinished	=	false;
			ErrorRedBase						_error				=	null;
			
			Debug.Log("PurchaseManager:StartPurchase: product " + _currentRequest.product);
			
			// SetCompra runs as its own coroutine; its delegate sets _validateFinished, and the
			// next loop polls that flag each frame.
			StartCoroutine(UtilidadesRedTienda.SetCompra(_currentRequest.dinero, _currentRequest.id, delegate(ErrorRedBase error, Tienda.Transaccion respuesta)
			               {
				_validateFinished				= true;
				_error							= error;
				_currentRequest.transaction	= respuesta;
			}
			               ));
			
			// Wait for purchase validation
			while (!_validateFinished) yield return new WaitForEndOfFrame();			
			
			// This  is the failure case
			if (!_error.isOK)
			{
				PRINOTRADebug.LogWarning("PurchaseManager:StartPurchase: Error from server " + _error.mensaje);
				// With a callback, the caller receives the server error and the loop moves on to
				// the next request.
				if (_currentRequest.callback != null) 
				{
					_currentRequest.callback(_error);					
					_currentTransaction = null;
					yield return new WaitForEndOfFrame();
					continue;					
				}
				
			}else{
				// Marks the purchase as live and saves the request under its product name, so a
				// receipt that arrives after a restart can be matched to this transaction.
				_currentTransaction = _currentRequest.transaction;
				SetTransaccionPendiente(_currentRequest);	
			}

	
			Debug.Log("PurchaseManager:StartPurchase: Starting real purchase ... ");
			bool								_purchaseFinished	=	false;
			bool								_purchaseOK			=	false;
			string								_receiptOrError		=	string.Empty;
			
			// PurchaseSuccess and PurchaseFailed complete this delegate; the loop below polls the
			// locals it captures.
			_purchaseCallback = delegate(bool ok, string signature)
				{
					_purchaseFinished				=	true;
					_purchaseOK						=	ok;
					_receiptOrError					=	signature;
				};
				
			Purchase(_currentRequest.product);
			
			while (!_purchaseFinished) 
			{
				yield return new WaitForEndOfFrame();
			}
			
			// Cleared so that later store messages fall through to the restore path again.
			_purchaseCallback = null;
			
			if (_purchaseOK)
			{
				Debug.Log("PurchaseManager:StartPurchase: Store purchase is OK !");
			}else{
				PRINOTRADebug.LogWarning("PurchaseManager:StartPurchase: Store purchase failed or cancelled !");
				
				// Cancel
				if (_currentRequest.callback != null)
				{
					// The server transaction is cancelled first, with the store's error text, and
					// then the caller gets error code 42 with a localized title and message.
					bool _purchaseCancelled	=	false;
					
					StartCoroutine(UtilidadesRedTienda.CancelarCompra(_currentRequest.transaction.idtransaccion, _receiptOrError, delegate(ErrorRedBase error, string respuesta)
						{
						_purchaseCancelled = true;
						})
					);
					
					while (!_purchaseCancelled) yield return new WaitForEndOfFrame();
					
					_error = new ErrorRedBase();
					_error.codigo 	= 42;
					_error.titulo 	= I18N.GetString ("error_compra_titulo");
					_error.mensaje 	= I18N.GetString ("error_compra_cuerpo");
					
					_currentRequest.callback(_error);
												
					_currentTransaction = null;
					yield return new WaitForEndOfFrame();						
					continue;
				}
			}
			
			Debug.Log("PurchaseManager:StartPurchase: Enqueue receipt");
			
			// All OK, enqueue request for signature verification
			_currentRequest.receipt	= _receiptOrError;
			// Hands the receipt to the signature loop; the next purchase waits until it has been
			// validated.
			_signQueue.Enqueue(_currentRequest);
			
			
			_currentTransaction = null;
					
			yield return new WaitForEndOfFrame();
		}
	}
	
	IEnumerator PurchaseManagerSignatureLoop()
	{

		Debug.Log ("Starting PurchaseManager Signature Loop ... ");
		while (!Ready)
		{
			yield return new WaitForEndOfFrame();
		}		
		Debug.Log ("Signature Loop Started !");
		
		ErrorRedBase _error;
		
		while (true)
		{
			_error = null;
			
					
			// Checks Ready again on each pass, which pauses validation while the store is
			// unavailable.
			while ((!Ready) ||(_signQueue.Count == 0))
			{		
				
				yield return new WaitForEndOfFrame();
				
			}

			ProductRequestWithCallback _requestForSigning = _signQueue.Dequeue();

			Debug.Log ("PurchaseManager:VerifyPurchase: Verifying signature .... ");
			
			// The store's receipt string is sent, encrypted with Crypto.GlobalKey, as the
			// transaction identifier; receipt_data stays empty.
			var transaction_id	    = _requestForSigning.receipt;
			var receipt_data        = string.Empty;
			var user_id				= "1";
			var perso_id			= "1";
			var state				= "1";
			var key = "YOUR_SIGNATURE_KEY";
			// The account values replace the initial "1" for user_id and perso_id before the
			// signature string is built.
			user_id	= Config.Cuenta.idusuario.ToString();
			perso_id = Config.Cuenta.idpersonaje.ToString();
			// Concatenates device UUID, receipt, user_id, perso_id, key and state in that order;
			// ValidarCompra receives the MD5 of this string.
			var _serverSignature = string.Format("{0}{1}{2}{3}{4}{5}", PRINOTRA.PlatformInfo.DeviceUUID, transaction_id, user_id, perso_id, key, state);			
			
			bool								_signatureVerified	=	false;
			
			// (int)state[0] - 48 turns the digit character into its value: '1' is 49, and 49 minus
			// 48 gives 1.
			StartCoroutine(UtilidadesRedTienda.ValidarCompra(_requestForSigning.transaction.idtransaccion, Crypto.Encrypt(transaction_id, Crypto.GlobalKey), receipt_data, ComunRed.Md5Sum(_serverSignature), (int)state[0] - 48, delegate(ErrorRedBase error, string data)
			               {
				// Runs on any server answer, success or error, so outside IsKindle the product is
				// consumed in both cases.
				_error					= error;
				_signatureVerified		= true;

                if (! BALF_Settings.Instance.IsKindle)
                {
                    // Solo si es mercado
                    AndroidBillingHelper.StoreKitConsumeProduct (_requestForSigning.product);
                }
								
			}));

			// Wait for signature
			while (!_signatureVerified)
			{
				yield return new WaitForEndOfFrame();
				
			}

			Debug.Log ("PurchaseManager:Verify: Signature verified ... " + _error.isOK); 		

			// Restored purchases have no callback, so their result ends at the log line above.
			if (_requestForSigning.callback != null)
			{
				_requestForSigning.callback(_error);				
                _currentTransaction = null;				
			}
						
			
		}
		
	}

    public void Cleanup()
    {
		if (BALF_Settings.Instance.IsKindle)
		{
			AmazonBillingHelper.StoreKitClear();
		}else{
            AndroidBillingHelper.StoreKitClear();
		}
    }
	/// <summary>
	/// Retorna la transaccion guardada en las prefs con numero de recibo
	/// </summary>
	/// <param name="receipt">Receipt.</param>
	private ProductRequest GetTransaccionPendiente(string receipt)
	{

		// Only the Android helper can map a receipt to a product; under IsKindle, or when no
		// product is found, the key without a suffix is read.
		string productName = null;
		if (!BALF_Settings.Instance.IsKindle)
		{
			productName = AndroidBillingHelper.GetProductDeRecibo(receipt);			
		}		

		if( productName != null )
			return PRINOTRAExtensions.GetObjectPrefs<ProductRequest>("PurchaseManager:CurrentPurchase"+productName);
		else
			return PRINOTRAExtensions.GetObjectPrefs<ProductRequest>("PurchaseManager:CurrentPurchase");
	}

	/// <summary>
	/// Guarda la transaccion en las prefs con el numero del producto
	/// </summary>
	/// <param name="_currentRequest">request</param>
	private void SetTransaccionPendiente(ProductRequest _currentRequest)
	{
		// The key is the fixed prefix plus product, so prefs keep one pending request per product
		// and a newer purchase of the same product overwrites it.
		PRINOTRAExtensions.SetObjectPrefs("PurchaseManager:CurrentPurchase"+_currentRequest.product, _currentRequest);
	}
	
	
}
