/*
 * Shows the crafting recipe list, with one cell per recipe, and handles crafting, unlocking and
 * missing-component messages. Every server action only asks DatosJugador and sets cargandoDatos.
 * Update then waits, frame by frame, until DatosJugador stops resolving requests, rebuilds the
 * list, and checks the inventory if the action was a craft. The virtual members pick the recipe
 * list, the cell setup, the craft type and the inventory check, and GUIObjetos overrides them for
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pantalla de crafting de materiales: una celda (RecetaCrafteableController) por receta de material.
/// GUIObjetos es la misma pantalla para las recetas de objetos.
/// </summary>
public class GUIMateriales : GUIEstadoBase
{
	public UITable ListadoRecetas;
	public GameObject PrefabReceta;

	protected bool cargandoDatos;
	private bool fabricando;
	private Receta recetaSeleccionada;

	public override void BeginState()
	{
		base.BeginState();
		ActualizarRecetas();
		// The flag makes Update wait for the update just requested before building any cells.
		cargandoDatos = true;
		pnFullScreen.MostrarFondo("fondocrafting");
	}

	public override void Update()
	{
		base.Update();
		if (cargandoDatos && !DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
		{
			cargandoDatos = false;
			MostrarRecetas();
			if (fabricando)
				ComprobarInventario();
			// fabricando is cleared after every load, so a later unlock or refresh does not repeat
			// the inventory check.
			fabricando = false;
		}
	}

	protected virtual void ActualizarRecetas()
	{
		DatosJugador.ActualizarRecetasMateriales();
	}

	protected virtual IEnumerable<Receta> Recetas()
	{
		return DatosJugador.Jugador.recetario.recetasMateriales;
	}

	protected virtual void Asignar(RecetaCrafteableController ctrl, Receta receta)
	{
		ctrl.ControladorObjetos = null;
		ctrl.ControladorMateriales = this;
		ctrl.Asignar((RecetaMaterial)receta);
	}

	// Tipo de lo que se fabrica para DatosJugador.CrearObjeto: 2 material, 1 objeto
	protected virtual int TipoFabricacion
	{
		get { return 2; }
	}

	// El material fabricado no cabe en el inventario: a gestionarlo
	protected virtual void ComprobarInventario()
	{
		if (DatosJugador.Jugador.resultadoUltimaIncorporacion == ResultadosIncorporacionItemsEspera.NoCupoNinguno)
		{
			GestionInventarioController ctrlGestion = (GestionInventarioController)StateManager.Instance.GetStateObject("GUIGestionInventario");
			// Tells the inventory screen to come back to this screen when it is done.
			ctrlGestion.estadoRetorno = "GUIMateriales";
			StateManager.Instance.currentState = "GUIGestionInventario";
		}
	}

	public void MostrarRecetas()
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in ListadoRecetas.gameObject.transform)
		{
			children.Add(child.gameObject);
		}
		// Children are gathered first and destroyed afterwards, because destroying them while
		// looping over the transform would change the list being looped over. DestroyImmediate
		// removes them before the new cells are repositioned.
		children.ForEach(child => DestroyImmediate(child));

		if (DatosJugador.Jugador.recetario != null)
		{
			int contador = 0;
			foreach (Receta receta in Recetas())
			{
				GameObject celda = NGUITools.AddChild(ListadoRecetas.gameObject, PrefabReceta);
				// Zero padding keeps the order by name equal to the list order: "002" comes before
				// "010", whereas "10" would come before "2".
				celda.name = (contador++).ToString("000");
				RecetaCrafteableController ctrl = celda.GetComponent<RecetaCrafteableController>();
				Asignar(ctrl, receta);
			}
		}
		ListadoRecetas.repositionNow = true;
	}

	public void OnCerrar()
	{
		StateManager.Instance.currentState = "GUICraft";
	}

	#region Funciones de Crafteo
	public void OnFabricar(Receta receta)
	{
		// The recipe and its type (2 for a material here) go to DatosJugador. The screen refreshes
		// once the request has been resolved.
		DatosJugador.CrearObjeto(receta, TipoFabricacion);
		cargandoDatos = true;
		fabricando = true;
	}

	public void OnComprarYFabricar(Receta receta)
	{
		DatosJugador.ComprarYCrearObjeto(receta, TipoFabricacion);
		cargandoDatos = true;
		fabricando = true;
	}

	public void OnDesbloqueoEspecial(Receta receta)
	{
		recetaSeleccionada = receta;
		ErrorRedBase mensaje = Config.Localizacion.GetMensaje("crafting_confirmacion_desbloquear");
		// The localized title takes {0} as the result's name and {1} as the unlock cost.
		mensaje.titulo = string.Format(mensaje.titulo, receta.nombreResultado, receta.costeDesbloquear);
		// A missing body is formatted as an empty text, because string.Format rejects a null
		// format.
		mensaje.mensaje = string.Format(mensaje.mensaje ?? string.Empty, receta.nombreResultado, receta.costeDesbloquear);
		mensaje.imagen = receta.imagen;
		ColaMensajes.EncolarMensajeBasicoServerConfirmacion(mensaje, DesbloqueoConfirmado);
	}

	public void DesbloqueoConfirmado(bool aceptar)
	{
		if (!aceptar) return;
		// The recipe is kept in a field because the confirmation only reports the answer, not the
		// recipe.
		DatosJugador.ComprarReceta(ref recetaSeleccionada);
		cargandoDatos = true;
	}

	public void OnVerComponentesRestantes(Receta receta)
	{
		string faltan = string.Empty;
		foreach (MaterialInventario m in receta.componentes)
		{
			if (m.cantidad > m.disponibles)
				faltan += "\n" + (m.cantidad - m.disponibles) + " x " + m.nombre;
		}
		ErrorRedBase mensaje = Config.Localizacion.GetMensaje("crafting_componentes_restantes");
		mensaje.titulo = string.Format(mensaje.titulo, receta.nombreResultado);
		mensaje.mensaje = string.Format(mensaje.mensaje ?? string.Empty, receta.nombreResultado) + faltan;
		mensaje.imagen = receta.imagen;
		// Accepting this message leads to the shop's item section to buy what is missing.
		ColaMensajes.EncolarMensajeBasicoServerConfirmacion(mensaje, IrAMateriales);
	}

	public void IrAMateriales(bool aceptado)
	{
		if (!aceptado) return;
		LinkSeccion.OnLink("Tienda", "GUITiendaItems");
	}
	#endregion
}
