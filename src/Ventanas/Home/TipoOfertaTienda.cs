// Constantes de Jugador_Recursos.tipoofertatienda, que es un int
public static class TipoOfertaTienda {
	public const int Inactiva = 0;
}
