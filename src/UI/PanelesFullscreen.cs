/*
 * Owns the fullscreen layer: a loading overlay with label and progress bar, a background texture,
 * a flash sprite and front popups keyed by panel type. MostrarMensaje sends a message to the popup
 * registered for its tipoPanelNecesario and marks a message as showing. The popup calls
 * ClearMensaje when its close animation ends, and IsMostrandoMensaje reports that flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelesFullscreen : MonoBehaviour {

    public UIPanel pnLoading;
    public PanelLoading controlLoading;

    public UIPanel pnMisiones;

    public List<ParejaPaneleMensaje> lsPanelesFront;
    /// <summary>
    /// Built in Awake from lsPanelesFront; a type listed twice makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<TiposPanelesMensajes, GUIPanelesFront> dcPanelesFront;

    public WidgetsMensajes widgetsMensajes;
    public WidgetsMensajeInventario widgetsMensajeInventario;

    public GameObject spDestello;
    public UITexture spFondo;

    public Texture2D pixelNegro;

    private bool _mostrandoMensaje;

    private void Awake() {

        this.dcPanelesFront = new Dictionary<TiposPanelesMensajes, GUIPanelesFront>();
        foreach (ParejaPaneleMensaje pareja in lsPanelesFront) {
            this.dcPanelesFront.Add(pareja.tipo, pareja.panel);
        }
    }

    private void Start() {
        if (pnLoading != null)
            NGUITools.SetActive(pnLoading.gameObject, false);

        // Passing null makes every popup hide its main panel, so all start closed; this relies on
        // Awake having filled the dictionary first.
        foreach (GUIPanelesFront panel in dcPanelesFront.Values) {
            panel.OnActivar(null);
        }

        if (spDestello != null)
            NGUITools.SetActive(spDestello, false);

        if (spFondo != null)
            NGUITools.SetActive(spFondo.gameObject, false);
    }

    void Update() {
    }

    public void MostrarLoading(bool mostrar) {
        // Acts only when the requested state differs from the current one. On showing, the label
        // is cleared and the progress bar stays hidden until MostrarProgresoLoading runs.
        if (this.pnLoading != null && mostrar != this.pnLoading.gameObject.activeInHierarchy) {
            NGUITools.SetActive(pnLoading.gameObject, mostrar);

            if (mostrar == true) {
                this.controlLoading.Label.text = string.Empty;
                NGUITools.SetActive(controlLoading.ContenedorProgreso, false);
            }
        }

    }

    public void MostrarLabelLoading(string texto) {
        this.controlLoading.Label.text = texto;
    }

    public void MostrarProgresoLoading(float progreso) {
        NGUITools.SetActive(controlLoading.ContenedorProgreso, true);
        // Clamped to 0..1, so 1.4 shows as full and -0.2 as empty.
        this.controlLoading.Progreso = Mathf.Clamp01(progreso);
    }

    public void MostrarMensaje(MensajeGUI mensaje) {
        if (mensaje != null) {
            GUIPanelesFront panelSolicitado;
            this.dcPanelesFront.TryGetValue(mensaje.tipoPanelNecesario, out panelSolicitado);
            // An unknown panel type is logged and dropped without setting the showing flag.
            if (panelSolicitado == null) {
                PRINOTRADebug.LogError("PanelesFullscreen: No tenemos panel para un mensaje de tipo" + mensaje.tipoPanelNecesario.ToString());
                return;
            }

            _mostrandoMensaje = true;
            panelSolicitado.OnActivar(mensaje);
        } else {
            Debug.LogError("PanelesFullScreen:MostrarMensaje: He recibido un mensaje null");
        }
        
    }

    public void ClearMensaje() {
        _mostrandoMensaje = false;
    }

    public bool IsMostrandoMensaje() {
        return _mostrandoMensaje;
    }

    public void ActivarDestello(bool activa) {
        NGUITools.SetActive(this.spDestello, activa);
    }

    public void MostrarFondo(Texture2D txt) {
        NGUITools.SetActive(spFondo.gameObject, true);
        this.spFondo.mainTexture = txt;
        this.spFondo.alpha = 1;
    }

	/// <summary>
	/// This overload and the bundle overloads do nothing when spFondo lacks the matching loader
	/// component.
	/// </summary>
	public void MostrarFondo(ImagenCacheable imagen) {
		UIRemoteTexture control = spFondo.GetComponent<UIRemoteTexture>();
		if(control != null) {
            NGUITools.SetActive(spFondo.gameObject, true);
            control.LoadTexture(Config.CDN, imagen);
			// Frees loaded assets that nothing references any more.
			Resources.UnloadUnusedAssets();
			this.spFondo.alpha = 1;
		}
	}

	public void MostrarFondo(string imagenbundle) {
		UIAssetBundleTexture control = spFondo.GetComponent<UIAssetBundleTexture>();
		if(control != null) {
            NGUITools.SetActive(spFondo.gameObject, true);
            // Uses the bundle name already set on the loader; the two-argument overload names the
            // bundle explicitly.
            control.Load(control.BundleName, imagenbundle);
			this.spFondo.alpha = 1;
		}
	}

    public void MostrarFondo(string nombrebundle, string imagenbundle) {
        UIAssetBundleTexture control = spFondo.GetComponent<UIAssetBundleTexture>();
        if (control != null) {
            NGUITools.SetActive(spFondo.gameObject, true);
            control.Load(nombrebundle, imagenbundle);
            this.spFondo.alpha = 1;
        }
    }

    public void MostrarFondo() {
        NGUITools.SetActive(spFondo.gameObject, true);
        this.spFondo.alpha = 1;
    }

    public void OcultarFondo() {
        NGUITools.SetActive(spFondo.gameObject, false);        
    }

    /// <summary>
    /// Stretches the single black pixel texture over the background at 75% opacity, darkening what
    /// lies behind.
    /// </summary>
    public void MostrarFondoNegroAlpha() {
        MostrarFondo(pixelNegro);
        this.spFondo.alpha = 0.75f;
    }
}

/// <summary>
/// Serializable pair, so the inspector can list which popup serves each panel type.
/// </summary>
[Serializable]
public class ParejaPaneleMensaje {
    public TiposPanelesMensajes tipo;
    public GUIPanelesFront panel;
}
