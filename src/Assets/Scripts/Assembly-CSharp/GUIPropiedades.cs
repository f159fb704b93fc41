/*
 * Property overview screen. It requests property data when none is present. Once no requests are
 * pending, it reloads the scene object of any kind whose equipped skin changed since the last
 * check and refreshes the combined bonus totals. The On handlers set the kind on the shop screen
 * before switching to it.
 */
using UnityEngine;

public class GUIPropiedades : GUIEstadoBase
{
	public CargarPropiedades ModuloCarga;

	public ModificadoresPropiedad ModificadoresActuales;

	private GUICompraPropiedades ventanaCompra;

	private bool enCarga;

	private PropiedadesPoseidas poseidasPrevias;

	public override void BeginState()
	{
		base.BeginState();
		ventanaCompra = (GUICompraPropiedades)StateManager.Instance.GetStateObject("GUICompraPropiedades");
		if (DatosJugador.Jugador.propiedades == null)
		{
			DatosJugador.ActualizarPropiedades();
		}
		enCarga = true;
	}

	public override void Update()
	{
		base.Update();
		if (enCarga && !DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
		{
			enCarga = false;
			// On the first pass there is no snapshot yet, so nothing is reloaded; after that, each
			// check reloads at most the one kind that GetDiferente reports.
			if (poseidasPrevias != null)
			{
				ETiposPropiedad? diferente = DatosJugador.Jugador.propiedades.skins.GetDiferente(poseidasPrevias);
				if (diferente.HasValue)
				{
					ModuloCarga.Recargar(diferente.Value);
				}
			}
			poseidasPrevias = new PropiedadesPoseidas(DatosJugador.Jugador.propiedades.skins);
			ActualizarTotales();
		}
	}

	private void ActualizarTotales()
	{
		int moral = 0;
		int energia = 0;
		DatosJugador.Jugador.propiedades.CalcularTotalHabilidades(out moral, out energia);
		ModificadoresActuales.Actualizar(moral, energia);
	}

	public void OnPista()
	{
		// The pista button opens the shop for the patio kind.
		ventanaCompra.elementoActual = ETiposPropiedad.patio;
		StateManager.Instance.currentState = "GUICompraPropiedades";
	}

	public void OnJardin()
	{
		ventanaCompra.elementoActual = ETiposPropiedad.jardin;
		StateManager.Instance.currentState = "GUICompraPropiedades";
	}

	public void OnCoche()
	{
		ventanaCompra.elementoActual = ETiposPropiedad.vehiculo;
		StateManager.Instance.currentState = "GUICompraPropiedades";
	}

	public void OnCasa()
	{
		ventanaCompra.elementoActual = ETiposPropiedad.casa;
		StateManager.Instance.currentState = "GUICompraPropiedades";
	}
}
