// Stand-in for the project's Amazon (Kindle) in-app purchase bridge (Java plugin): AmazonBillingHelper.
// No store is here, so a purchase answers unpaid: the fail method goes to the notification object.
// Only a test may make the next purchase pay, by setting AmazonBillingHelper.PagoDePrueba.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class AmazonBillingHelper
{
	public static bool PagoDePrueba;   // test-only: the next purchase pays

	static GameObject _objeto;
	static string _metodoOk, _metodoFallo;
	static readonly List<string> _ids = new List<string>();
	static readonly Dictionary<string, AndroidBillingHelper.Product> _productos = new Dictionary<string, AndroidBillingHelper.Product>();
	static int _pedidos;

	public static bool StoreKitIsReady()
	{
		return _objeto != null;
	}

	public static void StoreKitSetNotificationObject(GameObject go, string okMethod, string failMethod)
	{
		_objeto = go;
		_metodoOk = okMethod;
		_metodoFallo = failMethod;
	}

	public static void StoreKitAddProductId(string id)
	{
		if (!_ids.Contains(id)) _ids.Add(id);
	}

	public static void StoreKitClear()
	{
		_ids.Clear();
		_productos.Clear();
	}

	public static void StoreKitFetchProducts()
	{
		Debug.Log("[AmazonIAP] StoreKitFetchProducts " + string.Join(",", _ids));
		foreach (string id in _ids)
			_productos[id] = new AndroidBillingHelper.Product { id = id, title = id, description = "", price = "--", currency_code = "", cents = 0 };
	}

	public static AndroidBillingHelper.Product GetProduct(string id)
	{
		AndroidBillingHelper.Product p;
		_productos.TryGetValue(id, out p);
		return p;
	}

	public static bool StoreKitPurchaseProduct(string id)
	{
		Debug.Log("[AmazonIAP] StoreKitPurchaseProduct " + id + (PagoDePrueba ? " (test payment)" : " (no store: unpaid)"));
		if (PagoDePrueba)
		{
			PagoDePrueba = false;
			_pedidos++;
			_objeto.SendMessage(_metodoOk, JsonConvert.SerializeObject(new { receiptId = "prueba." + _pedidos, sku = id }));
		}
		else
			_objeto.SendMessage(_metodoFallo, "FAILED: no store");
		return true;
	}

	public static string StoreKitGetProductWaitingConsume()
	{
		return "";
	}
}
