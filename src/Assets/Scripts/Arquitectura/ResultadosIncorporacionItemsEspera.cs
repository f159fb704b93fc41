/// <summary>
/// Three outcomes of fitting waiting items, valued 0 to 2.
/// </summary>
public enum ResultadosIncorporacionItemsEspera {
	TodosCupieron,
	AlgunosCupieron,
	NoCupoNinguno
}
