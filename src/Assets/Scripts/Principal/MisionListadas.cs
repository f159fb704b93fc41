/*
 * A mission row that shows its title, text and reward block. On click it queues a mission message
 * that has the mission's section-change handler as its callback.
 */
using UnityEngine;

public class MisionListada : MonoBehaviour
{
    public WidgetsMision widgets;
    public Mision misionActual;

    public void Asignar(Mision mision) {
        this.misionActual = mision;

        widgets.lbTitulo.text = mision.titulo;
        widgets.lbTexto.text = mision.texto;
        // All five reward kinds go to the reward block in one call.
        widgets.widgetsRecompensas.Configurar(mision.recompensa.escudos, mision.recompensa.creditos, mision.recompensa.fama, mision.recompensa.objetos, mision.recompensa.materiales);
    }

    public void OnClick() {
        ColaMensajes.EncolarMensajeObtencionesMisiones(misionActual, misionActual.OnCambiarSeccion, true);
    }
 
}

[System.Serializable]
public class WidgetsMision {
    public UILabel lbTitulo;
    public UILabel lbTexto;
    public UISprite spFondo;
    public UIBloqueRecompensas widgetsRecompensas;
}
