/*
 * Drives the end-of-match screen of a challenge. On the first BeginState it caches the two player
 * rigs and takes the result from Retos, building a fixed one when none is set; ActualizarPantalla
 * then fills the score, the money and fame rewards, the item prize, the tournament bonuses, the
 * performance rating and the compared skills. Later activations only reset the cameras, idle poses
 * and background. Shared state in Retos, Torneos, DatosJugador and Config is read throughout.
 * Share buttons are shown only after a win and start coroutines that poll the social managers and
 * this instance's posting flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Groups the widgets of one reward slot; GUIFinalReto uses it for the item prize, the fame reward
/// and the money reward, toggling Contenedor and writing lbCantidad.
/// </summary>
[System.Serializable]
public class WidgetPremioRetoCarrera
{
    public GameObject Contenedor;
    public UILabel lbCantidad;
    public UIRemoteTexture spIcono;
    public UISprite spFondo;
    /// <summary>
    /// Played by PlayRecompensas to start the reward animation.
    /// </summary>
    public UITweener twArranqueAnimacion;
}

public class GUIFinalReto : GUIEstadoBase {

		public Camera CamaraJugador1;
		public Camera CamaraJugador2;
		public Transform Jugador1;
		public Transform Jugador2;
		public RenderTexture TexturaJugador1;
		public RenderTexture TexturaJugador2;
		
		/// <summary>
		/// Cached from Jugador1 on the first BeginState and used on every activation to reset the
		/// camera zoom.
		/// </summary>
		private ControlesJugador _rotarJugador1;
		private ControlesJugador _rotarJugador2;
		/// <summary>
		/// Found among Jugador1's children on the first BeginState; put back to idle on every
		/// activation.
		/// </summary>
		private Character _persoJugador1;
		private Character _persoJugador2;
		
		public WidgetPremioRetoCarrera ContenedorPremio;
		public WidgetPremioRetoCarrera RecompensaFama;
		public WidgetPremioRetoCarrera RecompensaDinero;
	
		public UIPanelPageElement PaginaExtra;
		public GameObject ExtraItem;
		public GameObject ExtraTorneo;
		public UIIncrementos Incrementos;
	
		public UIEstadisticasTorneo EstadisticasTorneo;
		public UILabel LabelPuntosTorneo;

		public GameObject LabelNombreJugador;
		public GameObject LabelNombreOponente;

		public GameObject ContenedorAtaque;
		public GameObject ContenedorDefensa;
		public GameObject ContenedorMoral;
		public GameObject ContenedorTecnica;
		public GameObject ContenedorVelocidad;
		
		public GameObject LabelResultadoJugador;
		public GameObject LabelResultadoOponente;
		public GameObject LabelResultadoFinal;
		public GameObject FondoNubesFinal;
		
		public GameObject ContenedorBotonesFinal;
		public GameObject BotonTwitter;
		public GameObject BotonFacebook;

		public UIPanelPageController ControladorTablero;
		public UIGrid TableroGoles;
		public UILabel lbCartelNoGoles;
		public GameObject PrefabLineaGol;
		
		public UIEstrellasFinalReto EstrellasCalidad;
		public UIEstrellasFinalReto EstrellasAcierto;
		public UIEstrellasFinalReto EstrellasReaccion;
		public UILabel LabelActuacion;
		public GameObject btnDetallesOponente;

		public GameObject EscudoOponente;
		public GameObject EscudoJugador;
		
		public Texture2D TexturaVictoria;
		public Texture2D TexturaDerrota;
		public Texture2D TexturaEmpate;
		
		public Color ColorVictoria;
		public Color ColorDerrota;
		public Color ColorEmpate;

		/// <summary>
		/// Result of the match being shown. Set once on the first BeginState and read by the reward
		/// display and by PlayRecompensas.
		/// </summary>
		private ResolucionTrabajo _resultadosPartido;
		
		/// <summary>
		/// Makes the caching and screen fill in BeginState run only once in the life of this
		/// component.
		/// </summary>
		private bool _firstTime = true;
		
		public Texture2D TexturaFondo;

		/// <summary>
		/// Once set by FinalizarAnimacionRecursos it stays true, so Update calls
		/// FinalizarAnimacionItems on every later frame.
		/// </summary>
		private bool terminadaAnimacionRecursos = false;

		/// <summary>
		/// Guards TwitterStatus against a second post starting while one is in progress; cleared by
		/// the tweet callback or on failure.
		/// </summary>
		private bool _postingTwitter = false;
		/// <summary>
		/// True while a Facebook post is running; the handlers below clear it and FacebookStatus
		/// polls it.
		/// </summary>
		private bool _postingFacebook = false;
		/// <summary>
		/// Set by the failure handlers; FacebookStatus checks it while waiting for login, for write
		/// permission and for the post.
		/// </summary>
		private bool _facebookFailed = false;
		
		public GUIFinalReto() {
            
		}

		public override void Start() {
			base.Start();
		}

		public Retos.Rival RivalActual { 
			get;
			set;
		}
		
		/// <summary>
		/// Switches off both player cameras while the screen is inactive; BeginState switches them
		/// back on.
		/// </summary>
		public override void EndState() {
			base.EndState();
			CamaraJugador2.enabled = false;
			CamaraJugador1.enabled = false;
		}
    
		/// <summary>
		/// The first activation caches components, picks the result and rival and builds every
		/// label; each activation, including the first, resets the zoom, cameras, idle poses and
		/// background.
		/// </summary>
		public override void BeginState() {
			base.BeginState();
			if (_firstTime)
            {
				_firstTime = false;
				
				_rotarJugador1 = Jugador1.GetComponent<ControlesJugador>();
				_rotarJugador2 = Jugador2.GetComponent<ControlesJugador>();
				
				_persoJugador1 = Jugador1.GetComponentInChildren<Character>();
				_persoJugador2 = Jugador2.GetComponentInChildren<Character>();
				
				_rotarJugador1.CambiarZoom(EPosicionesCamaraJugador.General, true);
				_rotarJugador2.CambiarZoom(EPosicionesCamaraJugador.General, true);
				
				RivalActual = Retos.RivalSeleccionado;
				
				// With no stored result, a fixed one is built: -100 credits, level 42, one shirt
				// prize with +2 speed and +1 morale, a three-goal history, and IdTrabajo set to 2,
				// so the item prize page is shown.
				if (Retos.ResultadoPartido != null)
					_resultadosPartido = Retos.ResultadoPartido;
				else
				{	
					List<PremioTrabajo> premios = new List<PremioTrabajo>();
					ImagenCacheable icon = new ImagenCacheable { ruta = "objeto-camisa9.png", version = 2 };
					Incremento inc = new Incremento { velocidad = 2, moral = 1 };
					premios.Add(new PremioTrabajo { 
						objetonuevo = new Item { nombre = "Camiseta verde-azulada de campeon del mundo", imagen = icon, incrementos = inc }
					});
					
					_resultadosPartido = new ResolucionTrabajo { creditos = -100, nivel = 42,
						premios = premios
					};
					
					Retos.HistorialGolesActual = new Retos.HistoriaGoles();
					Retos.HistorialGolesActual.AddGol("Messias", 10, true, false);
					Retos.HistorialGolesActual.AddGol("Isaias", 25, false, false);
					Retos.HistorialGolesActual.AddGol("Yo", 90, true, true);
					
					Retos.IdTrabajo = 2;
				}

				// A rival named "SINNOMBRE" at level 42 is used when none was selected.
				if (RivalActual == null)
				{
					RivalActual = new Retos.Rival{
                		nombre = "SINNOMBRE",
                		nivel = 42,
        			};
				}
        		
				pnFullScreen.MostrarFondo();
		
				// Runs only on the first activation, after the result and rival are resolved.
				ActualizarPantalla();
			}
			
			_rotarJugador1.CambiarZoom(EPosicionesCamaraJugador.General, true);
			_rotarJugador2.CambiarZoom(EPosicionesCamaraJugador.General, true);
			
			CamaraJugador1.enabled = true;
			CamaraJugador2.enabled = true;
			_persoJugador1.GoIdle();
			_persoJugador2.GoIdle();
        
			pnFullScreen.MostrarFondo(TexturaFondo);
		}

		/// <summary>
		/// Hands the chosen rig, camera and render texture to the GUIDetallesJugador found under
		/// the StateManager; does nothing if that component is absent.
		/// </summary>
		private void SetDetallesJugadorInfo(GameObject jugador, Camera camera, RenderTexture texture)
		{
			GUIDetallesJugador info = StateManager.Instance.gameObject.GetComponentInChildren<GUIDetallesJugador>();
			if (info != null)
			{
				info.CamaraJugador = camera;
				info.Jugador = jugador;
				info.TexturaCamaraJugador = texture;
			}
		}

		public void GoDetallesJugador()
		{
			// The state is switched before the details are filled in. The line after
			// SetDetallesJugadorInfo looks the component up again with no null check.
			StateManager.Instance.currentState = "GUIDetallesJugador";
			SetDetallesJugadorInfo(Jugador1.gameObject, CamaraJugador1, TexturaJugador1);
			StateManager.Instance.gameObject.GetComponentInChildren<GUIDetallesJugador>().EsJugador = true;
		}
		
		public void GoDetallesOponente()
		{
			// Opening the opponent's details is allowed only when IdTrabajo is zero or negative;
			// with a positive IdTrabajo, ActualizarDatosJugadores destroys this button.
			if (Retos.IdTrabajo <= 0)
			{
				StateManager.Instance.currentState = "GUIDetallesJugador";
				SetDetallesJugadorInfo(Jugador2.gameObject, CamaraJugador2, TexturaJugador2);
				StateManager.Instance.gameObject.GetComponentInChildren<GUIDetallesJugador>().EsJugador = false;
			}
		}
		
		public override void Update() {
			base.Update();
			
			if(terminadaAnimacionRecursos)
			{
				FinalizarAnimacionItems();			
			}
		}

		/// <summary>
		/// Writes text and color to the UILabel on obj. A null obj is ignored; an object without a
		/// UILabel only logs a warning.
		/// </summary>
		public void SetUILabelText(GameObject obj, string text, Color col)
		{
			if (obj != null)
			{
				UILabel l = obj.GetComponent<UILabel>();
				if (l != null)
				{
					l.text = text;
					l.color = col;
				}
				else
					Debug.LogWarning("SetLabelText: UILabel: Label not found for object " + obj.name);
			}
		}
		
		public void SetUILabelText(GameObject obj, string text)
		{
			if (obj != null)
			{
				UILabel l = obj.GetComponent<UILabel>();
				if (l != null)
				{
					l.text = text;
				}
				else
					Debug.LogWarning("SetLabelText: UILabel: Label not found for object " + obj.name);
			}
		}
		
		/// <summary>
		/// Fills the score, the money and fame rewards and the result banner, shows or hides the
		/// item prize page, and decides whether the final buttons show now or stay hidden until the
		/// reward animation ends.
		/// </summary>
		public void ActualizarResultadoFinal()
		{
			if (Retos.HistorialPartido != null)
			{
				SetUILabelText(LabelResultadoJugador, Retos.HistorialPartido.golesfavor.ToString());
				SetUILabelText(LabelResultadoOponente, Retos.HistorialPartido.golescontra.ToString());
			}
			
			if (_resultadosPartido.creditos != 0)
			{
				NGUITools.SetActive(RecompensaDinero.Contenedor, true);
				// Positive amounts get a "+" prefix, and negative ones keep the minus sign that
				// "N0" writes, with the group separator of the current culture; for example 1500
				// may show as "+1,500" and -100 as "-100".
				RecompensaDinero.lbCantidad.text = (_resultadosPartido.creditos>0? "+" : string.Empty) + _resultadosPartido.creditos.ToString("N0");
				GA.API.Design.NewEvent("DineroGanado:Partido:"+Retos.TipoRetoActual, _resultadosPartido.creditos);					
			}
			else
			{
				NGUITools.SetActive(RecompensaDinero.Contenedor, false);
			}
			
			// Fame is shown only when positive, while money is shown for any nonzero value.
			if (_resultadosPartido.fama > 0)
			{
				NGUITools.SetActive(RecompensaFama.Contenedor, true);
				RecompensaFama.lbCantidad.text = "+" + _resultadosPartido.fama.ToString("N0");
				GA.API.Design.NewEvent("FamaGanada:Partido:"+Retos.TipoRetoActual, _resultadosPartido.fama);
			}
			else
			{
				NGUITools.SetActive(RecompensaFama.Contenedor, false);
			}
			
			int gcon = 0, gfav = 0;
			string sufix = string.Empty;
			if (Retos.HistorialPartido != null)
			{
				gcon = Retos.HistorialPartido.golescontra;
				gfav = Retos.HistorialPartido.golesfavor;
				
				// When goals are level the penalties decide, and ":Penaltis" is added to the
				// analytics event. Example: 2-2 with penalties 4-3 gives a win event
				// "RetoGanado:<type>:Penaltis". With no match history both counts stay 0 and the
				// result is a draw.
				if (gcon == gfav)
				{
					gfav = Retos.HistorialPartido.penaltisfavor;
					gcon = Retos.HistorialPartido.penaltiscontra;
					sufix = ":Penaltis";
				}
			}
			
			
			string derrota = "empate";
			Texture2D txt = TexturaEmpate;
			Color col = ColorEmpate;
			
			if (gfav > gcon)
			{
				derrota = "victoria";
				txt = TexturaVictoria;
				col = ColorVictoria;
				GA.API.Design.NewEvent("RetoGanado:" + Retos.TipoRetoActual.ToString() + sufix);
			}
			else if (gfav < gcon)
			{
				derrota = "derrota";
				txt = TexturaDerrota;
				col = ColorDerrota;
				GA.API.Design.NewEvent("RetoPerdido:" + Retos.TipoRetoActual.ToString() + sufix);
			}
			else
				GA.API.Design.NewEvent("RetoEmpatado:" + Retos.TipoRetoActual.ToString());
			
			SetUILabelText(LabelResultadoFinal, I18N.GetString(derrota).ToUpper(), col);
			
			UITexture uit = FondoNubesFinal.GetComponent<UITexture>();
			uit.mainTexture = txt;
			
			// The extra page starts hidden; it is shown again here when there is an item prize,
			// and by ActualizarEstadisticas for tournaments.
			NGUITools.SetActive(PaginaExtra.gameObject, false);
			
			// Only the first prize in the list is shown. The tournament page is destroyed so the
			// extra page holds the item, then the board is moved to page 3.
			if (Retos.IdTrabajo >= 0 && _resultadosPartido.premios != null && _resultadosPartido.premios.Count>0)
			{
				NGUITools.SetActive(PaginaExtra.gameObject, true);
				
				Destroy(ExtraTorneo);
				StartCoroutine(ReposicionarATorneos());
				
				PremioTrabajo premio = _resultadosPartido.premios[0];
				NGUITools.SetActive(ContenedorPremio.Contenedor, true);
				ContenedorPremio.lbCantidad.text = premio.objetonuevo.nombre.ToString();
				if (premio.objetonuevo.imagen != null)
					ContenedorPremio.spIcono.LoadTexture(Config.CDN, premio.objetonuevo.imagen);
				
				Incrementos.Configurar(premio.objetonuevo.incrementos, true);
			}
			else
			{
				NGUITools.SetActive(ContenedorPremio.Contenedor, false);
			}
	
			// When both credits and fame are nonzero the buttons stay hidden, to be shown later by
			// FinalizarAnimacionItems through Update; otherwise they are shown at once.
			if (_resultadosPartido.creditos != 0 && _resultadosPartido.fama != 0)
			{
				NGUITools.SetActive(ContenedorBotonesFinal, false);
			}
			else
			{
				FinalizarAnimacionItems();		
			}
		}
		
		/// <summary>
		/// Order matters: ActualizarResultadoFinal hides the extra page before
		/// ActualizarEstadisticas may show it again for a tournament.
		/// </summary>
		public void ActualizarPantalla()
		{
			ActualizarResultadoFinal();
			ActualizarEstadisticas();
			ActualizarDatosJugadores();
		}
		
		/// <summary>
		/// Rates quality as accumulated points over the sum of the five base skills, as a
		/// percentage clamped to -100..100. Example: 30 points over skills summing to 150 gives 20.
		/// A zero sum with positive points gives infinity, which clamps to 100. Only the mean from
		/// the config is returned; the star widgets are not updated here.
		/// </summary>
		public float CalcularEstrellasCalidad()
		{
			Jugador_Habilidades habPlayer = DatosJugador.Jugador.habilidades;
			
			float max_evaluacion = habPlayer.ataque + habPlayer.defensa + habPlayer.moral + habPlayer.tecnica + habPlayer.velocidad;
			float porcentaje_calidad = (Retos.HistorialPartido.puntos_acumulados / max_evaluacion) * 100f;
			porcentaje_calidad = Mathf.Clamp(porcentaje_calidad, -100f, 100f);
			
			float media = 0f;
			float estrellas_calidad = Config.ConfigActual.config.GetCalidad(porcentaje_calidad, out media);
			
			Debug.Log(string.Format("CalcularEstrellasCalidad: Porcentaje {0} Estrellas {1} Media {2}", porcentaje_calidad, estrellas_calidad, media));

			return media;
		}
		
		/// <summary>
		/// The accumulated response is scaled by 100 before the config lookup. The stars turn green
		/// at 2.5 or more and red below.
		/// </summary>
		public float CalcularEstrellasReaccion()
		{	
			float msecs = Retos.HistorialPartido.respuesta_acumulado * 100f;
			float media = 0f;
			float estrellas_reaccion = Config.ConfigActual.config.GetReaccion(msecs, out media);
			
			EstrellasReaccion.Actualizar(estrellas_reaccion, estrellas_reaccion >= 2.5f);

			Debug.Log(string.Format("CalcularEstrellasReaccion: Porcentaje {0} Estrellas {1} Media {2}", msecs, estrellas_reaccion, media));

			return media;
		}
		
		/// <summary>
		/// Uses the count of rounds won as the accuracy value; the same 2.5-star threshold sets the
		/// star color.
		/// </summary>
		public float CalcularEstrellasAcierto()
		{
			float media = 0f;
			
			float acierto = Retos.HistorialPartido.ganadas;
			float estrellas_acierto = Config.ConfigActual.config.GetAcierto(acierto, out media);

			EstrellasAcierto.Actualizar(estrellas_acierto, estrellas_acierto >= 2.5f);
						
			Debug.Log(string.Format("CalcularEstrellasAcierto: Acierto {0} Estrellas {1} Media {2}", acierto, estrellas_acierto, media));
			
			return media;
		}

		/// <summary>
		/// Fills the tournament bonus pages from the server points when a tournament is selected.
		/// Missing streak or total-win values count as 0. The jump to the board's page 3 happens
		/// even without a tournament.
		/// </summary>
		public void ActualizarTorneos()
		{
			if (Torneos.TorneoSeleccionado != null)			
			{
                PuntosTorneo p = _resultadosPartido.puntostorneo;
				int golescon = Retos.HistorialPartido.golescontra;
				int golesfav = Retos.HistorialPartido.golesfavor;
				
				UIEstadisticasTorneo.Resultado resultado = UIEstadisticasTorneo.Resultado.EMPATE;
				if (golesfav > golescon)
					resultado = UIEstadisticasTorneo.Resultado.VICTORIA;
				else if (golesfav < golescon)
					resultado = UIEstadisticasTorneo.Resultado.DERROTA;
				
				EstadisticasTorneo.Actualizar(
					              resultado,
								  p.partido, 
								  golesfav,
								  p.goles,
								  p.racha.cantidad.GetValueOrDefault(),
								  p.racha.puntos.GetValueOrDefault(),
								  p.puntosvictorias.cantidad.GetValueOrDefault(),
								  p.puntosvictorias.puntos.GetValueOrDefault()
				);
				
				LabelPuntosTorneo.text = p.total.ToString();
			}
			
			StartCoroutine(ReposicionarATorneos());
		}
		
		/// <summary>
		/// Waits until the end of the frame, then sends the board to page 3.
		/// </summary>
		IEnumerator ReposicionarATorneos()
		{
			yield return new WaitForEndOfFrame();
			
			ControladorTablero.GotoPage(3, false);
			
			yield return null;
		}
		
		public void ActualizarEstadisticas()
		{
			if (Torneos.TorneoSeleccionado != null)			
			{
				// For a tournament the item page is destroyed, so the extra page holds the
				// tournament stats.
				NGUITools.SetActive(PaginaExtra.gameObject, true);
				Destroy(ExtraItem);
				
				ActualizarTorneos();
			}
			
			// The rating is the mean of the three config means, rounded to one decimal: 3.456
			// becomes 35 when multiplied by 10 and rounded, then 3.5.
			if (Retos.HistorialPartido != null)
			{
				float media_calidad = CalcularEstrellasCalidad();
				float media_reaccion = CalcularEstrellasReaccion();				
				float media_acierto = CalcularEstrellasAcierto();

				float media = (media_calidad + media_reaccion + media_acierto)/ 3;
				
				int estrellita = Mathf.RoundToInt(media * 10f);
				float entero = ((float)estrellita) / 10;
				
				LabelActuacion.text = entero.ToString();
			}
		}
		
		/// <summary>
		/// Writes the two values into the children labelled "Valor Jugador" and "Valor Oponente";
		/// other labels are left as they are.
		/// </summary>
		private void MostrarHabilidad(GameObject container, int jugador, int oponente)
		{
			UILabel[] labels = container.GetComponentsInChildren<UILabel>();
			foreach(UILabel l in labels)
			{
				if (l.name == "Valor Jugador")
					l.text = jugador.ToString();
				else if (l.name == "Valor Oponente")
					l.text = oponente.ToString();
			}
		}
		
		public void ActualizarDatosJugadores()
		{
			// The player's skills include current equipment. The rival starts from empty skills
			// and takes its equipment bonuses only when details are known.
			Jugador_Habilidades jug = DatosJugador.Jugador.GetHabilidadesConEquipoActual();
            
            Jugador_Habilidades opo = new Jugador_Habilidades();
			if (Retos.DetallesRival != null)
			{
				opo = new Jugador_Habilidades(Retos.DetallesRival.habilidades);
				if (Retos.DetallesRival.equipacion != null)
            		Retos.DetallesRival.equipacion.AplicarIncrementos(ref opo, Retos.DetallesRival.bonusequipo);
            }
			
			// The player's attack is paired with the rival's defense and the player's defense with
			// the rival's attack; the other three skills are compared like for like.
			MostrarHabilidad(ContenedorAtaque, jug.ataque, opo.defensa);
			MostrarHabilidad(ContenedorDefensa, jug.defensa, opo.ataque);
			MostrarHabilidad(ContenedorMoral, jug.moral, opo.moral);
			MostrarHabilidad(ContenedorTecnica, jug.tecnica, opo.tecnica);
			MostrarHabilidad(ContenedorVelocidad, jug.velocidad, opo.velocidad);
			
			string nombreOponente = string.Empty;
			if (Retos.RivalSeleccionado != null)
				nombreOponente = Retos.RivalSeleccionado.nombre.ToUpper();
					
			// "noname" is used when there is no current config.
			string nombreJugador = "noname";
			if (Config.ConfigActual != null)
				nombreJugador = Config.ConfigActual.cuenta.nombreusuario;	
				
			SetUILabelText(LabelNombreJugador, nombreJugador.ToUpper());
			SetUILabelText(LabelNombreOponente, nombreOponente);
			
			UIEscudoConfigurable ucopo = EscudoOponente.GetComponentInChildren<UIEscudoConfigurable>();
			UIEscudoConfigurable ucjug = EscudoJugador.GetComponentInChildren<UIEscudoConfigurable>();
			
			if (ucjug != null)
			{
				ucjug.ConfigurarMiEscudo();
			}
			
			if (ucopo != null)
			{
				// The rival crest comes from an image if present, else from JSON, else an error is
				// logged.
				if (Retos.DetallesRival != null)
				{
					if (Retos.RivalSeleccionado.imagenescudo != null)
						ucopo.Configurar(Retos.RivalSeleccionado.imagenescudo);
					else if (Retos.RivalSeleccionado.jsonescudo != null)
						ucopo.Configurar(Retos.RivalSeleccionado.jsonescudo);
					else
						Debug.LogError("GUIFinalReto: Me falta un escudo de un rival");
				}
				else
					Debug.LogError("GUIFinalReto: Me falta un escudo de un rival");
			}
			
			if (Retos.IdTrabajo > 0 && btnDetallesOponente != null)
				Destroy(btnDetallesOponente);
		}

		/// <summary>
		/// Checks for an ad with the "retos" key, wears the player's equipment, refreshes the
		/// equipped items when there is equipment data, then moves to the extras state.
		/// </summary>
		public void GoContinuar() {
			MonoSingleton<AdManager>.Instance.CheckAndShow("retos");
			
			var equipo = DatosJugador.Jugador.equipo;
			if (equipo != null)
			{
				equipo.DeteriorarEquipo();
				if (DatosJugador.Jugador.equipamiento != null)
				{
					DatosJugador.Jugador.equipamiento.ActualizarEquipados(DatosJugador.Jugador.equipo);
				}
			}
			
			StateManager.Instance.currentState = "GUIExtrasFinalReto";
		}

		public void GoTwitter()
		{
			StartCoroutine(TwitterStatus());
		}
		
		/// <summary>
		/// Waits for the Twitter manager to initialize, resets a failed or logged-off session, and
		/// waits while the status is NONE. On FAILED it shows an error and returns; otherwise it
		/// tweets a template chosen by challenge type.
		/// </summary>
		private IEnumerator TwitterStatus()
		{
			if (!_postingTwitter)
			{
				_postingTwitter = true;
									
				pnFullScreen.MostrarLoading(true);
				
				while (!MonoSingleton<PRINOTRATwitterManager>.Instance.IsInitilized)
				{
					yield return new WaitForEndOfFrame();
				}
				
				PRINOTRATwitterManager tw = MonoSingleton<PRINOTRATwitterManager>.Instance;
				if(tw.Status == PRINOTRATwitterManager.AuthStatus.FAILED || tw.Status == PRINOTRATwitterManager.AuthStatus.LOGGED_OFF)
				{
					tw.Reset();
				}
				
				while (tw.Status == PRINOTRATwitterManager.AuthStatus.NONE)
				{
					yield return new WaitForEndOfFrame();
				}
				
				if (tw.Status == PRINOTRATwitterManager.AuthStatus.FAILED)
				{
					ColaMensajes.EncolarMensajeBasico(I18N.GetString("tweet_fallido_titulo"), I18N.GetString("tweet_fallido_cuerpo"));
					_postingTwitter = false;
					pnFullScreen.MostrarLoading(false);
            		yield break;
				}
				
				string formato = string.Empty;
                switch (Retos.TipoRetoActual)
                {
                    case Retos.TipoReto.BOSS:
                        formato = I18N.GetString("retos_tweet_cuerpo_boss");
                        break;
    
                    case Retos.TipoReto.LIGA:
                        formato = I18N.GetString("retos_tweet_cuerpo_liga");
                        break;
    
                    case Retos.TipoReto.TORNEO:
						formato = I18N.GetString("retos_tweet_cuerpo_torneo");
                        break;
    
                    default:
                        formato = I18N.GetString("retos_tweet_cuerpo_reto");
                        break;
                }
				
				try
				{
					// The template receives rival name, goals for, goals against, member code and
					// user name as {0} to {4}. If formatting throws, the warning is logged and the
					// unformatted template is tweeted.
					formato = string.Format(formato, Retos.RivalSeleccionado.nombre, Retos.HistorialPartido.golesfavor, Retos.HistorialPartido.golescontra, Config.Cuenta.codigosocio, Config.Cuenta.nombreusuario);
				}
				catch (System.Exception exc)
				{
					Debug.LogWarning("GUIFinalReto:Twitter: Error formatting " + exc.Message);
				}

				// The callback clears the posting flag and the loading overlay whatever the
				// outcome.
				tw.Tweet(formato, delegate(bool success) {
					_postingTwitter = false;
					
					pnFullScreen.MostrarLoading(false);
					
					if (success)
					{
						ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.GetMensaje("twitter_actualizado"));
						GA.API.Design.NewEvent("Publicar:Twitter:FinalReto");
					}
					else
					{
						string fallidoTitulo = "tweet_fallido_titulo";
						string fallidoCuerpo = "tweet_fallido_cuerpo";
						ColaMensajes.EncolarMensajeBasico(I18N.GetString(fallidoTitulo).ToUpper(), I18N.GetString(fallidoCuerpo));
					}
				});
			}
		}
		
		public void GoFacebook()
		{
			StartCoroutine(FacebookStatus());
		}
		
		/// <summary>
		/// Requires no post in progress and a supported platform. It logs in and asks for write
		/// permission if needed, polling each frame and stopping with an error as soon as
		/// _facebookFailed is set. It then posts and waits until _postingFacebook is cleared.
		/// </summary>
		private IEnumerator FacebookStatus()
		{
			if (!_postingFacebook && PRINOTRAFacebookManager.Supported)
			{
				_postingFacebook = true;
				_facebookFailed = false;
				
				pnFullScreen.MostrarLoading(true);
				
				PRINOTRAFacebookManager fb = MonoSingleton<PRINOTRAFacebookManager>.Instance;
				// This object is given to the Facebook manager; the public Facebook handlers below
				// are the only code shown that sets _facebookFailed.
				fb.SetDelegateGameObject(gameObject);
				
				if (!fb.IsSessionValid)
					fb.Login();
				
				while (!fb.IsSessionValid)
				{
					if (_facebookFailed)
					{
						_postingFacebook = false;
						pnFullScreen.MostrarLoading(false);
						ColaMensajes.EncolarMensajeBasico(I18N.GetString("facebook_fallido_titulo"), I18N.GetString("facebook_fallido"));
                		yield break;
					}
					yield return new WaitForEndOfFrame();
				}
				
				if (!fb.CanWrite)
					fb.RequestWritePermission();
				
				while (!fb.CanWrite)
				{
					if (_facebookFailed)
					{
						_postingFacebook = false;
						pnFullScreen.MostrarLoading(false);
						ColaMensajes.EncolarMensajeBasico(I18N.GetString("facebook_fallido_titulo").ToUpper(), I18N.GetString("facebook_fallido"));
                		yield break;
					}
					yield return new WaitForEndOfFrame();
				}
				
				string formato = string.Empty;
				switch (Retos.TipoRetoActual)
                {
                    case Retos.TipoReto.BOSS:
                        formato = I18N.GetString("retos_facebook_cuerpo_boss");
                        break;
    
                    case Retos.TipoReto.LIGA:
                        formato = I18N.GetString("retos_facebook_cuerpo_liga");
                        break;
    
                    case Retos.TipoReto.TORNEO:
						formato = I18N.GetString("retos_facebook_cuerpo_torneo");
                        break;
    
                    default:
                        formato = I18N.GetString("retos_facebook_cuerpo_reto");
                        break;
                }
				
				try
				{
					formato = string.Format(formato, Retos.RivalSeleccionado.nombre, Retos.HistorialPartido.golesfavor, Retos.HistorialPartido.golescontra, Config.Cuenta.codigosocio, Config.Cuenta.nombreusuario);
				}
				catch (System.Exception exc)
				{
					Debug.LogWarning("GUIFinalReto:Facebook: Error formatting " + exc.Message);
				}
				
				// FacebookStatusPosted clears _postingFacebook, which ends the wait loop below and
				// tells it whether to report success or failure.
				fb.PostMessage(formato, FacebookStatusPosted);
				
				while (_postingFacebook)
				{
					yield return new WaitForEndOfFrame();
				}
				
				pnFullScreen.MostrarLoading(false);
				
				if (_facebookFailed)
					ColaMensajes.EncolarMensajeBasico(I18N.GetString("facebook_fallido_titulo"), I18N.GetString("facebook_fallido"));
				else
				{
					ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.GetMensaje("facebook_actualizado"));
					GA.API.Design.NewEvent("Publicar:Facebook:FinalReto");
				}
			}
		}

		public void FacebookStatusPosted(bool success, object obj)
		{
			_postingFacebook = false;
			_facebookFailed = !success;
		}

		public void FacebookDidNotLogin()
		{
			_postingFacebook = false;
			_facebookFailed = true;
		}
	
		public void FacebookSessionInvalidated()
		{
			_postingFacebook = false;
			_facebookFailed = true;
		}
	
		/// <summary>
		/// Only clears the failure flag; the posting flag is left as it is.
		/// </summary>
		public void FacebookSessionDidExtendToken()
		{
			_facebookFailed = false;
		}

		public void FacebookError()
		{
			_postingFacebook = false;
			_facebookFailed = true;
		}

		public void FinalizarAnimacionRecursos()
		{
			terminadaAnimacionRecursos = true;
		}
		
		/// <summary>
		/// Shows the final buttons. The share buttons appear only for a win on goals, so a win on
		/// penalties leaves them hidden. For Facebook the children are toggled, not the object
		/// itself.
		/// </summary>
		public void FinalizarAnimacionItems()
		{
			NGUITools.SetActive(ContenedorBotonesFinal, true);
			
			bool gano = Retos.HistorialPartido != null && Retos.HistorialPartido.golesfavor > Retos.HistorialPartido.golescontra;
			
			NGUITools.SetActive(BotonTwitter, gano);
    		NGUITools.SetActiveChildren(BotonFacebook, gano); 
		}

		/// <summary>
		/// Waits until the end of the frame, then enables the prize icon's UITexture.
		/// </summary>
		public void CargadoItem()
		{
			StartCoroutine(ForzarActivacionIcono());
		}

		private IEnumerator ForzarActivacionIcono()
		{
			yield return new WaitForEndOfFrame();
			
			ContenedorPremio.spIcono.GetComponent<UITexture>().enabled = true;
		}

		/// <summary>
		/// Starts one reward animation: fame if it is positive, otherwise money if credits are
		/// nonzero, otherwise none.
		/// </summary>
		public void PlayRecompensas()
		{
			if (_resultadosPartido.fama > 0)
				RecompensaFama.twArranqueAnimacion.PlayForward();
			else if (_resultadosPartido.creditos != 0)
			   RecompensaDinero.twArranqueAnimacion.PlayForward();
		}
}
