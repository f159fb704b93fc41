using UnityEngine;

/// <summary>
/// Colocación del HUD del regalo para un jugador.
/// </summary>
public class HudRegaloHome : MonoBehaviour
{

    public PaqueteRegalo Paquete;
    public GUIPrincipal Master;
    public Regalo regalo;

    /// <summary>
    /// Pone al paquete de este regalo a que abra su animación. Guarda el regalo en la variable correspondiente de GUIPrincipal.
    /// </summary>
    public void OnClick()
    {
        // The opening animation plays first. Master.OnAbrirRegalo receives regalo only after the
        // clip length has elapsed.
        Paquete.PlayAnimacionAbrir(new PaqueteRegalo.Abrir(Master.OnAbrirRegalo), regalo);
    }

}
