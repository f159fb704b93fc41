/*
 * Models equippable items with wear, the six-slot equipped set, the list of owned items and the
 * player's stats. Each Item derives its wear state from duracionactual against duracionmaxima and
 * caches it. Equipo asks each equipped item for its wear-adjusted Incremento and adds it onto a
 * copy of the base abilities through Incremento's + operator. Broken items add nothing and worn
 * ones add half. Jugador.GetHabilidadesConEquipoActual runs the stored abilities through the
 * equipped set plus the global team bonus. Equipamiento.ActualizarEquipados makes the owned list
 * share the equipped instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PRINOTRA;

/// <summary>
/// One attribute name with its bonus, produced by Incremento.GetIncremento for ranking.
/// </summary>
public class DatoIncremento{
	public string Atributo;
	public int Mejora;
}

public class Incremento {
	public int ataque;
	public int defensa;
	public int tecnica;
	public int velocidad;
	public int moral;
	public int energia;
	
	/// <summary>
	/// Lists only non-zero attributes, one per line with a trailing newline. All zeros give an
	/// empty string.
	/// </summary>
	public override string ToString ()  {
		String cadena = String.Empty;
		
		if(ataque!=0)
			cadena += "ataque: " + ataque + "\n";
		if(defensa!=0)
			cadena += "defensa: " + defensa + "\n";
		if(tecnica!=0)
			cadena += "tecnica: " + tecnica + "\n";
		if(velocidad!=0)
			cadena += "velocidad: " + velocidad + "\n";
		if(moral!=0)
			cadena += "moral: " + moral + "\n";
		if(energia!=0)
			cadena += "energia: " + energia + "\n";
		
		return cadena;
	
	}
	
	/// <summary>
	/// Halves each attribute with integer division, which truncates toward zero: 7 becomes 3 and -3
	/// becomes -1. Worn items use this.
	/// </summary>
	public Incremento GetMedioIncremento(){
		Incremento inc = new Incremento();
		
		inc.ataque = this.ataque / 2;
		inc.defensa = this.defensa / 2;
		inc.tecnica = this.tecnica / 2;
		inc.velocidad = this.velocidad / 2;
		inc.moral = this.moral / 2;
		inc.energia = this.energia / 2;
		
		return inc;
	}
	
	/// <summary>
	/// Ranks the non-zero attributes by bonus, largest first, and returns the one at index, or null
	/// past the end. Example: ataque 10, moral 4 and velocidad 7 rank as ataque, velocidad, moral.
	/// Index 1 is then velocidad 7 and index 3 is null. Each call builds new DatoIncremento
	/// objects, so callers may change them.
	/// </summary>
	public DatoIncremento GetIncremento(int index){
		List<DatoIncremento> temp = new List<DatoIncremento>();
		
		if(ataque!=0)
			temp.Add(new DatoIncremento(){Atributo="ataque",Mejora= ataque});
		if(defensa!=0)
			temp.Add(new DatoIncremento(){Atributo="defensa",Mejora=defensa});
		if(moral!=0)
			temp.Add(new DatoIncremento(){Atributo="moral",Mejora=moral});
		if(tecnica!=0)
			temp.Add(new DatoIncremento(){Atributo="tecnica",Mejora=tecnica});
		if(velocidad!=0)
			temp.Add(new DatoIncremento(){Atributo="velocidad",Mejora=velocidad});
		if(energia!=0)
			temp.Add(new DatoIncremento(){Atributo="energia",Mejora=energia});
	
		// Descending order comes from comparing y with x, so negative bonuses end up last.
		temp.Sort((DatoIncremento x, DatoIncremento y) => y.Mejora.CompareTo(x.Mejora));
		
		if(index < temp.Count){
			return temp[index];
		}else{
			return null;
		}
	}
	
	/// <summary>
	/// Adds the bonus onto a fresh copy of the abilities, so neither operand changes. A null
	/// increment yields an unmodified copy, and null abilities start from zeros through the copy
	/// constructor. hpuntos is copied but never increased.
	/// </summary>
	public static Jugador_Habilidades operator +(Incremento incremento, Jugador_Habilidades habilidades) {
		Jugador_Habilidades habilidadesresultado = new Jugador_Habilidades(habilidades);
		
		if(incremento!=null) {
			habilidadesresultado.ataque+=incremento.ataque;
			habilidadesresultado.defensa+=incremento.defensa;
			habilidadesresultado.tecnica+=incremento.tecnica;
			habilidadesresultado.velocidad+=incremento.velocidad;
			habilidadesresultado.moral+=incremento.moral;
			habilidadesresultado.energia+=incremento.energia;
		}
		
		return habilidadesresultado;
	}
}

/// <summary>
/// An equippable object with stat bonuses, wear and shop data. idcategoria selects its slot.
/// </summary>
public class Item {
	public string nombre;
	public Incremento incrementos;
	public float duracionactual;
	public float duracionmaxima;
	/// <summary>
	/// Cache for GetEstadoDuracion, where null means recompute. Code that changes duracionactual or
	/// duracionmaxima must reset it to null, as Reparar and Deteriorar do.
	/// </summary>
	public EEstadoDuracion? estadoDuracion = null;
	public bool conocido;
	public int id;
	public int idobjeto;
	public int idcategoria;
	public float vo;
	public int nivel;
	public int precio;
	public ImagenCacheable imagen;
	public ImagenCacheable textura;
	public int costeEscudos;
	public int costeDinero;
	public int oldcosteDinero;
	public int oldcosteEscudos;
	public int stock;
	public int dias;
	public int horas;
	public int minutos;
	public int personalizado;
	
	
	/// <summary>
	/// Limited edition means a positive stock or any positive remaining time part.
	/// </summary>
	public bool IsEdicionLimitada(){
		return stock > 0 || dias > 0 || horas > 0 || minutos > 0;
	}
	public bool IsEdicionLimitadaTiempo(){
		return dias > 0 || horas > 0 || minutos > 0;
	}
	public bool IsEdicionLimitadaStock(){
		return stock > 0;
	}
	/// <summary>
	/// Personalisation only counts for limited-edition items.
	/// </summary>
	public bool IsPersonalizado(){
		return IsEdicionLimitada() && personalizado != 0;	
	}
	
	
	/// <summary>
	/// Casts the raw number straight to a slot with no range check, so unknown numbers match no
	/// slot in Equipo.
	/// </summary>
	public EInventarioSlot GetCategoria(){
		return (EInventarioSlot) idcategoria;
	}
	
	/// <summary>
	/// Roto at zero or less, Perfecto above half the maximum, Deteriorado otherwise. Example with
	/// maximum 10: 0 is Roto, 5 is Deteriorado because 5 is not above 5, and 6 is Perfecto.
	/// </summary>
	public EEstadoDuracion GetEstadoDuracion(){
		if(!estadoDuracion.HasValue)
			estadoDuracion = duracionactual <= 0 ? EEstadoDuracion.Roto : duracionactual > (duracionmaxima / 2) ? EEstadoDuracion.Perfecto : EEstadoDuracion.Deteriorado;
				
		return estadoDuracion.Value;
	}
	
    public override string ToString() {
        return nombre + "\n" + incrementos.ToString();
    }
	
	/// <summary>
	/// Cost is vo times the configured factor for the wear state, truncated to int. Perfect items
	/// and items with duracionmaxima 0 cost nothing. Example: vo 20 with a factor of 0.5 gives 10.
	/// Needs Config.ConfigActual loaded.
	/// </summary>
	public int ObtenerPuntosReparacion(){
		EEstadoDuracion estado = GetEstadoDuracion();
		
		if(duracionmaxima == 0) return 0;
		
		return (int)(vo * (estado == EEstadoDuracion.Roto ? Config.ConfigActual.config.costerepararroto : (estado == EEstadoDuracion.Deteriorado ? Config.ConfigActual.config.costereparardeteriorado : 0)));
	}
	
	/// <summary>
	/// Returns the bonus that Equipo actually applies. It is full when duracionmaxima is 0 (no
	/// wear) or the item is Perfecto, halved when Deteriorado, and all zeros when Roto. The result
	/// is null when incrementos is null and the item isn't Roto.
	/// </summary>
	public Incremento GetIncrementoSegunDuracionActual(){
		if(duracionmaxima == 0) return this.incrementos;
		if(GetEstadoDuracion() == EEstadoDuracion.Roto){
			return new Incremento();
		}else if(GetEstadoDuracion() == EEstadoDuracion.Deteriorado){
			return this.incrementos == null ? null : this.incrementos.GetMedioIncremento();
		}else{
			return this.incrementos;
		}
	}
	
	/// <summary>
	/// Picks the attribute by its base bonus, then scales it by wear: zero when Roto, halved with
	/// truncation when Deteriorado. Halving every value keeps the ranking order, so index still
	/// matches GetIncrementoBase. Changing inc leaves the item untouched because a new object is
	/// returned.
	/// </summary>
	public DatoIncremento GetIncremento(int index){
		if(incrementos == null) return null;
		
		DatoIncremento inc = incrementos.GetIncremento(index);
		
		if(inc == null)return null;
		
		if(duracionmaxima == 0) return inc;
		
		if(GetEstadoDuracion() == EEstadoDuracion.Roto) inc.Mejora = 0;
		if(GetEstadoDuracion() == EEstadoDuracion.Deteriorado) inc.Mejora /= 2;
		
		return inc;
	}
	
	/// <summary>
	/// Same ranking without wear scaling, giving the undamaged value.
	/// </summary>
	public DatoIncremento GetIncrementoBase(int index){
		if(incrementos == null) return null;
		
		DatoIncremento inc = incrementos.GetIncremento(index);
		
		return inc;
	}
	
	/// <summary>
	/// The item joins the owned list whenever that list exists. Only an accepted prompt also equips
	/// it.
	/// </summary>
	public void CompradoCallback(bool aceptar){
		if(DatosJugador.Jugador.equipamiento != null){
			DatosJugador.Jugador.equipamiento.objetos.Add(this);
		}
		
		if(aceptar){
			DatosJugador.EquiparObjeto(this);
		}
	}
	
	/// <summary>
	/// Stores the item id and category in PlayerPrefs and sets GUIJugador as the initial state. It
	/// then loads Home unless Home is already the loaded level.
	/// </summary>
	public void IrAVer(){
		PlayerPrefs.SetInt("ultimo_item_manipulado",id);
		PlayerPrefs.SetInt("ultimo_item_categoria", idcategoria);
		
		PlayerPrefs.SetString("StateManager_InitialState","GUIJugador");
		if(StateManager.loadedLevelName != "Home")
			StateManager.Instance.LoadLevel("Home");
	}
	
	/// <summary>
	/// Restores full durability and clears the cache so the next GetEstadoDuracion recomputes it.
	/// </summary>
	public void Reparar(){
		this.duracionactual = this.duracionmaxima;
		this.estadoDuracion = null;
	}
	
	/// <summary>
	/// Removes one point per call while durability is above zero and clears the cache. At zero it
	/// does nothing.
	/// </summary>
	public void Deteriorar(){
		if(this.duracionactual > 0){
			this.duracionactual--;
			this.estadoDuracion = null;
		}
	}
}


/// <summary>
/// Six equipment slots plus extra morale. Every method walks the slots and skips empty ones.
/// </summary>
public class Equipo {
    public Item amuleto {
        get;
        set;
    }

    public Item botas {
        get;
        set;
    }
    
    public Item balon {
        get;
        set;
    }

    public Item camiseta {
        get;
        set;
    }

    public Item medias {
        get;
        set;
    }

    public Item pantalon {
        get;
        set;
    }
	
	public int moralextra;
	
	/// <summary>
	/// Maps a slot to its property. Any other value gives null.
	/// </summary>
	public Item GetItemSlot(EInventarioSlot slot){
		switch(slot){
		case EInventarioSlot.Amuleto: return this.amuleto;
		case EInventarioSlot.Balon: return this.balon;
		case EInventarioSlot.Botas: return this.botas;
		case EInventarioSlot.Camiseta: return this.camiseta;
		case EInventarioSlot.Medias: return this.medias;
		case EInventarioSlot.Pantalon: return this.pantalon;
		}
		
		return null;
	}
	
	/// <summary>
	/// Compares by id with whatever occupies the item's slot, so a different instance with the same
	/// id counts as equipped.
	/// </summary>
	public bool GetEquipado(Item objeto){
		Item equipado = this.GetItemSlot(objeto.GetCategoria());
		return equipado != null && equipado.id == objeto.id;
	}
	
	/// <summary>
	/// Replaces the slot chosen by the item's category. A category outside the six slots is
	/// ignored.
	/// </summary>
	public void SetEquipado(Item objeto){
		switch(objeto.GetCategoria()){
		case EInventarioSlot.Amuleto: this.amuleto = objeto; break;
		case EInventarioSlot.Balon: this.balon = objeto; break;
		case EInventarioSlot.Botas: this.botas = objeto; break;
		case EInventarioSlot.Camiseta: this.camiseta = objeto; break;
		case EInventarioSlot.Medias: this.medias = objeto; break;
		case EInventarioSlot.Pantalon: this.pantalon = objeto; break;
		}
	}
	
	/// <summary>
	/// Adds each equipped item's wear-adjusted bonus, then moralextra, then the team bonus. Since +
	/// returns a new object, the caller's variable is reassigned. With every slot empty and no
	/// bonus, moralextra is added straight onto the object passed in. GetHabilidadesConEquipoActual
	/// passes a copy for that reason.
	/// </summary>
	public void AplicarIncrementos(ref Jugador_Habilidades habilidades, Incremento bonusequipo){
        
       
		
		if(amuleto != null)
		    habilidades = this.amuleto.GetIncrementoSegunDuracionActual() + habilidades;

		
		if(botas != null)
		    habilidades = this.botas.GetIncrementoSegunDuracionActual() + habilidades;
		
		if(balon != null)
		    habilidades = this.balon.GetIncrementoSegunDuracionActual() + habilidades;

		
		if(camiseta != null)
		    habilidades = this.camiseta.GetIncrementoSegunDuracionActual() + habilidades;

		
		if(medias != null)
		    habilidades = this.medias.GetIncrementoSegunDuracionActual() + habilidades;

		
		if(pantalon != null)
		    habilidades = this.pantalon.GetIncrementoSegunDuracionActual() + habilidades;

		
		habilidades.moral+= this.moralextra;
		if(bonusequipo!=null) { habilidades = bonusequipo + habilidades; }

	}
	
	public void RepararTodo(){
		if(this.amuleto != null) this.amuleto.Reparar();
		if(this.botas != null) this.botas.Reparar();
		if(this.balon != null) this.balon.Reparar();
		if(this.camiseta != null) this.camiseta.Reparar();
		if(this.medias != null) this.medias.Reparar();
		if(this.pantalon != null) this.pantalon.Reparar();
	}
	
	/// <summary>
	/// True when any equipped item is Deteriorado or Roto.
	/// </summary>
	public bool AlgoRepararTodo(){
		return (this.amuleto != null && this.amuleto.GetEstadoDuracion() != EEstadoDuracion.Perfecto) || (this.botas != null && this.botas.GetEstadoDuracion() != EEstadoDuracion.Perfecto) || (this.balon != null && this.balon.GetEstadoDuracion() != EEstadoDuracion.Perfecto) || (this.camiseta != null && this.camiseta.GetEstadoDuracion() != EEstadoDuracion.Perfecto) || (this.medias != null && this.medias.GetEstadoDuracion() != EEstadoDuracion.Perfecto) || (this.pantalon != null && this.pantalon.GetEstadoDuracion() != EEstadoDuracion.Perfecto);
	}
	
	public bool IsVacio(){
		return this.amuleto == null && this.botas == null && this.balon == null && this.camiseta == null && this.medias == null && this.pantalon == null; 
	}
	
	
	/// <summary>
	/// The worst state wins: any Roto returns Roto at once, otherwise any Deteriorado gives
	/// Deteriorado, and an empty set is Perfecto. Example: Perfecto, Deteriorado, Roto gives Roto.
	/// </summary>
	public EEstadoDuracion GetEstadoGeneralEquipo(){
		EEstadoDuracion estadoGlobal = EEstadoDuracion.Perfecto;
		List<EEstadoDuracion> estadosItems = new List<EEstadoDuracion>();
		
		if(this.amuleto != null) estadosItems.Add(this.amuleto.GetEstadoDuracion());
		if(this.botas != null) estadosItems.Add(this.botas.GetEstadoDuracion());
		if(this.balon != null) estadosItems.Add(this.balon.GetEstadoDuracion());
		if(this.camiseta != null) estadosItems.Add(this.camiseta.GetEstadoDuracion());
		if(this.medias != null) estadosItems.Add(this.medias.GetEstadoDuracion());
		if(this.pantalon != null) estadosItems.Add(this.pantalon.GetEstadoDuracion());
		
		foreach(EEstadoDuracion i in estadosItems){
			if(i == EEstadoDuracion.Roto){
				estadoGlobal = i;
				break;
			}else if(i == EEstadoDuracion.Deteriorado){
				estadoGlobal = i;
			}
		}
		
		return estadoGlobal;
	}
	
	/// <summary>
	/// Sums repair costs of equipped items only. Equipamiento.GetCosteReparacion covers all owned
	/// items instead.
	/// </summary>
	public int GetCosteReparacion(){
		int coste = 0;
		
		if(this.camiseta != null) coste += this.camiseta.ObtenerPuntosReparacion();
		if(this.pantalon != null) coste += this.pantalon.ObtenerPuntosReparacion();
		if(this.botas != null) coste += this.botas.ObtenerPuntosReparacion();
		if(this.medias != null) coste += this.medias.ObtenerPuntosReparacion();
		if(this.amuleto != null) coste += this.amuleto.ObtenerPuntosReparacion();
		if(this.balon != null) coste += this.balon.ObtenerPuntosReparacion();
		
		return coste;
	}
	
	/// <summary>
	/// Applies one wear step to each equipped item.
	/// </summary>
	public void DeteriorarEquipo(){
		if(this.amuleto != null) this.amuleto.Deteriorar();
		if(this.botas != null) this.botas.Deteriorar();
		if(this.balon != null) this.balon.Deteriorar();
		if(this.camiseta != null) this.camiseta.Deteriorar();
		if(this.medias != null) this.medias.Deteriorar();
		if(this.pantalon != null) this.pantalon.Deteriorar();
	}

}

/// <summary>
/// All owned items. The constructor starts an empty list.
/// </summary>
public class Equipamiento{
	public List<Item> objetos;
	
	
	public Equipamiento(){
		this.objetos = new List<Item>();
	}

	/// <summary>
	/// Sums the integer repair costs of every owned item, equipped or not, and returns them as
	/// float.
	/// </summary>
	public float GetCosteReparacion() {
		float costeReparacion = 0;
		foreach(Item objeto in this.objetos){
			costeReparacion += objeto.ObtenerPuntosReparacion();
		}
		return costeReparacion;
	}
	
	/// <summary>
	/// Swaps each owned entry whose id matches an equipped item for the equipped instance itself.
	/// Later wear or repair through Equipo then shows in this list too. Entries and equipo must not
	/// be null.
	/// </summary>
	public void ActualizarEquipados(Equipo equipo){
		
		
		for (int i = 0; i < objetos.Count; i++) {
			
			if(equipo.amuleto != null && objetos[i].id == equipo.amuleto.id){
				objetos[i] = equipo.amuleto; 
			}
			
			if(equipo.camiseta != null && objetos[i].id == equipo.camiseta.id){
				objetos[i] = equipo.camiseta;
			}
			
			if(equipo.pantalon != null && objetos[i].id == equipo.pantalon.id){
				objetos[i] = equipo.pantalon;
			}
			
			if(equipo.balon != null && objetos[i].id == equipo.balon.id){
				objetos[i] = equipo.balon;
			}
			
			if(equipo.medias != null && objetos[i].id == equipo.medias.id){
				objetos[i] = equipo.medias;
			}
			
			if(equipo.botas != null && objetos[i].id == equipo.botas.id){
				objetos[i] = equipo.botas;
			}
			
		}
		
	}
}

public class MaterialInventario {
	public int cantidad;
	public int id;
	public int iditem;
	public float vo;
	public String nombre;
	public ImagenCacheable imagen;
	public bool conocido;
	public int disponibles;
	public int nocaben;
}

public class InventarioEnEspera{
	public Inventario inventario;
	public List<MaterialInventario> itemspendientes;
	public ResultadosIncorporacionItemsEspera resultadoIncorporacion;
}

public class Jugador {
	
    public Equipo equipo;
    
    public Equipamiento equipamiento;
    
    public Inventario inventario;
	
	public IndiceCrafting recetario;
	
	public Tienda tienda;
	
	public Carrera carrera;
	
	public InfoFans fans;
	
	public InfoRegalos regalos;
	
	/// <summary>
	/// Only recursos, recetario and tienda are created here. The other references stay null until
	/// assigned.
	/// </summary>
	public Jugador() {
		this.recursos = new Jugador_Recursos();
		this.recetario = new IndiceCrafting();
		this.tienda = new Tienda();
	}
	
	public Jugador_Habilidades habilidades {
		get;
		set;
	}

	public Jugador_Fisico fisico {
	        get;
	        set;
	}
	
	public PropiedadesJugador propiedades;
    
    public Jugador_Recursos recursos {
        get;
        set;
    }
    
    public Misiones misiones;
    
    public ListaMensajesMail mensajesMail;
    
	public Liga liga;
    
    /// <summary>
    /// Works on a copy, so the stored base abilities never gain equipment bonuses. A null
    /// habilidades gives a zero copy. Without an equipo the copy comes back unchanged.
    /// </summary>
    public Jugador_Habilidades GetHabilidadesConEquipoActual(){
    	Jugador_Habilidades habsreales = new Jugador_Habilidades(this.habilidades);
    		
    	if(equipo!=null)
        	equipo.AplicarIncrementos(ref habsreales,Config.BonusEquipoActual);
    	
    	return habsreales;
    }
	
	public ResultadosIncorporacionItemsEspera resultadoUltimaIncorporacion;
	public List<MaterialInventario> ItemsNoCaben;
	
	/// <summary>
	/// Resets leftover inventory results to the all-fitted state.
	/// </summary>
	public void ClearDatosTemporalesInventario(){
		this.ItemsNoCaben = null;
		this.resultadoUltimaIncorporacion = ResultadosIncorporacionItemsEspera.TodosCupieron;
	}
	
	
	public bool NoticiasPrimero;
	public ListaNoticias PrimerPeriodico;
	
	public DateTime SiguienteDailybonus;
	
	public GUIDailyBonus.DatosDailyBonus PrimerDailyBonus;

	public bool PrimerAccesoEjecucion = true;

}

public class Jugador_Habilidades {
    
	public int ataque;
    public int defensa;
    public int moral;
    public int tecnica;
    public int energia;
    public int velocidad;
	
	public int hpuntos;
	
	public Jugador_Habilidades(){}
	
	/// <summary>
	/// Field-by-field copy including hpuntos. A null source leaves every field at zero.
	/// </summary>
	public Jugador_Habilidades(Jugador_Habilidades copia){
		if(copia != null){
			this.ataque = copia.ataque;
		    this.defensa	= copia.defensa;
		    this.moral = copia.moral;
		    this.tecnica = copia.tecnica;
		    this.energia = copia.energia;
		    this.velocidad	= copia.velocidad;
			this.hpuntos = copia.hpuntos;
		}
		
	}
	
	/// <summary>
	/// Valid only when the five combat stats are above zero. energia and hpuntos are not checked.
	/// </summary>
	public bool Validas {
		get {
			return this.ataque > 0 && this.defensa > 0 && this.moral > 0 && this.tecnica > 0 && this.velocidad > 0;
		}
	}
}

public class Jugador_Fisico {
	
	public int cabeza;
	public int pelo;
	public int piel;
  public int colorpelo;
	public int barba;
  public bool chinegro;
}

public class Jugador_Recursos {
    public int dinero;
    public int escudos;
    public int energiaactual;
    public int energia;
	public int fama;
	public int famasnivel;
	public int famanivel;
	public int nivel;

    public int tipoofertatienda;
    public long ofertaespecial;

    /// <summary>
    /// Only nivel is tested, so level 0 counts as empty whatever the other fields hold.
    /// </summary>
    public bool IsZero() {
        return this.nivel == 0;
    }
}
