/// <summary>
/// Seven extra end-of-challenge screens, valued 0 to 6 in order.
/// </summary>
public enum EPantallasExtraFinalReto {
	SubidaNivel,
	MejorasPersonaje,
	DesbloqueoCiudad,
	DesbloqueoPais,
	CompletadaCiudad,
	ActualizacionTorneo,
	CierrePrematuro
}
