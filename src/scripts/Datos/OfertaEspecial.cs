using UnityEngine;

/// <summary>
/// Simil a MensajeSistema para mostrar solo al usuario
/// </summary>
public class OfertaEspecial
{

	
	/// <summary>
	/// Codigo para comprobar y bloquear duplicados
	/// </summary>
	public int codigo;
	
	/// <summary>
	/// Mensaje del sistema.
	/// </summary>
	public string mensaje;
	
	/// <summary>
	/// Título del mensaje.
	/// </summary>
	public string titulo;
	
	/// <summary>
	/// Tipo del error especial
	/// </summary>
	public EErroresEspeciales? tipoespecial;
	
	/// <summary>
	/// Métodoo a llamar cuando el jugador acepta el diálogo para cambiar de sección del juego.
	/// </summary>
	/// <param name="accept">Si se ha aceptado.</param>
	public void OnCambiarSeccion(bool accept)
	{
		Debug.Log ("Cambiando sección de juego .... " + tipoespecial);
		// Declining does nothing and queues no shop message.
		if (!accept)
			return;// Has denegado el cambio de sección
		
		// Only Mensaje_Cash and Mensaje_Escudos queue a shop message. A null or any other type
		// does nothing.
		if(tipoespecial!=null)
		{
			switch(tipoespecial.Value)
			{
			case EErroresEspeciales.Mensaje_Cash:
				ColaMensajes.EncolarMensajeTiendaDinero();
				break;
				
			case EErroresEspeciales.Mensaje_Escudos:
				ColaMensajes.EncolarMensajeTiendaEscudos();
				break;
				
			}
			
		}
	}
	
	/// <summary>
	/// Tiempo en segundos en el que se supone que el usuario no está activo, menos de este tiempo se le a conectado o ha estado jugando.
	/// </summary>
	public long tiempo;
}
