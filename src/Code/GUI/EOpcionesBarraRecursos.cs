/// <summary>
/// Resource-bar entries Dinero, Escudos and Energia, valued 0, 1 and 2.
/// </summary>
public enum EOpcionesBarraRecursos {
	Dinero,
	Escudos,
	Energia
}
