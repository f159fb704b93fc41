/*
 * Hub screen for the challenge, competition and ranking sections. Awake hides the background and
 * starts an additive async load of the stadium scene. BeginState clears tournament and challenge
 * data, shows a stadium image chosen by the team's division, and waits for player data before
 * showing the section buttons. The ranking coroutine uses the GeosophicSDK when a leaderboard id
 * was saved, syncing the nickname and posting the player's fame; otherwise it falls back to
 * SocialManager. Each step waits frame by frame on flags set by callbacks.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using static Retos;
using static Torneos;
using UnityEngine;
using System.Collections.Generic;


public class GUIRetos : GUIEstadoBase
{
    public GameObject btnRetos;
    public GameObject btnCompeticiones;
    public GameObject btnRanking;

    /// <summary>
    /// Kept so this instance requests the stadium scene only once.
    /// </summary>
    private AsyncOperation _loadOp;
    public GameObject ciudadFondo;
    public UIAssetBundleTexture spEstadio;

    public float RankingTimeout = 15f;

    /// <summary>
    /// Highest stadium image level; division levels are clamped into 1 to 3.
    /// </summary>
    int MAX_ESTADIO = 3;

    public override void Awake()
    {
        base.Awake();
        SetEstadioFondo(false);

        if (_loadOp == null)
        {
            string nombreEstadio = Config.GetNombreEstadio();
            this._loadOp = Application.LoadLevelAdditiveAsync(nombreEstadio);
        }
        
    }

    /// <summary>
    /// Navigation handlers that only switch the state by name.
    /// </summary>
    public void GoRetos()
    {
        StateManager.Instance.currentState = "GUISeleccionarRival";
    }

    public void GoTorneos()
    {
        StateManager.Instance.currentState = "GUISeleccionarTorneo";
    }

    public void GoLigas()
    {
        StateManager.Instance.currentState = "GUILigas";
    }

    void PostScore(bool done, GPCScoreResponse response, int leaderboardSchema, string errorMessage)
    {
        
    }


    /// <summary>
    /// The loading overlay is shown at the start and hidden again on every exit path below,
    /// including the error exits.
    /// </summary>
    public IEnumerator ShowRanking()
    {
        // Check if GeoSDK
        
        
        pnFullScreen.MostrarLoading(true);

        bool _geoOk = false;
        bool _geoReceived = false;

        // The SDK is queried only when a leaderboard id was saved; otherwise _geoOk stays false
        // and the social path is tried.
        if (PlayerPrefs.HasKey("Geosophic:LeaderID"))
        {

            // The callback writes locals captured by the lambda, and the loop below polls them
            // once per frame.
            GeosophicSDK.OnGeosophicServiceStatusGet += (ok) => {
                _geoOk = ok;
                _geoReceived = true;
            };

            GeosophicSDK.isGeosophicServiceActive();

            while (!_geoReceived)
            {
                yield return new WaitForEndOfFrame() ;
            }
        }

        

        if (_geoOk)
        {
            Debug.Log("Geosophic SDK supported, setting nick");

            // Caching para prevenir error con número válido pero no existente
            string _currentNick = PlayerPrefs.GetString("Geosophic:Nick", string.Empty);

            // The desired nick joins the username and member code with an underscore, e.g. user
            // and 42 give user_42.
            string _idealNick = string.Format("{0}_{1}", Config.Cuenta.nombreusuario, Config.Cuenta.codigosocio);

            // The SDK is only asked for a nick when none is cached; with one stored, the flow goes
            // straight to posting the score.
            if (string.IsNullOrEmpty(_currentNick))
            {
                bool _nickRequested = false;

                GeosophicSDK.GetStringDelegateEvent get_nickname = (done, nickname, errorMessage) => {
                    if (done)
                    {
                        _currentNick = nickname;
                        Debug.Log("Current nick is "+_currentNick);
                    } else {
                        PRINOTRADebug.LogWarning("Geosophic: Could not get nickname "+errorMessage);
                    }
                    _nickRequested = true;
                };

                GeosophicSDK.OnEndPlayerNicknameGet += get_nickname;
                GeosophicSDK.GetPlayerNickname();

                while (!_nickRequested)
                {
                    yield return new WaitForEndOfFrame() ;
                }

                GeosophicSDK.OnEndPlayerNicknameGet -= get_nickname;

                // An empty nick after the callback means the lookup failed.
                if (string.IsNullOrEmpty(_currentNick))
                {
                    // Ocurrió un error
                    ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.GetMensaje("error_ranking"));
                    pnFullScreen.MostrarLoading(false);
                    yield break;
                }

                if (_idealNick != _currentNick)
                {
                    bool _nickUpdated = false;

                    // Repeats until a nick is accepted. A taken nick makes the SDK's suggestion
                    // the next request, and any failure ends the coroutine with an error message.
                    while (!_nickUpdated)
                    {
                        // Reset on each attempt so the wait below ends only on this attempt's
                        // callback.
                        bool _nickChanged = false;
                        string _nickError = string.Empty;

                        GeosophicSDK.UpdateNicknameDelegateEvent nick_method = (done, response, errorMessage) => {
                            if (done)
                            {
                                if (response != null)
                                {
                                    if (response.isNicknameUpdated())
                                    {
                                        Debug.Log("Nick changed "+response.getNickname());
                                        _nickUpdated = true;
                                        _currentNick = response.getNickname();
                                    }
                                    else
                                    {
                                        PRINOTRADebug.LogWarning("Geosophic: nick "+_idealNick+" exists. Will use "+response.getSuggestedNickname());
                                        _nickUpdated = false;
                                        _idealNick = response.getSuggestedNickname();
                                    }
                                }
                                else
                                {
                                    _nickError = "Nick not changed";
                                }
                            }
                            else
                            {
                                Debug.Log("Nick not changed: "+errorMessage);
                                _nickError = string.IsNullOrEmpty(errorMessage) ? "Nick not changed" : errorMessage;
                            }
                            _nickChanged = true;
                        };
                    
                        // The handler is attached for one attempt and removed after it, so each
                        // attempt has a single handler.
                        GeosophicSDK.OnEndNicknameUpdate += nick_method;
                        GeosophicSDK.UpdateNickname(_idealNick);

                        while (!_nickChanged)
                        {
                            yield return new WaitForEndOfFrame();
                        }

                        GeosophicSDK.OnEndNicknameUpdate -= nick_method;

                        if (!string.IsNullOrEmpty(_nickError))
                        {
                            ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.GetMensaje("error_ranking"));
                            pnFullScreen.MostrarLoading(false);
                            yield break;
                        }
                    }

                    // Stored only after a rename was needed and succeeded.
                    PlayerPrefs.SetString("Geosophic:Nick", _currentNick);
                }
            }

            // This branch is only reached when the key exists, so the -1 default is not expected
            // here.
            int leaderboard_id = PlayerPrefs.GetInt("Geosophic:LeaderID",-1);

            Debug.Log("GeoSDK sending score");

            bool _scorePosted = false;

            // The outcome is only logged; the leaderboard is shown whether or not the post
            // succeeded.
            GeosophicSDK.PostScoreDelegateEvent score_method = (done, response, leaderboardSchema, errorMessage) => {
                if (done)
                {
                    if (response != null)
                    {
                        Debug.Log("Score posted "+response.isLastScoreHighscore());
                        
                    }
                    else
                    {
                        Debug.Log("Score not posted "+errorMessage);
                    }
                } else {
                    Debug.Log("Score not posted "+errorMessage);
                }
                _scorePosted = true;
            };
            
            GeosophicSDK.OnEndScorePost += score_method;
            GeosophicSDK.PostScore(DatosJugador.Jugador.recursos.fama, leaderboard_id);

            while (!_scorePosted)
            {
                yield return new WaitForEndOfFrame() ;
            }

            GeosophicSDK.OnEndScorePost -= score_method;

            Debug.Log("Showing ranks ... ");

            bool _viewClosed = false;

            // The coroutine stays suspended while the leaderboard view is open and resumes when
            // the SDK reports it closed.
            Action show_method = () => {
                _viewClosed = true;
            };

            GeosophicSDK.OnLBViewClosed += show_method;

            GeosophicSDK.ShowLeaderboard(leaderboard_id);

            while (!_viewClosed)
            {
                yield return new WaitForEndOfFrame() ;
            }

            GeosophicSDK.OnLBViewClosed -= show_method;

            pnFullScreen.MostrarLoading(false);
        }
        else if (MonoSingleton<SocialManager>.Instance.Supported)
        {
            SocialManager social = MonoSingleton<SocialManager>.Instance;

            // Login starts only when unauthenticated, and the loop then waits out any
            // authentication in progress.
            if (social.Status == SocialManager.LoginStatus.UNAUTHENTICATED)
            {
                social.Login();
            }

            while (social.Status == SocialManager.LoginStatus.AUTHENTICATING)
            {
                yield return new WaitForEndOfFrame();
            }

            bool reported = false;
            bool ok = false;

            if (social.Status == SocialManager.LoginStatus.LOGGED_IN)
            {

                // With no configured id, the report counts as failed at once.
                string id = Config.GetApiKey("rankings", "ranking_fama");
                if (!String.IsNullOrEmpty(id))
                {
                    
                    social.ReportScore(DatosJugador.Jugador.recursos.fama, id, (score_ok) => {
                        reported = true;
                        ok = score_ok;
                    });
                }
                else
                {
                    reported = true;
                    ok = false;
                }


            }
            else
            {
                // Still not logged in after waiting, for example after a failed login: an error is
                // shown and the coroutine ends.
                ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.GetMensaje("ranking_error"));
                pnFullScreen.MostrarLoading(false);
                reported = true;
                ok = false;
                yield break;
            }

            // Waits at most RankingTimeout seconds. If the callback has not arrived by then, ok is
            // still false and the error message is shown instead of the scores.
            float t = Time.time;

            while (!reported && (Time.time - t) < RankingTimeout)
            {
                yield return new WaitForEndOfFrame();
            }
            
            if (ok)
            {
                social.ShowScores();
            }
            else
            {
                ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.GetMensaje("ranking_error"));
            }
            
            pnFullScreen.MostrarLoading(false);
        } else {
            ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.GetMensaje("ranking_no_soportado"));
            pnFullScreen.MostrarLoading(false);
        }
        yield return null;
    }

    /// <summary>
    /// Entry point for the ranking button; ShowRanking runs as a coroutine on this object.
    /// </summary>
    public void GoRanking()
    {
        StartCoroutine(ShowRanking());
    }

    public override void BeginState()
    {
        base.BeginState();
        // Clearing both data sets drops any tournament or rival chosen earlier before the
        // sub-screens open.
        Torneos.LimpiarDatos();
        Retos.LimpiarDatos();
        SetEstadioFondo(true);
        StartCoroutine(OcultarBotonesBloqueados());

    }

    public void SetEstadioFondo(bool mostrar)
    {
        NGUITools.SetActive(ciudadFondo, mostrar);
        if (mostrar)
        {
            // Defaults to 1 without an account or current team. After clamping, 0 gives 1 and 5
            // gives 3, so the loaded image is estadio_nivel1 to estadio_nivel3.
            int nivel = 1;
            if (Config.Cuenta != null && Config.Cuenta.equipoactual != null)
                nivel = Config.Cuenta.equipoactual.niveldivision;

            nivel = nivel < 1 ? 1 : nivel > MAX_ESTADIO ? MAX_ESTADIO : nivel;
            spEstadio.Load("imagenes", "estadio_nivel"+nivel);
        }
        
    }

    /// <summary>
    /// Hides the city background; the stadium image is loaded again on the next BeginState.
    /// </summary>
    public override void EndState()
    {
        base.EndState();
        SetEstadioFondo(false);
    }

    /// <summary>
    /// Polls every second while the player's level is 0. Only the competitions button depends on
    /// the section lock; the other two are always shown.
    /// </summary>
    IEnumerator OcultarBotonesBloqueados()
    {
        // Esperamos a que DatosJugador esté disponible
        while (DatosJugador.Jugador.recursos.nivel == 0)
        {
            yield return new WaitForSeconds(1);
        }
        NGUITools.SetActive(btnRetos.gameObject, true);
        NGUITools.SetActive(btnCompeticiones.gameObject, BloqueoSubsecciones.CheckPermitido(BloqueoSubsecciones.SeccionesBloqueables.ligas));
        NGUITools.SetActive(btnRanking.gameObject, true);

    }
}
