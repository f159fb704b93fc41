/*
 * Lets the user spread unassigned ability points over six stats, for either the player or the
 * selected rival, and shows the result in labels and plus/minus buttons. Update keeps the panel
 * idle until pending player requests finish. Reset then loads a working copy next to a base
 * reference. Every Aumentar, Reducir and OnAsignar call edits only the working copy and redraws
 * through ActualizarComponentes. Aceptar hands the working copy to DatosJugador and sets the wait
 * flag again, so the panel reloads once those requests resolve; while that flag is set, every edit
 * method returns at once.
 */
using UnityEngine;

public class PanelHabilidadesController : MonoBehaviour 
{
	/// <summary>
	/// Chooses the data source: true reads DatosJugador.Jugador, false reads Retos.DetallesRival,
	/// and when false Update also skips the wait for pending requests.
	/// </summary>
	public bool EsJugador = true;
	
	public UILabel lbAtaque;
	public UILabel lbDefensa;
	public UILabel lbMoral;
	public UILabel lbTecnica;
	public UILabel lbVelocidad;
	public UILabel lbEnergia;
	public UILabel lbPuntos;
	 
	public BotonesHabilidades wdgBotones;
		
	public GameObject BotonesConfirmacion;
	public GameObject BotonAutoAsignar;
	
	public ResumenHabilidades resumenHabilidades;
	
	/// <summary>
	/// Reference values that reductions can't go below and that the confirm and down-button checks
	/// compare against; set only in Reset.
	/// </summary>
	private Jugador_Habilidades habilidadesBase;
	private Jugador_Habilidades habilidadesModificadas; // Seleccionadas por el usuario

	/// <summary>
	/// Each flag lets its analytics event fire at most once per component instance, since nothing
	/// shown clears them.
	/// </summary>
	private bool _asignarMostrado;
	private bool _asignarUsado;
	
	/// <summary>
	/// Starts true so no edit runs before the first Reset has created the working copy; Aceptar and
	/// Reactivar set it again to force a reload.
	/// </summary>
	private bool aLaEspera = true;

	private void Reset() 
	{
		if (EsJugador)
		{
			// The working copy is built with new from the player's stats while the base keeps the
			// player's own object, so edits go to the copy and comparisons read the stored values.
			this.habilidadesModificadas = new Jugador_Habilidades(DatosJugador.Jugador.habilidades);
			this.habilidadesBase = DatosJugador.Jugador.habilidades;
		}
		else
		{
			if (Retos.DetallesRival != null)
			{
				this.habilidadesModificadas = new Jugador_Habilidades(Retos.DetallesRival.habilidades);
				// For the rival both fields hold the same instance, so each stat always equals its
				// base: the down buttons stay disabled, the Reducir methods change nothing and
				// confirm never shows.
				this.habilidadesBase = this.habilidadesModificadas;
			}
			else
			{
				Debug.LogWarning("PanelHabilidadesController: Detalles del rival no disponibles");
				// Missing rival data falls back to a default-constructed set so the labels below
				// still have something to read.
				this.habilidadesModificadas = new Jugador_Habilidades();
				this.habilidadesBase =  this.habilidadesModificadas;
			}
		}
		ActualizarComponentes();
	}

	private void ActualizarComponentes() 
	{
		lbAtaque.text = habilidadesModificadas.ataque.ToString();
		lbDefensa.text = habilidadesModificadas.defensa.ToString();
		lbMoral.text = habilidadesModificadas.moral.ToString();
		lbTecnica.text = habilidadesModificadas.tecnica.ToString();
		lbVelocidad.text = habilidadesModificadas.velocidad.ToString();
		lbEnergia.text = habilidadesModificadas.energia.ToString();
		
		if (lbPuntos != null) 
		{
			// Plus sign only for positive counts: 3 shows "+3", 0 shows "0".
			lbPuntos.text = (habilidadesModificadas.hpuntos > 0 ? "+" : string.Empty) + habilidadesModificadas.hpuntos.ToString();
		}
		
		if (BotonesConfirmacion != null) 
		{  
			// Spent points push the working count below the base count: base 3, two increments
			// leave 1, so confirm shows and auto-assign hides. With nothing spent and points left
			// only auto-assign shows; with zero points neither does.
			bool puedeConfirmarse = habilidadesModificadas.hpuntos < habilidadesBase.hpuntos;
			bool puedeAsignarse = habilidadesModificadas.hpuntos > 0;
			NGUITools.SetActive(BotonesConfirmacion, puedeConfirmarse);
			NGUITools.SetActive(BotonAutoAsignar, puedeAsignarse && !puedeConfirmarse);

			if (puedeAsignarse && !puedeConfirmarse && !_asignarMostrado)
			{
				_asignarMostrado = true;
				GA.API.Design.NewEvent("AutoAsignacion:Mostrada");
			}
		}

		// Only btnAtaqueDown is checked, so the whole button group is treated as wired or absent
		// together.
		if (this.wdgBotones != null && this.wdgBotones.btnAtaqueDown != null) 
		{
			// A down button is live only while its stat differs from the base; every up button is
			// live only while points remain.
			this.wdgBotones.btnAtaqueDown.isEnabled = !(habilidadesModificadas.ataque == habilidadesBase.ataque);
			this.wdgBotones.btnAtaqueUp.isEnabled = habilidadesModificadas.hpuntos > 0;
			
			this.wdgBotones.btnDefensaDown.isEnabled = !(habilidadesModificadas.defensa == habilidadesBase.defensa);
			this.wdgBotones.btnDefensaUp.isEnabled = habilidadesModificadas.hpuntos > 0;
			
			this.wdgBotones.btnMoralDown.isEnabled = !(habilidadesModificadas.moral == habilidadesBase.moral);
			this.wdgBotones.btnMoralUp.isEnabled = habilidadesModificadas.hpuntos > 0;
			
			this.wdgBotones.btnTecnicaDown.isEnabled = !(habilidadesModificadas.tecnica == habilidadesBase.tecnica);
			this.wdgBotones.btnTecnicaUp.isEnabled = habilidadesModificadas.hpuntos > 0;
			
			this.wdgBotones.btnVelocidadDown.isEnabled = !(habilidadesModificadas.velocidad == habilidadesBase.velocidad);
			this.wdgBotones.btnVelocidadUp.isEnabled = habilidadesModificadas.hpuntos > 0;
			
			this.wdgBotones.btnEnergiaDown.isEnabled = !(habilidadesModificadas.energia == habilidadesBase.energia);
			this.wdgBotones.btnEnergiaUp.isEnabled = habilidadesModificadas.hpuntos > 0;
			
		}

		if (resumenHabilidades != null)
		{
			// The player summary refreshes from its own source, while the rival summary is fed the
			// rival's stats, equipment and team bonus.
			if (EsJugador)
			{
				resumenHabilidades.Actualizar();
			}
			else if (Retos.DetallesRival != null)
			{
				resumenHabilidades.Actualizar(Retos.DetallesRival.habilidades, Retos.DetallesRival.equipacion, Retos.DetallesRival.bonusequipo);
			}
		}
	}
	
	void Reactivar()
	{
        aLaEspera = true;
	}
	
	void Update ()
	{
		if (aLaEspera) {
			// Polled each frame: the player panel waits until DatosJugador has no requests in
			// flight so that Reset reads updated data, while the rival panel reloads on the first
			// frame.
			if (!DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones || !EsJugador) {
				aLaEspera = false;
				Reset();
			}
		}
	}

	private void Aceptar() 
	{
		// Setting the wait flag after sending freezes edits, and the panel reloads from the
		// updated stats once requests finish.
		DatosJugador.IncrementarHabilidades(habilidadesModificadas);
		aLaEspera = true;
	}
	
	private void OnAsignar() 
	{
		if (this.aLaEspera) return;
		
		if (habilidadesModificadas.hpuntos > 0) 
		{
			// Asks for a split of all remaining points given the current energy; only positive
			// shares are added and animated.
			Jugador_Habilidades asignacion = DatosJugador.GetAutoHabilidades( habilidadesModificadas.hpuntos, habilidadesModificadas.energia );
			
			if (asignacion.ataque > 0) 
			{ 
				habilidadesModificadas.ataque += asignacion.ataque;
				this.CrearEfectoAumento( lbAtaque, asignacion.ataque );
			}
			if (asignacion.defensa > 0) 
			{ 
				habilidadesModificadas.defensa += asignacion.defensa;
				this.CrearEfectoAumento( lbDefensa, asignacion.defensa );
			}
			if (asignacion.velocidad > 0) 
			{ 	
				habilidadesModificadas.velocidad += asignacion.velocidad;
				this.CrearEfectoAumento( lbVelocidad, asignacion.velocidad );
			}
			if (asignacion.tecnica > 0) 
			{ 	
				habilidadesModificadas.tecnica += asignacion.tecnica;
				this.CrearEfectoAumento( lbTecnica, asignacion.tecnica );
			}
			if (asignacion.moral > 0)
			{		
				habilidadesModificadas.moral += asignacion.moral;
				this.CrearEfectoAumento( lbMoral, asignacion.moral );
			}
			if (asignacion.energia > 0)
			{
				habilidadesModificadas.energia += asignacion.energia;
				this.CrearEfectoAumento( lbEnergia, asignacion.energia );
			}

			if (!_asignarUsado)
			{
				_asignarUsado = true;
				// Logged before points are zeroed so the event carries the number of points that
				// were auto-assigned.
				GA.API.Design.NewEvent("AutoAsignacion:Usada", habilidadesModificadas.hpuntos);
			}
			
			// All points count as spent, whatever the returned shares add up to.
			habilidadesModificadas.hpuntos = 0;
		}
		
		ActualizarComponentes();
	}
	
	private void Cancelar() 
	{
		Reset();
	}

	public void AumentarAtaque() 
	{
		if (aLaEspera)
			return;
		
		// Each up step moves one point from the pool into the stat, so stat plus points stays
		// constant: ataque 10 with 2 points becomes 11 with 1.
		if (habilidadesModificadas.hpuntos > 0) 
		{
			habilidadesModificadas.ataque++;
			habilidadesModificadas.hpuntos--;
			CrearEfectoAumento(lbAtaque, 1);
		}
		ActualizarComponentes();
	}
	
	public void AumentarDefensa() 
	{
		if (aLaEspera)
			return;
		
		if (habilidadesModificadas.hpuntos > 0) 
		{
			habilidadesModificadas.defensa++;
			habilidadesModificadas.hpuntos--;
			CrearEfectoAumento(lbDefensa, 1);
		}
		ActualizarComponentes();
	}
	
	public void AumentarMoral() 
	{
		if (aLaEspera)
			return;
		
		if (habilidadesModificadas.hpuntos > 0) 
		{
			habilidadesModificadas.moral++;
			habilidadesModificadas.hpuntos--;
			CrearEfectoAumento(lbMoral, 1);
		}
		ActualizarComponentes();
	}
	
	public void AumentarTecnica() 
	{
		if (aLaEspera)
			return;
		
		if (habilidadesModificadas.hpuntos > 0) 
		{
			habilidadesModificadas.tecnica++;
			habilidadesModificadas.hpuntos--;
			CrearEfectoAumento(lbTecnica, 1);
		}
		ActualizarComponentes();
	}
	
	public void AumentarVelocidad() 
	{
		if (aLaEspera)
			return;
		
		if (habilidadesModificadas.hpuntos > 0) 
		{
			habilidadesModificadas.velocidad++;
			habilidadesModificadas.hpuntos--;
			CrearEfectoAumento(lbVelocidad, 1);
		}
		ActualizarComponentes();
	}
	
	public void AumentarEnergia()
	{
		
			if (aLaEspera)
				return;
			
			if (habilidadesModificadas.hpuntos > 0) 
			{
				// Only energy has a cap: at maxenergia the point isn't spent, and a localized
				// notice is queued if its key exists.
				if (habilidadesModificadas.energia < Config.Configuracion.maxenergia)
				{
					habilidadesModificadas.energia++;
					habilidadesModificadas.hpuntos--;
					CrearEfectoAumento(lbEnergia, 1);
				} 
				else 
				{
					if (Config.Localizacion.mensajes.ContainsKey("habilidades_aumentarenergia"))
					{
						ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.mensajes["habilidades_aumentarenergia"]);
					}
				}
			}
			ActualizarComponentes();
	
	}
	
	public void ReducirAtaque() 
	{
		if (aLaEspera)
			return;
		
		// Reductions stop at the base value and refund the point: ataque 11 over base 10 with 1
		// point goes to 10 with 2, and a further call changes nothing.
		if (habilidadesModificadas.ataque > habilidadesBase.ataque) 
		{
			habilidadesModificadas.ataque--;
			habilidadesModificadas.hpuntos++;
			CrearEfectoDisminucion(lbAtaque, 1);
		}
		ActualizarComponentes();
	}
	
	public void ReducirDefensa() 
	{
		if (aLaEspera)
			return;
		
		if (habilidadesModificadas.defensa > habilidadesBase.defensa) 
		{
			habilidadesModificadas.defensa--;
			habilidadesModificadas.hpuntos++;
			CrearEfectoDisminucion(lbDefensa, 1);
		}
		ActualizarComponentes();
	}
	
	public void ReducirMoral() 
	{
		if (aLaEspera)
			return;
		
		if (habilidadesModificadas.moral > habilidadesBase.moral) 
		{
			habilidadesModificadas.moral--;
			habilidadesModificadas.hpuntos++;
			CrearEfectoDisminucion(lbMoral, 1);
		}
		ActualizarComponentes();
	}
	
	public void ReducirTecnica() 
	{
		if (aLaEspera)
			return;
		
		if (habilidadesModificadas.tecnica > habilidadesBase.tecnica) 
		{
			habilidadesModificadas.tecnica--;
			habilidadesModificadas.hpuntos++;
			CrearEfectoDisminucion(lbTecnica, 1);
		}
		ActualizarComponentes();
	}
	
	public void ReducirVelocidad() 
	{
		if (aLaEspera)
			return;
		
		if (habilidadesModificadas.velocidad > habilidadesBase.velocidad) 
		{
			habilidadesModificadas.velocidad--;
			habilidadesModificadas.hpuntos++;
			CrearEfectoDisminucion(lbVelocidad, 1);
		}
		ActualizarComponentes();
	}
	
	public void ReducirEnergia() 
	{
		if (aLaEspera)
			return;
		
		if (habilidadesModificadas.energia > habilidadesBase.energia) 
		{
			habilidadesModificadas.energia--;
			habilidadesModificadas.hpuntos++;
			CrearEfectoDisminucion(lbEnergia, 1);
		}
		ActualizarComponentes();
	}
	
	private void CrearEfectoAumento(UILabel clon, int cifra) 
	{
		// Plays a floating signed text, such as "+2", on the given label.
		UIEffect.PresetAnimacionSubiendo(clon, "+" + cifra, 30);
	}
	
	private void CrearEfectoDisminucion(UILabel clon, int cifra) 
	{
		UIEffect.PresetAnimacionBajando(clon, "-" + cifra, 30);
	}
}


/// <summary>
/// Serializable so the twelve button references, six up and six down, can be assigned as one nested
/// group on the panel.
/// </summary>
[System.Serializable]
public class BotonesHabilidades
{
	public UIImageButton btnAtaqueUp;
	public UIImageButton btnDefensaUp;
	public UIImageButton btnMoralUp;
	public UIImageButton btnTecnicaUp;
	public UIImageButton btnVelocidadUp;
	public UIImageButton btnEnergiaUp;
	
	public UIImageButton btnAtaqueDown;
	public UIImageButton btnDefensaDown;
	public UIImageButton btnMoralDown;
	public UIImageButton btnTecnicaDown;
	public UIImageButton btnVelocidadDown;
	public UIImageButton btnEnergiaDown;
	

}
