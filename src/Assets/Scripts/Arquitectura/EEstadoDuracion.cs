/// <summary>
/// Durability states Perfecto, Deteriorado and Roto, valued 0, 1 and 2.
/// </summary>
public enum EEstadoDuracion {
	Perfecto,
	Deteriorado,
	Roto
}
