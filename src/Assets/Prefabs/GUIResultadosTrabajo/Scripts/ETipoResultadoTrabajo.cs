/// <summary>
/// Three kinds of job result, valued 0 to 2 in order.
/// </summary>
public enum ETipoResultadoTrabajo {
	RealizadoTrabajo,
	JugadoPartidoFinal,
	DesbloqueadoPais
}
