/*
 * Base class for the front popups that PanelesFullscreen shows. OnActivar stores the message,
 * shows or hides the main panel, plays its intro tweens and lets the subclass fill its widgets.
 * OnCerrar plays the tweens backwards, then tells the parent the message is gone and hides the
 * panel.
 */
using System;

using System.Collections;
using UnityEngine;

public abstract class GUIPanelesFront : MonoBehaviour {

    protected PanelesFullscreen Padre;
    public UIPanel pMain;

    protected MensajeGUI mensajeActual;

    private bool _cerrando;

    public void OnActivar(MensajeGUI mensaje) {
        this.mensajeActual = mensaje;

        // A null message hides the panel; PanelesFullscreen uses this at start to hide every
        // popup.
        bool activo = mensaje != null;

        NGUITools.SetActive(pMain.gameObject, activo);

        if (activo) {
            pMain.gameObject.PlayAllTweens(true, true, 2);
            
            if (Padre == null) {
                GameObject rootfs = GameObject.FindGameObjectWithTag("Root FullScreen");
                if (rootfs != null)
                    Padre = rootfs.GetComponent<PanelesFullscreen>();
            }


            // Errors while filling widgets are only logged, so the panel stays open.
            try {
                ConfigurarWidgets(mensaje);
            } catch (Exception e) {
                PRINOTRADebug.LogWarning("GUIPanelesFront:OnActivar: Error" , e.StackTrace );
            }
            
        }
    }

    private IEnumerator RutinaCerrar() {
        // The reverse tweens return their duration, and waiting for it keeps the parent's showing
        // flag set until the panel is actually gone.
        float secs = pMain.gameObject.PlayAllTweens(false, true, 2);
        yield return new WaitForSeconds(secs);

        Padre.ClearMensaje();
        NGUITools.SetActive(pMain.gameObject, false);

        _cerrando = false;
    }

    public virtual void OnCerrar() {
        // Ignores repeated close requests until the running close has finished.
        if (_cerrando == true) return;

        _cerrando = true;

        StartCoroutine(RutinaCerrar());
    }

    protected virtual void ConfigurarWidgets(MensajeGUI mensaje) { }
}
