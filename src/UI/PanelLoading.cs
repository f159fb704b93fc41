using UnityEngine;

/// <summary>
/// Panel de carga a pantalla completa, con texto y barra de progreso opcional.
/// </summary>
public class PanelLoading : MonoBehaviour {

    public GameObject ContenedorProgreso;
    public UILabel Label;
    public UISlider BarraProgreso;

    public float Progreso {
        set { BarraProgreso.sliderValue = Mathf.Clamp01(value); }
    }
}
