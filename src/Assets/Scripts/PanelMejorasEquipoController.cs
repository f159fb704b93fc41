/*
 * Fills the team-bonus panel for either the player's current team or the selected challenge rival,
 * depending on EsJugador. Each refresh picks the bonus source, writes the five "+n" labels, and
 * sets the crest and team name. It then passes the matching data to the optional abilities
 * summary. Refreshes run when the tweener event reaches Reactivar.
 */
using UnityEngine;

public class PanelMejorasEquipoController : MonoBehaviour {

    public UILabel lbEquipoActual;
    public UILabel lbAtaque;
    public UILabel lbDefensa;
    public UILabel lbMoral;
    public UILabel lbTecnica;
    public UILabel lbVelocidad;
    public UIEscudoConfigurable escEquipo;
    public ResumenHabilidades resumenHabilidades;
    /// <summary>
    /// Set in the Inspector: true shows the player's own team, false shows the rival held in Retos.
    /// </summary>
    public bool EsJugador = true;


    private void ActualizarComponentes() {
        Incremento inc = null;

        if (EsJugador) {
            inc = Config.Cuenta.equipoactual.bonusequipo;
        } else {
            inc = Retos.DetallesRival != null ? Retos.DetallesRival.bonusequipo : null;
        }

        // Covers a rival with no details loaded, or an account team without a bonus, so the labels
        // below still get a default-constructed value.
        if (inc == null) {
            inc = new Incremento();
        }

        
        lbAtaque.text = "+" + inc.ataque;
        lbDefensa.text = "+" + inc.defensa;
        lbMoral.text = "+" + inc.moral;
        lbTecnica.text = "+" + inc.tecnica;
        lbVelocidad.text = "+" + inc.velocidad;


        if (EsJugador) {
            escEquipo.ConfigurarMiEscudo();
            lbEquipoActual.text = Config.Cuenta.equipoactual.nombreequipo;
        } else {
            // An image crest wins over a JSON one; with neither, the crest widget keeps whatever
            // it showed before.
            if (Retos.RivalSeleccionado.imagenescudo != null) {
                escEquipo.Configurar(Retos.RivalSeleccionado.imagenescudo);
            } else if (Retos.RivalSeleccionado.jsonescudo != null) {
                escEquipo.Configurar(Retos.RivalSeleccionado.jsonescudo);
            }
            lbEquipoActual.text = Retos.RivalSeleccionado.nombreequipo;
        }

        if (this.resumenHabilidades != null) {
            if (this.EsJugador == true) {
                this.resumenHabilidades.Actualizar();
            } else if (Retos.DetallesRival != null) {
                this.resumenHabilidades.Actualizar(Retos.DetallesRival.habilidades, Retos.DetallesRival.equipacion, Retos.DetallesRival.bonusequipo);
            }
        }
       
	}

	void Update () {
	
	}

    //Evento del tweener
    void Reactivar() {
        ActualizarComponentes();
    }
}
