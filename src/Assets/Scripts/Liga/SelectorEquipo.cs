/*
 * Shows one team offer as a clickable cell. Assigning Oferta fills the team, division, money,
 * shields, position and seasons labels, the crest, the country flag and the premium frame, and a
 * click forwards the cell to GUISeleccionarEquipo. Activar, Desactivar and Reset play the cell's
 * tweens, with Reset running at Start.
 */
using UnityEngine;

public class SelectorEquipo : MonoBehaviour 
{
    public GUISeleccionarEquipo Controlador;
    
    public UILabel LabelEquipoDivision;
    
    public GameObject goDinero;    
    public UILabel LabelDinero;
    
    public GameObject goEscudos;
    public UILabel LabelEscudos;

    public UILabel LabelTemporadas;
    
    public UILabel LabelPosicion;

    public GameObject Brillo;
    public GameObject Flecha;

    public GameObject Escudo;
    public GameObject BanderaPais;
    
    public UISprite spMarco;

	private Liga.OfertaEquipo _oferta;

    public Liga.OfertaEquipo Oferta
    {
        get
        {
            return _oferta;
        }

        set
        {
            _oferta = value;
            ActualizarOferta(_oferta);
        }
    }

    private void ActualizarOferta(Liga.OfertaEquipo oferta)
    {
		if (oferta != null)
		{
            LabelEquipoDivision.text = oferta.datosequipo.nombreequipo + " " + oferta.nombredivision;

            LabelDinero.text = "+" + oferta.creditos.ToString("N0");
            // The money and shield groups are shown only for positive amounts; zero hides them.
            NGUITools.SetActive(goDinero, oferta.creditos > 0);

            LabelEscudos.text = "+" + oferta.escudos.ToString("N0");
            NGUITools.SetActive(goEscudos, oferta.escudos > 0);

            if (LabelPosicion)
                LabelPosicion.text =  string.Format(I18N.GetString("oferta_formato_puestomultioferta"), oferta.puesto.ToString()).ToUpper(); 

            // Picks one of four text keys: the repor variants when the offer comes from the
            // account's current team, the por variants otherwise, and the plural key when
            // temporadas exceeds 1, so a one-season offer from another team uses
            // oferta_formato_portemporada.
            LabelTemporadas.text = string.Format(I18N.GetString( (Config.Cuenta != null && oferta.datosequipo.idequipo == Config.Cuenta.equipoactual.idequipo) ? (oferta.temporadas > 1) ? "oferta_formato_reportemporadas" : "oferta_formato_reportemporada" : (oferta.temporadas > 1) ? "oferta_formato_portemporadas" : "oferta_formato_portemporada"), oferta.temporadas.ToString()).ToUpper();
			
			UIEscudoConfigurable es = Escudo.GetComponentInChildren<UIEscudoConfigurable>();			
			if (es != null)
			{
				// An image crest takes precedence over a JSON crest; with neither, only a warning
				// is logged.
				if (oferta.datosequipo.imagenescudo != null)
				{
					es.Configurar(oferta.datosequipo.imagenescudo);
				}
				else if (oferta.datosequipo.jsonescudo != null)
				{
					es.Configurar(oferta.datosequipo.jsonescudo);
				}
				else 
				{
					PRINOTRADebug.LogWarning("SelectorEquipo: No pude encontrar ningún escudo para el equipo " + oferta.datosequipo.nombreequipo);					
				}
			}
			
			if (BanderaPais != null)
			{
                UIRemoteTexture rt = BanderaPais.GetComponentInChildren<UIRemoteTexture>();
				if (rt != null)
				{
					rt.LoadTexture(Config.CDN, oferta.imagenpais);
				}
			}

            if (spMarco != null)
            {
                spMarco.spriteName = (oferta.isPremium) ? "celda-oferta-premium" : "celda-oferta";
            }
		}
		else
		{
			// A null offer leaves the previous labels in place.
			Debug.LogWarning("SelectorEquipo:ActualizarOferta. Oferta es null!");
		}
            
    }

	void Start () 
	{
        Reset();
	}

	void OnClick()
	{
        if (Controlador != null)
        {
            Controlador.SeleccionarEquipo(this);
        }		
	}

    /// <summary>
    /// Plays the object's tweens in direction activo, then tween group 1 in that direction or, with
    /// invert_fader, the opposite one; Reset therefore runs group 1 forward while deactivating.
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
