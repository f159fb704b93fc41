// Los valores son los idcategoria del servidor
public enum EInventarioSlot {
	Camiseta = 1,
	Pantalon = 2,
	Medias = 3,
	Botas = 4,
	Balon = 5,
	Amuleto = 6
}
