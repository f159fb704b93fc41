/*
 * Lets the player spend unassigned skill points on six attributes before committing them.
 * habilidadesBase holds the player's current skills and habilidadesModificadas is an editable
 * copy. The Aumentar and Reducir methods move single points between hpuntos and an attribute, and
 * OnAsignar spends them all using a suggested split. ActualizarComponentes redraws labels and
 * buttons after every change. Editing stays locked while aLaEspera is true; Update unlocks it and
 * reloads both copies once the player data has no pending requests, and Aceptar sends the edited
 * copy and notifies Controlador.
 */
using UnityEngine;

public class PanelMejoraPuntos : MonoBehaviour
{
    public UILabel lbAtaque;
    public UILabel lbDefensa;
    public UILabel lbMoral;
    public UILabel lbTecnica;
    public UILabel lbVelocidad;
    public UILabel lbEnergia;
    public UILabel lbPuntos;


    public BotonesHabilidades BotonesHabilidad;
    public GameObject BotonesConfirmacion;
    public GameObject BotonAsignar;
	public GameObject Controlador;


    /// <summary>
    /// The player's current skills, used as the floor for reductions and to tell whether points
    /// were spent.
    /// </summary>
    private Jugador_Habilidades habilidadesBase;
    /// <summary>
    /// Working copy built from the player's skills, so edits do not reach player data until
    /// Aceptar.
    /// </summary>
    private Jugador_Habilidades habilidadesModificadas;

    /// <summary>
    /// Each flag makes its analytics event fire at most once for the life of this component.
    /// </summary>
    private bool _asignarMostrado;
    private bool _asignarUsado;

    /// <summary>
    /// Starts locked, so nothing can be edited before Update has run the first Reset.
    /// </summary>
    private bool aLaEspera = true;
    
    /// <summary>
    /// Rebuilds the working copy from the player's skills, discarding unconfirmed changes, then
    /// redraws.
    /// </summary>
    private void Reset()
    {
        habilidadesModificadas = new Jugador_Habilidades(DatosJugador.Jugador.habilidades);
        habilidadesBase = DatosJugador.Jugador.habilidades;

        this.ActualizarComponentes();
    }

    private void ActualizarComponentes()
    {
        lbAtaque.text = habilidadesModificadas.ataque.ToString();
        lbDefensa.text = habilidadesModificadas.defensa.ToString();
        lbMoral.text = habilidadesModificadas.moral.ToString();
        lbTecnica.text = habilidadesModificadas.tecnica.ToString();
        lbVelocidad.text = habilidadesModificadas.velocidad.ToString();
        lbEnergia.text = habilidadesModificadas.energia.ToString();
        // A '+' appears only for a positive count, so zero shows as '0'.
        lbPuntos.text = (habilidadesModificadas.hpuntos > 0 ? "+" : string.Empty) + habilidadesModificadas.hpuntos.ToString();

        // Points count as spent when fewer remain than in the base. Example: base hpuntos 3 with
        // one point put into ataque leaves 2 < 3, so confirmation shows and auto-assign hides;
        // auto-assign shows only while points remain and none were spent by hand.
        bool anyadida = (habilidadesModificadas.hpuntos < habilidadesBase.hpuntos);
		bool asignables = (habilidadesModificadas.hpuntos > 0);

        NGUITools.SetActive(BotonesConfirmacion, anyadida);
		NGUITools.SetActive(BotonAsignar, asignables && !anyadida);

        if (asignables && !anyadida && !this._asignarMostrado) {
            this._asignarMostrado = true;
            GA.API.Design.NewEvent("AutoAsignacion:Mostrada");
        }

        // A Down button works only for an attribute raised above its base; every Up button depends
        // only on points remaining.
        this.BotonesHabilidad.btnAtaqueDown.isEnabled = habilidadesModificadas.ataque != habilidadesBase.ataque;
        this.BotonesHabilidad.btnAtaqueUp.isEnabled = habilidadesModificadas.hpuntos > 0;

        this.BotonesHabilidad.btnDefensaDown.isEnabled = habilidadesModificadas.defensa != habilidadesBase.defensa;
        this.BotonesHabilidad.btnDefensaUp.isEnabled = habilidadesModificadas.hpuntos > 0;

        this.BotonesHabilidad.btnMoralDown.isEnabled = habilidadesModificadas.moral != habilidadesBase.moral;
        this.BotonesHabilidad.btnMoralUp.isEnabled = habilidadesModificadas.hpuntos > 0;

        this.BotonesHabilidad.btnTecnicaDown.isEnabled = habilidadesModificadas.tecnica != habilidadesBase.tecnica;
        this.BotonesHabilidad.btnTecnicaUp.isEnabled = habilidadesModificadas.hpuntos > 0;

        this.BotonesHabilidad.btnVelocidadDown.isEnabled = habilidadesModificadas.velocidad != habilidadesBase.velocidad;
        this.BotonesHabilidad.btnVelocidadUp.isEnabled = habilidadesModificadas.hpuntos > 0;

        this.BotonesHabilidad.btnEnergiaDown.isEnabled = habilidadesModificadas.energia != habilidadesBase.energia;
        this.BotonesHabilidad.btnEnergiaUp.isEnabled = habilidadesModificadas.hpuntos > 0;
    }

    /// <summary>
    /// Locks editing again; the next Update with no pending requests reloads everything.
    /// </summary>
    private void Reactivar()
    {
        aLaEspera = true;
    }

    void Update()
    {
        // Waits for pending requests, so edits start from current skills.
        if (aLaEspera && !DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
        {
            aLaEspera = false;
            this.Reset();
        }
    }

    private void Aceptar()
    {
        // Sends the whole edited set to DatosJugador, then sends OnContinuar to Controlador if one
        // is set.
        DatosJugador.IncrementarHabilidades(habilidadesModificadas);

        if (Controlador != null)
            Controlador.SendMessage("OnContinuar");
    }

    private void Cancelar()
    {
        this.Reset();
    }

    #region aumentar y reducir

    #region Aumentos

    /// <summary>
    /// Each Aumentar method moves one point from hpuntos to its attribute, plays a '+1' effect and
    /// redraws; with no points left it only redraws. Example: ataque 10 with hpuntos 3 becomes 11
    /// with 2.
    /// </summary>
    public void AumentarAtaque()
    {
        if (aLaEspera) return;

        if (habilidadesModificadas.hpuntos > 0)
        {
            habilidadesModificadas.ataque++;
            habilidadesModificadas.hpuntos--;
            this.CrearEfectoAumento(lbAtaque, 1);
        }

        this.ActualizarComponentes();
    }

    public void AumentarDefensa()
    {
        if (aLaEspera) return;

        if (habilidadesModificadas.hpuntos > 0)
        {
            habilidadesModificadas.defensa++;
            habilidadesModificadas.hpuntos--;
            this.CrearEfectoAumento(lbDefensa, 1);
        }

        this.ActualizarComponentes();
    }

    public void AumentarMoral()
    {
        if (aLaEspera) return;

        if (habilidadesModificadas.hpuntos > 0)
        {
            habilidadesModificadas.moral++;
            habilidadesModificadas.hpuntos--;
            this.CrearEfectoAumento(lbMoral, 1);
        }

        this.ActualizarComponentes();
    }

    public void AumentarTecnica()
    {
        if (aLaEspera) return;

        if (habilidadesModificadas.hpuntos > 0)
        {
            habilidadesModificadas.tecnica++;
            habilidadesModificadas.hpuntos--;
            this.CrearEfectoAumento(lbTecnica, 1);
        }

        this.ActualizarComponentes();
    }

    public void AumentarVelocidad()
    {
        if (aLaEspera) return;

        if (habilidadesModificadas.hpuntos > 0)
        {
            habilidadesModificadas.velocidad++;
            habilidadesModificadas.hpuntos--;
            this.CrearEfectoAumento(lbVelocidad, 1);
        }

        this.ActualizarComponentes();
    }

    public void AumentarEnergia()
    {
        if (aLaEspera) return;

        if (habilidadesModificadas.hpuntos > 0)
        {
	        // Energy is the only capped attribute; at Config.Configuracion.maxenergia no point is
	        // spent, and a localized server message is queued if its key exists.
	        if (habilidadesModificadas.energia < Config.Configuracion.maxenergia) {
		        habilidadesModificadas.energia++;
		        habilidadesModificadas.hpuntos--;
		        this.CrearEfectoAumento(lbEnergia, 1);
	        } else {
		        if (Config.Localizacion.mensajes.ContainsKey("habilidades_aumentarenergia")) {
			        ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.mensajes["habilidades_aumentarenergia"]);
		        }
	        }
        }

        this.ActualizarComponentes();
    }
    #endregion

    #region Reducciones

    /// <summary>
    /// Each Reducir method takes back one point only above the attribute's base value, so committed
    /// values can't be lowered; the point returns to hpuntos.
    /// </summary>
    public void ReducirAtaque()
    {
        if (aLaEspera) return;

        if (habilidadesModificadas.ataque > habilidadesBase.ataque)
        {
            habilidadesModificadas.ataque--;
            habilidadesModificadas.hpuntos++;
            this.CrearEfectoDisminucion(lbAtaque, 1);
        }

        this.ActualizarComponentes();
    }

    public void ReducirDefensa()
    {
        if (aLaEspera) return;

        if (habilidadesModificadas.defensa > habilidadesBase.defensa)
        {
            habilidadesModificadas.defensa--;
            habilidadesModificadas.hpuntos++;
            this.CrearEfectoDisminucion(lbDefensa, 1);
        }

        this.ActualizarComponentes();
    }

    public void ReducirMoral()
    {
        if (aLaEspera) return;

        if (habilidadesModificadas.moral > habilidadesBase.moral)
        {
            habilidadesModificadas.moral--;
            habilidadesModificadas.hpuntos++;
            this.CrearEfectoDisminucion(lbMoral, 1);
        }

        this.ActualizarComponentes();
    }

    public void ReducirTecnica()
    {
        if (aLaEspera) return;

        if (habilidadesModificadas.tecnica > habilidadesBase.tecnica)
        {
            habilidadesModificadas.tecnica--;
            habilidadesModificadas.hpuntos++;
            this.CrearEfectoDisminucion(lbTecnica, 1);
        }

        this.ActualizarComponentes();
    }

    public void ReducirVelocidad()
    {
        if (aLaEspera) return;

        if (habilidadesModificadas.velocidad > habilidadesBase.velocidad)
        {
            habilidadesModificadas.velocidad--;
            habilidadesModificadas.hpuntos++;
            this.CrearEfectoDisminucion(lbVelocidad, 1);
        }

        this.ActualizarComponentes();
    }

    public void ReducirEnergia()
    {
        if (aLaEspera) return;

        if (habilidadesModificadas.energia > habilidadesBase.energia)
        {
            habilidadesModificadas.energia--;
            habilidadesModificadas.hpuntos++;
            this.CrearEfectoDisminucion(lbEnergia, 1);
        }

        this.ActualizarComponentes();
    }
    #endregion

    #endregion

    private void CrearEfectoAumento(UILabel clon, int cifra)
    {
		// The floating text is the amount with its sign, such as '+3' from OnAsignar.
		UIEffect.PresetAnimacionSubiendo(clon, "+" + cifra, 30f);
    }

    private void CrearEfectoDisminucion(UILabel clon, int cifra)
    {
        UIEffect.PresetAnimacionBajando(clon, "-" + cifra, 30f);
    }

	private void OnAsignar()
	{
		if (aLaEspera) return;
		
		// All remaining points count as spent: hpuntos is set to zero after the suggested shares
		// are added, whatever their sum.
		if (habilidadesModificadas.hpuntos > 0) {
			// Asks DatosJugador for a split of the remaining points based on current energy; only
			// positive shares are added below.
			Jugador_Habilidades sugerida = DatosJugador.GetAutoHabilidades(habilidadesModificadas.hpuntos, habilidadesModificadas.energia);

			#region Aumentos
			if (sugerida.ataque > 0) {
				habilidadesModificadas.ataque += sugerida.ataque;
				this.CrearEfectoAumento(lbAtaque, sugerida.ataque);
			}
			
			if (sugerida.defensa > 0) {
				habilidadesModificadas.defensa += sugerida.defensa;
				this.CrearEfectoAumento(lbDefensa, sugerida.defensa);
			}
			
			if (sugerida.velocidad > 0) {
				habilidadesModificadas.velocidad += sugerida.velocidad;
				this.CrearEfectoAumento(lbVelocidad, sugerida.velocidad);
			}
			
			if (sugerida.tecnica > 0) {
				habilidadesModificadas.tecnica += sugerida.tecnica;
				this.CrearEfectoAumento(lbTecnica, sugerida.tecnica);
			}
			
			if (sugerida.moral > 0) {
				habilidadesModificadas.moral += sugerida.moral;
				this.CrearEfectoAumento(lbMoral, sugerida.moral);
			}
			
			if (sugerida.energia > 0) {
				habilidadesModificadas.energia += sugerida.energia;
				this.CrearEfectoAumento(lbEnergia, sugerida.energia);
			}
            #endregion

            // GA
            if (!this._asignarUsado)
            {
                this._asignarUsado = true;
                // Logs the remaining point count before hpuntos is cleared.
                GA.API.Design.NewEvent("AutoAsignacion:Usada", habilidadesModificadas.hpuntos);
            }
            // GA

            habilidadesModificadas.hpuntos = 0;
		}

		this.ActualizarComponentes();
	}

}
