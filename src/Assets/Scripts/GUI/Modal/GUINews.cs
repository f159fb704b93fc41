/*
 * Shows a news window. Entering the state shows a loading indicator and gets a news list, either
 * the player's stored first newspaper or one fetched by a coroutine. Both paths end in
 * CargarNoticias. That callback closes the window when the list is empty, queues the error on
 * failure or a count mismatch, and otherwise fills the list, refreshes the date and starts the
 * window animation.
 */
using System;
using System.Globalization;
using UnityEngine;

public class GUINews : GUIEstadoBase
{
		public UITweener AnimacionVentana;
	
		public UILabel lbFecha;
	
		public string EstadoRetorno;
		
		public bool MensajeSiSinNoticias;	
		
		public bool NoticiasIniciales;
	
		public ListaNoticias noticias;
	
		public override void BeginState ()
		{
				base.BeginState ();
				ConfigurarComponentes ();
				pnFullScreen.MostrarLoading (true);
				
				if(NoticiasIniciales)
				{
					// Hands the stored first newspaper straight to the same callback the network
					// path uses.
					CargarNoticias(new ErrorRedBase(), DatosJugador.Jugador.PrimerPeriodico);
				}
				else
				{
					StartCoroutine (UtilidadesRedNews.GetListaNoticias (CargarNoticias));
				}			
		}
		
		public override void EndState ()
		{
				base.EndState ();
				pnFullScreen.OcultarFondo ();
				AnimacionVentana.enabled = false;
		}
		
		public void CargarNoticias (ErrorRedBase error, ListaNoticias _news)
		{
				pnFullScreen.MostrarLoading (false);
				if (error.isOK)
				{
						if (_news == null || _news.listado == null || _news.listado.Count == 0)
						{
								ErrorRedBase sinnoticias = null;
								if (Config.Localizacion != null){
										sinnoticias = Config.Localizacion.GetMensaje ("aviso_sinnoticias");
								}
								if(MensajeSiSinNoticias && sinnoticias!=null){
										ColaMensajes.EncolarMensajeBasicoServer (sinnoticias);
								}
										
							
								OnCerrar ();
								return;
						}
				}
	
				// A non-empty list reaches here only when error.isOK is true. It is copied only
				// when its count matches the count already held, for example 3 received against 3
				// held.
				if (!error.isOK || _news.listado.Count != noticias.listado.Count)
						
				{
						ColaMensajes.EncolarMensajeBasicoServer (error);
						return;					
				}
		
				noticias.RellenarDatos (_news);
	
				
				ConfigurarComponentes ();
				
				AnimacionVentana.enabled = true;
				
				pnFullScreen.MostrarFondoNegroAlpha ();
		}
		
		public void ConfigurarComponentes ()
		{
			
			CultureInfo culture = null;
			Idioma dde = Config.Configuracion != null ? Config.Configuracion.GetIdiomaActual () : null;
			if(dde != null){
					culture = CultureInfo.CreateSpecificCulture (dde.locale);
			}
			if( culture!=null){
					// Uses the current language's short date pattern. Without a language,
					// ToShortDateString uses the thread's current culture.
					lbFecha.text = DateTime.Today.ToString (culture.DateTimeFormat.ShortDatePattern);
			}else{
					lbFecha.text = DateTime.Today.ToShortDateString();
			}
			noticias.ActualizarComponentes();
		}
		
		public void OnCerrar ()
		{
				StateManager.Instance.currentState = EstadoRetorno;
				AnimacionVentana.Toggle ();
				AnimacionVentana.eventReceiver = null;
		}
		
}
