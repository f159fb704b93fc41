/*
 * Shows the five ability totals after equipment increments and the team bonus are applied, and
 * animates how each changed since the last refresh. The parameterless Actualizar works from the
 * player's own data; the other overload takes supplied data such as a rival's. Both store the
 * shown totals in actuales, which the next call of either one compares against. The first call has
 * nothing to compare, so it only writes the labels.
 */
using UnityEngine;

public class ResumenHabilidades : MonoBehaviour
{
    public WidgetsResumenHabilidades widgets;

    /// <summary>
    /// The totals last shown; null until the first Actualizar.
    /// </summary>
    private Jugador_Habilidades actuales;

    public void Actualizar() {

        // Builds a new object from the player's base abilities, which then receives the
        // increments.
        Jugador_Habilidades total = new Jugador_Habilidades(DatosJugador.Jugador.habilidades);

        if (DatosJugador.Jugador.equipo != null) {
            // Passed by ref, so AplicarIncrementos may change or replace total.
            DatosJugador.Jugador.equipo.AplicarIncrementos(ref total, Config.BonusEquipoActual);
        } else {
            // With no equipment, the error is logged and the base abilities are shown and stored
            // unchanged.
            PRINOTRADebug.LogError("PanelEquiparRepararController: Equipo es null !");
        }

        // Each stat difference plays a floating label. Attack 10 before and 13 now gives valor 3
        // and a rising "+3"; 8 now gives -2 and a falling "-2"; an equal value plays nothing.
        if (this.actuales != null) {

            //Comparamos totales actuales -> total
            int valor;

            //Ataque
            valor = total.ataque - this.actuales.ataque;
            if (valor > 0)
                this.CrearEfectoAumento(widgets.lbAtaque, valor);
            else if (valor < 0)
                this.CrearEfectoDisminucion(widgets.lbAtaque, valor);

            //Defensa
            valor = total.defensa - this.actuales.defensa;
            if (valor > 0)
                this.CrearEfectoAumento(widgets.lbDefensa, valor);
            else if (valor < 0)
                this.CrearEfectoDisminucion(widgets.lbDefensa, valor);

            //Moral
            valor = total.moral - this.actuales.moral;
            if (valor > 0)
                this.CrearEfectoAumento(widgets.lbMoral, valor);
            else if (valor < 0)
                this.CrearEfectoDisminucion(widgets.lbMoral, valor);

            //Tecnica
            valor = total.tecnica - this.actuales.tecnica;
            if (valor > 0)
                this.CrearEfectoAumento(widgets.lbTecnica, valor);
            else if (valor < 0)
                this.CrearEfectoDisminucion(widgets.lbTecnica, valor);

            //Velocidad
            valor = total.velocidad - this.actuales.velocidad;
            if (valor > 0)
                this.CrearEfectoAumento(widgets.lbVelocidad, valor);
            else if (valor < 0)
                this.CrearEfectoDisminucion(widgets.lbVelocidad, valor);
        }

        this.widgets.lbAtaque.text = total.ataque.ToString();
        this.widgets.lbDefensa.text = total.defensa.ToString();
        this.widgets.lbMoral.text = total.moral.ToString();
        this.widgets.lbTecnica.text = total.tecnica.ToString();
        this.widgets.lbVelocidad.text = total.velocidad.ToString();

        // Saved so the next call animates against these numbers.
        this.actuales = total;
    }

    public void Actualizar(Jugador_Habilidades habilidadesIncrementadas, Equipo equipacion, Incremento bonusequipo) {
        // Increments are applied to the passed-in value itself through ref, unlike the other
        // overload, which builds a fresh object first.
        equipacion.AplicarIncrementos(ref habilidadesIncrementadas, bonusequipo);

        if (this.actuales != null) {

            //Comparamos totales actuales -> total
            int valor;

            //Ataque
            valor = habilidadesIncrementadas.ataque - this.actuales.ataque;
            if (valor > 0)
                this.CrearEfectoAumento(widgets.lbAtaque, valor);
            else if (valor < 0)
                this.CrearEfectoDisminucion(widgets.lbAtaque, valor);

            //Defensa
            valor = habilidadesIncrementadas.defensa - this.actuales.defensa;
            if (valor > 0)
                this.CrearEfectoAumento(widgets.lbDefensa, valor);
            else if (valor < 0)
                this.CrearEfectoDisminucion(widgets.lbDefensa, valor);

            //Moral
            valor = habilidadesIncrementadas.moral - this.actuales.moral;
            if (valor > 0)
                this.CrearEfectoAumento(widgets.lbMoral, valor);
            else if (valor < 0)
                this.CrearEfectoDisminucion(widgets.lbMoral, valor);

            //Tecnica
            valor = habilidadesIncrementadas.tecnica - this.actuales.tecnica;
            if (valor > 0)
                this.CrearEfectoAumento(widgets.lbTecnica, valor);
            else if (valor < 0)
                this.CrearEfectoDisminucion(widgets.lbTecnica, valor);

            //Velocidad
            valor = habilidadesIncrementadas.velocidad - this.actuales.velocidad;
            if (valor > 0)
                this.CrearEfectoAumento(widgets.lbVelocidad, valor);
            else if (valor < 0)
                this.CrearEfectoDisminucion(widgets.lbVelocidad, valor);
        }

        this.widgets.lbAtaque.text = habilidadesIncrementadas.ataque.ToString();
        this.widgets.lbDefensa.text = habilidadesIncrementadas.defensa.ToString();
        this.widgets.lbMoral.text = habilidadesIncrementadas.moral.ToString();
        this.widgets.lbTecnica.text = habilidadesIncrementadas.tecnica.ToString();
        this.widgets.lbVelocidad.text = habilidadesIncrementadas.velocidad.ToString();

        // Shared with the other overload, so switching between player and rival data animates the
        // differences between the two.
        this.actuales = habilidadesIncrementadas;
    }

    private void CrearEfectoAumento(UILabel clon, int valor) {
        // Positive differences get an explicit plus sign.
        UIEffect.PresetAnimacionSubiendo(clon, "+" + valor.ToString(), 30);
    }

    private void CrearEfectoDisminucion(UILabel clon, int valor) {
        // Negative values already carry their minus sign from ToString.
        UIEffect.PresetAnimacionBajando(clon, valor.ToString(), 30);
    }

}

[System.Serializable]
public class WidgetsResumenHabilidades
{
    public UILabel lbAtaque;
    public UILabel lbDefensa;
    public UILabel lbMoral;
    public UILabel lbTecnica;
    public UILabel lbVelocidad;
    public GameObject PanelResumenHabilidades;
}
