/*
 * Runs the inventory screen. BeginState builds the grids of current items, empty slots and pending
 * items that did not fit. Buying slots, deleting and incorporating each send a request through
 * DatosJugador and set cargaProcesandose. Update then polls each frame until DatosJugador has no
 * requests in flight. At that point it reports the incorporation result or records that a change
 * was made, then rebuilds the grids. Accepting with pending items asks for confirmation first,
 * then discards them and returns to estadoRetorno.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class GestionInventarioController : GUIInventarioInterface {

	public UILabel		lbCosteCompraSlots;
	public UITable grListaItems;
	public UITable grListaItemsSobrantes;
	
	public UITable grTablaGeneral;
	
	public GameObject 	PrefabItem;
	public GameObject 	PrefabSloVacio;
	public GameObject 	PrefabItemSobrante;
	
	/// <summary>
	/// State name given to StateManager when the screen closes.
	/// </summary>
	public string estadoRetorno;
	
	/// <summary>
	/// True from the moment a request is sent until Update sees it resolved and rebuilds the
	/// interface.
	/// </summary>
	private bool cargaProcesandose = false;
	/// <summary>
	/// Marks the pending request as an incorporation, so Update reports its result instead of
	/// setting cambiosRealizados.
	/// </summary>
	private bool cargaIncorporacionrocesandose = false;
    /// <summary>
    /// Set only when a buy or delete request completes; once true it stays true for the life of
    /// this component, and OnIncorporar refuses while it is false.
    /// </summary>
    private bool cambiosRealizados = false;
	
	/// <summary>
	/// Carries the item from OnBorrar to its confirmation callback.
	/// </summary>
	private MaterialInventario materialActual = null;
	
	public override void BeginState()
	{
		base.BeginState();
		ActualizarInterfaz();
	}
	public override void EndState()
	{
		base.EndState();
		DatosJugador.Jugador.ClearDatosTemporalesInventario();
	}
	
	public override void Update ()
	{
		base.Update();
		if(cargaProcesandose)
		{
			// Results are read only after every request has resolved, so the player data reflects
			// the server reply.
			if(!DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
			{
				if(cargaIncorporacionrocesandose)
				{
					// Resultado del proceso de incorporación
					if(DatosJugador.Jugador.resultadoUltimaIncorporacion == ResultadosIncorporacionItemsEspera.AlgunosCupieron)
					{
						ColaMensajes.EncolarMensajeBasico(I18N.GetString("gestorinventario_incorporacionparcial"));
					}
					else if(DatosJugador.Jugador.resultadoUltimaIncorporacion == ResultadosIncorporacionItemsEspera.NoCupoNinguno)
					{
						ColaMensajes.EncolarMensajeBasico(I18N.GetString("gestorinventario_incorporacionimposible"));
	                    
					}
					else
					{
						ColaMensajes.EncolarMensajeBasico(I18N.GetString("gestorinventario_incorporacioncompletada"));
						
						// Si ha terminado la cola de items restantes salimos del sistema
						// de inventario
						if(DatosJugador.Jugador.ItemsNoCaben == null || DatosJugador.Jugador.ItemsNoCaben.Count == 0)
							RealmenteAceptar(true);
					}
					cargaIncorporacionrocesandose = false;
				}
				else
				{
					cambiosRealizados = true;
				}
				
				ActualizarInterfaz();
				cargaProcesandose = false;
			}
		}
	}
	
	public void ActualizarInterfaz()
	{
		// Purgar items del grid de items actuales
		List<GameObject> children = new List<GameObject>();
	    foreach (Transform child in grListaItems.gameObject.transform) {
	       children.Add(child.gameObject);
	    }
		// DestroyImmediate removes the old entries this frame, so the Reposition below sees only
		// the new ones.
		children.ForEach(child => GameObject.DestroyImmediate(child.gameObject));
		
		
		// Purgar items del grid de items pendientes
		children = new List<GameObject>();
	    foreach (Transform child in grListaItemsSobrantes.gameObject.transform) {
	       children.Add(child.gameObject);
	    }
		children.ForEach(child => GameObject.DestroyImmediate(child.gameObject));
		
		grListaItems.repositionNow = true;
		grTablaGeneral.repositionNow = true;
		grListaItemsSobrantes.repositionNow = true;

		// Controlar tema de items temporales
		if(DatosJugador.Jugador.ItemsNoCaben!=null)
		{
			// Pending items go to their own grid and load through CargarDatosDePendientes rather
			// than CargarDatos.
			foreach(MaterialInventario item in DatosJugador.Jugador.ItemsNoCaben)
			{
				// Creamos los items en función del las posiciones que devuelve inventario
				GameObject nuevoItem = NGUITools.AddChild(grListaItemsSobrantes.gameObject, PrefabItemSobrante);
				nuevoItem.name = item.nombre;
				ItemInventarioController itemcontrol = nuevoItem.GetComponent<ItemInventarioController>();
				itemcontrol.CargarDatosDePendientes(item);
				itemcontrol.Controlador = this;
			}
		}
		
		// Controlar primero el tema de los items actuales
		if(DatosJugador.Jugador.inventario!=null)
		{
			Inventario inventario = DatosJugador.Jugador.inventario;
			
			// Creamos los items en función del las posiciones que devuelve inventario
			foreach(MaterialInventario item in inventario.items)
			{
				GameObject nuevoItem = NGUITools.AddChild(grListaItems.gameObject, PrefabItem);
				nuevoItem.name = item.nombre;				
				ItemInventarioController itemcontrol = nuevoItem.GetComponent<ItemInventarioController>();
				itemcontrol.CargarDatos(item);
				itemcontrol.Controlador = this;
			}
			
			// Rellenar con los huecos libres
			int slotsVacios = inventario.total - inventario.items.Count;
			for(int i = 0; i<slotsVacios; i++)
			{				
				GameObject nuevoItem = NGUITools.AddChild(grListaItems.gameObject, PrefabSloVacio);
				nuevoItem.name = "slot vacio";
				ItemInventarioController itemcontrol = nuevoItem.GetComponent<ItemInventarioController>();
				itemcontrol.SetVacio();
				itemcontrol.Controlador = this;
			}
			
			// Repositions now and also flags the tables to lay out again on their next update.
			grListaItems.Reposition();
			grListaItems.repositionNow = true;
			grTablaGeneral.repositionNow = true;
			grListaItemsSobrantes.repositionNow = true;
			
			// Shows the shield cost of buying more slots.
			lbCosteCompraSlots.text = inventario.escudosaumento.ToString();
		}
	}

	public void OnCerrar()
	{
		StateManager.Instance.currentState = estadoRetorno;
	}
	
	public void OnAceptar()
	{		
		if(DatosJugador.Jugador.ItemsNoCaben != null && DatosJugador.Jugador.ItemsNoCaben.Count>0)
		{
			// The player's answer is passed to RealmenteAceptar, which does nothing on false.
			ColaMensajes.EncolarMensajeBasicoServerConfirmacion(Config.ConfigActual.localizacion.GetMensaje("inventario_setVaciarItemsEspera_confirmacion"), RealmenteAceptar);
		}
		else
		{
			RealmenteAceptar(true);
		}
	}
	
	public void RealmenteAceptar(bool confirmacion)
	{
		if(confirmacion)
		{
			// The discard runs as a coroutine, and OnCerrar switches state immediately without
			// waiting for it to finish.
			StartCoroutine(UtilidadesRedInventario.DescartarRestantes(null));
			OnCerrar();
		}
	}
	
	// Comprar slots de inventario
	public void OnComprarSlots()
	{
		DatosJugador.ComprarSlotsInventario();
		cargaProcesandose = true;
	}
	
	// Borrar item seleccionado
	public override void OnBorrar(MaterialInventario item)
	{
		materialActual = item;
		
		// The localized title and body are format strings taking the item name as {0} and the
		// quantity as {1}.
		ErrorRedBase errorOriginal = Config.Localizacion.GetMensaje("inventario_confirmacionborrado");
		errorOriginal.titulo = string.Format(errorOriginal.titulo, item.nombre, item.cantidad);
		errorOriginal.mensaje = string.Format(errorOriginal.mensaje, item.nombre, item.cantidad);
		ColaMensajes.EncolarMensajeBasicoServerConfirmacion(errorOriginal, OnBorrarConfirmado);
		
	}
	
	public void OnBorrarConfirmado(bool aceptado)
	{
		if(aceptado)
		{
			DatosJugador.BorrarItemInventario(materialActual);
			cargaProcesandose = true;
		}
	}

	// Incorporar item seleccionado
	public override void OnIncorporar(MaterialInventario item)
	{
        // Incorporating is allowed only after a buy or delete has completed on this screen;
        // otherwise the impossible message is shown.
        if (cambiosRealizados)
        {
            DatosJugador.IncorporarItemInventario(item);
            cargaProcesandose = true;
            cargaIncorporacionrocesandose = true;
        }
        else
        {
            ColaMensajes.EncolarMensajeBasico(I18N.GetString("gestorinventario_incorporacionimposible"));
        }
	}
	
	public void OnIrATienda()
	{
	}
}
