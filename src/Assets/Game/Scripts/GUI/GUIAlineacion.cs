/*
 * Runs the lineup screen shown before a match. On wake it loads the stadium scene additively. Once
 * configuration exists, Update builds a play lookup and asks one of three network sources for the
 * match, and the network callback stores the result, prefetches play icons and team textures, then
 * starts RealizarCapturas. That coroutine waits for both characters, screenshots and dresses them,
 * fills names and crests, optionally shows the lineup, waits for pending image requests and fades
 * in. Only after it sets _capturasRealizadas does Update reveal the continue button, and Continuar
 * then unloads assets, fades out and switches to the "JugarReto" state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GUIAlineacion : GUIEstadoBase
{
		public GameObject BotonContinuar;
		public GameObject LabelCargando;
		public CamaraAutoOrbit CamaraOrbit;
		public UITweener AnimacionAlineacionCamara;
		public Camera CamaraNGUI;
		public GameObject FadeObject;
		public GameObject ContenedorEscudos;
		public GameObject ContenedorAlineacion;
		public ScreenshotCamera CamaraJugador;
		public ScreenshotCamera CamaraOponente;
		public ScreenshotCamera CamaraAlineacion;
		public Texture2D TexturaJugador;
		public Texture2D TexturaOponente;
		public Texture2D TexturaAlineacion;
		public Character Jugador;
		public Character Oponente;
		public AudioSource sonidoFondo;
		public UILabel LabelEquipoLocal;
		public UILabel LabelEquipoVisit;
		public UIEscudoConfigurable EscudoJugador;
		public UIEscudoConfigurable EscudoOponente;
		public VistaPreviaJugador[] WidgetsAlineacion;
		/// <summary>
		/// Makes Update reveal and animate the continue button only once.
		/// </summary>
		private bool _showContinuar = false;
		/// <summary>
		/// Guards Continuar so only one transition into the match can start; BeginState clears it.
		/// </summary>
		private bool _entrandoPartido;
		/// <summary>
		/// Gate for the continue button and Continuar; false until RealizarCapturas has finished
		/// every step.
		/// </summary>
		private bool _capturasRealizadas;
		/// <summary>
		/// True when the fetched match carries a lineup; chooses between the lineup view and the
		/// crest view.
		/// </summary>
		private bool _mostrarAlineacion;
		public float WaitTimeOut = 30.0f;
		/// <summary>
		/// Play lookup keyed by idjugada. It stays null until Config.ConfigActual exists, and its
		/// first build is also what triggers the single ObtenerPartido request.
		/// </summary>
		private System.Collections.Generic.Dictionary<int,Config.Jugada> _jugadas = null;
		
		/// <summary>
		/// Points the overlay's alpha tween from 1 to 0 and plays it; callers treat the return
		/// value as the seconds to wait for the fade.
		/// </summary>
		private float FadeIn()
		{
				TweenAlpha alpha = FadeObject.GetComponentInChildren<TweenAlpha>();
				if(alpha) {
						alpha.from = 1;
						alpha.to = 0;
				}
				return UtilidadesNGUI.PlayAllTweens(FadeObject ,true,true);
		}

		/// <summary>
		/// Reverse of FadeIn: alpha runs from 0 to 1 so the overlay covers the screen before the
		/// state change.
		/// </summary>
		private float FadeOut()
		{
				TweenAlpha alpha = FadeObject.GetComponentInChildren<TweenAlpha>();
				if(alpha) {
						alpha.from = 0;
						alpha.to = 1;
				}
				return UtilidadesNGUI.PlayAllTweens(FadeObject ,true,true);
		}

		public override void Awake ()
		{
				base.Awake();

				// Only the NGUI camera renders while the stadium is loading; RealizarCapturas
				// turns the orbit camera on later.
				CamaraOrbit.camera.enabled = false;
				CamaraNGUI.enabled = true;
			
				// Started by name, so the coroutine could also be stopped by name.
				StartCoroutine("LoadEstadio");

				if(sonidoFondo!=null) {
						// Scales the background music by the NGUI sound setting, for example 0.8 ×
						// 0.5 gives 0.4.
						sonidoFondo.volume = sonidoFondo.volume * NGUITools.soundVolume;
				}
				
		}
		
		private IEnumerator LoadEstadio()
		{
				string estadio = Config.GetNombreEstadio();
				// The stadium scene name comes from config and is added to the current scene
				// rather than replacing it.
				yield return Application.LoadLevelAdditiveAsync(estadio);
				// Camera settings are applied again once the load finishes, and the lineup camera
				// animation stays off until RealizarCapturas enables it.
				CamaraOrbit.camera.enabled = false;
				AnimacionAlineacionCamara.enabled = false;
				CamaraNGUI.enabled = true;
		}
		
		public override void Start()
		{
				base.Start();
		}
		
		private IEnumerator RutinaContinuar()
		{
				// Waits for the asset unload to complete, checking at the end of each frame,
				// before fading out.
				AsyncOperation ao = Resources.UnloadUnusedAssets();
				while(!ao.isDone) {
						yield return new WaitForEndOfFrame();
				}
			
				float anim = FadeOut();
				// Adds 0.1 s on top of the fade time, so a 0.5 s fade waits 0.6 s before the state
				// switch.
				yield return new WaitForSeconds(anim+0.1f);
				CamaraOrbit.enabled = false;
				AnimacionAlineacionCamara.enabled = false;

				GA.API.Design.NewEvent("RetoJugado:"+Retos.TipoRetoActual);
				// Setting the state name hands control to the match state; this must come last,
				// after analytics and camera shutdown.
				StateManager.Instance.currentState = "JugarReto";

		}
		
		private void Continuar()
		{
				// Requires a fetched match, no transition already running, and finished captures.
				if(Retos.PartidoJugado!=null && !_entrandoPartido && _capturasRealizadas) {
						_entrandoPartido = true;
						// Stopping by name before starting ensures a single running instance.
						StopCoroutine("RutinaContinuar");
						StartCoroutine("RutinaContinuar");
				}
		}

		public override void Update()
		{
				base.Update();
				// The first branch runs on one frame only, when config first appears. Because of
				// the else, the button check starts on later frames.
				if(_jugadas==null && Config.ConfigActual!=null) {
						_jugadas = new Dictionary<int, Config.Jugada>();
						foreach(var j in Config.ConfigActual.config.jugadas) {
								// Later plays with the same idjugada overwrite earlier ones.
								_jugadas[j.idjugada] = j;
						}
						ObtenerPartido();
				} else if(Retos.PartidoJugado!=null) {
						if(!_showContinuar && _capturasRealizadas) {
								_showContinuar = true;
								NGUITools.SetActive(BotonContinuar,true);
								UtilidadesNGUI.PlayAllTweens(BotonContinuar,true,true);
						}
				}

		}

		private void ActualizarAlineacion()
		{
				// Each lineup entry's 1-based posicion selects its widget, so posicion 1 fills
				// WidgetsAlineacion[0]. A position beyond the widget array would throw.
				Debug.Log("Total de jugadores en la alineacion "+Retos.PartidoJugado.alineacion.Length);
				int numXI = Retos.PartidoJugado.alineacion.Length;
				for(int i = 0; i<numXI; i++) {
						Retos.JugadorPartido j = Retos.PartidoJugado.alineacion[i];
						VistaPreviaJugador dest = WidgetsAlineacion[j.posicion-1];
						dest.Actualizar(j,null);
				}
				// The user's own slot is filled last, so it overwrites any lineup entry at the
				// same position. It uses a synthetic entry built from account name and dorsal and
				// shows the lineup screenshot, which means TexturaAlineacion must already be
				// captured.
				int pos = Config.Cuenta.idposicion;
				VistaPreviaJugador mi = WidgetsAlineacion[pos-1];
				Retos.JugadorPartido it = new Retos.JugadorPartido();
				it.nombre = Config.Cuenta.nombreusuario;
				it.numero = Config.Cuenta.dorsal;
				mi.Actualizar(it,TexturaAlineacion);
		}

		private IEnumerator RealizarCapturas()
		{
				// Cleared first so the continue button stays hidden for the whole sequence.
				_capturasRealizadas = false;
				while(Config.ConfigActual==null || !Jugador.IsCharacterReady || !Oponente.IsCharacterReady) {
						yield return new WaitForEndOfFrame();
				}
			
				Jugador.StopIdle();
				Oponente.StopIdle();
			
				// Both characters take the photo pose, and the one-second wait gives the animation
				// time to play before the screenshots.
				Jugador.PlayAnimation("posefoto",false,0.01f);
				Oponente.PlayAnimation("posefoto",false,0.01f);
				yield return new WaitForSeconds(1.0f);
			
				// If the match request failed, PartidoJugado is never set by GetStatusPartido and
				// the coroutine keeps waiting here.
				while(Retos.PartidoJugado==null) {
						yield return new WaitForEndOfFrame();
				}
			
				// Screenshots are taken one after the other at 256×256, each polled every frame
				// until ready.
				CamaraJugador.RequestScreenshot(256,256);
				while(!CamaraJugador.ScreenShotReady) {
						yield return new WaitForEndOfFrame();
				}
				TexturaJugador = CamaraJugador.LastScreenShot;

				CamaraOponente.RequestScreenshot(256,256);	
				while(!CamaraOponente.ScreenShotReady) {
						yield return new WaitForEndOfFrame();
				}
				TexturaOponente = CamaraOponente.LastScreenShot;

				// Readiness and config are checked again before any parts are changed.
				while(!Jugador.IsCharacterReady || !Oponente.IsCharacterReady || Config.ConfigActual==null ) {
						yield return new WaitForEndOfFrame();
				}
			
				// The user's character wears the account's official kit from the default CDN; a
				// missing piece is only logged and the rest still apply.
				if(Config.Cuenta!=null && Config.Cuenta.equipoactual.equipacionoficial!=null) {
					ImagenCacheable imagen_camisa = Config.Cuenta.equipoactual.equipacionoficial.camiseta.textura;
					ImagenCacheable imagen_medias = Config.Cuenta.equipoactual.equipacionoficial.medias.textura;
					ImagenCacheable imagen_pantalon = Config.Cuenta.equipoactual.equipacionoficial.pantalon.textura;
					if(imagen_camisa!=null) {
						Jugador.ShowRemotePart("camisa-1",Config.CDN,imagen_camisa.ruta,imagen_camisa.version);
					} else {
							Debug.LogWarning("No pude encontrar camisa para el jugador");
					}
					if(imagen_pantalon!=null) {
							Jugador.ShowRemotePart("pantalon-1",Config.CDN,imagen_pantalon.ruta,imagen_pantalon.version);
					} else {
							Debug.LogWarning("No pude equipar pantalon para el jugador");
					}
					if(imagen_medias!=null) {
							Jugador.ShowRemotePart("medias-1",Config.CDN,imagen_medias.ruta,imagen_medias.version);
					} else {
							Debug.LogWarning("No pude equipar medias para el jugador");
					}
			}
			
			// The rival is only dressed outside job mode (IdTrabajo ≤ 0). Its kit comes from the
			// rival details, using the rival's own CDN when one is given.
			if(Retos.IdTrabajo<=0) {
					if(Retos.DetallesRival!=null) {

							string cdn = string.IsNullOrEmpty(Retos.DetallesRival.cdn ) ? Config.CDN : Retos.DetallesRival.cdn;

						        ImagenCacheable imagen_camisa = Retos.DetallesRival.equipacionoficial.camiseta.textura;
						        ImagenCacheable imagen_medias = Retos.DetallesRival.equipacionoficial.medias.textura;
						        ImagenCacheable imagen_pantalon = Retos.DetallesRival.equipacionoficial.pantalon.textura;
						        if(imagen_camisa!=null) {
						              Oponente.ShowRemotePart("camisa-1",cdn,imagen_camisa.ruta,imagen_camisa.version);
						        } else {
						              Debug.LogWarning("No pude encontrar camisa para el rival");
						        }
						        if(imagen_pantalon!=null) {
						              Oponente.ShowRemotePart("pantalon-1",cdn,imagen_pantalon.ruta,imagen_pantalon.version);
						        } else {
						              Debug.LogWarning("No pude equipar pantalon para el rival");
						        }
						        if(imagen_medias!=null) {
						              Oponente.ShowRemotePart("medias-1",cdn,imagen_medias.ruta,imagen_medias.version);
						        } else {
						              Debug.LogWarning("No pude equipar medias para el rival");
						        }
					} else {
							// Without rival details, the rival wears the kit named by three fixed
							// dictionary entries.
							ShowPartFromDictionary(Oponente,"camisa-1","equipo_oficial2_camisa",Config.CDN);
							ShowPartFromDictionary(Oponente,"pantalon-1","equipo_oficial2_pantalon",Config.CDN);
							ShowPartFromDictionary(Oponente,"medias-1","equipo_oficial2_medias",Config.CDN);
					}
			} 
			
			// Waits for both characters to report ready after the part changes, before hiding part
			// groups and the ball.
			while(!Jugador.IsCharacterReady || !Oponente.IsCharacterReady) {
				yield return new WaitForEndOfFrame();
			}
			
			Oponente.HideShowPartGroups();
			Jugador.HideShowPartGroups();
			
			Oponente.HidePartType("balon");
			Jugador.HidePartType("balon");
			
			LabelEquipoLocal.text = Config.ConfigActual.cuenta.equipoactual.nombreequipo.ToUpper();
			string nombre_visit = string.Empty;
			// The visitor label prefers the team name and falls back to the rival's plain name
			// when it is empty.
			if(!string.IsNullOrEmpty(Retos.RivalSeleccionado.nombreequipo)) {
					nombre_visit = Retos.RivalSeleccionado.nombreequipo;
			} else {
					nombre_visit = Retos.RivalSeleccionado.nombre;
			}
			LabelEquipoVisit.text = nombre_visit.ToUpper();
			
			if(EscudoJugador!=null)
				EscudoJugador.ConfigurarMiEscudo();
			
			if(EscudoOponente!=null) {
				// A crest image takes precedence over a JSON crest description; without rival
				// details no crest is set.
				if(Retos.DetallesRival!=null) {
					if(Retos.RivalSeleccionado.imagenescudo!=null) {
						EscudoOponente.Configurar(Retos.RivalSeleccionado.imagenescudo);
					} else if(Retos.RivalSeleccionado.jsonescudo!=null) {
						EscudoOponente.Configurar(Retos.RivalSeleccionado.jsonescudo);
					} else {
						Debug.LogError("GUIJugarReto: Me falta un escudo de un rival");
					}
				} else {
					Debug.LogError("GUIJugarReto: Me falta un escudo de un rival");
				}
			}

				// The lineup screenshot must come before ActualizarAlineacion, which puts it into
				// the user's widget.
				if(_mostrarAlineacion) {
					CamaraAlineacion.RequestScreenshot(256,256);	
					while(!CamaraAlineacion.ScreenShotReady) {
								yield return new WaitForEndOfFrame();
					}
					TexturaAlineacion = CamaraAlineacion.LastScreenShot;

					NGUITools.SetActive(ContenedorAlineacion,true);
					UtilidadesNGUI.ResetAllTweens(ContenedorAlineacion);
					ActualizarAlineacion();
				}

				// Polls once per second until ImageManager has no outstanding requests, which
				// covers the icon and kit texture prefetches started earlier.
				while(ImageManager.Instance.PendingRequests>0) {
						yield return new WaitForSeconds(1.0f);
				}

				// Exactly one of the crest and lineup containers stays active.
				NGUITools.SetActive(ContenedorEscudos,!_mostrarAlineacion);
				NGUITools.SetActive(ContenedorAlineacion,_mostrarAlineacion);

				CamaraOrbit.camera.enabled = true;
				// The camera renders in both views, but orbiting is only on for the crest view;
				// the lineup view uses the scripted camera animation.
				CamaraOrbit.enabled = !_mostrarAlineacion;

				if(_mostrarAlineacion) {
						AnimacionAlineacionCamara.Reset();
						UtilidadesNGUI.ResetAllTweens(ContenedorAlineacion);
				}

				// Waits out the fade-in before hiding the loading label.
				yield return new WaitForSeconds(FadeIn());

				NGUITools.SetActive(LabelCargando,false);

				if(!_mostrarAlineacion) {
						if(ContenedorEscudos!=null) {
								UtilidadesNGUI.PlayAllTweens(ContenedorEscudos,true,true,1);
						}
				} else {
						AnimacionAlineacionCamara.enabled = true;
						UtilidadesNGUI.PlayAllTweens(ContenedorAlineacion,true,true);
						// Waits for the camera animation's delay plus duration, so the continue
						// button waits for the full camera move.
						yield return new WaitForSeconds(AnimacionAlineacionCamara.delay + AnimacionAlineacionCamara.duration);
				}

				// Set last, which lets Update show the continue button and Continuar proceed.
				_capturasRealizadas = true;

		}


		/// <summary>
		/// Dresses a character slot from a named image dictionary entry; a missing config or key
		/// only logs a warning.
		/// </summary>
		private void ShowPartFromDictionary(Character char_perso, string part, string img_name, string cdn)
		{
				if(Config.ConfigActual!=null) {
						ImagenCacheable ima = null;
						if(Config.DiccionarioImagenes.TryGetValue(img_name,out ima)) {
								char_perso.ShowRemotePart(part,cdn,ima.ruta,ima.version);
						} else {
								Debug.LogWarning("ShowPartFromDictionary: Entry "+img_name+" does no exists");
						}
				} else {
						Debug.LogWarning("ShowPartFromDictionary: null config !");
				}
		}


		public override void BeginState()
		{
				base.BeginState();
				// Clearing this lets Continuar fire again each time the state is entered; the
				// button stays hidden and the loading label shown until the sequence completes.
				_entrandoPartido = false;
				NGUITools.SetActive(BotonContinuar,false);
				NGUITools.SetActive(LabelCargando,true);
		}


		/// <summary>
		/// Callback for icon prefetches: a freshly downloaded image triggers an asset unload, and a
		/// cached hit does nothing.
		/// </summary>
		private void RecibirIcono(ImageManager.RequestStatus status, UnityEngine.Texture2D tex)
		{
				switch(status) {
				case ImageManager.RequestStatus.DONE:
				{
						Resources.UnloadUnusedAssets();
				}
						break;
				case ImageManager.RequestStatus.DONE_CACHED:
						break;
				}
		}
		
		/// <summary>
		/// Both play ids of the line must be keys in _jugadas, or the indexer throws. Icons without
		/// an image only log a warning.
		/// </summary>
		private void CachearIcono(Retos.LineaPartido linea)
		{
				int id1 = linea.acciones.idjugada1.idjugada;
				int id2 = linea.acciones.idjugada2.idjugada;
				if(_jugadas[id1].imagen!=null) {
						ImageManager.Instance.RequestImage(Config.CDN,_jugadas[id1].imagen.ruta,_jugadas[id1].imagen.version,true,true,true, RecibirIcono);
				} else {
						Debug.LogWarning("No pude pillar el icono de imagen para la jugada "+id1);
				}
				if(_jugadas[id2].imagen!=null) {
						ImageManager.Instance.RequestImage(Config.CDN,_jugadas[id2].imagen.ruta,_jugadas[id2].imagen.version,true,true,true, RecibirIcono);
				}  else {
						Debug.LogWarning("No pude pillar el icono de imagen para la jugada "+id2);
				}
		}
		
		/// <summary>
		/// On success it stores the match, replaces the rival details when updated ones are sent,
		/// updates pending missions, and prefetches icons for action lines. The lineup flag is only
		/// set when the match has lines.
		/// </summary>
		private void GetStatusPartido(ErrorRedBase error, Retos.StatusGetPartido status) {
				if(status!=null) {
						if(error.isOK) {
								Retos.PartidoJugado = status;
								if(status.detallesactualizados!=null) {
										Retos.DetallesRival = status.detallesactualizados;
								}
								// Pending missions are updated from the same response, before the
								// match lines are examined.
								DatosJugador.ObtenerDatosJugador().ActualizarMisionesPendientes(status.misionesactualizadas);
								if(Retos.PartidoJugado.partido!=null) {
										foreach(Retos.LineaPartido linea in Retos.PartidoJugado.partido) {
												// The line's type is computed before it is read, and
												// only ACCION lines request icons.
												linea.calcularTipo();
												var tipo = linea.tipo;
												switch(tipo) {
												case Retos.TipoLinea.ACCION:
														CachearIcono(linea);
														break;
												}
										}
										_mostrarAlineacion = Retos.PartidoJugado.alineacion!=null;
								} else {
										PRINOTRADebug.LogError("No lines on match "+status.idpartido);
								}
						} else {
								PRINOTRADebug.LogError("Could not get match: "+error.codigo);
						}
				} else {
						PRINOTRADebug.LogError("Could not get match: null status");
				}

				// Runs after every outcome, including errors, so textures are requested and the
				// capture coroutine starts either way.
				ObtenerTexturasEquipoPropio();
				ObtenerTexturasEquipoRival();

				StartCoroutine(RealizarCapturas());
		}
		
		/// <summary>
		/// Rival low-detail texture goes into the "low2" override of the RetosPlayer under the
		/// state manager; a null texture is only logged.
		/// </summary>
		private void ObtenerTexturaLow(ImageManager.RequestStatus status, Texture2D texture)
		{
				if(texture!=null) {
						RetosPlayer rp = StateManager.Instance.GetComponentInChildren<RetosPlayer>();
						if(rp!=null) {
								rp.SetTextureOverride("low2",texture);
						}
				} else {
						Debug.LogWarning("ObtenerTexturaLow null! status "+status);
				}
		}
		
		/// <summary>
		/// Same as ObtenerTexturaLow but for the "ultralow2" override.
		/// </summary>
		private void ObtenerTexturaUltralow(ImageManager.RequestStatus status, Texture2D texture)
		{
				if(texture!=null) {
						RetosPlayer rp = StateManager.Instance.GetComponentInChildren<RetosPlayer>();
						if(rp!=null) {
								rp.SetTextureOverride("ultralow2",texture);
						}
				} else {
						Debug.LogWarning("ObtenerTexturaUltralow null! status "+status);
				}
		}
		
		private void CargarOverrideDiccionario(string key, string overr, string cdn)
		{
				if(Config.ConfigActual!=null && Config.DiccionarioImagenes!=null) {
						ImagenCacheable ima = null;
						if(Config.DiccionarioImagenes.TryGetValue(key,out ima)) {
								ImageManager.Instance.RequestImage(cdn,ima.ruta,ima.version,true,true,false,(st,tx) => {
										if(tx!=null) {
												RetosPlayer rp = StateManager.Instance.GetComponentInChildren<RetosPlayer>();
												if(rp!=null) {
														rp.SetTextureOverride(overr,tx);
												}
										} else {
												Debug.LogWarning("CargaOverrideDiccionario: Null texture for key "+key+" override "+overr);
										}
								});
						} else {
								Debug.LogWarning("CargaOverrideDiccionario: No pude encontrar entrada para "+key+" override "+overr);
						}
				} else {
						Debug.LogWarning("CargaOverrideDiccionario: Diccionario es NULL");
				}
		}
		
		private void ObtenerTexturasEquipoPropio()
		{
				if(Config.Cuenta!=null) {
						if(Config.Cuenta.equipoactual.imagenlow!=null) {
								// The user's low texture is set on both the "low" and
								// "persolow_prepenalty" overrides.
								ImageManager.Instance.RequestImage(Config.CDN,Config.Cuenta.equipoactual.imagenlow.ruta,Config.Cuenta.equipoactual.imagenlow.version,true,true,false,(st,tx) => {
										if(tx!=null) {
												RetosPlayer rp = StateManager.Instance.GetComponentInChildren<RetosPlayer>();
												if(rp!=null) {
														rp.SetTextureOverride("low",tx);	
														rp.SetTextureOverride("persolow_prepenalty",tx);	
												}
										} else {
												Debug.LogWarning("ObtenerTexturasEquipoPropio : No encuentro la textura para low propio");
										}
								});
						} 
						// The user's ultralow texture goes to the "ultralow" override; a missing
						// image reference is skipped silently.
						if(Config.Cuenta.equipoactual.imagenultralow!=null) {
								ImageManager.Instance.RequestImage(Config.CDN,Config.Cuenta.equipoactual.imagenultralow.ruta,Config.Cuenta.equipoactual.imagenultralow.version,true,true,false,(st,tx) => {
										if(tx!=null) {
												RetosPlayer rp = StateManager.Instance.GetComponentInChildren<RetosPlayer>();
												if(rp!=null) {
														rp.SetTextureOverride("ultralow",tx);	
												}
										} else {
												Debug.LogWarning("ObtenerTexturasEquipoPropio : No encuentro la textura para ultralow propio");
										}
								});
						}
				}else {
						PRINOTRADebug.LogError("LogicaPartido: No se que textura ponerle al equipo propio");
				}
		}
		
		private void CargarOverride(string cdn, ImagenCacheable imagen, string overr) {
				if(imagen!=null) {
						ImageManager.Instance.RequestImage(cdn,imagen.ruta,imagen.version,true,true,false,(st,tx) => {
								if(tx!=null) {
										RetosPlayer rp = StateManager.Instance.GetComponentInChildren<RetosPlayer>();
										if(rp!=null) {
												rp.SetTextureOverride(overr,tx);
										}
								}
						});
				} else {
						Debug.LogWarning("CargarOverride: No pude cargar override para key "+overr);
				}
		}
		
		private void ObtenerTexturasEquipoRival()
		{
				if(Retos.DetallesRival!=null) {
						// Uses the rival's CDN when present, otherwise the default one, matching
						// how the rival's kit is chosen.
						string cdn = string.IsNullOrEmpty(Retos.DetallesRival.cdn ) ? Config.CDN : Retos.DetallesRival.cdn;

						if(Retos.DetallesRival.imagenlow!=null) {
								ImageManager.Instance.RequestImage(cdn,Retos.DetallesRival.imagenlow.ruta,Retos.DetallesRival.imagenlow.version,true,true,false,ObtenerTexturaLow);
						} else {
								Debug.LogError("GUIAlineacion: No pude obtener textura low para el equipo "+Retos.RivalSeleccionado.nombreequipo);
						}
						if(Retos.DetallesRival.imagenultralow!=null) {
								ImageManager.Instance.RequestImage(cdn,Retos.DetallesRival.imagenultralow.ruta,Retos.DetallesRival.imagenultralow.version,true,true,false,ObtenerTexturaUltralow);
						} else {
								Debug.LogError("GUIAlineacion: No pude obtener textura ultralow para el equipo "+Retos.RivalSeleccionado.nombreequipo);
						}
				}else {
						PRINOTRADebug.LogError("LogicaPartido: No se que textura ponerle al equipo rival");
				}
		}
		
		/// <summary>
		/// A negative rival character id aborts with an error log. The source is chosen in order: a
		/// job when IdTrabajo &gt; 0, else a league match when IdLiga &gt; 0, else a challenge. All
		/// three report to GetStatusPartido.
		/// </summary>
		private void ObtenerPartido()
		{
				int idjugador = Retos.RivalSeleccionado.idpersonaje;
				int idraza = Retos.RivalSeleccionado.idjuego;
				if(idjugador>=0) {
						if(Retos.IdTrabajo>0) {
								StartCoroutine(UtilidadesRedCarrera.GetTrabajoFinal(Retos.IdTrabajo,GetStatusPartido));
						} else if(Retos.IdLiga>0) {
								StartCoroutine(UtilidadesRedLigas.GetPartidoLiga(Retos.IdLiga,DatosJugador.Jugador.liga.tocacopa,GetStatusPartido));
						}  else {
								// The challenge request sends the rival's character and game ids
								// as strings together with the current tournament id.
								StartCoroutine(UtilidadesRedRetos.GetPartido(idjugador.ToString(),idraza.ToString(),Torneos.GetId(),GetStatusPartido));
						}
				} else {
						PRINOTRADebug.LogError("LogicaPartido: Jugador inválido seleccionado ! Están bien las pantallas ? ");
				}
		}
		
		private void AnimacionTerminada() {
				
		}

}
