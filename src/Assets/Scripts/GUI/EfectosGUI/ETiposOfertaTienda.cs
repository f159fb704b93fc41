// Valores de Jugador_Recursos.tipoofertatienda (0 es TipoOfertaTienda.Inactiva)
public enum ETiposOfertaTienda {
	Monedas = 1,
	Escudos = 2
}
