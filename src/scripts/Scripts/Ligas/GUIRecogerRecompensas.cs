/*
 * Fills the end-of-league or end-of-cup reward screen from the prize won and the final position,
 * and shows the cup trophy block only for cups. A serializable holder groups the cup-only objects
 * and the two trophy textures.
 */
using System;
using UnityEngine;

public class GUIRecogerRecompensas : MonoBehaviour
{
	public UILabel lbTitulo;
	
	public UILabel lbPosicion;
	public UILabel lbMensajeResultado;
	public UITable tablaElementos;
	
	public GameObject escudos;
	public UILabel lbEscudos;
	public GameObject fama;
	public UILabel lbFama;
	public GameObject habilidad;
	public UILabel lbPuntosHabilidad;
	public GameObject dinero;
	public UILabel lbDinero;

    public WidgetsRecompensasEspecialCopa elementosCopa;
	
	public void Asignar(PremioLiga premioGanado, int posicion, bool copa=false)
	{
		// Reward groups worth zero are destroyed, and each label is written before that check.
		if (premioGanado != null)
		{
            lbEscudos.text = "+" + premioGanado.escudos.ToString("N0");
            if (premioGanado.escudos == 0)
            {
                DestroyImmediate(escudos);
            }
            lbFama.text = "+" + premioGanado.fama.ToString("N0");
            if (premioGanado.fama == 0)
            {
                DestroyImmediate(fama);
            }
            lbPuntosHabilidad.text = "+" + premioGanado.puntoshabilidad.ToString("N0");
            if (premioGanado.puntoshabilidad == 0)
            {
                DestroyImmediate(habilidad);
            }
            lbDinero.text = "+" + premioGanado.creditos.ToString("N0");
            if (premioGanado.creditos == 0)
            {
                DestroyImmediate(dinero);
            }
			// In a league, positions 6 and better get the good message and the rest get the poor
			// one; in a cup, position 1 is champion and any other value is runner-up.
			if (!copa)
			    lbMensajeResultado.text = string.Format(I18N.GetString((posicion <= 6) ? "ligas_premiobueno" : "ligas_premiomalo"), posicion).ToUpper();
			else
				lbMensajeResultado.text = string.Format(I18N.GetString((posicion == 1) ? "ligas_copa_campeon" : "ligas_copa_subcampeon"), posicion).ToUpper();
        }
		else
        {
            // With no prize, every reward group is removed and the poor-result message is used for
            // leagues and cups alike.
            DestroyImmediate(escudos);
            DestroyImmediate(fama);
            DestroyImmediate(habilidad);
            DestroyImmediate(dinero);
            lbMensajeResultado.text = string.Format(I18N.GetString("ligas_premiomalo"), posicion).ToUpper();
        }

		lbTitulo.text = I18N.GetString((copa) ? "ligas_fincopa" : "ligas_finliga").ToUpper();
        // Cups show no position number.
        lbPosicion.text = (copa) ? string.Empty : posicion.ToString();

        NGUITools.SetActive(elementosCopa.goEspecialesCopa, copa);
        if (copa)
        {
            elementosCopa.trofeo.material.mainTexture = (posicion == 1) ? elementosCopa.texturaCampeon : elementosCopa.texturaSubcampeon;
        }
	}

    /// <summary>
    /// Hides only the cup block; reward groups destroyed by Asignar are not restored.
    /// </summary>
    public void Ocultar()
    {
        NGUITools.SetActive(elementosCopa.goEspecialesCopa, false);
    }

   
}

/// <summary>
/// Serializable, so the four cup references appear in the inspector as one nested group inside
/// GUIRecogerRecompensas.
/// </summary>
[Serializable]
public class WidgetsRecompensasEspecialCopa
{
    public GameObject goEspecialesCopa;
    public MeshRenderer trofeo;
    public Texture2D texturaCampeon;
    public Texture2D texturaSubcampeon;
}
