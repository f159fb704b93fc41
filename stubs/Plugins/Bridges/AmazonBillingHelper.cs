// Stand-in for the project's Amazon (Kindle) in-app purchase bridge (Java plugin): AmazonBillingHelper.
// No store is here, so a purchase answers unpaid: the fail method goes to the notification object.
// Only a test may make the next purchase pay, by setting AmazonBillingHelper.PagoDePrueba.
using Newtonsoft.Json;
using UnityEngine;

public static class AmazonBillingHelper
{
	public static bool PagoDePrueba;   // test-only: the next purchase pays

	static GameObject _objeto;
	static string _metodoOk, _metodoFallo;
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

	// the catalogue is the Google bridge's: both stand-ins know only the ids they were given
	public static void StoreKitAddProductId(string id) { AndroidBillingHelper.StoreKitAddProductId(id); }
	public static void StoreKitClear() { AndroidBillingHelper.StoreKitClear(); }
	public static void StoreKitFetchProducts() { AndroidBillingHelper.StoreKitFetchProducts(); }
	public static AndroidBillingHelper.Product GetProduct(string id) { return AndroidBillingHelper.GetProduct(id); }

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
