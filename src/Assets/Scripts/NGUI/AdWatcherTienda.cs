/*
 * Counts exits from the shop that end without a purchase, keeping the tally in PlayerPrefs, and
 * requests an interstitial ad once the tally reaches the threshold. All of this runs when the
 * component is destroyed.
 */
using UnityEngine;

public class AdWatcherTienda : MonoBehaviour
{
	void Start()
	{
	}

	void OnDestroy() {
		
		int nCompraRealizada = PlayerPrefs.GetInt( "Tienda_CompraRealizada", 0);

		Debug.Log("AdWatcherTienda: Desactivando");
		if(  nCompraRealizada == 0 )
		{
			Debug.Log("AdWatcherTienda: Salida sin compra !");
			int nSalidasSinCompra = PlayerPrefs.GetInt( "Tienda_SalidasSinCompra", 0);
			
			nSalidasSinCompra++;
			PlayerPrefs.SetInt( "Tienda_SalidasSinCompra", nSalidasSinCompra );
			
			int nSalidaSinCompra = 3;

			if( nSalidaSinCompra != 0 )
			{
				Debug.Log("AdWatcherTienda: Salidas sin compra " + nSalidasSinCompra );
				// With the threshold of 3, the third purchase-free exit shows the ad and deletes
				// the key, so the count starts again from 0.
				if( nSalidasSinCompra >= nSalidaSinCompra )
				{
					Debug.Log("AdWatcherTienda: Mostraré ad de compra " );
					MonoSingleton<AdManager>.Instance.FetchAndShow("show", "interstitial",string.Empty,0,0);
					PlayerPrefs.DeleteKey( "Tienda_SalidasSinCompra" );
				}
			}
			else
			{
				Debug.Log("AdWatcherTienda: Ads para tienda desactivados" );
			}
		}
	}
}
