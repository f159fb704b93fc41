/*
 * Fills one prize row with a position-range label, a "+amount" label per reward type, a promotion
 * or relegation badge and a tinted decoration. Reward groups worth zero are destroyed rather than
 * hidden, and so is the badge when the prize has no promotion or relegation.
 */
using UnityEngine;

public class WidetsPremioLiga : MonoBehaviour
{
    public UILabel lbRango;
	public UISprite Adorno;
	
    public GameObject escudos;
    public UILabel lbEscudos;
    public GameObject fama;
    public UILabel lbFama;
    public GameObject habilidad;
    public UILabel lbPuntosHabilidad;
    public GameObject dinero;
    public UILabel lbDinero;

    public GameObject AscensoDescenso;
    public UISprite spAscensoDescenso;
    public UILabel lbAscensoDescenso;


    public void Asignar(PremioLiga premio, Color colorAdorno)
	{
        // Equal bounds are checked first, so posmin 3 and posmax 3 print a single position; a
        // posmax of 0 with a different posmin uses the format that takes only posmin.
        if (premio.posmin == premio.posmax)
		{
		    lbRango.text = string.Format(I18N.GetString("torneos_premios_formatorangounico"), premio.posmin.ToString());
        }
        else if (premio.posmax == 0)
        {
            lbRango.text = string.Format(I18N.GetString("torneos_premios_formatorangoindefinidomax"), premio.posmin.ToString());
        }
		else
		{
		    lbRango.text = string.Format(I18N.GetString("torneos_premios_formatorangos"), premio.posmin.ToString(), premio.posmax.ToString());
        }
        // N0 adds group separators and drops decimals, so 12345 prints as +12,345 under an English
        // culture. Each label is written before its zero check.
        lbEscudos.text = "+" + premio.escudos.ToString("N0");
        if (premio.escudos == 0)
        {
            DestroyImmediate(escudos);
        }
        lbFama.text = "+" + premio.fama.ToString("N0");
        if (premio.fama == 0)
        {
            DestroyImmediate(fama);
        }
        lbPuntosHabilidad.text = "+" + premio.puntoshabilidad.ToString("N0");
        if (premio.puntoshabilidad == 0)
        {
            DestroyImmediate(habilidad);
        }
        lbDinero.text = "+" + premio.creditos.ToString("N0");
        if (premio.creditos == 0)
        {
            DestroyImmediate(dinero);
        }

        // Descenso takes priority over Ascenso1, and a prize with neither gets the third sprite.
        // Sprite and text are set even when the badge block is destroyed just below.
        spAscensoDescenso.spriteName = (premio.Descenso) ? "Icon-Premio-bajar-categoria" : (premio.Ascenso1) ? "Icon-Premio-subir-a-primera" : "Icon-Premio-subir-a-segunda";
        lbAscensoDescenso.text = ((premio.Descenso) ? I18N.GetString("ligas_descenso") : I18N.GetString("ligas_ascenso")).ToUpper();
        if (!premio.AscensoDescenso)
        {
            DestroyImmediate(AscensoDescenso);
        }

        Adorno.color = colorAdorno;
	}
}
