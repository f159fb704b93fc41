/*
 * Shows up to four tournament bonus pages after a match: the result page with a win, draw or loss
 * sprite and text, and pages for goals, win streak and total wins. Each page is visible only when
 * its bonus is nonzero, and its labels are filled from localized templates.
 */
using UnityEngine;

public class UIEstadisticasTorneo : MonoBehaviour
{
    
    #region Enums
     
    public enum Resultado { VICTORIA, EMPATE, DERROTA };
  
    #endregion
    
    public string SpriteVictoria;
    public string SpriteEmpate;
    public string SpriteDerrota;
    
    public GameObject PaginaVictoria;
    public GameObject PaginaGoles;
    public GameObject PaginaVictoriasSeguidas;
    public GameObject PaginaVictoriasTotales;
    
    #region Overridden Methods
    	
	void Start ()
	{
	}
    
    #endregion
    
    #region Methods
    
    /// <summary>
    /// Hides the page when bonus is 0. Otherwise "LabelDesc" gets formato with total as {0}, in
    /// upper case, and "LabelPuntos" gets "+bonus"; other labels are untouched.
    /// </summary>
    private void ActualizarPagina(GameObject pagina, int total, int bonus, string formato)
    {
        if (bonus != 0)
        {
            NGUITools.SetActive(pagina, true);
            UILabel[] labels = pagina.GetComponentsInChildren<UILabel>();
            foreach(UILabel l in labels)
            {
                switch (l.name)
                {
                    case "LabelDesc":
                        l.text = string.Format(formato, total).ToUpper();
                        break;
                    case "LabelPuntos":
                        l.text = string.Format("+{0}", bonus).ToUpper();
                        break;
                }
            }
        }
        else
        {
            NGUITools.SetActive(pagina, false);
        }
    }

    public void Actualizar(Resultado resultado, int bonus_victoria , int goles, int bonus_goles, int victorias_seguidas, int bonus_victorias_seguidas, int victorias_totales, int bonus_victorias_totales)
    {
		// If the result page has no UISprite, the description template stays empty, so the result
		// page shows an empty description.
		UISprite spRes = PaginaVictoria.GetComponentInChildren<UISprite>();

		string formato = string.Empty;
		if (spRes != null)
		{
			switch (resultado)
			{
				case Resultado.DERROTA:
					spRes.spriteName = SpriteDerrota;
					formato = I18N.GetString("finalreto_torneos_resultado_derrota");
					break;
				case Resultado.VICTORIA:
					formato = I18N.GetString("finalreto_torneos_resultado_victoria");
					spRes.spriteName = SpriteVictoria;
					break;
				case Resultado.EMPATE:
					formato = I18N.GetString("finalreto_torneos_resultado_empate");
					spRes.spriteName = SpriteEmpate;
					break;
			}
		}
		
		string goles_formato = I18N.GetString("finalreto_torneos_goles");
		string racha_formato = I18N.GetString("finalreto_torneos_racha");
		string totales_formato = I18N.GetString("finalreto_torneos_totales");
		
        // The result page gets total 0 because its template has no count.
        ActualizarPagina(PaginaVictoria, 0, bonus_victoria, formato);
        ActualizarPagina(PaginaGoles, goles, bonus_goles, goles_formato);
        // The count is added in parentheses; a streak of 3 adds " (3)" after the localized text.
        ActualizarPagina(PaginaVictoriasSeguidas, victorias_seguidas, bonus_victorias_seguidas, racha_formato + " ({0})");
        ActualizarPagina(PaginaVictoriasTotales, victorias_totales, bonus_victorias_totales, totales_formato + " ({0})");
        
     }
    #endregion
}
