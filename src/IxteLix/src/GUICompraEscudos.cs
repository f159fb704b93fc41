using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;

public class GUICompraEscudos : GUIPanelesFront
{
	// Components
	public UIGrid tbElementos;
	public UILabel lbValorActual;
	public GameObject PrefabPaquete;
	public GameObject PrefabPaqueteGratis;	
	public GameObject SpinnerCompra;
	public bool Dinero;
	public float StoreTimeout = 10.0f;
	
	private PurchaseManager.Product[] _catalogoProductosInterno;
	
	// Varibles comprobación
	private string _productoAComprar;
	private CambioPaquete _paqueteAComprar;

	protected override void ConfigurarWidgets (MensajeGUI mensaje)
	{
		base.ConfigurarWidgets (mensaje);
		if (Config.Cuenta != null)
		{
			// NOTE: If we already have catalog, and we've initialized grid, don't need to update. 
			bool update = false;
			
			/* FORCE REMOVE PURCHASABLES CATALOG */
			Catalogo.Dinero = null;
			Catalogo.Escudos = null;
			
			// Both catalogs are cleared just above, so update stays false and the catalog is
			// fetched again on every open.
			if(Dinero && Catalogo.Dinero != null)
			{
				update = true;
			}
			else if(!Dinero && Catalogo.Escudos != null)
			{
				update = true;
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
			
			// Both formats give thousands separators and no decimals, e.g. 12345 as "12,345" in an
			// English culture.
			if (Dinero)
				lbValorActual.text = string.Format("{0:#,0}",DatosJugador.Jugador.recursos.dinero);
			else
				lbValorActual.text = DatosJugador.Jugador.recursos.escudos.ToString("N0");
		}
		else if (!BALF_Settings.Instance.IsKindle)
		{
			// Show Generic Windows Modal (STORE DISABLED NOTICE)
			// If on Kindle, don't show login notice
			ColaMensajes.EncolarMensajeBasico(I18N.GetString("compra_sinusuario_titulo"),I18N.GetString("compra_sinusuario_cuerpo"));
		}
	}
	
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
			// Cleared before OnCerrar so the close is not blocked by the spinner check.
			NGUITools.SetActive(SpinnerCompra,false);
			ColaMensajes.EncolarMensajeBasico(error.titulo,error.mensaje);
			OnCerrar();
		}
	}
	
	// Get latest IAP info, so you have latest local and currency prices (in case currency changes)
	IEnumerator UpdateProductDatabase()
	{	
		CambioPaquete[] cat = Dinero ? Catalogo.Dinero : Catalogo.Escudos;
		
		// Check for Purchasing availiability
		int timecounter = 0;
		
		PurchaseManager purchase = PurchaseManager.Instance;
		
		// Every product id is registered, free ones included. Only paid ids are requested from the
		// store further down.
		foreach(CambioPaquete producto in cat)
		{
			purchase.AddProductId(producto.product);
		}
		
		purchase.FetchProducts();
		
		while(!purchase.Ready)
		{
			yield return new WaitForSeconds(1.0f);
			timecounter++;
		
			// timecounter counts one-second waits and is compared against the float timeout, so
			// 10.0 gives up after the tenth wait (about 10 s). Any value of 1 or less still waits
			// once.
			if(timecounter >= StoreTimeout)
			{
				Debug.LogWarning("Timeout while waiting for store !");
				// If on Kindle, do not show timeout error
				if(!BALF_Settings.Instance.IsKindle)
				{
					ColaMensajes.EncolarMensajeBasico(I18N.GetString("appstore_timeout_titulo"),I18N.GetString("appstore_timeout"));
				}
				// Forced close, because the spinner is still on during the fetch and OnCerrar
				// would do nothing.
				OnCerrarForce();
				yield break;
			}
		}
		
		// Always true here, because the loop above only exits when the store is ready.
		if(purchase.Ready)
		{
			// For money packages, retrieve localized prices from remote store
			// Build list of product ids for items
			List<string> ids = new List<string>();
			foreach (CambioPaquete c in cat)
			{
				if(c.escudosgratis == 0){ // Do not retrieve info from store for free packages
					ids.Add(c.product);
				}
			}
			
			// Get products from app-store
			_catalogoProductosInterno = purchase.GetProductList(ids.ToArray());
			// Update cat with id product list
			foreach (PurchaseManager.Product p in _catalogoProductosInterno)
			{
				ActualizarCatalogoExterno(p);
			}
		}
		
		RellenarFormulario();
	}
	
	private void ActualizarCatalogoExterno(PurchaseManager.Product producto)
	{
		Debug.Log("Actualizando catálogo externo");
		CambioPaquete[] cat = Dinero ? Catalogo.Dinero : Catalogo.Escudos;
		foreach (CambioPaquete c in cat)
		{
			// Package is free, just show it
			if(c.escudosgratis != 0)
			{
				c.noDisponible = false;
			} // Parse externally localized data
			else if (c.product.CompareTo(producto.id) == 0)
			{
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
		// Children are copied first, because destroying while iterating the transform would change
		// what is being iterated.
		List<GameObject> al_destruir = new List<GameObject>();
		foreach (Transform child in tbElementos.gameObject.transform)
		{
			al_destruir.Add(child.gameObject);
		}
		al_destruir.ForEach((GameObject child) => {
			// Immediate destruction removes the old rows before RellenarFormulario adds new ones
			// in the same frame.
			DestroyImmediate(child.gameObject);
		});
		
		tbElementos.repositionNow = true;
	}
	
	private void RellenarFormulario()
	{
		LimpiarFormulario();
		CambioPaquete[] cat = Dinero ? Catalogo.Dinero : Catalogo.Escudos;
		foreach (CambioPaquete c in cat)
		{
			Debug.Log("Actualizando catálogo externo producto " + c.id + " gratis " + c.escudosgratis);
			if(c.noDisponible){
				continue;
			}
			
			GameObject elemento = c.escudosgratis == 0 ? PrefabPaquete : PrefabPaqueteGratis;
				
			GameObject go = NGUITools.AddChild(tbElementos.gameObject, elemento);
			// Zero-padded so name order matches amount order: 500 becomes "0000000500" and sorts
			// before "0000001200".
			go.name = c.escudos.ToString("D10");
			
			if(c.escudosgratis != 0)
			{
				PaqueteGratis pge = go.GetComponent<PaqueteGratis> ();
				pge.Controlador = gameObject;
			}
			else
			{
				PaqueteEscudos pg = go.GetComponent<PaqueteEscudos> ();
				pg.Asignar (c);
				pg.Controlador = gameObject;
			}		
		}
		
		tbElementos.repositionNow = true;
		BloquearProductos(false);
		
		if (Dinero)
			lbValorActual.text = string.Format("{0:#,0}",DatosJugador.Jugador.recursos.dinero);
		else
			lbValorActual.text = DatosJugador.Jugador.recursos.escudos.ToString("N0");
	}
	
	public void OnComprar(CambioPaquete paquete)
	{
		_productoAComprar = paquete.product;
		_paqueteAComprar = paquete;
		
		PurchaseManager.Instance.StartPurchase (paquete.id.ToString(), _productoAComprar,Dinero,VerificarRecibo);
		
		BloquearProductos(true);
	}
	
	public void OnComprarGratis(PaqueteGratis paquete)
	{
		ColaMensajes.EncolarMensajeEscudosGratis();
		OnCerrar();
	}
	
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
			
			// Free package rows have no PaqueteEscudos and are skipped.
			if( pge != null){
				pge.Bloquear (accion);
			}
		});
		// While locked, the grid is hidden and the spinner takes its place.
		NGUITools.SetActive(tbElementos.gameObject,!accion);
		NGUITools.SetActive(SpinnerCompra,accion);
	}
	
	private void OnCerrarForce()
	{
		PurchaseManager.Instance.Cleanup();
		LimpiarFormulario();
		base.OnCerrar ();
	}
	
	public override void OnCerrar ()
	{
		// Prevent breaking store if closing the tab while transaction being made
		if(!SpinnerCompra.activeInHierarchy)
		{
			PurchaseManager.Instance.Cleanup ();
			LimpiarFormulario();
			base.OnCerrar ();
		}
	}
	
	public void EncolaMensajePropio()
	{
		if(Dinero)
			ColaMensajes.EncolarMensajeTiendaDinero();
		else	
			ColaMensajes.EncolarMensajeTiendaEscudos();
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
		// A null package means no purchase was started from this panel, and the rows stay locked.
		bool EstadoTransaccion = (_paqueteAComprar != null);
		if (EstadoTransaccion)
		{
			BloquearProductos(false);
		}

		// Codigo 3 es que todo fue bien pero no metio el vale
		if (error.codigo == 3 || error.isOK)
		{
			// Must go off before OnCerrar below, or the close would be ignored.
			NGUITools.SetActive(SpinnerCompra,false);
			ColaMensajes.EncolarMensajeConfirmacion(I18N.GetString("compra_exito_titulo"),I18N.GetString("compra_exito"),Dinero ? "aviso_cash" : "aviso_escudos",ConfirmaMensaje);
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
			
			// Parsed with the invariant culture so a catalog price such as "4.99" reads the same
			// on any device locale. On success, with coef 0.7, 4.99 becomes 3.493 and is sent as
			// 349 cents. A coef of zero or less leaves the raw price. On failure, price stays 0
			// and the AppsFlyer event reports 0.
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
				PRINOTRADebug.LogWarning("Precio invalido para el paquete !" + _paqueteAComprar.precio);
			}
			ApsFlyerWrapper.LogEvent("purchase",price.ToString());
			
			if(Dinero)
			{
				// The package's escudos field is the amount credited for either currency, added
				// locally right away.
				DatosJugador.Jugador.recursos.dinero += _paqueteAComprar.escudos;
			}
			else
			{
				DatosJugador.Jugador.recursos.escudos += _paqueteAComprar.escudos;
			}
			
			// Cleared before closing so a later callback does not reuse this package.
			_paqueteAComprar = null;
			_productoAComprar = null;
			OnCerrar();
		} 
		else
		{
			
			NGUITools.SetActive(SpinnerCompra,false);
			// On Kindle, only errors with code 2 are shown.
			if(!BALF_Settings.Instance.IsKindle  || error.codigo == 2)
			{
				ColaMensajes.EncolarMensajeBasico(error.titulo,error.mensaje);
			}
			EncolaMensajePropio();
			
			
			_paqueteAComprar = null;
			_productoAComprar = null;
			OnCerrar();
		}	
	}
}
