/// <summary>
/// Obtainable element kinds; MisionPerdida shares MisionCompletada's value 7, and Otros is 8.
/// </summary>
public enum TiposElementosObtenibles {
	Item,
	EsquemaCrafting,
	MaterialIndividual,
	ItemCashVender,
	VariosMateriales,
	PremioPorFans,
	MisionRecibida,
	MisionCompletada,
	MisionPerdida = MisionCompletada,
	Otros
}
