/// <summary>
/// Four string capitalization modes, valued 0 to 3.
/// </summary>
public enum ECapitalizacionCadena {
	PrimeraMayuscula,
	TodoMayusculas,
	TodoMinusculas,
	TalCual
}
