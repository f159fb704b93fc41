/*
 * Game state that waits for pending player requests to finish, then shows either a level-up screen
 * or the skill-point panel. BeginState hides both views, shows loading and points the character
 * camera at a new render texture. Update then picks the level-up view when NuevoNivel is non-zero.
 * That view animates from the old level to the new one before enabling the next button;
 * OnContinuar then opens the points panel, and a second press returns to EstadoReturn. EndState
 * frees the texture and resets NuevoNivel.
 */
using UnityEngine;
using System.Collections;

public class GUISubidaNivel : GUIEstadoBase {
	
	public WidetsResultadoTrabajo widgets;
	public UILabel lbNivelSubido;
	public UILabel lbPuntosObtenidos;


    public GameObject twDestelloNivel;
    public GameObject twLbNivel;

    public AudioClip sndSubirNivel;

    public int NuevoNivel;
    public int ViejoNivel;
    public string EstadoReturn;

    public Camera CamaraPJ;
    public UITexture TexturaPJ;

    /// <summary>
    /// True from BeginState until Update has picked a view, so the choice is made once per entry.
    /// </summary>
    private bool cargando;
    /// <summary>
    /// Tells the two OnContinuar presses apart: false on the level-up view, true once the points
    /// panel is shown.
    /// </summary>
    private bool RepartiendoPuntos;


    public override void BeginState()
    {
        base.BeginState();

        OcultarTodo();

        pnFullScreen.MostrarLoading(true);
        cargando = true;

        // Mostramos Ad
        MonoSingleton<AdManager>.Instance.CheckAndShow("level_up");

        if (CamaraPJ != null)
        {
            CamaraPJ.enabled = true;
            // A 1024 by 1024 ARGB32 texture with a 16-bit depth buffer, named after this object;
            // the camera fills the whole texture, and TexturaPJ displays it.
            RenderTexture renderTexture = new RenderTexture(1024, 1024, 16, RenderTextureFormat.ARGB32);
            renderTexture.name = this.name;
            renderTexture.Create();
            CamaraPJ.targetTexture = renderTexture;
            CamaraPJ.rect = new Rect(0, 0, 1, 1);
            TexturaPJ.mainTexture = renderTexture;
        }
    }

    public override void EndState()
    {
        base.EndState();

        // With NuevoNivel reset, a later entry where no new level was set goes straight to the
        // points panel.
        NuevoNivel = 0;

        if (CamaraPJ != null)
        {
            // The texture is detached from the camera before it is destroyed.
            RenderTexture rt = CamaraPJ.targetTexture;
            CamaraPJ.targetTexture = null;
            if (rt != null)
            {
                Object.DestroyImmediate(rt);
            }
            CamaraPJ.enabled = false;
            TexturaPJ.mainTexture = null;
            CamaraPJ.enabled = false;
        }
    }

    public override void Update()
    {
        base.Update();
        if (cargando && !DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
        {
            
            if (NuevoNivel != 0)
            {
                MostrarSubidaNivel();
            }
            else
            {
                MostrarPanelPuntos();
            }
            cargando = false;
            pnFullScreen.MostrarLoading(false);
        }
    }

    public void OcultarTodo()
    {
        NGUITools.SetActive(widgets.vtMejora, false);
        NGUITools.SetActive(widgets.vtNormal, false);
    }

    public void MostrarSubidaNivel()
    {
        NGUITools.SetActive(widgets.vtMejora, false);
        NGUITools.SetActive(widgets.vtNormal, true);

        pnFullScreen.MostrarFondo("fondosubidanivel");

        NGUITools.SetActive(widgets.btnSiguiente, false);

        Debug.Log("Subida de nivel => " + ViejoNivel + " a " + NuevoNivel);

        int puntosPorStat = NuevoNivel - ViejoNivel;
        // Levels gained times the configured points per level: going from 5 to 7 with 3 points per
        // level gives 6.
        int puntosObtenidos = puntosPorStat * Config.Configuracion.puntoshabilidadnivel;
        
        lbPuntosObtenidos.text = string.Format(I18N.GetStringCap("subidanivel_obtienespuntosvariables"), puntosObtenidos);
        StartCoroutine(AnimarNivel());



    }

    public void MostrarPanelPuntos()
    {
        NGUITools.SetActive(widgets.vtMejora, true);
        NGUITools.SetActive(widgets.vtNormal, false);

        pnFullScreen.MostrarFondoNegroAlpha();

        RepartiendoPuntos = true;
    }

    public void OnContinuar()
    {
        // The flag is cleared on leaving, and only MostrarPanelPuntos sets it again.
        if (RepartiendoPuntos)
        {
            StateManager.Instance.currentState = EstadoReturn;
            RepartiendoPuntos = false;
            return;
        }
        MostrarPanelPuntos();
    }

    IEnumerator AnimarNivel()
    {
        lbNivelSubido.text = I18N.GetString("Nivel").ToUpper() + " " + ViejoNivel.ToString();

        // The old level shows for 0.1 s, then the sound and flash play; 0.4 s later the label
        // tweens to the new level and the next button appears.
        yield return new WaitForSeconds(0.1f);

        NGUITools.PlaySound(sndSubirNivel, 1f, 1f);
        UtilidadesNGUI.PlayAllTweens(twDestelloNivel, true, true);

        yield return new WaitForSeconds(0.4f);

        UtilidadesNGUI.PlayAllTweens(twLbNivel, true, true);
        lbNivelSubido.text = I18N.GetString("Nivel").ToUpper() + " " + NuevoNivel.ToString();

        NGUITools.SetActive(widgets.btnSiguiente, true);
    }
}
