/*
 * Holds the game's loaded configuration in static state and offers null-tolerant shortcuts into
 * it. Assigning ConfigActual stores a ConfigStatus (server config, localization, account and an
 * encrypted API string). It also rebuilds the image dictionary, decrypts and parses the API keys
 * into APIs, tags the analytics build with the testing id and passes the ad provider to AdManager.
 * OverrideConfig later swaps only the ConfigData part. ConfigData's methods look up match tuning
 * values by walking threshold tables, and the static helpers derive stadium level, API keys and
 * A/B flags from the stored account.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;
using PRINOTRA;
using System.Linq;
using System.Security.Cryptography;
using P31RestKit;

public class Config
{  
    /// <summary>
    /// Backing field for ConfigActual; several members read it directly, which gives the same value
    /// as the getter.
    /// </summary>
    static ConfigStatus _configActual;
	/// <summary>
	/// Rebuilt as a new dictionary on every assignment to ConfigActual, keyed by each
	/// ImagenDict.nombre.
	/// </summary>
	public static Dictionary<string, ImagenCacheable> DiccionarioImagenes;
    /// <summary>
    /// Filled only by ActualizarDatosAPI, and read through GetApiKey. A failed parse or a null
    /// assignment to ConfigActual leaves the previous value in place.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> APIs; //APIs<Api, <key, value>>

	public class Jugada
	{
		public	int		      	idjugada;
		public 	int		        tipo;
		public 	string 		    escena;
		public 	string[] 	    habilidades;
		public 	int 		      portero;
		public 	int 		      gol;
		public  ImagenCacheable imagen;
        public  ImagenCacheable imagenhd;
	}
	
	public class TiempoPartido
	{
	        public float min;
	        public float max;
	        public float bonus;
	}
	
	public class DiferencialHabilidades
	{
	        public float diferencial;
	        public float incremento;
	}
	
	public class FactorPrecision
	{
	        /// <summary>
	        /// GetBonusPrecision reads these entries in array order and expects precision to rise
	        /// from one entry to the next.
	        /// </summary>
	        public int precision;
	        public int factor;
	}

	public class DatosCalidad
	{
	        /// <summary>
	        /// Nullable thresholds; GetMinCalidad sorts a null min as 0 and stops scanning when it
	        /// meets one.
	        /// </summary>
	        public float? min;
	        public float? max;
	        public float estrellas;
	        public float media;
	}
	
	public class DatosPuntuacion
	{
	        public DatosCalidad[] reaccion;
	        public DatosCalidad[] calidad;
	        public DatosCalidad[] acierto;
	}
	
	public class DatosPartidoLocalizados
	{
	        public string[] npositiva;
	        public string[] nnegativa;
	}

    public class DatosLigaLocalizados
    {
        public int clave;
        public string valor;
    }

	public class DatosPartido
	{
	        public TiempoPartido[] tiempos;
	        public DiferencialHabilidades[] diferencial;
	        public FactorPrecision[] precision;
	        public DatosPuntuacion puntos;

	        public int porcentajebasemarcargol;
	}
	
	public class ImagenDict
	{
	        public string nombre;
	        public ImagenCacheable imagen;
	}

    public class BundleFile
    {
        public string fichero;
        public int version;
        public int niveles;
    }

    public class BundleInfo
    {
        public string nombre;
        public BundleFile fichero;
    }

    public class IdSet
    {
        public int id;
        public ImagenCacheable imagen;
        public Equipo objetos;
    }


    public class DatosIniciales
    {
        public int tecnica; 
        public int ataque;
        public int velocidad;
        public int defensa;
        public int energia;
        public int moral;
        public int tickets;
        public int dinero;
        public int escudos;
    }

    public class DatosPublicidad
    {
        /// <summary>
        /// Starts at 100 when the object is constructed, so an instance whose value is never
        /// assigned reports 100.
        /// </summary>
        public int probabilidadfansxp = 100;
        public int tiendasaltossincompra;
        public string proveedorpublicidad;
    }
	
	public class ConfigData
	{
		public	int		idjuego;
        public  string 	config_cdn_ruta;
		public	string 	identificador;
        public  string  URL_RAIZ;
        public  string  URL_FTBACCOUNT;
        public  string  URL_FTBACCOUNT_CREATE;
        public string URL_FTBACCOUNT_MYACCOUNT;
        public string URL_FTBACCOUNT_FORGOT;
        public  string URL_REVIEW;
        public string URL_DOWNLOAD;
        public  bool	version_obsoleta;
        public 	Jugada[]		jugadas;
        public  DatosPartido    partido;
        public List<Idioma>     idiomas;
        public  ImagenesEstaticas   imagenesestaticas;
		public 	ImagenDict[]	imagenesdiccionario;
		public	int costerecargatickets;
		public 	int costerecargaenergia;
		public 	int costerepararroto;
		public 	int costereparardeteriorado;
		public	int intervaloenergia;
		public	int intervalotickets;
        public int costeticketsretos;
        public float tiempofabricacion;

        public float regalosdiariosfans;
        public IdSet[] setsiniciales;
        public DatosIniciales datosiniciales;
        public BundleInfo[] bundles;
        public int inventario_slotsaumento;
        public int inventario_escudosaumento;

        public float ligastiemposimulacionpartido;
        public int puntoshabilidadnivel;
        public int maxenergia;
        public Liga.OfertaEquipo ofertafranquicia;

        public float factorcostedesbloqueopaises;
        public Equipo segundaequipacionoficial;
        public ImagenCacheable segundaequipacionimagenlow;
        public ImagenCacheable segundaequipacionimagenultralow;

        public DatosAyuda enlacesayuda;
        public DatosBloqueoNivel bloqueosecciones;
        public Liga.LigaInicial[] ligasdisponibles;
        public DatosPublicidad publicidad;

        public double max_tiempo_inactividad;
        public  int max_dias_inactividad;
        public Dictionary<string, string[]> inactividades;
        public float valornetocalcularrevenue;
        public string[] productostienda;

        /// <summary>
        /// Draws one of the npositiva phrases at random. Unity's integer Random.Range excludes its
        /// upper bound, so every index is valid. The phrases come from the static Localizacion, not
        /// from this instance. With no phrases it logs a warning and returns an empty string.
        /// </summary>
        public string GetJugadaPositiva()
        {
			if (Localizacion != null && Localizacion.datospartidolocalizados != null && Localizacion.datospartidolocalizados.npositiva != null && Localizacion.datospartidolocalizados.npositiva.Length>0)
			{
				return Localizacion.datospartidolocalizados.npositiva[UnityEngine.Random.Range(0,Localizacion.datospartidolocalizados.npositiva.Length)];
			}else{
				UnityEngine.Debug.LogWarning("ConfigGetJugadaPositiva: Datos de localizacion nulos !");
				return string.Empty;
			}
        }
        
        /// <summary>
        /// Same as GetJugadaPositiva, but it draws from the nnegativa phrases.
        /// </summary>
        public string GetJugadaNegativa()
        {
			 if (Localizacion != null && Localizacion.datospartidolocalizados != null && Localizacion.datospartidolocalizados.nnegativa != null && Localizacion.datospartidolocalizados.nnegativa.Length>0)
			{
				return Localizacion.datospartidolocalizados.nnegativa[UnityEngine.Random.Range(0,Localizacion.datospartidolocalizados.nnegativa.Length)];
			}else{
				UnityEngine.Debug.LogWarning("ConfigGetJugadaNegativa: Datos de localizacion nulos !");
				return string.Empty;
			}
        }
        
        /// <summary>
        /// Returns the factor of the last entry whose precision is at most the argument, stopping
        /// at the first entry above it. Example: entries (10,1), (20,2), (30,3) with precision 25
        /// gives 2. A value below the first threshold, or an empty table, gives 0.
        /// </summary>
        public float GetBonusPrecision(int precision)
        {
            int bonus = 0;
            for (int i = 0; i < this.partido.precision.Length; i++)
            {
                FactorPrecision p = this.partido.precision[i];
                if (p.precision <= precision)
                {
                    bonus = p.factor;
                }
                else
                {
                    break;
                }
            }
            return bonus;
        }
        
        /// <summary>
        /// A time below the first entry's min gets that first entry's bonus. Otherwise the loop
        /// takes the bonus of each entry whose min has been reached and stops at the first entry
        /// whose max is still above the time. Example: entries {0,10,5}, {10,20,3}, {20,30,1} with
        /// time 15 give 3, and time 40 runs past every entry and gives 1. An empty table gives 0.
        /// </summary>
        public float GetBonusTiempo(float tiempo)
        {
            float bonus = 0;
            if (this.partido.tiempos.Length > 0)
            {
                TiempoPartido pt = this.partido.tiempos[0];
                if (tiempo < pt.min)
                {
                    bonus = pt.bonus;
                }
                else
                {
                    for (int i = 0; i < this.partido.tiempos.Length; i++)
                    {
                        pt = this.partido.tiempos[i];
                        if (pt.min <= tiempo)
                        {
                            bonus = pt.bonus;
                        }
                        if (tiempo < pt.max)
                        {
                            break;
                        }
                    }
                }
            }
            return bonus;
        }
        
        /// <summary>
        /// Same threshold walk as GetBonusPrecision over the diferencial table. Example: entries
        /// (0,0.1), (5,0.3) with dif 7 give 0.3, and dif -1 gives 0.
        /// </summary>
        public float GetIncrementoDiferencial(float dif)
        {
            float bonus = 0;
            for (int i = 0; i < this.partido.diferencial.Length; i++)
            {
                DiferencialHabilidades pd = this.partido.diferencial[i];
                if (pd.diferencial <= dif)
                {
                    bonus = pd.incremento;
                }
                else
                {
                    break;
                }
            }
            return bonus;
        }

        /// <summary>
        /// Sorts the passed array in place by min, so the table held in the config stays reordered
        /// after the first call. The first entry's estrellas and media serve as defaults even when
        /// its min is above val. The loop then keeps the last entry whose min is at most val.
        /// Example: mins 0, 50, 80 with estrellas 1, 2, 3 and val 60 give 2. An empty array gives 0
        /// with media 0.
        /// </summary>
        float GetMinCalidad(DatosCalidad[] datoscalidad, float val, out float media)
        {
            Array.Sort(datoscalidad, (DatosCalidad a, DatosCalidad b) => { return ( a.min.GetValueOrDefault().CompareTo(b.min.GetValueOrDefault())); });
                
            int num = (int)datoscalidad.Length;
            float ftemp = 0;
            media = 0;
            if (num > 0)
            {
                ftemp = datoscalidad[0].estrellas;
                media = datoscalidad[0].media;
                for (int i = 0; i < num; i++)
                {
                    DatosCalidad dv = datoscalidad[i];
                    if (dv.min.HasValue && dv.min.Value <= val) { 
                        media = dv.media;
                        ftemp = dv.estrellas;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return ftemp;
        }

        /// <summary>
        /// Each of these three wrappers runs GetMinCalidad on its own table in partido.puntos and
        /// passes media back to the caller.
        /// </summary>
        public float GetReaccion(float val, out float media)
        {
            return GetMinCalidad(this.partido.puntos.reaccion, val, out media);
        }

        public float GetCalidad(float val, out float media)
        {
            return GetMinCalidad(this.partido.puntos.calidad, val, out media);
        }

        public float GetAcierto(float val, out float media)
        {
            return GetMinCalidad(this.partido.puntos.acierto, val, out media);
        }

        /// <summary>
        /// List.Find returns null when no entry's locale matches exactly.
        /// </summary>
        public Idioma GetIdioma(string locale)
        {
            Idioma i = idiomas.Find(delegate(Idioma obj) {
                return obj.locale == locale;
                });

            return i;
        }
        /// <summary>
        /// Looks up the language named by the static Localizacion.idioma; with no localization
        /// loaded it returns null.
        /// </summary>
        public Idioma GetIdiomaActual()
        {
            if (Localizacion != null) { 
                return GetIdioma(Localizacion.idioma);
            }
            return null;
        }
    }

    public class TapJoyData
    {
        public int open;
        public string id;
        public string key;
    }

    public class ImagenesEstaticas
    {
        public ImagenCacheable escudomenu;
        public ImagenCacheable defaultmail;
        public ImagenCacheable iconoescudo;
        public ImagenCacheable managerrecibemision;
        public ImagenCacheable managerterminamision;
        public ImagenCacheable iconoiraescudo;
    }

    public class DatosBloqueoNivel
    {
        public int fans;
        public int crafting;
        public int tienda_materiales;
        public int ligas;
        public int propiedades;
        public int crafting_materiales;
        public int torneos;        
    }

    /// <summary>
    /// Datos asociados a la cuenta
    /// </summary>
    public class DatosCuenta
    {
        public string nombreusuario;
        public string codigosocio;
        public string idusuario;
        public Int32 idpersonaje;
        public string edadpersonaje;
        public Int32 idpaispersonaje;
        public string emailregistrado;
        public string codigoposicion;
        public Int32 idposicion;
        public Int32 dorsal;
        public bool cuentaanonima;
        public Int32 idftbaccount;
        public bool emailvalidado;
        public bool alta;
        public Int32 escudos;
        public bool basesaceptadas;
        public string idfb;
        public Dictionary<string, Recomendacion> recomendaciones;
        public List<string> flagstestsab;
        public string idtesting;

        public DatosEquipoActualCuenta equipoactual;

        public class Recomendacion
        {
            public string idmensaje;
            public int fecha;
        }        
    }

    public class DatosEquipoActualCuenta
    {
        public int idequipo;
        public string nombreequipo;
        public int niveldivision;

        public InfoEscudoConfigurable jsonescudo;        
	    public ImagenCacheable imagenescudo;

        public Equipo equipacionoficial;
        public ImagenCacheable imagenlow;
        public ImagenCacheable imagenultralow;

        public Incremento bonusequipo;
    }

    /// <summary>
    /// Datos asociados al país localizacion (IP o Gps)
    /// </summary>
    public class DatosLocalizacion
    {
        public Dictionary<string,string> diccionario;
        public string idioma;
        public string idiomalanding;
        public Dictionary<string, ErrorRedBase> mensajes;
        public UtilidadesRedConfig.Pais[] paises;
        public DatosPartidoLocalizados datospartidolocalizados;
        public Config.DatosLigaLocalizados[] ligasdisponibles;
        public Dictionary<string, string> mensajesinactividad;
        public Dictionary<string, string> mensajesrecomendaciones;

        /// <summary>
        /// A known key returns the result of Clonar on the stored entry. A missing key, or a null
        /// map, yields a new ErrorRedBase whose titulo wraps the key, so "x" becomes "[*x*]".
        /// </summary>
        public ErrorRedBase GetMensaje(string clave)        
        {
            if (mensajes != null && mensajes.ContainsKey(clave))
            {
                return mensajes[clave].Clonar();
            }
            else
            {
                return new ErrorRedBase { titulo = "[*"+clave+"*]" };
            }
        }
    }

    /// <summary>
    /// Configuracion cargada en memoria
    /// Almacena el config, y sabe acceder a otros datos de config generada en tiempo de ejecución
    /// </summary>
    public class ConfigStatus {
        public ConfigData config;
        public DatosLocalizacion localizacion;
        public DatosCuenta cuenta;
        public string apis;
    }

    /// <summary>
    /// Sobreescribe los valores del Config Default embebido
    /// </summary>
    /// <param name="nuevaconfig">Nueva config.</param>
    public static void OverrideConfig(ConfigData nuevaconfig)
    {
        // Does nothing until a full ConfigStatus has been assigned. It writes the config field
        // directly rather than going through the ConfigActual setter, so DiccionarioImagenes and
        // APIs keep the values built from the earlier config. The new config must carry
        // publicidad, because its provider is read right after the swap.
        if (nuevaconfig != null && ConfigActual != null)
        {
            //IMPORTANTE !!!:
            //cdn ruta llega encriptada, desencriptar primero
            nuevaconfig.config_cdn_ruta = CryptoManager.Decrypt(nuevaconfig.config_cdn_ruta, CryptoManager.GlobalKey);

            //Actualizar Current
            ConfigActual.config = nuevaconfig;

            //Actualizar variables estáticas necesarias
            AdManager.DefaultAdProvider = _configActual.config.publicidad.proveedorpublicidad;
        }
    }


	#region static members

    /// <summary>
    /// Config descargada
    /// </summary>
    public static ConfigStatus ConfigActual
    {
        // The value is stored before the helpers run, because ActualizarDatosAPI and
        // ActualizarVersionTesting read it back through ConfigActual and _configActual. Assigning
        // null, or a status without config, leaves the image dictionary empty and skips the other
        // steps.
        set {
            _configActual = value;

			//Inicializar Diccionario Imagenes
			DiccionarioImagenes = new Dictionary<string, ImagenCacheable>();

            if (value != null && value.config != null)
            {
				if (value.config.imagenesdiccionario != null)
				{
					DiccionarioImagenes.Clear();
					foreach (Config.ImagenDict itemdict in _configActual.config.imagenesdiccionario)
					{
						// Dictionary.Add throws on a repeated key, so each nombre must be unique.
						DiccionarioImagenes.Add(itemdict.nombre, itemdict.imagen);
					}
				}else{
						UnityEngine.Debug.LogWarning("SetConfig: Diccionario de imagenes estáticas vacío !");
				}

                ActualizarDatosAPI();
                ActualizarVersionTesting();
                ActualizarProductosTienda();

                //Notificar al AdManager del Provider seleccionado
                AdManager.DefaultAdProvider = _configActual.config.publicidad.proveedorpublicidad;
                // Marks AdManager ready only after the provider has been set from this config.
                AdManager.Ready = true;
            }
        }

        get {
            return _configActual;
        }
    }

    static void ActualizarProductosTienda()
    {
  
    }

    /// <summary>
    /// Acceso rapido a Configuracion
    /// </summary>
    /// <value>The configuracion.</value>
    public static ConfigData Configuracion
    {
        // Returns null both when nothing is loaded and when the loaded status has no config.
        get {  return (ConfigActual != null ? _configActual.config : null); }
    }

    /// <summary>
    /// Acceso rapido a datos de localizacion
    /// </summary>
    /// <value>The localizacion.</value>
    public static DatosLocalizacion Localizacion
    {
        get
        {
            return (ConfigActual != null ? _configActual.localizacion : null);
        }
    }

    /// <summary>
    /// Acceso rápido a datos de cuenta
    /// </summary>
    public static DatosCuenta Cuenta
    {
        get
        {
            return (ConfigActual != null ? _configActual.cuenta : null);
        }
    }

    /// <summary>
    /// Obtiene el nivel del estadio
    /// </summary>
    public static int NivelEstadio
    {
        get
        {
            // Maps division 1 to stadium level 3 and division 2 to level 2. Any other division, or
            // a missing account or team, gives level 1.
            if (ConfigActual != null && ConfigActual.cuenta != null && ConfigActual.cuenta.equipoactual != null) 
            {
                switch (ConfigActual.cuenta.equipoactual.niveldivision) {
                    case 1: return 3;
                    case 2: return 2;
                default: return 1;
                }
            } else {
                return 1;
            }
        }
    }

    public static string CDN
    {
		get {
			string _cdn = string.Empty;
			// Returns an empty string before any config is loaded. Once OverrideConfig has run, it
			// returns the decrypted route.
			if (ConfigActual != null) {					
                _cdn = ConfigActual.config.config_cdn_ruta;
			}
			return _cdn;
		}

    }

    public static ImagenesEstaticas Imagenes
    {
        get
        {
            // Expects a loaded status to carry a config, since only ConfigActual itself is checked
            // for null.
            if (ConfigActual != null)
            {
                return ConfigActual.config.imagenesestaticas;
            }
            else
            {
                return null;
            }
        }
    }

    public static Dictionary<string, string> Diccionario
    {
        get 
        {
            return (ConfigActual != null && _configActual.localizacion!=null) ? _configActual.localizacion.diccionario : null;
        }       
    }

    public static IdSet[] SetsIniciales
    {
        get
        {
            return (_configActual!=null && _configActual.config!=null)? _configActual.config.setsiniciales : null;
        }
    }

#endregion

    /// <summary>
    /// Devuelve el incremento de bonus basado en el equipo actual de la cuenta
    /// </summary>
    public static Incremento BonusEquipoActual
    {
               //Evitar null de datos
        get { return (Cuenta != null && Cuenta.equipoactual != null && Cuenta.equipoactual.bonusequipo != null) ? Cuenta.equipoactual.bonusequipo : null; }
        


    }

    /// <summary>
    /// Actualiza los datos actuales del api
    /// </summary>
    public static void ActualizarDatosAPI()
    {
        // Decrypts the apis string with the global key and parses it as a map from API name to
        // key/value pairs. A null result is thrown on purpose so it ends in the same warning as a
        // parse error. On every failure path APIs keeps its previous value.
        if (ConfigActual != null)
        {
            if (ConfigActual.apis != null)
            {
                //Desencriptar
                string aux = CryptoManager.Decrypt(ConfigActual.apis, CryptoManager.GlobalKey);

                if (!String.IsNullOrEmpty(aux))
                {
                    try
                    {
                        Dictionary<string, Dictionary<string, string>> newvalue = JsonReader.Deserialize<Dictionary<string, Dictionary<string, string>>>(aux);                        
                        if (newvalue != null)
                        {                            
                            APIs = newvalue;
                        }
                        else
                        {
					        throw new Exception("NULL value !");
                        }
                    }
                    catch (Exception e)
                    {
                        PRINOTRADebug.LogWarning("ActualizarDatosAPI: JSON Exception : "+e.Message);
                    }                
                }
                else
                {
                    PRINOTRADebug.LogWarning("ActualizarDatosAPI: Json is null or empty !");
                }
            }
            else
            {
                PRINOTRADebug.LogWarning("ActualizarDatosAPI:API Field null!");
            }
        }
        else
        {
            PRINOTRADebug.LogWarning("ActualizarDatosAPI:Config is null!");
        }
    }

    /// <summary>
    /// Returns an empty string when the map, the API or the key is missing, so callers cannot tell
    /// a missing key from an empty value. The map is read once into a local before the lookups.
    /// </summary>
    public static string GetApiKey(string api, string key)
    {
        Dictionary<string, Dictionary<string, string>> dictApis = APIs;
        if (dictApis != null)
        {
            if (dictApis.ContainsKey(api))
            {
                Dictionary<string, string> dictApi = dictApis[api];
                if (dictApi.ContainsKey(key))
                {
                    return dictApi[key];
                }
            }
        }
        return String.Empty;
    }

    /// <summary>
    /// esto pa registrar GA
    /// </summary>
    public static void ActualizarVersionTesting()
    {
        // Expects _configActual to be non-null, which the ConfigActual setter ensures before
        // calling. With an id such as "b" the build becomes the short version followed by "-b".
        // With no id the build is left unchanged.
        if (_configActual.cuenta!=null)
        { 
            if (!string.IsNullOrEmpty(_configActual.cuenta.idtesting)) 
            {
                //Añadir a la versión el GenericId en caso de tenerlo
                GA.SettingsGA.Build = IXRIVIO_Settings.Instance.GetVersionShort() + "-" + _configActual.cuenta.idtesting;
            }
        }
    }


    /// <summary>
    /// Borrar datos de cuenta, normalmente en logout
    /// </summary>
    public static void ClearDatosCuenta() {
        // After this, Cuenta and BonusEquipoActual return null, NivelEstadio returns 1 and
        // CheckTestAB returns false, until a new account is stored.
        if (_configActual != null)
        {
            _configActual.cuenta = null;
        }
    }

    //==============================================================================================
    // Métodos para facilitar la gestión de estadios en base al nivel 
    //==============================================================================================

    /// <summary>
    /// Obtiene el nombre del estadio
    /// </summary>
    public static string GetNombreEstadio()
    {
        // Only the "ixrivio" franchise gets a level-specific name, such as "Estadio_nivel3" for
        // division 1; every other franchise uses "Estadio".
        if ( IXRIVIO_Settings.Instance.Franquicia == "ixrivio" ) 
        {
            return "Estadio_nivel" + Config.NivelEstadio;
        } 
        return "Estadio";
    }

    //==================================================
    // Metodos para facilitar Control de Tests de AB
    //==================================================
    /// <summary>
    /// Comprueba si la cuenta actual tiene flag seteado en su configuracion de A/B
    /// </summary>
    public static bool CheckTestAB(string flag)
    {
        // Uses List.Contains, an exact, case-sensitive match of the whole flag string. A missing
        // status, account or flag list gives false.
        return (_configActual != null
                && _configActual.cuenta != null
                && _configActual.cuenta.flagstestsab != null
                && _configActual.cuenta.flagstestsab.Contains(flag));
    }

    public enum ETestsAB
    {
        TestAB_CarreraBloqueada_1_4_0
    }
    /// <summary>
    /// Turns the enum member into its name, such as "TestAB_CarreraBloqueada_1_4_0", so the
    /// account's flag list must contain that exact text.
    /// </summary>
    public static bool CheckTestAB (ETestsAB flag)
    {
        string flagstring = Enum.GetName(typeof(ETestsAB), flag);
        return CheckTestAB(flagstring);
    }
}
