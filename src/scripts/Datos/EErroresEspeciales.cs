/// <summary>
/// Errores del servidor que abren un dialogo propio (recargar energia, comprar escudos o creditos) en vez de un mensaje.
/// </summary>
public enum EErroresEspeciales
{
	Ninguno,
	Mensaje_Energia,
	Mensaje_Escudos,
	Mensaje_Cash
}
