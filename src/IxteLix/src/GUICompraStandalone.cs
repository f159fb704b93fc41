/*
 * Standalone shop panel that fetches the cash or shield catalog, waits for the store, merges
 * localized prices and builds one button per paid package. OnComprar starts a purchase and locks
 * the grid behind a spinner. PurchaseManager reports back through VerificarRecibo, which logs
 * analytics, credits the local balance and closes. _comprando and the spinner's active state
 * together keep OnCerrar from tearing down the store mid-transaction. Closing is signalled by
 * broadcasting MensajeCerrar to Controlador.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;

public class GUICompraStandalone : MonoBehaviour
{
	// Components
	public UIGrid tbElementos;
	public GameObject PrefabPaquete;
	public GameObject PrefabPaqueteGratis;
	
	public GameObject SpinnerCompra;
	/// <summary>
	/// Receives the MensajeCerrar broadcast when the panel closes; a missing receiver is tolerated.
	/// </summary>
	public GameObject Controlador;
	public GUIMensajeBasicoStandalone MensajeStandalone;
	public string MensajeCerrar;
	
	public bool Dinero;
	/// <summary>
	/// Seconds to wait for the store to report Ready, compared against a counter that rises once
	/// per one-second poll, so 10 allows about ten polls.
	/// </summary>
	public float StoreTimeout = 10.0f;
	
	private bool _mensajeAceptado;
	
	// Varibles comprobación
	private string _productoAComprar;
	private CambioPaquete _paqueteAComprar;
	
	// Machine state
	private bool _comprando;
	
	private PurchaseManager.Product[] _catalogoProductosInterno;
	
	/// <summary>
	/// Reuse of the cached static catalog in OnConfigurar is only considered when this is false.
	/// </summary>
	private bool _firstLaunch = true;

	private void MostrarMensaje(bool muestra)
	{
		// Showing a message marks it as not yet accepted; hiding it marks it accepted.
		_mensajeAceptado = !muestra;
		NGUITools.SetActive(MensajeStandalone.gameObject,muestra);
	}
	
	private void MostrarMensaje(string titulo,string cuerpo)
	{
		MostrarMensaje(true);
		MensajeStandalone.Titulo.text = titulo;
		MensajeStandalone.Cuerpo.text = cuerpo;
	}
	
	private void OnAceptarMensaje()
	{
		MostrarMensaje(false);
	}
	
	/// <summary>
	/// Resets the purchase state, then either rebuilds the grid from the cached catalog or requests
	/// a fresh one and shows the spinner until GetCatalogo answers. Without an account it only logs
	/// a warning.
	/// </summary>
	private void OnConfigurar()
	{
		Debug.Log("Configurando ... ");
		if (Config.Cuenta != null)
		{
			MostrarMensaje(false);
			_comprando = false;
			_productoAComprar = null;
			_paqueteAComprar = null;
			
			_mensajeAceptado = true;
			
			// NOTE: If we already have catalog, and we've initialized grid, don't need to update. 
			bool update = false;
			
			if(!_firstLaunch)
			{
				_firstLaunch = false;			
				if(Dinero && Catalogo.Dinero != null)
				{
					update = true;
				}
				else if(!Dinero && Catalogo.Escudos != null)
				{
					update = true;
				}
			}
			
			if(!update)
			{
				StartCoroutine(UtilidadesRedTienda.GetCatalogo(Dinero,GetCatalogo));
				NGUITools.SetActive(SpinnerCompra,true);
			}
			else
			{
				NGUITools.SetActive(SpinnerCompra,false);
				RellenarFormulario();
			}
		}
		else{
			Debug.LogWarning("TODO: Intento de comprar sin usuario ");
		}
	}
	
	private void Start()
	{
	}
	
	/// <summary>
	/// Callback of UtilidadesRedTienda.GetCatalogo: stores the result in the static Catalogo slot
	/// for this currency, where UpdateProductDatabase and RellenarFormulario read it; on error only
	/// the spinner is hidden.
	/// </summary>
	private void GetCatalogo(ErrorRedBase error,CambioPaquete[] status)
	{
		if (error.isOK)
		{
			if (Dinero)
				Catalogo.Dinero = status;
			else
				Catalogo.Escudos = status;
			
			StartCoroutine("UpdateProductDatabase");
		}
		else
		{
			NGUITools.SetActive(SpinnerCompra,false);
		}
	}
	
	IEnumerator UpdateProductDatabase()
	{	
		CambioPaquete[] cat = Dinero ? Catalogo.Dinero : Catalogo.Escudos;
		
		// Check for Purchasing availiability
		int timecounter = 0;
		
		PurchaseManager purchase = PurchaseManager.Instance;
		// On timeout the loop exits but the grid is still built, just without store prices.
		while(!purchase.Ready)
		{
			yield return new WaitForSeconds(1.0f);
			timecounter++;
		
			if(timecounter >= StoreTimeout)
			{
				Debug.LogWarning("Timeout while waiting for store !");
				break;
			}
		}
		
		if(purchase.Ready)
		{
			// Free packages are left out of the store query; only paid product ids are priced.
			List<string> ids = new List<string>();
			foreach (CambioPaquete c in cat)
			{
				if(c.escudosgratis == 0){
					ids.Add(c.product);
				}
			}
			
			// Each returned store product is matched back to its catalog entry, which unhides it.
			_catalogoProductosInterno = purchase.GetProductList(ids.ToArray());
			// Update cat with id product list
			foreach (PurchaseManager.Product p in _catalogoProductosInterno)
			{
				ActualizarCatalogoExterno(p);
			}
		}
		
		RellenarFormulario();
	}
	
	/// <summary>
	/// Copies currency, price in cents and display price into every paid catalog entry with the
	/// same product id and clears noDisponible, which is what lets RellenarFormulario show it.
	/// </summary>
	private void ActualizarCatalogoExterno(PurchaseManager.Product producto)
	{
		CambioPaquete[] cat = Dinero ? Catalogo.Dinero : Catalogo.Escudos;
		foreach (CambioPaquete c in cat)
		{
			if (c.escudosgratis == 0 && c.product.CompareTo(producto.id) == 0) {
				c.moneda = producto.currency_code;
				// NOTE: using cents is non-standard !
				c.centimos = producto.cents;
				c.precioDisplay = producto.price;
				c.noDisponible = false;
			}
		}
	}

	private void LimpiarFormulario()
	{
		// Children are copied to a list first so the transform is not modified while it is being
		// enumerated; Destroy removes them at the end of the frame.
		List<GameObject> al_destruir = new List<GameObject>();
		foreach (Transform child in tbElementos.gameObject.transform)
		{
			al_destruir.Add(child.gameObject);
		}
		al_destruir.ForEach((GameObject child) => {
			Destroy(child.gameObject);
		});
		
		tbElementos.repositionNow = true;
	}
	
	/// <summary>
	/// Rebuilds the grid from the current catalog, skipping entries still marked noDisponible and
	/// all free packages, then unlocks the buttons.
	/// </summary>
	private void RellenarFormulario()
	{
		LimpiarFormulario();
		CambioPaquete[] cat = Dinero ? Catalogo.Dinero : Catalogo.Escudos;
		foreach (CambioPaquete c in cat)
		{
			if(c.noDisponible){
				continue;
			}
			
			if(c.escudosgratis == 0){ // We don't support buying free scudos on standalone
				GameObject go = NGUITools.AddChild (tbElementos.gameObject, PrefabPaquete);
				// Zero-padded so name order follows the amount, e.g. 500 becomes 0000000500 and
				// 1200 becomes 0000001200.
				go.name = c.escudos.ToString ("D10");
				
				PaqueteEscudos pg = go.GetComponent<PaqueteEscudos> ();
				pg.Asignar (c);
				
				pg.Controlador = gameObject;
			}
		}
		
		tbElementos.repositionNow = true;
		BloquearProductos(false);
	}
	
	/// <summary>
	/// Remembers the package for VerificarRecibo, starts the purchase with the package id, product
	/// id and currency flag, then hides the grid behind the spinner. _comprando keeps OnCerrar
	/// inert until the receipt arrives.
	/// </summary>
	public void OnComprar(CambioPaquete paquete)
	{
		_comprando = true;
		_productoAComprar = paquete.product;
		_paqueteAComprar = paquete;
		
		PurchaseManager.Instance.StartPurchase (paquete.id.ToString(), _productoAComprar,Dinero,VerificarRecibo);
		
		BloquearProductos(true);
	}
	
	public void OnComprarGratis()
	{
		Debug.LogWarning("Compra gratis no soportada in-game!");
	}
	
	/// <summary>
	/// accion true locks every button, hides the grid and shows the spinner; false does the
	/// reverse. The grid is forced active before the loop and only then set to its final state.
	/// </summary>
	private void BloquearProductos(bool accion)
	{
		NGUITools.SetActive(tbElementos.gameObject,true);
		// Clousure -- copy in memory the value of "accion"
		List<GameObject> al_destruir = new List<GameObject>();
		foreach (Transform child in tbElementos.gameObject.transform)
		{
			al_destruir.Add(child.gameObject);
		}
		al_destruir.ForEach((GameObject child) => {
			PaqueteEscudos pge = child.GetComponent<PaqueteEscudos> ();
			pge.Bloquear (accion);
		});
		NGUITools.SetActive(tbElementos.gameObject,!accion);
		NGUITools.SetActive(SpinnerCompra,accion);
	}
	
	/// <summary>
	/// Ignored while a purchase is pending or the spinner is showing; otherwise clears the store,
	/// empties the grid and notifies Controlador.
	/// </summary>
	public void OnCerrar()
	{
		// Prevent breaking store if closing the tab while transaction being made
		if(!_comprando && !SpinnerCompra.activeSelf)
		{
			PurchaseManager.Instance.Cleanup();
			LimpiarFormulario();
			Controlador.BroadcastMessage(MensajeCerrar, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void EncolaMensajePropio()
	{
		Debug.LogWarning("TODO: EncolaMensajePropio()");
	}
	
	public void ConfirmaMensaje(bool confirm)
	{
		if (confirm)
		{
			EncolaMensajePropio();
		}
	}
	
	// Implementar aqui, porque es demasiado especifico
	public void VerificarRecibo(ErrorRedBase error)
	{
		// Unlocking also hides the spinner, which OnCerrar checks later.
		BloquearProductos(false);
		// Codigo 3 es que todo fue bien pero no metio el vale
		if (error.codigo == 3 || error.isOK)
		{
			NGUITools.SetActive(SpinnerCompra,false);
			DatosJugador.ActualizarRecursos(); 
			// GA
			GA.API.Design.NewEvent("Comprar:" +(Dinero ? "CASH" : "ESCUDOS") + ":" + _paqueteAComprar.escudos.ToString(), (float)_paqueteAComprar.escudos);
			
			if(_paqueteAComprar.especial != 0)
			{
				GA.API.Design.NewEvent("CompraEspecial:" +(Dinero ? "CASH" : "ESCUDOS"));
				DatosJugador.Jugador.recursos.ofertaespecial = 0;
				DatosJugador.Jugador.recursos.tipoofertatienda = 0;
			}
			float rawPrice = 0.0f;
			
			// Inicializar variable a 0 en caso de purchase compras en las que
 			// no hay precio (solo posibles en pruebas)
			float price = rawPrice;
			
			// The price is parsed with the invariant culture, scaled by the net revenue
			// coefficient when it is positive and sent in cents: precio 4.99 with coefficient 0.7
			// gives 3.493, reported as 349. If parsing fails, price stays 0 and AppsFlyer receives
			// that 0.
			if(float.TryParse(_paqueteAComprar.precio,NumberStyles.Any,CultureInfo.InvariantCulture,out rawPrice)){
				price = rawPrice;
				// Aplicar el coeficiente de revenue neto
				float coef = Config.ConfigActual.config.valornetocalcularrevenue;
				if(coef > 0){
					price *= coef;
				}
				
				// Se mide en céntimos en versión nativa
				GA.API.Business.NewEvent(_paqueteAComprar.product,"EUR",Mathf.RoundToInt(price * 100f));
				GA_Queue.ForceSubmit();
			}else{
				Debug.LogWarning("Precio invalido para el paquete !" + _paqueteAComprar.precio);
			}
			ApsFlyerWrapper.LogEvent("purchase",price.ToString());
			
			// The local balance is credited at once with the package amount, next to the
			// ActualizarRecursos refresh.
			if(Dinero)
			{
				DatosJugador.Jugador.recursos.dinero += _paqueteAComprar.escudos;
			}
			else
			{
				DatosJugador.Jugador.recursos.escudos += _paqueteAComprar.escudos;
			}
			
			_paqueteAComprar = null;
			_productoAComprar = null;
			// Must be cleared before OnCerrar, whose guard would otherwise skip closing.
			_comprando = false;
			OnCerrar();
		} 
		else
		{
			// On failure the panel stays open with the buttons unlocked and shows the error in the
			// in-panel message box.
			NGUITools.SetActive(SpinnerCompra,false);
			MostrarMensaje(error.titulo,error.mensaje);			
			
			_paqueteAComprar = null;
			_productoAComprar = null;
			_comprando = false;
		}	
	}
}
