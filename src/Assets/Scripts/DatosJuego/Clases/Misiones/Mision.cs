/*
 * A mission with text, a reward and an optional scene and state to navigate to. Accepting it
 * either switches state within the loaded scene or stores the state in PlayerPrefs and loads the
 * scene.
 */
using UnityEngine;

public class Mision {
    public int id;
    public bool nueva;
    public bool novolverhome;
    public string titulo;
    public string texto;
    public RecompensaMision recompensa;
    public string seccion;
    public string subseccion;

    public void OnCambiarSeccion(bool aceptado) {
        if (!aceptado) {
            return;
        }
        if (!string.IsNullOrEmpty(this.seccion)) {
            if (StateManager.loadedLevelName == this.seccion) {
                if (!string.IsNullOrEmpty(this.subseccion)) {
                    StateManager.Instance.currentState = subseccion;
                }
            } else {
                if (!string.IsNullOrEmpty(this.subseccion)) {
                    // StateManager_InitialState carries the subsection into the scene that is
                    // about to load.
                    PlayerPrefs.SetString("StateManager_InitialState", this.subseccion);
                }
                StateManager.Instance.LoadLevel(this.seccion);
            }
        }
    }

    public void MarcarAcabada() {
        // Once finished, the mission points back to Home/GUIPrincipal, or, with novolverhome set,
        // clears its navigation so that accepting it does nothing.
        seccion = novolverhome ? null : "Home";
        subseccion = novolverhome ? null : "GUIPrincipal";
    }

    /// <summary>
    /// Only the title and text change; the reward, navigation and flags are kept.
    /// </summary>
    public void Actualizar(Mision nuevosDatos) {
        titulo = nuevosDatos.titulo;
        texto = nuevosDatos.texto;
    }
}
