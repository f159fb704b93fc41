using UnityEngine;

public class BottonBarraRecursosBehavior : MonoBehaviour
{
	// Estado del botón
	public EOpcionesBarraRecursos opcion;
	
	void Start ()
	{
	
	}
	
	void OnClick()
	{
		// Miramos de qué botón se trata
		switch(opcion)
		{
		case EOpcionesBarraRecursos.Dinero:
			// Se genera el mensaje de redireccionamiento a tienda
			ColaMensajes.EncolarMensajeTiendaDinero();
			break;
		case EOpcionesBarraRecursos.Escudos:
			// Se genera el mensaje de redireccionamiento a tienda
			ColaMensajes.EncolarMensajeTiendaEscudos();
			break;
		case EOpcionesBarraRecursos.Energia:
			// The recharge offer appears only when energy is below its maximum. At full energy the
			// click does nothing.
			if(DatosJugador.Jugador.recursos.energiaactual < DatosJugador.Jugador.recursos.energia)
			{
				string msg = I18N.GetString("mensaje_recarga_energia_cuerpo").ToUpper();
				ColaMensajes.EncolarMensajeConfirmacion(
					I18N.GetString("mensaje_recarga_energia_titulo"),
					string.Format(msg, 
						Config.ConfigActual.config.costerecargaenergia.ToString()),
						"aviso_energia",
						RecargarEnergia
				);
			}
			break;
		}
	}
	
	/// <summary>
	/// Confirmation callback. The recharge is requested only if the player accepted.
	/// </summary>
	void RecargarEnergia(bool acept)
	{
		if(acept)
		{
			DatosJugador.RecargarEnergia();
		}
	}
	
	void RecargarTickets(bool acept)
	{
		if(acept)
		{
		}
	}
}
