/*
 * Promo code screen: takes a code, shows a waiting panel while the server redeems it, then shows
 * the reward or the server error.
 */
using UnityEngine;

public class GUICodigosPromocionales : GUIEstadoBase {
	
	public UIInput inCodigo;
	public GameObject PanelCodigo;
	public GameObject PanelEspera;
	
	public override void BeginState ()
	{
		base.BeginState ();
		
		Reset ();
	}
	
	/// <summary>
	/// Used on entry and after a successful redemption: shows the input panel, hides the waiting
	/// panel and clears the code.
	/// </summary>
	private void Reset()
	{
		NGUITools.SetActive(PanelCodigo, true);
		NGUITools.SetActive(PanelEspera, false);
		inCodigo.text = string.Empty;
	}
	
	public void OnVolver()
	{
		StateManager.Instance.currentState = "GUIOpciones";
	}
	
	public void OnAceptar()
	{
		// Empty input is ignored; no request is sent.
		if (!string.IsNullOrEmpty(inCodigo.text))
		{
			NGUITools.SetActive(PanelCodigo, false);
			NGUITools.SetActive(PanelEspera, true);
			
			StartCoroutine(UtilidadesRedCupones.CanjearCupon(inCodigo.text, CodigoEnviado));
		}
	}
	
	public void CodigoEnviado(ErrorRedBase error, RecompensaMision recompensa)
	{
		// The panels are restored on both success and failure. On failure the typed code is kept
		// so the player can retry.
		NGUITools.SetActive(PanelCodigo, true);
		NGUITools.SetActive(PanelEspera, false);
		
		if (error.isOK)
		{
			ColaMensajes.EncolarMensajeObtencionesRecompensasGenerico(recompensa, error.titulo, error.mensaje, null, error.imagen);
			
			GA.API.Design.NewEvent("CodigoPromoValido");
			
			// Analytics events for shields and credits are sent only when the reward actually
			// contains them.
			if (recompensa.escudos > 0) {
				GA.API.Design.NewEvent ("EscudosGanados:CodigoPromo", recompensa.escudos);
			}
			
			if (recompensa.creditos > 0) {
				GA.API.Design.NewEvent ("DineroGanado:CodigoPromo", recompensa.creditos);
			}
			
			Reset ();					
		}
		else
		{
			
			ColaMensajes.EncolarMensajeBasico(error.mensaje);
		}
	}
}
