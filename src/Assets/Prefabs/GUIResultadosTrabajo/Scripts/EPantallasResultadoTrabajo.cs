/// <summary>
/// Seven job-result screens, valued 0 to 6 in declaration order.
/// </summary>
public enum EPantallasResultadoTrabajo {
	EsperaInicial,
	FinTrabajo,
	Recompensas,
	SubidaNivel,
	MejorasPersonaje,
	DesbloqueoCiudad,
	DesbloqueoPais
}
