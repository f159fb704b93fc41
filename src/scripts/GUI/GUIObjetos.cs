using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pantalla de crafting de objetos: una celda (RecetaCrafteableController) por receta de objeto.
/// </summary>
public class GUIObjetos : GUIEstadoBase
{
	public UITable ListadoRecetas;
	public GameObject PrefabReceta;

	private bool cargandoDatos;
	private Receta recetaSeleccionada;

	public override void BeginState()
	{
		base.BeginState();
		DatosJugador.ActualizarRecetasObjetos();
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
		}
	}

	public void MostrarRecetas()
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in ListadoRecetas.gameObject.transform)
		{
			children.Add(child.gameObject);
		}
		children.ForEach(child => DestroyImmediate(child));

		if (DatosJugador.Jugador.recetario != null)
		{
			int contador = 0;
			foreach (RecetaObjeto receta in DatosJugador.Jugador.recetario.recetasObjetos)
			{
				GameObject celda = NGUITools.AddChild(ListadoRecetas.gameObject, PrefabReceta);
				celda.name = (contador++).ToString("000");
				RecetaCrafteableController ctrl = celda.GetComponent<RecetaCrafteableController>();
				ctrl.ControladorMateriales = null;
				ctrl.ControladorObjetos = this;
				ctrl.Asignar(receta);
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
		DatosJugador.CrearObjeto(receta, 1);
		cargandoDatos = true;
	}

	public void OnComprarYFabricar(Receta receta)
	{
		DatosJugador.ComprarYCrearObjeto(receta, 1);
		cargandoDatos = true;
	}

	public void OnDesbloqueoEspecial(Receta receta)
	{
		recetaSeleccionada = receta;
		ErrorRedBase mensaje = Config.Localizacion.GetMensaje("crafting_confirmacion_desbloquear");
		mensaje.titulo = string.Format(mensaje.titulo, receta.nombreResultado, receta.costeDesbloquear);
		mensaje.mensaje = string.Format(mensaje.mensaje ?? string.Empty, receta.nombreResultado, receta.costeDesbloquear);
		mensaje.imagen = receta.imagen;
		ColaMensajes.EncolarMensajeBasicoServerConfirmacion(mensaje, DesbloqueoConfirmado);
	}

	public void DesbloqueoConfirmado(bool aceptar)
	{
		if (!aceptar) return;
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
		ColaMensajes.EncolarMensajeBasicoServerConfirmacion(mensaje, IrAMateriales);
	}

	public void IrAMateriales(bool aceptado)
	{
		if (!aceptado) return;
		LinkSeccion.OnLink("Tienda", "GUITiendaItems");
	}

	public void OnRecoger(Receta receta)
	{
		DatosJugador.RecogerObjetoFabricado(ref receta);
		cargandoDatos = true;
	}

	public void OnTerminarYa(Receta receta)
	{
		DatosJugador.TerminarObjetoFabricacion(ref receta);
		cargandoDatos = true;
	}
	#endregion
}
