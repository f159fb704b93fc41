/*
 * Shows the trailer window that offers a rewarded video. Entering plays the window tweens forward,
 * and closing plays them backward and waits for their length before returning home. OnVerTrailer
 * remembers the cached ad's timestamp and shows it. For one provider it also registers a
 * completion callback, so an unskipped video sends that timestamp to claim the reward.
 * OnSetRecompensa then shows the result and adds the reward to the local resources.
 */
using UnityEngine;
using System.Collections;

public class GUIVerTrailer : GUIEstadoBase {
    public UITweener AnimacionVentana = null;
	int _videoTimestamp = 0;
    
    public void OnCerrar()
    {
        // Restarting by name keeps repeated close taps from running two closing sequences.
        StopCoroutine("Cerrar");
        StartCoroutine("Cerrar");
    }

    public override void BeginState () {
        base.BeginState ();
        UtilidadesNGUI.PlayAllTweensNoRec(AnimacionVentana.gameObject,true,true);
    }

    public IEnumerator Cerrar()
    {
        yield return new WaitForSeconds(UtilidadesNGUI.PlayAllTweens(AnimacionVentana.gameObject, false, true));
        StateManager.Instance.currentState = "GUIPrincipal";
    }
    
	public void OnVerTrailer()
	{
		if (AdManager.Instance.IsReady("video"))
		{
			AdManager.AdShow cachedAd = AdManager.Instance.GetAd("video");
			if (cachedAd != null)
			{
				_videoTimestamp = cachedAd.timestamp;
				// The completion callback is registered only for this provider, so videos from
				// other providers never reach OnFinalizarVideoAd or the reward request.
				if (cachedAd.provider.ToLower().Trim() == "everyplay")
				{
					ApplifierImpactMobile.setVideoCompletedDelegate(OnFinalizarVideoAd);
				}
				AdManager.Instance.CheckAndShow("video");
			}
			else
			{
				Debug.LogWarning("OnVerTrailer: ad is null !");
			}
		}
		else
		{
			OnCerrar();
		}
	}

	/// <summary>
	/// Both outcomes log that the video was shown. Only an unskipped video claims the reward, using
	/// the timestamp stored when it started.
	/// </summary>
	private void OnFinalizarVideoAd(string itemkey,bool skip)
	{
		// Si no se ha skippeado el video
		if (!skip)
		{
			GA.API.Design.NewEvent("Video:Mostrado");
			GA.API.Design.NewEvent("Video:Terminado");
			pnFullScreen.MostrarLoading(true);
			StartCoroutine(UtilidadesRedCupones.SetRecompensaVideo(itemkey,_videoTimestamp,OnSetRecompensa));
		}
		else
		{
			GA.API.Design.NewEvent("Video:Mostrado");
			GA.API.Design.NewEvent("Video:Saltado");
			Debug.LogWarning("OnFinalizarVideoAd: Ad skipped !");
		}
	}

	private void OnAceptarForm(bool acept)
	{
		OnCerrar();
	}
	
	private void OnSetRecompensa(ErrorRedBase error,RecompensaMision recompensa)
	{
		pnFullScreen.MostrarLoading(false);
		if (error.isOK)
		{
			GA.API.Design.NewEvent("Video:RecompensaOK");
			ErrorRedBase mensaje = Config.Localizacion.GetMensaje("regalo_video_exito");
			if (mensaje != null)
			{
				ColaMensajes.EncolarMensajeObtencionesRecompensasGenerico(recompensa,mensaje.titulo,mensaje.mensaje,OnAceptarForm,mensaje.imagen);
			}
			else
			{
				OnCerrar();
			}
			
			// Ajustamos los resultados a los que hay en pantalla
			if (recompensa != null)
			{
				if (recompensa.escudos > 0)
				{
					GA.API.Design.NewEvent("EscudosGanados:VideoRecompensa");
					DatosJugador.Jugador.recursos.escudos += recompensa.escudos;
				}
				if (recompensa.creditos > 0)
				{
					GA.API.Design.NewEvent("DineroGanado:VideoRecompensa");
					DatosJugador.Jugador.recursos.dinero += recompensa.creditos;
				}
				if (recompensa.fama > 0)
				{
					DatosJugador.Jugador.recursos.fama += recompensa.fama;
				}
			}
			else
			{
				Debug.LogWarning("OnSetRecompensa: Recompensa == null !");
			}
		}
		else
		{
			GA.API.Design.NewEvent("Video:RecompensaFalla");
			ColaMensajes.EncolarMensajeBasicoServerConfirmacion(error,OnAceptarForm);
		}
	}
}
