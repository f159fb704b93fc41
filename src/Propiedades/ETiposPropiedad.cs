// En minusculas: el servidor los envia por nombre
public enum ETiposPropiedad {
	casa,
	jardin,
	patio,
	vehiculo
}
