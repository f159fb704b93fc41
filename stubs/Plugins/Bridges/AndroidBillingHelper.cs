// Stand-in for the project's Google Play billing bridge (Java plugin): AndroidBillingHelper, AndroidBillingHelper.Product.
// No store is here, so a purchase answers unpaid: the fail method goes to the notification object.
// Only a test may make the next purchase pay, by setting AndroidBillingHelper.PagoDePrueba.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class AndroidBillingHelper
{
	public class Product
	{
		public string id;
		public string title;
		public string description;
		public string price;
		public string currency_code;
		public int cents;
	}

	public static bool PagoDePrueba;   // test-only: the next purchase pays

	static string _objeto, _metodoOk, _metodoFallo;
	static readonly List<string> _ids = new List<string>();
	static readonly Dictionary<string, Product> _productos = new Dictionary<string, Product>();
	static readonly List<string> _porConsumir = new List<string>();
	static int _pedidos;

	public static bool StoreKitIsReady()
	{
		return _objeto != null;
	}

	public static void StoreKitSetNotificationObject(string goName, string okMethod, string failMethod)
	{
		_objeto = goName;
		_metodoOk = okMethod;
		_metodoFallo = failMethod;
	}

	public static void StoreKitAddProductId(string id)
	{
		if (!_ids.Contains(id)) _ids.Add(id);
	}

	// Clears the ids waiting to be fetched; the fetched products' details stay, as in a store
	public static void StoreKitClear()
	{
		_ids.Clear();
	}

	public static void StoreKitFetchProducts()
	{
		Debug.Log("[GooglePlayBilling] StoreKitFetchProducts " + string.Join(",", _ids));
		foreach (string id in _ids)
			_productos[id] = new Product { id = id, title = id, description = "", price = "--", currency_code = "", cents = 0 };
	}

	public static Product GetProduct(string id)
	{
		Product p;
		_productos.TryGetValue(id, out p);
		return p;
	}

	public static bool StoreKitPurchaseProduct(string id)
	{
		Debug.Log("[GooglePlayBilling] StoreKitPurchaseProduct " + id + (PagoDePrueba ? " (test payment)" : " (no store: unpaid)"));
		GameObject objeto = GameObject.Find(_objeto);
		if (PagoDePrueba)
		{
			PagoDePrueba = false;
			_pedidos++;
			string recibo = JsonConvert.SerializeObject(new { orderId = "prueba." + _pedidos, productId = id, purchaseToken = "token-prueba-" + _pedidos });
			_porConsumir.Add(recibo);
			objeto.SendMessage(_metodoOk, recibo);
		}
		else
			objeto.SendMessage(_metodoFallo, "BILLING_UNAVAILABLE: no store");
		return true;
	}

	public static string StoreKitGetProductWaitingConsume()
	{
		return _porConsumir.Count == 0 ? "" : JsonConvert.SerializeObject(_porConsumir);
	}

	public static void StoreKitConsumeProduct(string id)
	{
		Debug.Log("[GooglePlayBilling] StoreKitConsumeProduct " + id);
		_porConsumir.RemoveAll(r => GetProductDeRecibo(r) == id);
	}

	public static string GetProductDeRecibo(string receipt)
	{
		return (string)JObject.Parse(receipt)["productId"];
	}
}
