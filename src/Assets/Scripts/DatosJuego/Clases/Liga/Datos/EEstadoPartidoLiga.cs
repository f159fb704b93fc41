/// <summary>
/// League match states, valued 0 to 2: not started, playing, finished.
/// </summary>
public enum EEstadoPartidoLiga {
    SinComenzar,
    EnJuego,
    Finalizado
}
