/*
 * Shows a starting league as a clickable entry: assigning MiLiga sets the upper-cased name and
 * loads the country image from the CDN, and a click notifies GUISeleccionarLiga and then plays the
 * active tweens.
 */
using UnityEngine;

public class SelectorLiga : MonoBehaviour 
{
    public UILabel NombreLiga;
    public UIRemoteTexture ImagenPais;
    public GUISeleccionarLiga Controlador;

    private Liga.LigaInicial _ligaInicial;

    public Liga.LigaInicial MiLiga
    {
        get
        {
            return _ligaInicial;
        }

        set
        {
            _ligaInicial = value;
            Actualizar(_ligaInicial);
        }
    }

    private void Actualizar(Liga.LigaInicial liga)
    {
        // A null league leaves the entry unchanged.
        if (liga != null)
        {
            NombreLiga.text = liga.nombre.ToUpper();
            ImagenPais.LoadTexture(Config.CDN, liga.imagen);
        }
    }

    

	// Use this for initialization
	void Start () 
    {
        Reset();	
	}

    void OnClick()
    {
        if (Controlador != null)
        {
            Controlador.SeleccionarLiga(this);
        }

        // Unlike the team selector, the entry activates itself after notifying the controller.
        Activar();
    }

    /// <summary>
    /// Tween group 1 plays opposite to activo when invert_fader is set, which Reset uses at Start.
    /// </summary>
    void SetActivo(bool activo, bool invert_fader, bool reset)
    {
        // Activamos los tweens
        UtilidadesNGUI.PlayAllTweens(gameObject, activo, reset);

        // Como este tiene tweens varios, aplicamos el tween del grupo 1 de forma (in)dependiente
        UtilidadesNGUI.PlayAllTweens(gameObject, (invert_fader) ? !activo : activo, reset, 1);
    }

    public void Activar()
    {
        SetActivo(true, false, false);
    }

    public void Desactivar()
    {
        SetActivo(false, false, false);
    }

    public void Reset()
    {
        SetActivo(false, true, false);
    }
}
