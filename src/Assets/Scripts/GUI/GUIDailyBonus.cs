using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;


/// <summary>
/// Gui que implementa el comportamiento del Daily Bounus
/// </summary>
public class GUIDailyBonus : GUIEstadoBase 
{
	/// <summary>
	/// El panel que contien la info del dailybonus
	/// </summary>
	public GameObject Panel;
	/// <summary>
	/// Los widgets con los premios
	/// </summary>
	public WidgetsPremiosDailyBonus[] widgetsPremios;
	/// <summary>
	/// Boton en la pagina del futuro premio para cerrar sin recoger y volver a la principal
	/// </summary>
	public GameObject btnSalir;
	/// <summary>
	/// Boton en la pagina del premio de hoy para recoger premio
	/// </summary>
	public GameObject btnRecoger;
	/// <summary>
	/// Panel que muestra el premio de hoy
	/// </summary>
	public GameObject RecompensaHoy;
	/// <summary>
	/// Widgets del premio de hoy
	/// </summary>
	public WidgetsPremiosDailyBonus widgetsPremioHoy;

	/// <summary>
	/// Animación del desvelado del premio obtenido
	/// </summary>
	public GameObject anDesvelar;

	/// <summary>
	/// Total de premios por mes
	/// </summary>
	private const int totalPremios=5;
	/// <summary>
	/// Los datos del daily bonus del usuario
	/// </summary>
	private DatosDailyBonus premios;

	/// <summary>
	/// Clase con los datos del Daily Bonus
	/// </summary>
	public class DatosDailyBonus
	{
		/// <summary>
		/// Lista con los premios conseguidos hasta el momento
		/// </summary>
		public List<PremioDailyBonus> premios;

		/// <summary>
		/// Datos del jugador de recursos
		/// </summary>
		public Jugador_Recursos recursos;
		
		public int siguientebonus;

		/// <summary>
		/// Devolvemos si tenemos datos
		/// </summary>
		/// <value><c>true</c> if is ready; otherwise, <c>false</c>.</value>
		public bool isReady{
			get{
				return (premios!=null && premios.Count>0);
			}
		}
	}

	/// <summary>
	/// Clase con los posibles premios
	/// </summary>
	public class PremioDailyBonus
	{
		/// <summary>
		/// El nombre/info del premio
		/// </summary>
		public string nombre;

		/// <summary>
		/// La info de la imagen del premio
		/// </summary>
		public ImagenCacheable imagen;

		/// <summary>
		/// Indica si es el premio obtenido hoy
		/// </summary>
		public bool obtenidohoy;
		public int fama;
		public int dinero;
		public int escudos;
	}

	/// <summary>
	/// Widgets usados en los dias pasados y futuro
	/// </summary>
	[System.Serializable]
	public class WidgetsPremiosDailyBonus{
		public UILabel lbNombre;
		public UIRemoteTexture spImagen;
		public UITweener anSello;
		public GameObject spResalteDia;
	}

	public override void Awake ()
	{
		base.Awake ();
		if (Panel!=null)
			NGUITools.SetActive(Panel,false);
	}

	public override void BeginState ()
	{
		base.BeginState ();
		pnFullScreen.MostrarLoading(true);
		if (DatosJugador.Jugador.PrimerDailyBonus!=null){
			CargarDatos(new ErrorRedBase(),DatosJugador.Jugador.PrimerDailyBonus);
			DatosJugador.Jugador.PrimerDailyBonus=null;
		}else{
			StartCoroutine(GetDailyBonus(CargarDatos));
		}
	}


	public override void EndState ()
	{
		base.EndState ();
		pnFullScreen.OcultarFondo();
		if (Panel!=null)
			NGUITools.SetActive(Panel.gameObject,false);		
	}

	/// <summary>
	/// Cierra y vuelve a la principal
	/// </summary>
	public void OnCerrar(){
		StateManager.Instance.currentState="GUIPrincipal";
	}
	
	/// <summary>
	/// Carga los datos del DailyBonus
	/// </summary>
	/// <param name="error">Error en la recepción</param>
	/// <param name="prD">Datos recibidos</param>
	private void CargarDatos(ErrorRedBase error,DatosDailyBonus prD){
		if (error.isOK){
			DatosJugador.Jugador.SiguienteDailybonus=System.DateTime.Now.AddSeconds(prD!=null?prD.siguientebonus:60*60*24);
			if (prD==null){
				OnCerrar();
				return;
			}
			premios=prD;
			pnFullScreen.MostrarLoading(false);
			pnFullScreen.MostrarFondo("fondocrearavatar");
			if (Panel!=null)
				NGUITools.SetActive(Panel.gameObject,true);		
			NGUITools.SetActive(btnRecoger,true);
			NGUITools.SetActive(btnSalir,false);
			NGUITools.SetActive(RecompensaHoy,false);
			RecargarDias(true);
			
			GA.API.Design.NewEvent("DailyBonus");
			foreach (PremioDailyBonus pr in prD.premios) {
				if (pr.obtenidohoy) {
					if (pr.fama > 0)
						GA.API.Design.NewEvent("FamaGanada:DailyBonus", pr.fama);
					if (pr.escudos > 0)
						GA.API.Design.NewEvent("EscudosGanados:DailyBonus", pr.escudos);
					if (pr.dinero > 0)
						GA.API.Design.NewEvent("DineroGanado:DailyBonus", pr.dinero);
				}
			}
			if (prD.recursos != null)
				DatosJugador.Jugador.recursos = prD.recursos;
		}else{
			ColaMensajes.EncolarMensajeBasicoServer(error);
			OnCerrar();
		}
	}
	
	/// <summary>
	/// Carga los datos de los premios en las casillas correspondientes
	/// </summary>
	/// <param name="sinMostrar">Datos conseguidos a mostrar o futuros</param>
	private void RecargarDias(bool sinMostrar){
		int totalconseguidos = this.premios.premios.Count;
		for(int i=0; i<totalPremios; i++)
		{
			PremioDailyBonus premioTmp = null;
			if(i<totalconseguidos - 1)
				premioTmp = this.premios.premios[i];
			
			if(i == 4)
				premioTmp = this.premios.premios[totalconseguidos-1];
			
			RellenarDia(widgetsPremios[i], premioTmp, sinMostrar, i == 4);
		}
	}
	
	/// <summary>
	/// Rellena un dia con los datos, si sinMostrar, sólo pone los datos que no se compraron
	/// </summary>
	/// <param name="widget">Widget a rellenar.</param>
	/// <param name="premio">Premio a rellenar (puede ser null si no hay)</param>
	/// <param name="sinMostrar">Si es <c>true</c> sin mostrar.</param>
	/// <param name="final">Indica si el widget se esta poniendo en la ultima casilla</param>
	private void RellenarDia(WidgetsPremiosDailyBonus widget,PremioDailyBonus premio,bool sinMostrar,bool final){
		if (premio==null){
			widget.lbNombre.text=string.Empty;
			if (widget.spResalteDia!=null)
				NGUITools.SetActive(widget.spResalteDia,false);				
			NGUITools.SetActive(widget.anSello.gameObject,false);	
		}else{
			if (sinMostrar && !premio.obtenidohoy || !sinMostrar && premio.obtenidohoy){
				widget.lbNombre.text=premio.nombre;
				if (premio.imagen!=null)
					widget.spImagen.LoadTexture(Config.CDN,premio.imagen);
				if (!final || premio.obtenidohoy){
					NGUITools.SetActive(widget.anSello.gameObject,true);
					if (premio.obtenidohoy)
						widget.anSello.enabled=true;
				}
				else
					NGUITools.SetActive(widget.anSello.gameObject,false);	
			}
			if (sinMostrar && premio.obtenidohoy){
				widget.lbNombre.text=string.Empty;
				NGUITools.SetActive(widget.anSello.gameObject,false);	
				widgetsPremioHoy.lbNombre.text=premio.nombre;
				widgetsPremioHoy.spImagen.LoadTexture(Config.CDN,premio.imagen);
			}
			if (widget.spResalteDia!=null)
				NGUITools.SetActive(widget.spResalteDia,premio.obtenidohoy);				
		}
	}

	/// <summary>
	/// Debería de llamarse al pulsar el botón de recoger el premio para pasar a la
	/// gui del premio (RecompensaHoy)
	/// </summary>
	public void OnRecoger(){
		NGUITools.SetActive(btnRecoger,false);
		NGUITools.SetActive(btnSalir,true);
		NGUITools.SetActive(RecompensaHoy,true);		
		RecargarDias(false);
		if (anDesvelar!=null)
			UtilidadesNGUI.PlayAllTweens(anDesvelar,true,true);
	}

	/// <summary>
	/// Enlace a la petición web con los datos del daily bonus
	/// </summary>
	/// <returns>Enlace</returns>
	public static IEnumerator GetDailyBonus(ComunRed.CallbackGen<DatosDailyBonus> callback){
		return ComunRed.GetDatos("home","getDailyBonus",ComunRed.GetJSONCallback<DatosDailyBonus>(callback));
	}

}
