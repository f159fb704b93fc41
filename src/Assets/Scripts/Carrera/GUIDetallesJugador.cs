/*
 * Sets up a details window for either the local player or the selected rival. BeginState enables
 * the player camera, derives the rival's equipped skills, zooms the character camera and feeds its
 * render texture to the window. It then sets the title and passes EsJugador into the skills,
 * equipment and bonus panels before broadcasting Reactivar. OnCerrar returns control to the
 * GUIFinalReto state and toggles the window tween closed.
 */
using UnityEngine;

public class GUIDetallesJugador : GUIEstadoBase
{
	/// <summary>
	/// The three width fractions add up to 1.0 (0.35 + 0.10 + 0.55).
	/// </summary>
	public static float _anchoAreaJugador = 0.35f;
	public static float _anchoAreaBotonesTab = 0.10f;
	public static float _anchoAreaContenidoTab = 0.55f;
	public Camera CamaraJugador;
	public RenderTexture TexturaCamaraJugador;
	public GameObject Jugador;
	
	public UITweener AnimacionVentana;
	public UILabel LabelTituloVentana;
	
	public PanelHabilidadesController _panelHabilidades;
	public PanelEquiparRepararController _panelEquipar;
	public PanelMejorasEquipoController _panelBonus;
	
	private ControlesJugador _controlesJugador;

    /// <summary>
    /// Para si es jugador o no
    /// </summary>
    public bool EsJugador = true;
	
	private Retos.DetalleRival DetallesRivalActual = null;
	private Jugador_Habilidades _habilidadesEquipadas;
	
	public override void BeginState()
	{
		base.BeginState();
        
		CamaraJugador.enabled = true;
		
		DetallesRivalActual = Retos.DetallesRival;
		
		if (DetallesRivalActual != null)
		{
			// Rival skills are copied and then raised by the rival's equipment and equipment
			// bonus; with no rival selected, a default skill set is used instead.
			_habilidadesEquipadas = new Jugador_Habilidades(DetallesRivalActual.habilidades);
			if (DetallesRivalActual.equipacion != null)
			{
				DetallesRivalActual.equipacion.AplicarIncrementos(ref _habilidadesEquipadas, DetallesRivalActual.bonusequipo);
			}
		}
		else 
		{
			_habilidadesEquipadas = new Jugador_Habilidades();
		}
		
		_controlesJugador = (ControlesJugador) Jugador.GetComponent(typeof(ControlesJugador));
		_controlesJugador.CambiarZoom(EPosicionesCamaraJugador.General, true);
		
		// Buscamos el TextureGUI que lleva el personaje y le ponemos la textura de la camara
		UITexture[] texturas = PanelGUI.GetComponentsInChildren<UITexture>();
		foreach (UITexture tex in texturas)
		{
            // Only the texture named TexturaPersonaje receives the camera render texture; other
            // UITextures in the panel are left untouched.
            if (tex.name == "TexturaPersonaje")
			{
				tex.mainTexture = TexturaCamaraJugador;
			}
		}
		
		RotacionPersonaje rp = PanelGUI.GetComponentInChildren<RotacionPersonaje>();
		if (rp != null)
		{
			rp.CamaraJugador = _controlesJugador.CamaraJugador;
			rp.Jugador = Jugador;
			rp.ActualizarComponentes();
		}
		
		// Stays noname when the player has no loaded config, or when the rival view has no
		// selected rival; whichever title results is upper-cased.
		string titulo = "noname";
		
		if(EsJugador)
		{
			if(Config.ConfigActual != null)
				titulo = Config.ConfigActual.cuenta.nombreusuario;
		}
		else if(Retos.RivalSeleccionado != null)
			titulo = Retos.RivalSeleccionado.nombre;
		
		LabelTituloVentana.text = titulo.ToUpper();
		
		// _panelHabilidades es un componente que necesito conocer porque modifica diferentes elementos por eso
		// lo intentamos recuperar
		if (_panelHabilidades == null)
		{
			_panelHabilidades = PanelGUI.GetComponentInChildren<PanelHabilidadesController>();
		}
		_panelHabilidades.EsJugador = EsJugador;
		
		
		if (_panelEquipar == null) _panelEquipar = PanelGUI.GetComponentInChildren<PanelEquiparRepararController>();
		
		_panelEquipar.isJugador = EsJugador;
		_panelEquipar.isFinalReto = true;
		_panelEquipar.Jugador = Jugador;
		
		
		if (_panelBonus == null) _panelBonus = PanelGUI.GetComponentInChildren<PanelMejorasEquipoController>();
		_panelBonus.EsJugador = this.EsJugador;
		
		
		// Runs after every sub-panel flag is set, so panels reacting to Reactivar see the current
		// EsJugador value.
		PanelGUI.BroadcastMessage("Reactivar");
		
	}
	
	void OnCerrar()
	{
		StateManager.Instance.currentState = "GUIFinalReto";
		AnimacionVentana.Toggle();
		AnimacionVentana.eventReceiver = null;
	}
}
