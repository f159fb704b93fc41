/*
 * Inventory screen state that lists the player's materials plus placeholder empty slots and routes
 * delete, buy-slots and navigation buttons. Actions that send server requests set
 * cargaProcesandose. Update then rebuilds the list once DatosJugador stops reporting pending
 * requests, so the list shows the server's answer. Each rebuild also starts a coroutine that waits
 * for a nonzero level before showing or hiding the crafting button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIInventario : GUIInventarioInterface
{
	public UITweener AnimacionVentana;
	public UILabel lbCosteCompraSlots;
	public UITable grListaItems;
	public UITable grTablaGeneral;

	public GameObject PrefabItem;
	public GameObject PrefabSloVacio;

	public UIRemoteTexture spEscudo;
	public GameObject btnIrACrafting;

	private bool cargaProcesandose = false;

	public override void BeginState()
	{
		base.BeginState();

		if (DatosJugador.Jugador.inventario == null)
		{	
			DatosJugador.ActualizarInventario();
		}
		this.ActualizarInterfaz();
		// Set after the first build so the list is drawn again once any inventory request started
		// above has finished.
		this.cargaProcesandose=true;
		spEscudo.LoadTexture(Config.CDN, Config.Imagenes.iconoescudo);
	}

	public override void Update ()
	{
		base.Update();
		if (cargaProcesandose && !DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
		{
			this.ActualizarInterfaz();
			cargaProcesandose = false;
		}
	}

	public void ActualizarInterfaz()
	{
		List<GameObject> childs = new List<GameObject>();
		// Children are gathered first and destroyed afterwards, because destroying them while
		// enumerating the transform would change the collection being walked.
		foreach (Transform child in this.grListaItems.gameObject.transform)
		{
			childs.Add(child.gameObject);
		}
		childs.ForEach(child => DestroyImmediate(child.gameObject));
		grListaItems.repositionNow = true;
		grTablaGeneral.repositionNow = true;

		if (DatosJugador.Jugador.inventario != null)
		{
			Inventario inven = DatosJugador.Jugador.inventario;
			foreach (MaterialInventario item in inven.items)
			{
				GameObject newItemGO = NGUITools.AddChild(grListaItems.gameObject, PrefabItem);
				newItemGO.name = item.nombre;
				ItemInventarioController ctrl = newItemGO.GetComponent<ItemInventarioController>();
				ctrl.CargarDatos(item);
				// Gives the cell a way to call OnBorrar and OnIrATienda back on this screen.
				ctrl.Controlador = this;
			}

			// Placeholders fill up to capacity: total 20 with 14 items gives 6 empty slots; if
			// items reach or exceed total, none are added.
			int vacios = inven.total - inven.items.Count;
			for (int i = 0; i < vacios; i++)
			{
				GameObject newItemGO = NGUITools.AddChild(grListaItems.gameObject, PrefabSloVacio);
				newItemGO.name = "slot vacio";
				ItemInventarioController ctrl = newItemGO.GetComponent<ItemInventarioController>();
				ctrl.SetVacio();
				ctrl.Controlador = this;
			}
			grListaItems.Reposition();
			grListaItems.repositionNow = true;
			grTablaGeneral.repositionNow = true;
			lbCosteCompraSlots.text = DatosJugador.Jugador.inventario.escudosaumento.ToString();
		}
		// Started on every rebuild; each run waits independently.
		this.StartCoroutine(OcultarCrafting());
	}

	IEnumerator OcultarCrafting()
	{
		// A level of 0 is treated as not loaded yet, polled once per second.
		while(DatosJugador.Jugador.recursos.nivel == 0)
		{
			yield return new WaitForSeconds(1f);
		}
		
		NGUITools.SetActive(this.btnIrACrafting, BloqueoSubsecciones.CheckPermitido(BloqueoSubsecciones.SeccionesBloqueables.crafting));
	}

	public void OnCerrar()
	{
		StateManager.Instance.currentState = "GUIPrincipal";
		AnimacionVentana.Toggle();
		AnimacionVentana.eventReceiver = null;
	}

	public void OnIrACrafting()
	{
		StateManager.Instance.LoadLevel("Crafting");

	}
	public void OnComprarSlots()
	{
		DatosJugador.ComprarSlotsInventario();
		this.cargaProcesandose = true;
	}

	MaterialInventario materialActual;

	public override void OnBorrar(MaterialInventario item)
	{
		// Remembered so the confirmation callback knows which material to delete.
		materialActual = item;
		ErrorRedBase msg = Config.Localizacion.GetMensaje("inventario_confirmacionborrado");
		// The localized title and text take {0} as the material name and {1} as its quantity.
		msg.titulo = string.Format(msg.titulo, item.nombre, item.cantidad);
		msg.mensaje = string.Format(msg.mensaje, item.nombre, item.cantidad);
		ColaMensajes.EncolarMensajeBasicoServerConfirmacion(msg, OnBorrarConfirmado);
	}

	public void OnBorrarConfirmado(bool aceptado)
	{
		if (aceptado)
		{
			DatosJugador.BorrarItemInventario(materialActual);
			// The list refreshes once the delete request resolves.
			cargaProcesandose = true;
		}
	}

	public override void OnIncorporar(MaterialInventario item)
	{
		// Deshabilitado
	}
	public void OnIrATienda()
	{
		if(BloqueoSubsecciones.CheckPermitido(BloqueoSubsecciones.SeccionesBloqueables.tienda_materiales))
		{
			// The stored key makes the Crafting level open on the materials store state.
			PlayerPrefs.SetString("StateManager_InitialState", "GUITiendaItems");
			StateManager.Instance.LoadLevel("Crafting");
		}
	}
}
