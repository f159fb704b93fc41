/*
 * Drives an equipment panel that shows six gear slots and, for a chosen slot, the inventory items
 * that can be equipped or, in repair mode, only the worn ones. Update waits until DatosJugador has
 * no pending requests. Reset then restores the slot to reopen, taken from PlayerPrefs or from the
 * last visit, and rebuilds either that slot's item list or the slot list. Equip, repair,
 * repair-all and break actions call DatosJugador and set the wait flag, so the same path redraws
 * the panel once those requests resolve. Opening a slot or the slot list also changes the camera
 * zoom through the ControlesJugador on Jugador.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PanelEquiparRepararController : MonoBehaviour 
{
	public bool isJugador = true;
		
	public UILabel lbTituloGeneral;
	
	public ResumenHabilidades resumenHabilidades;
	
	public WidgetsBotonRepararTodo RepararTodo;
	
	public WidgetsObjeto Camiseta;
	public WidgetsObjeto Pantalon;
	public WidgetsObjeto Medias;
	public WidgetsObjeto Botas;
	public WidgetsObjeto Balon;
	public WidgetsObjeto Amuleto;
	
	public GameObject PrefabItems;
	public GameObject PrefabBotonIrATienda;
	public UIGrid ListadoSlots;
	public UIGrid ListadoItems;
	
	public GameObject btnBack;
	public UILabel lbNingunElementoListado;
	
	/// <summary>
	/// False means repair mode: items in perfect state are hidden, and the repair-all button and
	/// cost are shown.
	/// </summary>
	public bool isMenuEquipar = false;
	//caso misión final reto
	public bool isFinalReto = false;
	//caso Equipo en menu Salida partido
	public  GameObject Jugador;
	
	public GUIJugador Padre;
	
	private bool aLaEspera = true;
	private Jugador_Habilidades habilidadesIncrementadas;
	
	/// <summary>
	/// Set by OnReparar so that the rebuilt list falls back to the slot list once the slot has
	/// nothing left to repair.
	/// </summary>
	private bool acaboDeReparar = false;
	
	/// <summary>
	/// Slot whose items are listed, or null while the slot list is shown; it survives Reset, so
	/// actions redraw the same list.
	/// </summary>
	private EInventarioSlot? slotActual;
	/// <summary>
	/// Item awaiting the break confirmation callback.
	/// </summary>
	private Item objetoActual;
	
    void Reactivar()
    {
        aLaEspera = true;
    }
	
	void Update ()
	{
		if (aLaEspera) {
			if (!DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones || !isJugador) {
				aLaEspera = false;
				Reset();
			}
		}
	}

	void Reset() 
	{
		
		//selección item
		if (PlayerPrefs.HasKey("ultimo_item_categoria")) {
			// A slot stored under this key is consumed once and deleted, so later resets don't
			// jump back to it.
			slotActual = (EInventarioSlot) PlayerPrefs.GetInt("ultimo_item_categoria");
			PlayerPrefs.DeleteKey("ultimo_item_categoria");
		}
		
		if (isJugador)
		{
			// Without player data the method returns before any list is drawn.
			if (DatosJugador.Jugador == null || DatosJugador.Jugador.habilidades == null) 
				return;	
			
			resumenHabilidades.Actualizar();
		}
		else
		{
			if (Retos.DetallesRival == null)
			{
				Debug.LogWarning("PanelEquiparRepararController:Reset: No hay información sobre el rival ");
				return;
			}
			
			habilidadesIncrementadas = new Jugador_Habilidades(Retos.DetallesRival.habilidades);
			if (Retos.DetallesRival.equipacion != null)
			{
				Retos.DetallesRival.equipacion.AplicarIncrementos(ref habilidadesIncrementadas,Retos.DetallesRival.bonusequipo);
			}
			else
			{
				PRINOTRADebug.LogWarning("PanelEquiparRepararController:Reset: El rival no tiene equipo " + Retos.RivalSeleccionado.idpersonaje);
			}
			// The rival summary is fed the raw stats, equipment and team bonus.
			resumenHabilidades.Actualizar(Retos.DetallesRival.habilidades,Retos.DetallesRival.equipacion,Retos.DetallesRival.bonusequipo);
		}
		
		//Al retroceder, estar en la lista de items
		if (!isFinalReto && slotActual != null)
		{
			MostrarItemsInventario(slotActual.Value);
		}
		else
		{
			MostrarListaSlots();
		}
	}

	public void MostrarItemsCamiseta()
	{
		this.MostrarItemsInventario(EInventarioSlot.Camiseta);
	}
	
	public void MostrarItemsMedias() 
	{
		this.MostrarItemsInventario(EInventarioSlot.Medias);
	}
	
	public void MostrarItemsPantalon() 
	{
		this.MostrarItemsInventario(EInventarioSlot.Pantalon);
	}
	
	public void MostrarItemsBotas() 
	{
		this.MostrarItemsInventario(EInventarioSlot.Botas);
	}
	
	public void MostrarItemsBalon() 
	{
		this.MostrarItemsInventario(EInventarioSlot.Balon);
		
	}
	
	public void MostrarItemsAmuleto()
	{
		this.MostrarItemsInventario(EInventarioSlot.Amuleto);
	}

	
    public void MostrarItemsInventario (EInventarioSlot slot) 
	{
		// Stored before the mode check, so in final-challenge mode only the camera zoom below
		// reacts to the slot.
		this.slotActual = slot;
		
		if (!isFinalReto)
		{
		base.GetComponentInChildren<UIDraggablePanel>().ResetPosition();
        NGUITools.SetActive(ListadoSlots.gameObject, false);
        NGUITools.SetActive(ListadoItems.gameObject, true);
        NGUITools.SetActive(btnBack.gameObject, true);
		//equipar  
		if(!isMenuEquipar)
		{
			NGUITools.SetActive(RepararTodo.btnRepararTodo.gameObject, false);
		}
		//Eliminar todos los elementos
		List<GameObject> lst = new List<GameObject>();
		foreach (Transform child in ListadoItems.gameObject.transform) 
		{
			lst.Add(child.gameObject);
		}
		lst.ForEach(delegate(GameObject child){
			DestroyImmediate(child.gameObject);
		});
		
		ListadoItems.repositionNow = true;
		
		base.GetComponentInChildren<UIDraggablePanel>().ResetPosition();
				
		//Añadir nuevos
		List<Item> listadoObjetos = new List<Item>();
		
		GameObject gameObjectCurrent = null;
		
		foreach (Item item in DatosJugador.Jugador.equipamiento.objetos) 
		{
			if (item.GetCategoria() == this.slotActual.Value) 
			{
				// Repair mode drops items in perfect state, leaving only those that need repair.
				if (!isMenuEquipar && item.GetEstadoDuracion() == EEstadoDuracion.Perfecto) 
				{	
					continue;
				}
				listadoObjetos.Add(item);
			}
		}
		
		//single add case reparación
		if (this.acaboDeReparar && listadoObjetos.Count == 0)
		{
			MostrarListaSlots();
			return;
		}
		
		this.acaboDeReparar = false;
		
		//listado ordenado por ...
		listadoObjetos.Sort(delegate(Item x, Item y) 
		{
			bool equipadoX = DatosJugador.Jugador.equipo.GetEquipado(x);
			bool equipadoY = DatosJugador.Jugador.equipo.GetEquipado(y);
			if (equipadoX != equipadoY) return equipadoY.CompareTo(equipadoX);
			return y.vo.CompareTo(x.vo);
		});
		
		foreach (Item item in listadoObjetos) 
		{
			GameObject child_go = NGUITools.AddChild(ListadoItems.gameObject, this.PrefabItems);
			// Each row is named by item id, and the row controller gets this panel for its
			// callbacks plus the current mode.
			child_go.name = item.id.ToString();
			ItemEquipableReparableController ctrller_iplayer = child_go.GetComponent<ItemEquipableReparableController>();
			ctrller_iplayer.panelEquiparRomper = this;
			ctrller_iplayer.isEquipar = this.isMenuEquipar;
			ctrller_iplayer.ActualizarComponenteSlot(item);
			
			//excepción, equipado algo del rival, hay que rollear la lista hasta él y el equipado del jugador
			if (PlayerPrefs.HasKey("ultimo_item_manipulado") && PlayerPrefs.GetInt("ultimo_item_manipulado") == item.id)
			{
				gameObjectCurrent = child_go;
			}
		}
		
		//se añade excepción objeto todos agotados, ir a tienda
		if (this.PrefabBotonIrATienda != null)
		{
			// The shop button is appended after the items and targets this panel, where
			// OnIrATienda is defined.
			GameObject child_go = NGUITools.AddChild(ListadoItems.gameObject, this.PrefabBotonIrATienda);
			UIButtonMessage message = child_go.GetComponent<UIButtonMessage>();
			message.target = this.gameObject;
		}

		ListadoItems.repositionNow = true;
		
		UIDraggablePanel drag = ListadoItems.transform.parent.gameObject.GetComponentInChildren<UIDraggablePanel>();
		
		drag.ResetPosition();
		
		PlayerPrefs.DeleteKey("ultimo_item_manipulado");
		//Excepción por si tengo que moverme a una posición concreta del scrollview porque he sdo rollado a un item
		//que no se ve
		if (gameObjectCurrent != null)
		{    
			
			// Deferred to a coroutine so the grid's pending reposition can run before the target's
			// position is read.
			StartCoroutine(MoverScroll(drag,gameObjectCurrent));
		}
		
		
		if (this.lbNingunElementoListado != null) 
		{
			NGUITools.SetActive(this.lbNingunElementoListado.gameObject, listadoObjetos.Count == 0);
		}
		UII18N title = this.lbTituloGeneral.GetComponent<UII18N>();
		// The key is the mode plus the slot name, for example "Reparar Botas", and is then
		// localized.
		title.key = (isMenuEquipar ? "Equipar" : "Reparar") + " " + slotActual.Value.ToString();
		title.Localize();
		}
		
		// Runs in every mode, including final-challenge, and zooms to the camera position mapped
		// from the slot.
		ControlesJugador ctrller = (ControlesJugador) this.Jugador.GetComponent(typeof(ControlesJugador));
		
	    ctrller.CambiarZoom(slotActual.Value.ToPosicionCamara(), false);
		
	}
	
	private IEnumerator MoverScroll(UIDraggablePanel drag,GameObject current)
	{
		// Two end-of-frame waits give the grid and panel time to apply the new layout before
		// positions are read.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		// The clip centre is the panel's local position shifted by the clip offset, taken to world
		// space and then, like the item, into panel space; their difference is how far the content
		// must move to centre the item.
		Vector4 clip = drag.panel.clipRange;
		Transform dt = drag.panel.cachedTransform;
		Vector3 center = dt.localPosition;
		center.x += clip.x;
		center.y += clip.y;
		
		center = dt.parent.TransformPoint(center);
		Vector3 cp = dt.InverseTransformPoint(current.transform.position);
		Vector3 cc = dt.InverseTransformPoint(center);
    
        Vector3 offset = cc - cp;
		
		// Axes the drag panel can't move along get no offset, so a vertical list shifts only on y.
		if (drag.scale.x == 0f) offset.x = 0f;
		if (drag.scale.y == 0f) offset.y = 0f;
		if (drag.scale.z == 0f) offset.z = 0f;
		
		drag.MoveRelative(offset);
	}
	
	public void MostrarListaSlots() 
	{
		// Clearing the slot makes the next Reset show this list again instead of an item list.
		this.slotActual = null;
        NGUITools.SetActive(ListadoSlots.gameObject, true);
        NGUITools.SetActive(ListadoItems.gameObject, false);
        if (this.lbNingunElementoListado != null) NGUITools.SetActive(this.lbNingunElementoListado.gameObject, false);
		NGUITools.SetActive(btnBack.gameObject, false);
		//equipar
		if(!isMenuEquipar)
		{
			NGUITools.SetActive(RepararTodo.btnRepararTodo.gameObject, true);
		}
		// Refreshes the six slot widgets and, in repair mode, the total repair cost.
		ActualizarComponentes();
		
		base.GetComponentInChildren<UIDraggablePanel>().ResetPosition();
		
		UII18N title = this.lbTituloGeneral.GetComponent<UII18N>();
		if(isFinalReto)
		{
			title.key = "Equipo";
		}
		else
		{
			title.key = (isMenuEquipar ? "Equipar" : "Reparar");
		}
		title.Localize();
		
		ControlesJugador ctrller = (ControlesJugador) this.Jugador.GetComponent(typeof(ControlesJugador));
		ctrller.CambiarZoom(EPosicionesCamaraJugador.General, true);
	}
	
	public void OnRomper(Item objeto) 
	{
		// If this localized message is missing, nothing is queued and no item is remembered.
		ErrorRedBase err = Config.Localizacion.GetMensaje("jugador_confirmacion_venta");
        if (err != null)
		{
            err.mensaje = string.Format(err.mensaje, objeto.nombre);
			err.titulo = err.titulo.ToUpper();
			RecompensaMision rec = new RecompensaMision();
			// The prompt shows the item's price as credits in a reward preview.
			rec.creditos = objeto.precio;
			
            ColaMensajes.EncolarMensajeObtencionesRecompensasGenerico(rec,err.titulo, err.mensaje, OnRomperConfirmado, objeto.imagen);
			// Kept for OnRomperConfirmado, which receives only the yes/no answer.
			objetoActual = objeto;
		}
	}


	public void OnRomperConfirmado(bool confirmacion) 
	{
		if(confirmacion)
		{
			// Breaks the stored item, triggers a reload and lets Padre check for inventory
			// conflicts.
			DatosJugador.RomperObjeto(objetoActual);
			aLaEspera = true;
			Padre.OnPosibilidadConflictoInventario(true);
		}
	}
	
	public IEnumerator EquiparObjeto(Character char_player, Item it)
	{
		// Amulets are skipped, so no visual change is made for that slot.
		if (it.GetCategoria() == EInventarioSlot.Amuleto)
			yield break;
		
		// Waits until the character can accept a change, and until the player texture is visible
		// when there is one.
		while (!char_player.IsCharacterReady) {
			yield return new WaitForEndOfFrame();
		}
		
		if (Padre.TexturaJugador != null) {
			while (!Padre.TexturaJugador.activeInHierarchy) {
				yield return new WaitForEndOfFrame();
			}
		}
			
		// The spinner replaces the texture while the item loads; both are restored once the
		// character is ready again.
		if (Padre.SpinnerEquipando != null) {
			NGUITools.SetActive(Padre.SpinnerEquipando, true);
		}

		if (Padre.TexturaJugador != null) {
			NGUITools.SetActive(Padre.TexturaJugador, false);
		}
		
		char_player.ShowItem(it);
		while (!char_player.IsCharacterReady)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if (Padre.SpinnerEquipando != null) {
			NGUITools.SetActive(Padre.SpinnerEquipando, false);
		}
		
		if (Padre.TexturaJugador != null) {
			NGUITools.SetActive(Padre.TexturaJugador, true);
		}
		
		// The stored screenshot flag is cleared and the character's look saved only after the item
		// is shown.
		PlayerPrefs.DeleteKey("BeALegend.ScreenshotTaken");
		
		char_player.SaveConfig();
	}

	public void OnEquipar(Item objeto) 
	{
		// Data is sent first; the visual change runs only with a character and an item texture,
		// but the wait flag is set either way so the list redraws.
		DatosJugador.EquiparObjeto(objeto);
		Character char_player = this.Jugador.GetComponentInChildren<Character>();
		if (char_player != null) 
		{ 
			if (objeto.textura != null)
			{
				StartCoroutine(EquiparObjeto(char_player, objeto));
			} 
			else
			{
				PRINOTRADebug.LogWarning("Objeto " + objeto.nombre + " (" + objeto.id + ") no tiene textura!");
			}
		}
		aLaEspera = true;
	}
	
	public void OnRepararTodo()
	{
		// Confirmation is asked only when something needs repair; otherwise an informational
		// message is queued.
		if (DatosJugador.Jugador.equipo.AlgoRepararTodo()) {
            ColaMensajes.EncolarMensajeBasicoServerConfirmacion(Config.Localizacion.GetMensaje("jugador_confirmacion_reparartodo"), OnRepararTodoRealmente);
		} else {
			ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.GetMensaje("equipacion_setreparartodo_4"));
		}
	}

    public void OnRepararTodoRealmente(bool aceptar)
	{	
		if (!aceptar) return;
		// Cost is checked against money at confirm time: cost 500 with 300 money opens the credit
		// purchase prompt and repairs nothing.
		if (DatosJugador.Jugador.equipo.GetCosteReparacion() > DatosJugador.Jugador.recursos.dinero) {
			ColaMensajes.EncolarMensajeCompraCreditos();
		} else {
			DatosJugador.RepararTodo();
			aLaEspera = true;
		}
	}
	
	public void OnReparar(Item objeto)
	{
		DatosJugador.RepararObjeto(objeto);
		aLaEspera = true;
		
		//al comprar un solo item, hay que retroceder cuando parpadea
		this.acaboDeReparar = true;
	}
	
	private void ActualizarComponentes () 
	{
		Equipo equipo = null;
		if (isJugador)
		{
			equipo = DatosJugador.Jugador.equipo;
		} 
		else
		{
			if (Retos.DetallesRival != null)
			{
				equipo = Retos.DetallesRival.equipacion;
			}
			else
			{
				Debug.LogWarning("PanelEquiparRepararController:ActualizarComponentes: Detalles rival inválidos " + Retos.RivalSeleccionado.idpersonaje);
			}
		}

		// The cost label always reads the player's equipment, even when the slots show the
		// rival's; N0 adds group separators, as in 1,250.
		if (!isMenuEquipar) RepararTodo.lbCoste.text = DatosJugador.Jugador.equipo.GetCosteReparacion().ToString("N0");
		// With no equipment found, the slot widgets keep their previous contents.
		if (equipo != null) 
		{
			ActualizarComponenteSlot(this.Camiseta, equipo.camiseta);
			ActualizarComponenteSlot(this.Pantalon, equipo.pantalon);
			ActualizarComponenteSlot(this.Medias, equipo.medias);
			ActualizarComponenteSlot(this.Botas, equipo.botas);
			ActualizarComponenteSlot(this.Balon, equipo.balon);
			ActualizarComponenteSlot(this.Amuleto, equipo.amuleto);
		}
	}
	
	
	private void ActualizarComponenteSlot(WidgetsObjeto widgets, Item objeto) 
	{
		// An empty slot leaves its widgets untouched.
		if (objeto != null) 
		{
			//incremento básico objeto
			if (isMenuEquipar)
			{
				// Equip mode shows up to three increments, at indexes 0 to 2, and hides the widget
				// for each missing one; a Mejora of 0 shows as "+0".
				DatoIncremento incremento = objeto.GetIncremento(0);
				if (incremento != null)
				{
					NGUITools.SetActive(widgets.Incremento1, true);
					widgets.lbIncremento1.text = (incremento.Mejora >= 0 ? "+" : string.Empty) + incremento.Mejora.ToString();
					widgets.spIncremento1.spriteName = "icono-habilidad-" + incremento.Atributo;
				}
				else
				{
					NGUITools.SetActive(widgets.Incremento1,false);
				}
				
				incremento = objeto.GetIncremento(1);
				if (incremento != null)
				{
					NGUITools.SetActive(widgets.Incremento2,true);
					widgets.lbIncremento2.text = (incremento.Mejora >= 0 ? "+" : string.Empty) + incremento.Mejora.ToString();
					widgets.spIncremento2.spriteName = "icono-habilidad-" + incremento.Atributo;
				}
				else
				{
					NGUITools.SetActive(widgets.Incremento2,false);
				}
				
				incremento = objeto.GetIncremento(2);
				if (incremento != null)
				{
					NGUITools.SetActive(widgets.Incremento3,true);
					widgets.lbIncremento3.text = (incremento.Mejora >= 0 ? "+" : string.Empty) + incremento.Mejora.ToString();
					widgets.spIncremento3.spriteName = "icono-habilidad-" + incremento.Atributo;
				}
				else
				{
					NGUITools.SetActive(widgets.Incremento3,false);
				}
			}
			// Deteriorated items get the worn corner icon and any other non-perfect state the
			// destroyed one; the icon shows only when the item isn't perfect.
			widgets.spIconoRotura.spriteName = objeto.GetEstadoDuracion() == EEstadoDuracion.Deteriorado ? "icono-esquina-deteriodado" : "icono-esquina-destruido";
			NGUITools.SetActive(widgets.spIconoRotura.gameObject, objeto.GetEstadoDuracion() != EEstadoDuracion.Perfecto);
			if (objeto.imagen != null) {
				widgets.spIconoItem.LoadTexture(Config.CDN, objeto.imagen);
			}
		}
	}
	
	public void OnIrATienda()
	{
		// Writes the state name under this key before loading the Tienda level.
		PlayerPrefs.SetString("StateManager_InitialState", "GUITiendaObjetos");
		StateManager.Instance.LoadLevel("Tienda");	
	}
}

/// <summary>
/// Repair-all cost label and button, grouped as one serializable field on the panel.
/// </summary>
[Serializable]
public class WidgetsBotonRepararTodo
{
	public UILabel lbCoste;
	public GameObject btnRepararTodo;
}
