using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// City panel: lists the city's jobs and, once pending requests settle, offers the inventory dialog
/// when items did not fit.
/// </summary>
public class GUICiudad : GUIEstadoBase {

	//Variables de clase
	public DatosCiudadCarrera ciudadActual;
	
	//Título
	public UILabel Titulo;
	public UISlider slProgreso;
	public UIFilledSprite spProgreso; //(es del slider y no se puede pillar del slider!)
	public UILabel lbProgreso;
	
	public UITweener VentanaAnimada;
	
	//Prefab panel trabajo
	public GameObject PrefabTrabajo;
	public UIGrid grListaTrabajos;
	public UIDraggablePanel pnPanelTrabajos;
	
	//Si estamos resolviendo el conflicto de inventario
	private bool resolviendoConflictoInventario;

	//Tiene la lista de trabajos de la ciudad
	private List<TrabajoCarrera> trabajosOrdenados;

	public override void BeginState() {

		base.BeginState ();

		// Coming back from a challenge, Retos.IdTrabajo picks the city that holds that job. Each
		// break leaves only its own loop, so the null checks below carry the exit outward.
		// Otherwise ciudadActual is the one set by GUICarrera before the switch.
		if (Retos.IdTrabajo >= 0) {
			foreach (var paisCarrera in DatosJugador.Jugador.carrera.paises){
				foreach(var ciudadCarrera1 in paisCarrera.ciudades){
					foreach(var trabajocarrera in ciudadCarrera1.trabajos){
						if(trabajocarrera.idtrabajo == Retos.IdTrabajo){
							ciudadActual = ciudadCarrera1;
							break;
						}
					}
					if(ciudadActual != null) break;
				}
				if(ciudadActual != null) break;
			}
		}

		Init ();

		this.pnFullScreen.MostrarFondoNegroAlpha ();

		// Armed here so Update checks for items that did not fit only after requests and messages
		// have cleared.
		this.resolviendoConflictoInventario = true;
	}

	//Inicialización
	private void Init() {
		
		//Limpiamos la grilla
		var hijos = new List<GameObject>();
		// Children are collected first because destroying them while walking the transform would
		// change the list being enumerated.
		foreach (Transform child in this.grListaTrabajos.gameObject.transform) {
			hijos.Add(child.gameObject);
		}
		hijos.ForEach(child =>
		{
			GameObject.DestroyImmediate(child.gameObject);
		});

		//Progreso de Ciudad
		this.Titulo.text = ciudadActual.nombre.ToUpper();
		// GetPorcentaje is 0–100 and the slider takes 0–1. The label truncates, so 99.7 shows as
		// "99%".
		this.slProgreso.sliderValue = ciudadActual.GetPorcentaje()/100f;
		this.spProgreso.spriteName = ciudadActual.IsCompletada() ? "barra-completado-big-bocadillo" : "barra-encurso-big-bocadillo";
		this.lbProgreso.text = ((int)ciudadActual.GetPorcentaje()).ToString() + "%";

		//Trabajos
		this.CalcularTrabajosPendientes ();
		this.pnPanelTrabajos.ResetPosition();

		//Recorremos y creamos controles trabajo.
		int numPanel = 0;
		foreach (TrabajoCarrera tc in trabajosOrdenados) {
			var go = NGUITools.AddChild(this.grListaTrabajos.gameObject, this.PrefabTrabajo);
			go.name = (numPanel++).ToString(); 	//Necesario para organizar en grilla y scroll
			var tr = go.GetComponent<UITrabajoCiudad> ();
			tr.trabajo = tc;
			tr.Controlador = this;
			tr.Init();
		}
		this.grListaTrabajos.Reposition();
		this.grListaTrabajos.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
	}
 
	private void OnCerrar() {
		StateManager.Instance.currentState = "GUICarrera";
		VentanaAnimada.Toggle();
		VentanaAnimada.eventReceiver = null;
	}
	
	public override void Update ()
	{
		base.Update ();
		
		//Comprobamos si hay que mostrar el dialogo de inventario si es que el jugador ha conseguido subir de ciudad
		//y se estï¿½n guardando ya sus datos, etc
		if (this.resolviendoConflictoInventario && 
			!DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones && 
			!this.pnFullScreen.IsMostrandoMensaje() &&
		    !ColaMensajes.TieneMensajesPendientes()) {

			// Cleared before queuing so the dialog is queued once; a "yes" answer re-arms it to
			// check again after buying slots.
			this.resolviendoConflictoInventario = false;
			
			//?ï¿½Criatura viva o al menos los huevos han cabido?
			if (DatosJugador.Jugador.ItemsNoCaben != null && DatosJugador.Jugador.ItemsNoCaben.Count > 0) {
				
				ColaMensajes.EncolarMensajeInventario(DatosJugador.Jugador.inventario.escudosaumento,new MensajeGUI.CallBackMensajeConfirmacion (this.OnRespuestaMensajeInventarioLleno));

			}

		}

	}

	/// <summary>
	/// Devola los trabajos no terminados con el primero completado de los no terminados
	/// y ya lo mete en la variable global
	/// </summary>
	private void CalcularTrabajosPendientes() {
		// Works on a copy so trimming and reversing leave the city's own trabajos list untouched.
		this.trabajosOrdenados = new List<TrabajoCarrera> (ciudadActual.trabajos);
		int ultimoAcabado = 0;

		// Keeps the leading finished jobs plus the first unfinished one, then reverses. Example:
		// [done, done, open, open] gives ultimoAcabado 2, keeps three and shows them as open,
		// done, done. If all are done, all are kept; an empty list stays empty.
		for (int i=0; i<this.trabajosOrdenados.Count; i++) {
			//Buscamos dentro de los trabajos de la ciudad los que estï¿½n acabados.
			ultimoAcabado = i;
			if(!trabajosOrdenados[i].Acabado())break;
		}

		if (ultimoAcabado < this.trabajosOrdenados.Count - 1) {
			this.trabajosOrdenados.RemoveRange (ultimoAcabado+1, this.trabajosOrdenados.Count-(ultimoAcabado+1));
		}

		this.trabajosOrdenados.Reverse ();
	}

	//Llamado desde los trabajos cuando clickamos en uno
	public void Trabajar(TrabajoCarrera trabajo) {
		// A job without a rival runs here and needs enough current energy. A job with a rival
		// leaves for the Retos scene.
		if (trabajo.rival == null) {
			if (trabajo.energia > DatosJugador.Jugador.recursos.energiaactual) {
				ColaMensajes.EncolarMensajeRecargaEnergia();
			} else {
				GUIResultadosTrabajo guiResultadosTrabajo = (GUIResultadosTrabajo) StateManager.Instance.GetStateObject("GUIResultadosTrabajo");
				guiResultadosTrabajo.tipoResultado = ETipoResultadoTrabajo.RealizadoTrabajo;
				guiResultadosTrabajo.trabajoActual = trabajo;
				StateManager.Instance.currentState = "GUIResultadosTrabajo";
			}
			
		} else {
			// Retos is cleared and then filled so the challenge carries only this job's id, cost
			// and rival. BeginState uses IdTrabajo on the way back.
			Retos.LimpiarDatos ();
			Retos.IdTrabajo = trabajo.idtrabajo;
			Retos.escudosTrabajo = trabajo.energia;
			Retos.RivalSeleccionado = trabajo.rival;
			// Stores the state name under StateManager_InitialState before loading the Retos
			// level.
			PlayerPrefs.SetString("StateManager_InitialState", "GUISeleccionarRival");
			StateManager.Instance.LoadLevel("Retos");
		}
	}

	public override void EndState ()
	{
		base.EndState ();
		this.pnFullScreen.OcultarFondo ();
	}

	
	/// <summary>
	/// Llamado por el GUIMensajeGestionInventario cuando el jugador ha hecho su elecciï¿½n
	/// </summary>
	/// <param name="respuesta"></param>
	public void OnRespuestaMensajeInventarioLleno(bool respuesta) {
		
		if (respuesta) { //Pulsado SÃ­- comprar/ampliar
			
			//Lanzamos la compra de slot
			DatosJugador.ComprarSlotsInventarioYGuardarMateriales();
			
			//Le enviamos otra vez a gestiï¿½n de inventario
			this.resolviendoConflictoInventario = true;
			
		} else {	//Pulsado NO - seguir jugando haciendo sitio
			
			// "No" sends the player to inventory management to free space instead of buying.
			StateManager.Instance.currentState = "GUIGestionInventario";
		}
		
	}
}
