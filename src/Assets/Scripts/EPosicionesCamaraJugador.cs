// Las partes del equipo comparten valor con EInventarioSlot
public enum EPosicionesCamaraJugador {
	General = 0,
	Camiseta = 1,
	Pantalon = 2,
	Medias = 3,
	Botas = 4,
	Balon = 5,
	Amuleto = 6
}
