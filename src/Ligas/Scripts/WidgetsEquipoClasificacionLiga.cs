/*
 * Fills one standings row from an EquipoLiga: position, shield, name, points, match counts and
 * goals. The player's own team gets highlight colours and a highlight background, and other teams
 * get alternating stripes.
 */
using UnityEngine;

public class WidgetsEquipoClasificacionLiga : MonoBehaviour
{
	public UILabel lbPosicion;
	public UIEscudoConfigurable ecEscudo;
	public UILabel lbNombre;
	public UILabel lbPuntos;
	public UILabel lbPartidosJugados;
	public UILabel lbPartidosGanados;
	public UILabel lbPartidosEmpatados;
	public UILabel lbPartidosPerdidos;
	public UILabel lbGolesFavor;
	public UILabel lbGolesContra;
	public UISprite spFondo;
	public UISprite spAdornoPremio;

	public Color cTextoMainMio;
	public Color cTextoSubMio;

    /// <summary>
    /// Shared by every row and flipped on each Asignar call, including the player's own row, so the
    /// stripe order follows the order in which rows are filled across all instances.
    /// </summary>
    public static bool impar = true;
    public void Asignar(EquipoLiga equipo, Color colorAdorno)
	{
		lbPosicion.text = equipo.posicion.ToString();
		if (equipo.mio)
		{
            ecEscudo.ConfigurarMiEscudo();
        }
        else if (equipo.rival.imagenescudo != null)
        {
            ecEscudo.Configurar(equipo.rival.imagenescudo);
        }
        else if (equipo.rival.jsonescudo != null)
        {
            ecEscudo.Configurar(equipo.rival.jsonescudo);
        }

        lbNombre.text = (equipo.mio) ? Config.Cuenta.equipoactual.nombreequipo : equipo.rival.nombreequipo;
		lbPuntos.text = equipo.p.ToString();
		lbPartidosJugados.text = equipo.pj.ToString();
		lbPartidosGanados.text = equipo.pg.ToString();
		lbPartidosEmpatados.text = equipo.pe.ToString();
		lbPartidosPerdidos.text = equipo.pp.ToString();
		lbGolesFavor.text = equipo.ga.ToString();
		lbGolesContra.text = equipo.gc.ToString();
		
		// Only the player's row changes label colours; other rows keep the prefab's colours.
		if (equipo.mio)
		{
			spFondo.spriteName = "barra-tabla-mia";
			lbNombre.color = cTextoMainMio;
			lbPuntos.color = cTextoMainMio;
			lbPosicion.color = cTextoMainMio;
			lbPartidosJugados.color = cTextoSubMio;
			lbPartidosGanados.color = cTextoSubMio;
			lbPartidosEmpatados.color = cTextoSubMio;
			lbPartidosPerdidos.color = cTextoSubMio;
			lbGolesFavor.color = cTextoSubMio;
			lbGolesContra.color = cTextoSubMio;
		}
		else
        {
            spFondo.spriteName = (impar) ? "barra-tabla-01" : "barra-tabla-02";
            
        }
        impar = !impar;
        spAdornoPremio.color = colorAdorno;
	}
}
