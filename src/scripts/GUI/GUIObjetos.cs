using System.Collections.Generic;

/// <summary>
/// Pantalla de crafting de objetos: la de materiales (GUIMateriales) con las recetas de objetos,
/// que ademas se recogen al acabar o se terminan ya con escudos.
/// </summary>
public class GUIObjetos : GUIMateriales
{
	protected override void ActualizarRecetas()
	{
		DatosJugador.ActualizarRecetasObjetos();
	}

	protected override IEnumerable<Receta> Recetas()
	{
		return DatosJugador.Jugador.recetario.recetasObjetos;
	}

	protected override void Asignar(RecetaCrafteableController ctrl, Receta receta)
	{
		ctrl.ControladorMateriales = null;
		ctrl.ControladorObjetos = this;
		ctrl.Asignar((RecetaObjeto)receta);
	}

	protected override int TipoFabricacion
	{
		get { return 1; }
	}

	// Un objeto se fabrica con el tiempo: no entra en el inventario hasta recogerlo
	protected override void ComprobarInventario()
	{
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
}
