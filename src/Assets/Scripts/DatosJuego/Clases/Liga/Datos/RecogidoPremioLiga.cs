/// <summary>
/// Result of collecting a league prize: the level gain plus new resources and skills.
/// </summary>
public class RecogidoPremioLiga {
    public int nivelsubido;
    public Jugador_Recursos recursos;
    public Jugador_Habilidades habilidades;
}
