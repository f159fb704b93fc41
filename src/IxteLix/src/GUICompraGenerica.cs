/*
 * Shop chooser panel; each handler queues the cash or shields store, then closes.
 */
using UnityEngine;

public class GUICompraGenerica : GUIPanelesFront {

    void OnComprarDinero() {
        ColaMensajes.EncolarMensajeTiendaDinero();
        OnCerrar();
    }

    void OnComprarEscudos() {
        ColaMensajes.EncolarMensajeTiendaEscudos();
        OnCerrar();
    }
}
