/// <summary>
/// Nine message-panel kinds, valued 0 to 8 in declaration order.
/// </summary>
public enum TiposPanelesMensajes {
	Confirmacion,
	Obtenciones,
	Selector,
	Inventario,
	Tienda,
	TiendaDinero,
	TiendaEscudos,
	EscudosGratis,
	Tutorial
}
