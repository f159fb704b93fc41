/*
 * Keeps the client copy of the player's state in one Unity singleton that survives scene loads,
 * and keeps that copy in step with the server. Each public static action gets the singleton,
 * stores the object it acts on in a temporary field, starts a network coroutine from a
 * UtilidadesRed helper and increments PeticionesPendientes. The matching private callback checks
 * the ErrorRedBase, patches the Jugador data, queues UI messages and analytics events, and then
 * decrements the counter. A separate endless coroutine adds energy points on the configured
 * interval. Callers can poll ResolviendoPeticiones to wait until every started request has been
 * answered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// All state lives on the one instance returned by ObtenerDatosJugador. The static methods are the
/// entry points and the instance methods are their callbacks. Every coroutine is started on this
/// instance, so callbacks run against the same fields that the entry point filled.
/// </summary>
public class DatosJugador : MonoBehaviour {

	/// <summary>
	/// Reading this property creates the singleton if none exists. It returns whatever Jugador that
	/// instance holds: Init sets it, and SetDatosIniciales may replace it.
	/// </summary>
	public static Jugador Jugador {
		get {
			return ObtenerDatosJugador ()._jugador;
		}
	}
	private Jugador _jugador;
	/// <summary>
	/// True while at least one request started here has not reached its callback. Each action that
	/// increments the counter has a callback that decrements it once when run.
	/// GetResultadoCraftingObjeto is the odd case: on success it decrements through its call to
	/// GetRecetasObjetos. ActualizarRecursos, SetResultadoPartido and the early return in
	/// DesbloquearPaisEscudos leave the counter alone.
	/// </summary>
	public bool ResolviendoPeticiones {
		get { return PeticionesPendientes != 0; }
	}
	int PeticionesPendientes;
	public bool CambiosMisiones;
	/// <summary>
	/// Set only by ObtenerDatosJugador and cleared only by ClearDatosJugador.
	/// </summary>
	private static DatosJugador _instancia;

	#region Atributos Temporales

	/// <summary>
	/// Each of these fields holds the one object that an in-flight request is about, because the
	/// callback receives only the server reply and must know what to update. If a second request of
	/// the same kind starts before the first callback runs, it overwrites the field, and the first
	/// callback then acts on the newer object.
	/// </summary>
	Jugador_Habilidades ultimoIncrementoHabilidades;
	Jugador_Habilidades ultimasHabilidades;
	Item itemEquipandose;
	Item itemRompiendose;
	Item itemReparandose;
	MaterialInventario itemBorrando;
	TrabajoCarrera trabajoEnRealizacion;
	DatosPaisCarrera paisEnDesbloqueo;
	Receta recetaFabricandose;
	Receta RecetaComprandose;
	Receta RecetaRecogiendose;
	bool acelerando;
	Item objetoEnCompra;
	Sobre sobreComprandose;
	Regalo regaloEnRecogida;
	int idPropiedadenCompra;
	/// <summary>
	/// Seconds left before the next energy point. It starts at 120, and the recharge coroutine
	/// overwrites it from the config once a positive intervaloenergia exists.
	/// </summary>
	double intervaloEnergia = 120;

	#endregion

	#region Singleton
	/// <summary>
	/// Lets callers test for the singleton without the side effect of creating it, which
	/// ObtenerDatosJugador and the Jugador property both have.
	/// </summary>
	public static bool ExisteInstancia {
		get { return _instancia != null; }
	}
	
	/// <summary>
	/// Lazily creates the singleton on a new GameObject marked DontDestroyOnLoad, so the player
	/// data and its running coroutines persist across scene changes. Init runs only for a newly
	/// created instance, so it runs again after ClearDatosJugador.
	/// </summary>
	public static DatosJugador ObtenerDatosJugador() 
	{
		if (_instancia == null) {
			GameObject singletonGameObject = new GameObject ();
			DontDestroyOnLoad (singletonGameObject);
			_instancia = singletonGameObject.AddComponent<DatosJugador> ();
			singletonGameObject.name = "SingletonDatosJugador";
			_instancia.Init ();
		}

		return _instancia;
	}
	#endregion

	#region Oculto

	/// <summary>
	/// DestroyImmediate removes the GameObject at once, and that also ends every coroutine it was
	/// running: pending network requests and the energy recharger. Callbacks of those requests
	/// therefore do not run. The next access to Jugador builds a fresh instance with a new empty
	/// Jugador.
	/// </summary>
	public static void ClearDatosJugador() {
		if (_instancia != null) {
			DestroyImmediate (_instancia.gameObject);
			_instancia = null;
		}
	}
	
	private void Init() {
		_jugador = new Jugador ();
		// The recharger is started by name rather than by IEnumerator so that ResetRecargas can
		// stop it with StopCoroutine(string). In Unity that call stops only coroutines started by
		// the same string.
		StartCoroutine ("RecargadorEnergia", 0);
	}


	
	/// <summary>
	/// elapsed is the number of seconds already spent toward the next point. It is subtracted from
	/// the configured interval only once, then zeroed. Example with intervaloenergia 120: elapsed
	/// 30 waits 90 seconds and grants 1 point. Elapsed 300 gives -180, skips the wait and grants
	/// floor(180/120)+1 = 2 points at once. Later passes wait the full 120 seconds for each point.
	/// </summary>
	private IEnumerator RecargadorEnergia(double elapsed ) {
		while (true) {
			// Waits one frame at a time until both the configuration and the player object exist,
			// so a recharger started during boot simply idles.
			while (Config.Configuracion == null) {
				yield return new WaitForEndOfFrame ();
			}
			while (_jugador == null) {
				yield return new WaitForEndOfFrame ();
			}
			// The division by intervaloenergia further down needs a positive value, so without one
			// the loop retries next frame. elapsed is zeroed only when it is actually used, so a
			// skipped pass keeps it for later.
			if (Config.ConfigActual != null && Config.ConfigActual.config.intervaloenergia > 0) {
				intervaloEnergia = Config.ConfigActual.config.intervaloenergia - elapsed;
				elapsed = 0;
			}
			else {
				yield return new WaitForEndOfFrame ();
				continue;
			}
			if (intervaloEnergia > 0 )
			{
				// The int cast truncates the wait to whole seconds, so a fractional remainder is
				// dropped.
				yield return new WaitForSeconds((int)intervaloEnergia);
				intervaloEnergia = 0;
			}
			// A remainder of zero after a normal wait gives one point. A negative remainder means
			// whole intervals were already overdue, and each adds one more point.
			int veces = Mathf.FloorToInt (Mathf.Abs ((float)intervaloEnergia) / Config.ConfigActual.config.intervaloenergia) + 1;
			if (_jugador != null)
			{
				_jugador.recursos.energiaactual += veces;
				// Capped at the maximum energia, so points beyond the cap are lost rather than
				// saved up.
				_jugador.recursos.energiaactual = Mathf.Min(_jugador.recursos.energia,_jugador.recursos.energiaactual);
			}
		}
	}

	public void ResetRecargas() {
		ResetRecargas (0);
	}
	/// <summary>
	/// Restarts the recharger so the next point arrives intervaloenergia minus elapsed seconds from
	/// now. GetRecursos calls the parameterless form, which restarts a full interval.
	/// </summary>
	public void ResetRecargas(double elapsed) {
		StopCoroutine ("RecargadorEnergia");
		StartCoroutine ("RecargadorEnergia", elapsed);
	}
	#endregion

	#region Datos TTM
	/// <summary>
	/// Spreads puntos round-robin over the three stats of the account's position group, plus
	/// energia while the energia argument is below config maxenergia. Example for a forward with
	/// puntos 6 and energia below the max: ataque, velocidad, tecnica, energia, ataque, velocidad
	/// gives 2, 2, 1, 1. With energia at or above the max, only the three stats share the points. A
	/// position not listed leaves the new object as constructed and spends nothing. The values
	/// count assigned points and start from a new Jugador_Habilidades.
	/// </summary>
	public static Jugador_Habilidades GetAutoHabilidades(int puntos, int energia) {
		Jugador_Habilidades nuevas = new Jugador_Habilidades ();
		switch ( (EJugadorPosiciones)Config.Cuenta.idposicion) {
		case EJugadorPosiciones.Delantero:
		case EJugadorPosiciones.SegundoDelantero:
			// Each pass re-checks puntos before every increment, so the remainder stops mid-cycle.
			// The loop still ends when energia is capped, because the other three branches always
			// spend a point.
			while (puntos > 0) 
			{
				if (puntos > 0) { nuevas.ataque++; puntos--; }
				if (puntos > 0) { nuevas.velocidad++; puntos--; }
				if (puntos > 0) { nuevas.tecnica++; puntos--; }
				if (puntos > 0 && energia < Config.ConfigActual.config.maxenergia) { nuevas.energia++; puntos--;}
			}
			break;
		case EJugadorPosiciones.CentrocampistaMedioDerecho:
		case EJugadorPosiciones.CentrocampistaMedioDefensivo:
		case EJugadorPosiciones.CentrocampistaMedioCentro:
		case EJugadorPosiciones.CentrocampistaMedioIzquierdo:
			while (puntos > 0) 
			{
				if (puntos > 0) { nuevas.tecnica++; puntos--; }
				if (puntos > 0) { nuevas.velocidad++; puntos--; }
				if (puntos > 0) { nuevas.moral++; puntos--;} 
				if (puntos > 0 && energia < Config.ConfigActual.config.maxenergia) { nuevas.energia++; puntos--;}
			}
			break;
		case EJugadorPosiciones.DefensaLateralDerecho:
		case EJugadorPosiciones.DefensaCentralDerecho:
		case EJugadorPosiciones.DefensaCentralIzquierdo:
		case EJugadorPosiciones.DefensaLateralIzquierdo:
			while (puntos > 0) 
			{
				if (puntos > 0) { nuevas.defensa++; puntos--;} 
				if (puntos > 0) { nuevas.tecnica++; puntos--; }
				if (puntos > 0) { nuevas.velocidad++; puntos--; }
				if (puntos > 0 && energia < Config.ConfigActual.config.maxenergia) { nuevas.energia++; puntos--; }
			}
			break;
		}
		return nuevas;
	}

	#endregion

	#region Error Helper
	/// <summary>
	/// Queues the server's message only for failed results, so a success shows nothing here. That
	/// is why several success paths queue EncolarMensajeBasicoServer themselves. A null error is
	/// only logged.
	/// </summary>
	void OnError(ErrorRedBase err) {
		if (err != null) {
			if (!err.isOK) {
				ColaMensajes.EncolarMensajeBasicoServer (err);
			}
		} 
		else {
			PRINOTRADebug.LogWarning("DatosJugador:Onerror: Error == null !");
		}

	}
	#endregion

	#region Energia

	/// <summary>
	/// Schedules a local notification for when energy should be full again: intervaloenergia times
	/// the points still to recover, plus 20 seconds. Example: energia 10, energiaactual 6 and
	/// cantidad 2 give energiaarecargar 4, energiaarecargarhasta 6, and 120*6+20 = 740 seconds with
	/// a 120-second interval. GetRecargaEnergia clears the id notif_energia after a paid refill.
	/// </summary>
	private static void NotificarRecargaEnergia(int cantidad) {
		int energiaarecargar = Jugador.recursos.energiaactual - cantidad;
		int energiatotal = Jugador.recursos.energia;
		int energiaarecargarhasta = energiatotal - energiaarecargar;
		int segundossetinervalo = Config.ConfigActual.config.intervaloenergia;
		int segundostotales = segundossetinervalo * (energiaarecargarhasta);
		PRINOTRA.PushMsgManager.PushLocalNotification(segundostotales + 20, "notif_energia", I18N.GetString("notif_energia_cuerpo"), I18N.GetString("notif_energia_accion"));
	}
	#endregion

	#region Habilidades

	/// <summary>
	/// Takes the desired totals, sends the server only the differences from the current
	/// habilidades, and keeps both for the callback. Example: current ataque 5 and requested 8
	/// sends ataque 3. Local stats stay untouched until the callback confirms. A null argument logs
	/// an error and starts no request, so the counter does not move.
	/// </summary>
	public static void IncrementarHabilidades(Jugador_Habilidades nuevasHabilidades) {
		if (nuevasHabilidades != null) {
			DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
			djugador.ultimasHabilidades = nuevasHabilidades;
			djugador.ultimoIncrementoHabilidades = new Jugador_Habilidades ();
			djugador.ultimoIncrementoHabilidades.ataque = nuevasHabilidades.ataque - djugador._jugador.habilidades.ataque;
			djugador.ultimoIncrementoHabilidades.defensa = nuevasHabilidades.defensa - djugador._jugador.habilidades.defensa;
			djugador.ultimoIncrementoHabilidades.tecnica = nuevasHabilidades.tecnica - djugador._jugador.habilidades.tecnica;
			djugador.ultimoIncrementoHabilidades.moral = nuevasHabilidades.moral - djugador._jugador.habilidades.moral;
			djugador.ultimoIncrementoHabilidades.velocidad = nuevasHabilidades.velocidad - djugador._jugador.habilidades.velocidad;
			djugador.ultimoIncrementoHabilidades.energia = nuevasHabilidades.energia - djugador._jugador.habilidades.energia;
			djugador.StartCoroutine(UtilidadesRedJugador.SetPuntosHabilidades(djugador.ultimoIncrementoHabilidades, 
			                                                                  djugador.SetPuntosHabilidadCallback));
			djugador.PeticionesPendientes++;
		} else {
			PRINOTRADebug.LogError("DatosJugador:IncrementarHabilidades: nuevasHabilidades == null!");
		}
	}
	/// <summary>
	/// On success it replaces habilidades with the stored totals, sends one analytics event per
	/// stat that rose, and adds the energia difference to both maximum and current energy, so new
	/// points are usable at once. OnError is not called here, so a failure shows no message and
	/// only balances the counter.
	/// </summary>
	void SetPuntosHabilidadCallback(ErrorRedBase error,string dummy) {
		if (error.isOK) {
			_jugador.habilidades = ultimasHabilidades;
			if (ultimoIncrementoHabilidades.ataque > 0)
				GA.API.Design.NewEvent("IncrementoHabilidad:ATAQUE", (float)ultimoIncrementoHabilidades.ataque);
			if (ultimoIncrementoHabilidades.defensa > 0)
				GA.API.Design.NewEvent("IncrementoHabilidad:DEFENSA", (float)ultimoIncrementoHabilidades.defensa);
			if (ultimoIncrementoHabilidades.velocidad > 0)
				GA.API.Design.NewEvent("IncrementoHabilidad:VELOCIDAD", (float)ultimoIncrementoHabilidades.velocidad);
			if (ultimoIncrementoHabilidades.moral > 0)
				GA.API.Design.NewEvent("IncrementoHabilidad:MORAL", (float)ultimoIncrementoHabilidades.moral);
			if (ultimoIncrementoHabilidades.tecnica > 0)
				GA.API.Design.NewEvent("IncrementoHabilidad:TECNICA", (float)ultimoIncrementoHabilidades.tecnica);
			if (ultimoIncrementoHabilidades.energia > 0) {
				GA.API.Design.NewEvent("IncrementoHabilidad:ENERGIA", (float)ultimoIncrementoHabilidades.energia);
			}
			_jugador.recursos.energia += ultimoIncrementoHabilidades.energia;
			_jugador.recursos.energiaactual += ultimoIncrementoHabilidades.energia;


		}
		PeticionesPendientes--;
	}
	/// <summary>
	/// Refreshes habilidades from the server. The callback replaces the whole object and balances
	/// the counter.
	/// </summary>
	public static void ActualizarHabilidades() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine (UtilidadesRedJugador.GetHabilidades(djugador.GetHabilidades));
		djugador.PeticionesPendientes++;
	}
	void GetHabilidades(ErrorRedBase error, Jugador_Habilidades nuevasHabilidades) {
		_jugador.habilidades = nuevasHabilidades;
		PeticionesPendientes--;
	}
	#endregion

	#region Recursos

	/// <summary>
	/// Unlike the other refresh actions, this one does not touch PeticionesPendientes, so
	/// ResolviendoPeticiones does not wait for it.
	/// </summary>
	public static void ActualizarRecursos() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine (UtilidadesRedJugador.GetRecursos (djugador.GetRecursos));
	}

	/// <summary>
	/// Replacing resources also restarts the energy recharger from a full interval, which discards
	/// the time already counted toward the next point. GetResultadoTrabajo and GetMisionesAcabadas
	/// call this directly with server data instead of starting a request.
	/// </summary>
	void GetRecursos(ErrorRedBase error, Jugador_Recursos nuevosRecursos) {
		_jugador.recursos = nuevosRecursos;
		ResetRecargas ();
	}
	#endregion

	#region Equipamiento

	public static void ActualizarEquipo() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine (UtilidadesRedEquipamiento.GetEquipo(djugador.GetEquipo));
		djugador.PeticionesPendientes++;
	}

	public static void ActualizarEquipamiento() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine (UtilidadesRedEquipamiento.GetEquipamiento(djugador.GetEquipamiento));
		djugador.PeticionesPendientes++;
	}
	/// <summary>
	/// If the equipment list is already loaded, it is told what the new team has equipped.
	/// GetEquipamiento does not do this in reverse, so when equipamiento arrives after equipo,
	/// ActualizarEquipados is not run for it.
	/// </summary>
	void GetEquipo(ErrorRedBase error,Equipo nuevoEquipo) {
		_jugador.equipo = nuevoEquipo;
		if (_jugador.equipamiento != null)
			_jugador.equipamiento.ActualizarEquipados (_jugador.equipo);
		PeticionesPendientes--;
	}
	void GetEquipamiento(ErrorRedBase error,Equipamiento nuevoEquipamiento) {
		_jugador.equipamiento = nuevoEquipamiento;
		PeticionesPendientes--;
	}

	/// <summary>
	/// The request goes out by item id. The Item itself is kept so the callback can mark it
	/// equipped and show it on the avatar.
	/// </summary>
	public static void EquiparObjeto(Item objeto) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine (UtilidadesRedEquipamiento.EquiparObjeto (objeto.id, 
		                                                                  djugador.ObjetoEquipadoCallback));
		djugador.itemEquipandose = objeto;
		djugador.PeticionesPendientes++;
	}

	public static void RomperObjeto(Item objeto) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine (UtilidadesRedEquipamiento.RomperObjeto(objeto.id, 
		                                                                djugador.ObjetoRotoCallback));
		djugador.itemRompiendose = objeto;
		djugador.PeticionesPendientes++;
	}

	public static void RepararObjeto(Item objeto) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine (UtilidadesRedEquipamiento.RepararObjeto (objeto.id,
		                                                                  djugador.RepararCallback));
		djugador.itemReparandose = objeto;
		djugador.PeticionesPendientes++;
	}

	public static void RepararTodo() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine (UtilidadesRedEquipamiento.RepararTodo(
			djugador.RepararTodoCallback));
		djugador.PeticionesPendientes++;
	}



	/// <summary>
	/// Besides updating equipo, it finds every active Character in the scene whose ConfigPrefix is
	/// Jugador and makes it show and save the new item. Avatars already on screen then reflect the
	/// change.
	/// </summary>
	void ObjetoEquipadoCallback(ErrorRedBase error,string dummy) {
		OnError (error);
		if (error.isOK && itemEquipandose != null) {
			Jugador.equipo.SetEquipado (itemEquipandose);
			// Buscar personaje :P
			UnityEngine.Object[] charlist = GameObject.FindObjectsOfType(typeof(Character));
			foreach (Character ccc in charlist) {
				if (ccc.ConfigPrefix == "Jugador") {
					ccc.ShowItem (itemEquipandose);
					ccc.SaveConfig ();
				}
			}
		}
		PeticionesPendientes--;
	}

	/// <summary>
	/// Breaking an item sells it: it leaves the equipment list and its precio is added to dinero,
	/// both only on success. Example: precio 40 raises dinero by 40.
	/// </summary>
	void ObjetoRotoCallback(ErrorRedBase error,string dummy) {
		OnError (error);
		if (error.isOK) {
			ColaMensajes.EncolarMensajeObtencionesRotura (itemRompiendose);
			_jugador.equipamiento.objetos.Remove (itemRompiendose);
			_jugador.recursos.dinero += itemRompiendose.precio;


			// Notificamos a GA de Item roto

			GA.API.Design.NewEvent("ObjetoVendido:" + itemRompiendose.GetCategoria(), (float)itemRompiendose.idobjeto);
			GA.API.Design.NewEvent("DineroGanado:RomperObjeto", (float)itemRompiendose.precio);
		}
		PeticionesPendientes--;
	}

	/// <summary>
	/// The repair cost comes from ObtenerPuntosReparacion on the stored item. The matching item in
	/// equipamiento is found by id rather than by reference. The slot copy in equipo is repaired
	/// separately when equipped, so both views agree. Mission progress in the reply is applied
	/// last.
	/// </summary>
	void RepararCallback(ErrorRedBase error,ActualizacionMisiones actualizacionMisiones) {
		OnError (error);
		if (error.isOK && itemReparandose != null) {
			Jugador.recursos.dinero -= itemReparandose.ObtenerPuntosReparacion();
			Item itemref = Jugador.equipamiento.objetos.Find(iii => iii.id == itemReparandose.id);
			if (itemref != null) {
				itemref.Reparar ();
			}
			if (Jugador.equipo.GetEquipado (itemReparandose)) {
				Jugador.equipo.GetItemSlot(itemReparandose.GetCategoria()).Reparar ();
			}
			ActualizarMisionesPendientes(actualizacionMisiones.misionesactualizadas);
		}
		PeticionesPendientes--;
	}

	/// <summary>
	/// The cost is read from equipo before RepararTodo changes it. Each equipamiento item that
	/// equipo reports as equipped is then repaired too, keeping the two lists in step. Unequipped
	/// items stay as they were.
	/// </summary>
	void RepararTodoCallback(ErrorRedBase error,ActualizacionMisiones actualizacionMisiones) {
		OnError (error);
		if (error.isOK) {
			Jugador.recursos.dinero -= Jugador.equipo.GetCosteReparacion ();
			Jugador.equipo.RepararTodo ();
			if (Jugador.equipamiento != null) {
				foreach (Item reparado in Jugador.equipamiento.objetos) {
					if (Jugador.equipo.GetEquipado (reparado)) {
						reparado.Reparar ();
					}
				}
			}
			ActualizarMisionesPendientes(actualizacionMisiones.misionesactualizadas);
		}
		PeticionesPendientes--;
	}
	#endregion

	#region Inventario

	public static void ActualizarInventario() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedInventario.GetInventario(djugador.GetInventario));
		djugador.PeticionesPendientes++;
	}

	/// <summary>
	/// On failure the previous inventory is kept.
	/// </summary>
	void GetInventario(ErrorRedBase error,Inventario nuevoInventario) {
		OnError (error);
		if (error.isOK) {
			_jugador.inventario = nuevoInventario;
		}
		PeticionesPendientes--;
	}

	/// <summary>
	/// The server decides whether the expansion is affordable. The shield price is read locally
	/// from inventario.escudosaumento when the reply arrives.
	/// </summary>
	public static void ComprarSlotsInventario() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedInventario.ComprarSlots(djugador.GetSlotsComprados));
		djugador.PeticionesPendientes++;
	}

	public static void ComprarSlotsInventarioYGuardarMateriales() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedInventario.ComprarSlotsYGuardarMateriales(djugador.GetSlotsCompradosMaterialesGuardados));
		djugador.PeticionesPendientes++;
	}
	/// <summary>
	/// escudosaumento is the price of this expansion. It is charged before being raised for the
	/// next purchase. Example with config slotsaumento 5 and escudosaumento 10: a price of 10
	/// charges 10 shields, total grows by 5, and the next price becomes 20. The success message is
	/// queued explicitly because OnError shows only failures.
	/// </summary>
	void GetSlotsComprados(ErrorRedBase error,string dummy) {
		OnError (error);
		if (error.isOK) {
			int escudosgastados = Jugador.inventario.escudosaumento;
			_jugador.recursos.escudos -= escudosgastados;
			ColaMensajes.EncolarMensajeBasicoServer(error);
			Jugador.inventario.total += Config.Configuracion.inventario_slotsaumento;
			Jugador.inventario.escudosaumento += Config.Configuracion.inventario_escudosaumento;
			GA.API.Design.NewEvent("InventarioAmpliado");
			GA.API.Design.NewEvent("EscudosGastados:InventarioAmpliado", (float)escudosgastados);
		}
		PeticionesPendientes--;
	}

	/// <summary>
	/// The same purchase, combined with storing pending materials. The last pack contents and
	/// temporary inventory data are cleared and the price is charged. The server inventory replaces
	/// the local one when sent; without it, slot count and price advance locally as in
	/// GetSlotsComprados.
	/// </summary>
	void GetSlotsCompradosMaterialesGuardados(ErrorRedBase error,Inventario nuevoInventario) {
		OnError (error);
		if (error.isOK) {
			ColaMensajes.EncolarMensajeBasicoServer(error);
			int escudosgastados = Jugador.inventario.escudosaumento;
			_jugador.tienda.contenidoUltimoSobre = null;
		    _jugador.ClearDatosTemporalesInventario();
			_jugador.recursos.escudos -= escudosgastados;
			if (nuevoInventario != null) {
				_jugador.inventario = nuevoInventario;
			} else {
				Jugador.inventario.total += Config.Configuracion.inventario_slotsaumento;
				Jugador.inventario.escudosaumento += Config.Configuracion.inventario_escudosaumento;
			}
			GA.API.Design.NewEvent("InventarioAmpliado");
			GA.API.Design.NewEvent("EscudosGastados:InventarioAmpliado", (float)escudosgastados);
		}
		PeticionesPendientes--;
	}
	public static void BorrarItemInventario(MaterialInventario item) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedInventario.BorrarObjeto(item,djugador.GetElementoBorrado));
		djugador.itemBorrando = item;
		djugador.PeticionesPendientes++;
	}
	/// <summary>
	/// The stored item leaves the local inventory only after the server confirms the deletion.
	/// </summary>
	void GetElementoBorrado(ErrorRedBase error,string dummy) {
		OnError (error);
		if (error.isOK) {
			GA.API.Design.NewEvent("ItemInventarioBorrado");
			if (itemBorrando != null)
				Jugador.inventario.Borrar(itemBorrando);
		}
		PeticionesPendientes--;
	}

	public static void IncorporarItemInventario(MaterialInventario item) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedInventario.IncorporarItemsInventario(item,djugador.GetElementosIncorporados));
		djugador.PeticionesPendientes++;
	}

	/// <summary>
	/// Replaces the inventory and records the items that still do not fit and the overall outcome,
	/// which later screens read from Jugador.
	/// </summary>
	void GetElementosIncorporados(ErrorRedBase error,InventarioEnEspera listados) {
		OnError (error);
		if (error.isOK) {
			_jugador.inventario = listados.inventario;
			_jugador.ItemsNoCaben = listados.itemspendientes;
			_jugador.resultadoUltimaIncorporacion = listados.resultadoIncorporacion;
		}
		PeticionesPendientes--;
	}
	#endregion



	#region Carrera

	public static void ActualizarCarreraCompleta() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedCarrera.GetCarreraCompleta(djugador.GetCarreraCompleta));
		djugador.PeticionesPendientes++;
	}

	/// <summary>
	/// Countries later reach their career through pais.carrera, as DesbloquearPaisEscudos does.
	/// RevincularPaises is called on every newly stored carrera right after assignment.
	/// </summary>
	void GetCarreraCompleta(ErrorRedBase error,Carrera nuevaCarrera) {
		OnError (error);
		if (error.isOK) {
			_jugador.carrera = nuevaCarrera;
			_jugador.carrera.RevincularPaises();
		}
		PeticionesPendientes--;

	}

	/// <summary>
	/// The job is stored after the request starts. The callback uses it to mark prizes as seen,
	/// charge its energia and schedule the energy notification.
	/// </summary>
	public static void RealizarTrabajo(TrabajoCarrera trabajo) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedCarrera.AvanzarTrabajo(trabajo.idtrabajo,djugador.GetResultadoTrabajo));
		djugador.PeticionesPendientes++;
		djugador.trabajoEnRealizacion = trabajo;
	}
	/// <summary>
	/// ultimaResolucion is cleared first and set again only at the end of a successful pass. A
	/// failure therefore leaves no stale result, and screens see the result only after every update
	/// is applied. Prize tipo 1 marks a material as seen; any other tipo marks an object.
	/// </summary>
	void GetResultadoTrabajo(ErrorRedBase error,ResolucionTrabajo resultado) {
		_jugador.carrera.ultimaResolucion = null;
		OnError (error);
		if (error.isOK) {
			if (resultado.premios != null) {
				foreach(PremioTrabajo premio in resultado.premios) {
					if (premio.tipo == 1) {
						trabajoEnRealizacion.MarcarComoVistoMaterial(premio.idpremio);
					}
					else {
						trabajoEnRealizacion.MarcarComoVistoObjeto(premio.idpremio);
					}
				}
			}
			if (resultado.nuevosdatoscarrera != null) {
				_jugador.carrera.AmpliarDatos(resultado.nuevosdatoscarrera);
			}
			// When nivel is above 0, the server's resource totals replace the local ones, or are
			// fetched if absent. Otherwise fame, money and the job's energy cost are applied
			// locally. Example: nivel 0, fama 3, energia 2 adds 3 fame and removes 2 energy.
			if (resultado.nivel > 0) { // Los nuevos datos repetiran estas cifras
				if (resultado.nuevosrecursos != null) {
					// Called directly with a new ErrorRedBase, so the counter does not change and
					// the energy recharger restarts.
					GetRecursos(new ErrorRedBase(),resultado.nuevosrecursos);
				}
				else {
					ActualizarRecursos();
				}
			}
			else { // Evitamos una peticion de red si las vamos a dar inmediatamente
				_jugador.recursos.fama += resultado.fama;
				_jugador.recursos.dinero += resultado.GetTotalDineroGanado();
				_jugador.recursos.energiaactual -= trabajoEnRealizacion.energia;
			}

			if (resultado.puntos.HasValue) {
				_jugador.habilidades.hpuntos = resultado.puntos.Value;
			}
			if (resultado.inventario != null) {
				_jugador.inventario = resultado.inventario;
				// ItemsNoCaben is rebuilt only when an inventory came back, from the prizes whose
				// nocaben is above 0.
				_jugador.ItemsNoCaben = new List<MaterialInventario>();
				foreach(PremioTrabajo premio in resultado.premios) {
					if (premio.nocaben > 0) {
						MaterialInventario m = new MaterialInventario() { 
							iditem = premio.idpremio, 
							imagen = premio.imagen,
							nocaben = premio.nocaben,
							nombre = premio.nombre
						};
						_jugador.ItemsNoCaben.Add(m);
					}
				}
			}
			_jugador.carrera.ultimaResolucion = resultado;
			ActualizarMisionesPendientes (resultado.misionesactualizadas);
			// Runs after the energy update above, so on the local path energiaactual already
			// includes this job's cost when the full-energy time is computed.
			if (trabajoEnRealizacion.energia > 0) {
				GA.API.Design.NewEvent("EnergiaGastada", (float)trabajoEnRealizacion.energia);
				NotificarRecargaEnergia(trabajoEnRealizacion.energia);
			}
			GA.API.Design.NewEvent("TrabajoRealizado");
			if (resultado.fama > 0)
				GA.API.Design.NewEvent("FamaGanada:TrabajoRealizado",(float)resultado.fama);
			if (resultado.creditos > 0)
				GA.API.Design.NewEvent("DineroGanado:TrabajoRealizado",(float)resultado.creditos);
			
		}
		PeticionesPendientes--;
	}

	/// <summary>
	/// Unlocking is paid on the preceding country: its idpais is sent, and the callback marks it
	/// pagadosiguiente and charges its unlock cost in shields. Without a preceding country the
	/// method logs and returns before any request, so the counter stays unchanged, although
	/// paisEnDesbloqueo is already set.
	/// </summary>
	public static void DesbloquearPaisEscudos(DatosPaisCarrera pais) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.paisEnDesbloqueo = pais;

		// OJO el paisenDesbloqueo se paga con escudos al pais que da acceso al mismo :P
		DatosPaisCarrera paisDatosPais = pais.carrera.GetAnteriorPais (pais);
		if (paisDatosPais == null) {
			Debug.LogError("DatosJugador:DesbloquearPaisEscudos => No tengo pais anterior");
			return;
		}
		djugador.StartCoroutine(UtilidadesRedCarrera.SetDesbloquearPais(paisDatosPais.idpais,djugador.ResultadoDesbloqueoPais));
		djugador.PeticionesPendientes++;
	}

	/// <summary>
	/// The preceding country is looked up again from paisEnDesbloqueo. The results screen is
	/// reached through StateManager: its object gets the returned images and the unlocked country,
	/// then becomes the current state. If that state object is missing, only an error is logged,
	/// after the shields are charged.
	/// </summary>
	void ResultadoDesbloqueoPais(ErrorRedBase error,DatosDesbloqueoPais imagenes) {
		OnError(error);
		if (error.isOK) {
			DatosPaisCarrera paisDatosPais = paisEnDesbloqueo.carrera.GetAnteriorPais (paisEnDesbloqueo);
			if (paisDatosPais != null) {
				paisDatosPais.pagadosiguiente = true;
				int gastados = paisDatosPais.GetCosteEscudosDesbloqueo ();
				_jugador.recursos.escudos -= gastados;
				GA.API.Design.NewEvent("EscudosGastados:DesbloqueoPais", (float)gastados);
				GUIResultadosTrabajo resultados = (GUIResultadosTrabajo)StateManager.Instance.GetStateObject ("GUIResultadosTrabajo");
				if (resultados != null) {
					resultados.tipoResultado = ETipoResultadoTrabajo.DesbloqueadoPais;
					resultados.datosDesbloqueoPais = imagenes;
					resultados.datosDesbloqueoPais.paisDesbloqueado = paisEnDesbloqueo;
					StateManager.Instance.currentState = "GUIResultadosTrabajo";
				}
				else {
					Debug.LogError("DatosJugador:ResultadoDesbloqueoPais: ¿No estamos en carrera al desbloquear un pais con escudos?");
				}
			}
			else {
				Debug.LogError ("DatosJugador:ResultadoDesbloqueoPais: ¿Como puede ser que hallamos desbloqueado un pais que no tenia pais previo?");
			}

		}
		PeticionesPendientes--;
	}
	#endregion
	
	#region Resultado Partidos - Campeonatos
	/// <summary>
	/// Applies a match or championship result passed in by the caller. No request is made, so the
	/// counter is untouched. ItemsNoCaben is always reset, even with no prizes. Material prizes
	/// (tipo 1) that do not fit are listed there. Other prizes with objetonuevo are appended to
	/// equipamiento when it is loaded, and any other prize only writes a log line.
	/// </summary>
	public void SetResultadoPartido(ResolucionTrabajo resultado) {
		if (resultado.inventario != null) {
			Jugador.inventario = resultado.inventario;
		}
		Jugador.ItemsNoCaben = new List<MaterialInventario>();
		if (resultado.premios != null) {
			foreach(PremioTrabajo premio in resultado.premios) {
				if (premio.tipo == 1) {
					if (premio.nocaben > 0) {
						MaterialInventario m = new MaterialInventario() { 
							iditem = premio.idpremio, 
							imagen = premio.imagen,
							nocaben = premio.nocaben
						};
						Jugador.ItemsNoCaben.Add(m);
					}
				}
				else if (premio.objetonuevo != null) {
					if (_jugador.equipamiento != null) {
						// Pues añadimos el objeto :P
						_jugador.equipamiento.objetos.Add(premio.objetonuevo);
					}
				}
				else {
					Debug.Log("SetResultadoPartido: Tengo a null el nuevo objeto");
				}
			}
		}
		if (resultado.puntos.HasValue) {
			Jugador.habilidades.hpuntos = resultado.puntos.Value;
		}
	}
	#endregion
	
	#region Crafting

	/// <summary>
	/// Starts both recipe requests, so ResolviendoPeticiones stays true until both callbacks have
	/// run.
	/// </summary>
	public static void ActualizarRecetas() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedCrafting.GetRecetasMateriales(djugador.GetRecetasMateriales));
		djugador.PeticionesPendientes++;
		djugador.StartCoroutine(UtilidadesRedCrafting.GetRecetasObjetos(djugador.GetRecetasObjetos));
		djugador.PeticionesPendientes++;
	}

	public static void ActualizarRecetasMateriales() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedCrafting.GetRecetasMateriales(djugador.GetRecetasMateriales));
		djugador.PeticionesPendientes++;
	} 

	public static void ActualizarRecetasObjetos() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedCrafting.GetRecetasObjetos(djugador.GetRecetasObjetos));
		djugador.PeticionesPendientes++;
	}

	/// <summary>
	/// recetario is created even on failure, so later code finds it non-null. Each callback
	/// replaces only its own half, so the two requests may finish in either order.
	/// </summary>
	void GetRecetasMateriales(ErrorRedBase error,IndiceCrafting nuevoIndice) {
		OnError (error);
		if (_jugador.recetario == null) {
			_jugador.recetario = new IndiceCrafting ();
		}
		if (error.isOK) {
			_jugador.recetario.recetasMateriales = nuevoIndice.recetasMateriales;
		}
		PeticionesPendientes--;
	}

	void GetRecetasObjetos(ErrorRedBase error,IndiceCrafting nuevoIndice) {
		OnError (error);
		if (_jugador.recetario == null) {
			_jugador.recetario = new IndiceCrafting();
		}
		if (error.isOK) {
			_jugador.recetario.recetasObjetos = nuevoIndice.recetasObjetos;
		}
		PeticionesPendientes--;
	}

	/// <summary>
	/// tipo 1 crafts an object and any other value crafts a material. Both kinds share
	/// recetaFabricandose and the counter.
	/// </summary>
	public static void CrearObjeto(Receta receta,int tipo) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.recetaFabricandose = receta;
		if (tipo == 1) {
			djugador.StartCoroutine (UtilidadesRedCrafting.CrearObjeto (receta.idReceta, djugador.GetResultadoCraftingObjeto));
		}
		else {
			djugador.StartCoroutine (UtilidadesRedCrafting.CrearMaterial (receta.idReceta, djugador.GetResultadoCraftingMaterial));
		}
		djugador.PeticionesPendientes++;
	}

	/// <summary>
	/// Same split as CrearObjeto, through the buy-and-craft requests. The callbacks charge shields
	/// when the local materials fall short.
	/// </summary>
	public static void ComprarYCrearObjeto(Receta receta,int tipo) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.recetaFabricandose = receta;
		if (tipo == 1) {
			djugador.StartCoroutine (UtilidadesRedCrafting.ComprarYCrearObjeto (receta.idReceta, djugador.GetResultadoCraftingObjeto));
		}
		else {
			djugador.StartCoroutine (UtilidadesRedCrafting.ComprarYCrearMaterial (receta.idReceta,  djugador.GetResultadoCraftingMaterial));
		}
		djugador.PeticionesPendientes++;
	}

	/// <summary>
	/// MaterialesSuficientes is evaluated before ConsumirMateriales alters the stock. It decides
	/// whether payment is in money (costefabricacion) or in the shields needed to buy what is
	/// missing. The obtained message is also queued before consumption.
	/// </summary>
	void GetResultadoCraftingMaterial(ErrorRedBase error,ResultadoCrafting resultado) {
		OnError (error);
		if (error.isOK) {
			// Experiencia :)
			GA.API.Design.NewEvent("MaterialCrafteado", (float)recetaFabricandose.idResultado);
			// Antes de consumir materiales
			bool tenia = recetaFabricandose.MaterialesSuficientes();
			int escudosatomarprestados = 0;
			if (!tenia)
				escudosatomarprestados = recetaFabricandose.EscudosNecesariosParaComprarSegunDisponibles();
			// Obtenciones f.f
			ColaMensajes.EncolarMensajeObtencionesMaterial(recetaFabricandose);
			// Los materiales se consumen inmediatamente antes de resolver el material
			_jugador.recetario.ConsumirMateriales(recetaFabricandose,true);
			// Especificar resultado de incorporacion :)
			if (resultado.nocaben > 0)
				_jugador.resultadoUltimaIncorporacion = ResultadosIncorporacionItemsEspera.NoCupoNinguno;
			else 
				_jugador.resultadoUltimaIncorporacion = ResultadosIncorporacionItemsEspera.TodosCupieron;

			if (resultado.inventario != null)
				_jugador.inventario = resultado.inventario;
			ActualizarMisionesPendientes(resultado.misionesactualizadas);
		    // Descontar el material, si no lo has guardado en propiedad (Se guarda tras el mensaje :P)
			if (tenia) {
				_jugador.recursos.dinero -= recetaFabricandose.costefabricacion;
				GA.API.Design.NewEvent("DineroGastado:CraftMaterial", (float)recetaFabricandose.costefabricacion);
			}
			else {
				_jugador.recursos.escudos -= escudosatomarprestados;
				GA.API.Design.NewEvent("EscudosGastados:CraftMaterial", (float)escudosatomarprestados);
			}
		}
		PeticionesPendientes--;
	}
	/// <summary>
	/// Unlike the material path, this path consumes no materials locally. The server's recetario is
	/// applied through GetRecetasObjetos, which also performs this request's counter decrement, so
	/// the success branch has no decrement of its own.
	/// </summary>
	void GetResultadoCraftingObjeto(ErrorRedBase error,ResultadoCrafting resultado) {
		OnError (error);
		if (error.isOK) {
			// Experiencia :)
			GA.API.Design.NewEvent("ObjetoCrafteado", (float)recetaFabricandose.idResultado);
			// Extraer los datos restantes para pagar
			bool tenia = recetaFabricandose.MaterialesSuficientes();
			int escudosatomarprestados = 0;
			if (!tenia)
				escudosatomarprestados = recetaFabricandose.EscudosNecesariosParaComprarSegunDisponibles();
			// Estos los consumimos fuera del mensaje :P que los consume el server ya
			GetRecetasObjetos(error,resultado.recetario);
			if (resultado.inventario != null)
				_jugador.inventario = resultado.inventario;
			ActualizarMisionesPendientes(resultado.misionesactualizadas);
			// Descontar el material, si no lo has guardado en propiedad (Se guarda tras el mensaje :P)
			if (tenia) {
				_jugador.recursos.dinero -= recetaFabricandose.costefabricacion;
				GA.API.Design.NewEvent("DineroGastado:CraftObjeto", (float)recetaFabricandose.costefabricacion);
			}
			else {
				_jugador.recursos.escudos -= escudosatomarprestados;
				GA.API.Design.NewEvent("EscudosGastados:CraftObjeto", (float)escudosatomarprestados);
			}

			// Example: vo 3 and tiempofabricacion 60 notify after 3*60+20 = 200 seconds. The id
			// objeto_ plus idReceta is cleared when the item is finished early with shields.
			float segundosnotificacion = recetaFabricandose.vo * Config.ConfigActual.config.tiempofabricacion;
			PRINOTRA.PushMsgManager.PushLocalNotification(segundosnotificacion + 20, "objeto_" + recetaFabricandose.idReceta, 
			                                         string.Format(I18N.GetString("notif_crafting_cuerpo"), recetaFabricandose.nombreResultado),
			                                         I18N.GetString("notif_crafting_accion"));
		}
		else {
			PeticionesPendientes--;
		}
		
	}

	// Compra :)
	public static void ComprarReceta(ref Receta receta) {
		// The ref parameter is never reassigned. The Receta is stored so its enPropiedad flag can
		// be set on success. The callback is the string overload of GetRecetasMateriales, chosen
		// by the delegate type.
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.RecetaComprandose = receta;
		// Mandar el mensaje de comprar :)
		djugador.StartCoroutine(UtilidadesRedCrafting.ComprarReceta(receta.idReceta,djugador.GetRecetasMateriales)); // que mal nombre, es por, si se compra se recoge la lista
		djugador.PeticionesPendientes++;
	}

	/// <summary>
	/// After marking the recipe owned, it calls ActualizarRecetas, which adds two requests before
	/// this one is counted down. ResolviendoPeticiones therefore never drops to false between the
	/// purchase and the refreshed lists.
	/// </summary>
	void GetRecetasMateriales(ErrorRedBase error,string dummy) {
		OnError (error);
		if (error.isOK) {
			RecetaComprandose.enPropiedad = true;
			ColaMensajes.EncolarMensajeObtencionesEsquema(RecetaComprandose);
			ActualizarRecetas();
		}
		PeticionesPendientes--;
	}

	public static void RecogerObjetoFabricado(ref Receta receta) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		// acelerando separates collecting a finished item from finishing it early. Only the early
		// finish is charged costeAcelerar in the callback.
		djugador.RecetaRecogiendose = receta;
		djugador.acelerando = false;
		// Mandar el mensaje de recoger :)
		djugador.StartCoroutine(UtilidadesRedCrafting.RecogerObjetoFabricado(receta.idReceta,djugador.GetFabricacionObjetoFinalizada)); 
		djugador.PeticionesPendientes++;
	}

	public static void TerminarObjetoFabricacion(ref Receta receta) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.RecetaRecogiendose = receta;
		djugador.acelerando = true;
		djugador.StartCoroutine(UtilidadesRedCrafting.TerminarObjetoFabricacion(receta.idReceta,djugador.GetFabricacionObjetoFinalizada)); 
		djugador.PeticionesPendientes++;
	}

	/// <summary>
	/// Clearing tiempofabricacion marks the recipe as no longer in production. On the accelerated
	/// path the flag is reset, shields are charged, and the pending crafting notification is
	/// removed. This callback checks error for null, unlike most others.
	/// </summary>
	void GetFabricacionObjetoFinalizada(ErrorRedBase error,Item objeto) {
		OnError (error);
		if (error != null && error.isOK) {
			if (objeto != null) {
				ColaMensajes.EncolarMensajeObtenciones(objeto,objeto.CompradoCallback);
				RecetaRecogiendose.tiempofabricacion = null;
				GA.API.Design.NewEvent("ObjetoRecogido:" + objeto.GetCategoria(),(float)objeto.idobjeto);
				if (acelerando) {
					acelerando = false;
					if (RecetaRecogiendose != null) {
						Jugador.recursos.escudos -= RecetaRecogiendose.costeAcelerar;
						GA.API.Design.NewEvent("EscudosGastados:AcelerarCrafting", (float)RecetaRecogiendose.costeAcelerar);
						PRINOTRA.PushMsgManager.ClearLocalNotificationWithId("objeto_" + RecetaRecogiendose.idReceta);
					}
					else {
						PRINOTRADebug.LogWarning("GetFabricacionObjetoFinalizada: RecetaRecogiendose == null");
					}
				}
			}
			else {
				PRINOTRADebug.LogWarning("GetFabricacionObjetoFinalizada: objeto == null");
			}
		}

		PeticionesPendientes--;
	}
	#endregion

	#region Tienda

	/// <summary>
	/// Shop items are always refetched; packs are fetched only when none are loaded. This adds one
	/// or two pending requests.
	/// </summary>
	public static void ActualizarDatosTienda() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedTienda.GetObjetosTienda(djugador.GetObjetosTienda));
		djugador.PeticionesPendientes++;
		if (Jugador.tienda == null || Jugador.tienda.sobres == null || Jugador.tienda.sobres.Count == 0) {
			djugador.StartCoroutine(UtilidadesRedTienda.GetListaSobres(djugador.GetSobresTienda));
			djugador.PeticionesPendientes++;
		}
	}

	public static void ActualizarDatosTiendaObjetos() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedTienda.GetObjetosTienda(djugador.GetObjetosTienda));
		djugador.PeticionesPendientes++;
	}

	public static void ActualizarDatosTiendaItems() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		if (Jugador.tienda == null || Jugador.tienda.sobres == null || Jugador.tienda.sobres.Count == 0) {
			djugador.StartCoroutine(UtilidadesRedTienda.GetListaSobres(djugador.GetSobresTienda));
			djugador.PeticionesPendientes++;
		}
	}

	/// <summary>
	/// Items are sorted with Tienda.OrdenarObjetos as they arrive. The reload time and cost come
	/// from whichever shop reply arrives last, because both callbacks write them.
	/// </summary>
	void GetObjetosTienda(ErrorRedBase error,Tienda nuevosDatos) {
		OnError (error);
		if (_jugador.tienda == null) {
			_jugador.tienda = new Tienda ();
		}
		if (error.isOK) {
			_jugador.tienda.objetos = nuevosDatos.objetos;
			Tienda.OrdenarObjetos(ref _jugador.tienda.objetos);
			_jugador.tienda.tiemporecargaobjetos = nuevosDatos.tiemporecargaobjetos;
			_jugador.tienda.costerecargaobjetos = nuevosDatos.costerecargaobjetos;
		}
		PeticionesPendientes--;
	}

	void GetSobresTienda(ErrorRedBase error,Tienda nuevosDatos) {
		OnError (error);
		if (_jugador.tienda == null) {
			_jugador.tienda = new Tienda ();
		}
		if (error.isOK) {
			_jugador.tienda.sobres = nuevosDatos.sobres;
			_jugador.tienda.tiemporecargaobjetos = nuevosDatos.tiemporecargaobjetos;
			_jugador.tienda.costerecargaobjetos = nuevosDatos.costerecargaobjetos;
		}
		PeticionesPendientes--;
	}
	
	/// <summary>
	/// The request goes out by idobjeto. The local Item is kept because its costeDinero and
	/// costeEscudos are what the callback charges.
	/// </summary>
	public static void ComprarObjetoTienda(Item objeto) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.objetoEnCompra = objeto;
		djugador.StartCoroutine(UtilidadesRedTienda.ComprarObjetoTienda(objeto.idobjeto,djugador.GetComprarObjetoTienda));
		djugador.PeticionesPendientes++;
	}

	/// <summary>
	/// Runs when the player answers a confirmation. Only acceptance opens the money shop.
	/// </summary>
	void CallbackSinDinero(bool acept) {
		if (acept) {
			ColaMensajes.EncolarMensajeTiendaDinero();
		}
	}

	/// <summary>
	/// Runs when the player answers a confirmation. Only acceptance opens the shields shop.
	/// </summary>
	void CallbackSinEscudos(bool acept) {
		if (acept) {
			ColaMensajes.EncolarMensajeTiendaEscudos ();
		}
	}

	/// <summary>
	/// Error codigo 3 removes the item from the shop list and shows the message. Codes 4 and 5 ask
	/// for confirmation and, on acceptance, lead to the shields or money shop. Other codes show the
	/// plain message. On success the charges come from objetoEnCompra, while the offer analytics
	/// read resultadoCompra.objeto.
	/// </summary>
	void GetComprarObjetoTienda(ErrorRedBase error,ResultadoCompraItem resultadoCompra) {
		if (!error.isOK) {
			switch (error.codigo) {
			case 3:
				Jugador.tienda.objetos.Remove(objetoEnCompra);
				ColaMensajes.EncolarMensajeBasicoServer(error);
				break;
			case 4:
				ColaMensajes.EncolarMensajeBasicoServerConfirmacion(error,CallbackSinEscudos);
				break;
			case 5:
				ColaMensajes.EncolarMensajeBasicoServerConfirmacion(error,CallbackSinDinero);
				break;
			default:
				ColaMensajes.EncolarMensajeBasicoServer (error);
				break;
			}
		}
		else {
			// Records in PlayerPrefs that a shop purchase has succeeded on this device.
			PlayerPrefs.SetInt("Tienda_CompraRealizada", 1);
			ColaMensajes.EncolarMensajeObtencionesTienda(resultadoCompra.objeto,resultadoCompra.objeto.CompradoCallback);
			GA.API.Design.NewEvent("ObjetoComprado:" + resultadoCompra.objeto.GetCategoria(), (float)resultadoCompra.objeto.idobjeto);
			if (resultadoCompra.objeto.IsPersonalizado()) {
				GA.API.Design.NewEvent("OfertaPersonalizada:Comprada",(float)resultadoCompra.objeto.costeEscudos);
			}
			else if (resultadoCompra.objeto.IsEdicionLimitada()) {
				if (resultadoCompra.objeto.costeEscudos > 0) {
					GA.API.Design.NewEvent("OfertaLimitada:Comprada:ESCUDOS",(float)resultadoCompra.objeto.costeEscudos);
				}
				else {
					GA.API.Design.NewEvent("OfertaLimitada:Comprada:CASH",(float)resultadoCompra.objeto.precio);
				}
			}
			if (objetoEnCompra.costeDinero > 0)
				GA.API.Design.NewEvent("DineroGastado:CompraObjeto",(float)objetoEnCompra.costeDinero);
			if (objetoEnCompra.costeEscudos > 0)
				GA.API.Design.NewEvent("EscudosGastados:CompraObjeto",(float)objetoEnCompra.costeEscudos);
			_jugador.recursos.dinero -= objetoEnCompra.costeDinero;
			_jugador.recursos.escudos -= objetoEnCompra.costeEscudos;
			// A renewed list replaces whole categories: every category present in listarenovada is
			// emptied from the shop, then the renewed items are sorted and appended. Example:
			// renewed items in categories 2 and 5 remove every current item of 2 and 5, and other
			// categories stay. Removal goes through a separate list because removing inside a
			// foreach over the same List would throw.
			if (resultadoCompra.listarenovada != null) {
				List<int> categoriasRetiradas = new List<int>();
				foreach(Item it in resultadoCompra.listarenovada) {
					if (!categoriasRetiradas.Contains(it.idcategoria)) {
						categoriasRetiradas.Add(it.idcategoria);
					}
				}
				List<Item> iborrando = new List<Item>();
				foreach(Item it in Jugador.tienda.objetos) {
					if (categoriasRetiradas.Contains(it.idcategoria)) {
						iborrando.Add(it);
					}
				}
				iborrando.ForEach((obj) => { Jugador.tienda.objetos.Remove(obj); });
				Tienda.OrdenarObjetos(ref resultadoCompra.listarenovada);
				_jugador.tienda.objetos.AddRange(resultadoCompra.listarenovada);
			}
			
			
		}
		PeticionesPendientes--;
	}

	
	
	public static void ComprarSobre(Sobre sobre) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedTienda.ComprarSobre(sobre.id,djugador.GetComprarSobre));
		djugador.sobreComprandose = sobre;
		djugador.PeticionesPendientes++;
	}

	/// <summary>
	/// contenidoUltimoSobre is cleared first, so a failed purchase leaves no earlier pack contents
	/// behind. Codes 6 and 7 offer the shields or money shop. On success the inventory and the
	/// items that did not fit come from the pack reply, and the costs come from sobreComprandose.
	/// </summary>
	void GetComprarSobre(ErrorRedBase error,ContenidoSobre contenido) {
		_jugador.tienda.contenidoUltimoSobre = null;

		if (!error.isOK) {
			switch (error.codigo) {
			case 6:
				ColaMensajes.EncolarMensajeBasicoServerConfirmacion(error,CallbackSinEscudos);
				break;
			case 7:
				ColaMensajes.EncolarMensajeBasicoServerConfirmacion(error, CallbackSinDinero);
				break;
			default:
				OnError(error);
				break;
			}
		}
		else {
			_jugador.tienda.contenidoUltimoSobre = contenido;
			_jugador.tienda.contenidoUltimoSobre = contenido; // para restauracion corrupta
			_jugador.ItemsNoCaben = contenido.GetItemsNoCaben();
			_jugador.inventario = contenido.inventario; // :P
			if (sobreComprandose != null) {
				_jugador.recursos.dinero -= sobreComprandose.costeDinero;
				_jugador.recursos.escudos -= sobreComprandose.costeEscudos;
				GA.API.Design.NewEvent("ComprarSobre");
				if (sobreComprandose.costeDinero > 0)
					GA.API.Design.NewEvent("DineroGastado:CompraSobre",(float)sobreComprandose.costeDinero);
				if (sobreComprandose.costeEscudos > 0)
					GA.API.Design.NewEvent("EscudosGastados:CompraSobre",(float)sobreComprandose.costeEscudos);
			}
		}
		PeticionesPendientes--;
	}


	public static void RecargarEnergia() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedJugador.RecargaEnergia(djugador.GetRecargaEnergia));
		djugador.PeticionesPendientes++;
	}
	/// <summary>
	/// On success energy is refilled to the maximum, the configured shield cost is charged, and the
	/// pending full-energy notification is removed. Code 5 offers the shields shop. The success
	/// message is queued explicitly.
	/// </summary>
	void GetRecargaEnergia(ErrorRedBase error,string dummy) {
		if (!error.isOK) {
			switch(error.codigo) {
			case 5:
				// no hay pasta
				ColaMensajes.EncolarMensajeBasicoServerConfirmacion(error,CallbackSinEscudos);
				break;
			default:
				OnError(error);
				break;
			}
		}
		else {
			ColaMensajes.EncolarMensajeBasicoServer(error);
			_jugador.recursos.energiaactual = _jugador.recursos.energia;
			_jugador.recursos.escudos -= Config.ConfigActual.config.costerecargaenergia;
			GA.API.Design.NewEvent("EnergiaRecargada", (float)_jugador.recursos.energia);
			GA.API.Design.NewEvent("EscudosGastados:RecargaEnergia", (float)Config.ConfigActual.config.costerecargaenergia);
			PRINOTRA.PushMsgManager.ClearLocalNotificationWithId("notif_energia");
		}
		PeticionesPendientes--;
	}

	#endregion

	#region Fans
	public static void ActualizarFans() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedFans.GetInfoFans(djugador.GetInfoFans));
		djugador.PeticionesPendientes++;
	}
	/// <summary>
	/// On failure the previous fan data is kept.
	/// </summary>
	void GetInfoFans(ErrorRedBase error,InfoFans info) {
		OnError(error);
		if (error.isOK) {
			_jugador.fans = info;
		}
		PeticionesPendientes--;
	}


	public static void AgregarFan(string codigo) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedFans.AgregarFan(codigo, djugador.GetAgregadoFan));
		djugador.PeticionesPendientes++;
	}
	/// <summary>
	/// The prize check adds 1 because the local fan list is only refreshed afterwards, by
	/// ActualizarFans. Example: with 4 fans loaded and a next prize needing 5, the prize is shown
	/// with the returned object; otherwise the plain server message appears. ActualizarFans
	/// increments the counter before this callback decrements it.
	/// </summary>
	void GetAgregadoFan(ErrorRedBase error,ResultadoAgregarFan resultado) {
		OnError(error);
		if (error.isOK) {
			Premio proximoPremio = Jugador.fans.GetProximoPremio();
			if (proximoPremio != null && proximoPremio.sociosnecesarios == Jugador.fans.fans.Count + 1) {
				ColaMensajes.EncolarMensajeObtencionesPremioFans(proximoPremio,resultado.objeto);
			}
			else {
				ColaMensajes.EncolarMensajeBasicoServer(error);
			}
			ActualizarMisionesPendientes(resultado.misionesactualizadas);
			GA.API.Design.NewEvent("SocioNuevo");
			ActualizarFans();
		}
		PeticionesPendientes--;
	}

	public static void InvitarAmigo(string email) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedFans.InvitarEmail(email, djugador.GetInvitacionMandada));
		djugador.PeticionesPendientes++;
	}
	/// <summary>
	/// The server message is queued, and the event sent, whether the invitation succeeded or not.
	/// </summary>
	void GetInvitacionMandada(ErrorRedBase error,string dummy) {
		ColaMensajes.EncolarMensajeBasicoServer(error);
		PeticionesPendientes--;
		GA.API.Design.NewEvent("SocioInvitado");
	}

	#endregion
	
	#region Regalos
	public static void ActualizarRegalos() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedFans.GetInfoRegalos(djugador.GetActualizacionRegalos));
		djugador.PeticionesPendientes++;
	}
	/// <summary>
	/// A failed or empty reply keeps the previous gift list.
	/// </summary>
	void GetActualizacionRegalos(ErrorRedBase error,InfoRegalos regalos) {
		if (error.isOK && regalos != null) {
			Jugador.regalos = regalos;
		}
		PeticionesPendientes--;
	}

	public static void RecogerRegalo(Regalo regalo) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedFans.SetRecogerRegalo(regalo.id,djugador.RegaloRecogido));
		djugador.regaloEnRecogida = regalo;
		djugador.PeticionesPendientes++;
	}
	/// <summary>
	/// The gift is removed by id. A material gift fills the localized title and message with the
	/// material name, replaces the inventory when one is returned, and records whether the material
	/// fit. A gift without a material is treated as credits, which are added to dinero.
	/// </summary>
	void RegaloRecogido(ErrorRedBase error,ContenidoRegalo resultado) {
		OnError (error);
		if (error.isOK) {
			Jugador.regalos.listado.RemoveAll(obj => obj.id == regaloEnRecogida.id);
			if (resultado.material != null) {
				GA.API.Design.NewEvent("RecogerRegalo:MATERIAL");
				List<MaterialInventario> mats = new List<MaterialInventario>();
				mats.Add (resultado.material);
				ErrorRedBase error_mensaje = Config.Localizacion.GetMensaje ("regalos_material_abierto");
				string titulo = string.Format(error_mensaje.titulo,resultado.material.nombre);
				string mensaje = string.Format(error_mensaje.mensaje,resultado.material.nombre);
				ColaMensajes.EncolarMensajeObtencionesMaterialesGenerico(mats,titulo, mensaje,null,error_mensaje.imagen);
				if (resultado.inventario != null) {
					_jugador.inventario = resultado.inventario;
					if (resultado.material.nocaben != 0) {
						_jugador.resultadoUltimaIncorporacion = ResultadosIncorporacionItemsEspera.NoCupoNinguno;
						List<MaterialInventario> nocaben_mats = new List<MaterialInventario>();
						nocaben_mats.Add(resultado.material);
						_jugador.ItemsNoCaben = nocaben_mats;
					}
					else {
						_jugador.resultadoUltimaIncorporacion = ResultadosIncorporacionItemsEspera.TodosCupieron;
					}
				}
				else {
					_jugador.resultadoUltimaIncorporacion = ResultadosIncorporacionItemsEspera.TodosCupieron;
				}

			} 
			else {
				GA.API.Design.NewEvent("RecogerRegalo:SORPRESA");
				GA.API.Design.NewEvent("DineroGanado:RegaloSorpresa", (float)resultado.creditos);
				Jugador.recursos.dinero += resultado.creditos;
				ErrorRedBase error_mensaje = Config.Localizacion.GetMensaje ("regalos_creditos_abierto");
				string titulo = error_mensaje.titulo;
				string mensaje = error_mensaje.mensaje;
				ColaMensajes.EncolarMensajeObtencionesRecompensasGenerico(new RecompensaMision(){creditos=resultado.creditos},titulo, mensaje,null,error_mensaje.imagen);
			}
		}
		PeticionesPendientes--;
	}

	#endregion
	
	#region Propiedades
	
	public static void ActualizarPropiedades() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedPropiedades.GetPropiedades(djugador.GetPropiedades));
		djugador.PeticionesPendientes++;
	}
	/// <summary>
	/// On failure the previous properties are kept.
	/// </summary>
	void GetPropiedades(ErrorRedBase error,PropiedadesJugador prop) {
		OnError (error);
		if (error.isOK) {
			Jugador.propiedades = prop;
		}
		PeticionesPendientes--;
	}
	
	/// <summary>
	/// Buying and switching share idPropiedadenCompra. Only one of them may be pending at a time if
	/// the callback is to update the right property.
	/// </summary>
	public static void ComprarPropiedad(int idPropiedad) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.idPropiedadenCompra = idPropiedad;
		djugador.StartCoroutine(UtilidadesRedPropiedades.ComprarPropiedad(idPropiedad,djugador.GetPropiedadComprada));
		djugador.PeticionesPendientes++;
	}


	public static void CambiarPropiedad(int idPropiedad) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.idPropiedadenCompra = idPropiedad;
		djugador.StartCoroutine(UtilidadesRedPropiedades.CambiarPropiedad(idPropiedad,djugador.GetPropiedadCambiada));
		djugador.PeticionesPendientes++;	
	}
	/// <summary>
	/// Codes 4 and 5 offer the shields or money shop. On success the stored id is passed to
	/// ActualizarPostCambio, and no resources are charged locally.
	/// </summary>
	void GetPropiedadCambiada(ErrorRedBase error,string dummy) {
		if (!error.isOK) {
			switch (error.codigo) {
			case 4:
				ColaMensajes.EncolarMensajeBasicoServerConfirmacion(error,this.CallbackSinEscudos);
				break;
			case 5:
				ColaMensajes.EncolarMensajeBasicoServerConfirmacion(error, this.CallbackSinDinero);
				break;
			default:
				OnError(error);
				break;
			}
		}
		else {
			Jugador.propiedades.ActualizarPostCambio(idPropiedadenCompra);
		}
		PeticionesPendientes--;
	}
	/// <summary>
	/// Codes 4 and 5 offer the shields or money shop. On success the property is marked bought and
	/// read back by id. Its price is then charged, and any energia it grants raises both maximum
	/// and current energy. Moral is only reported to analytics.
	/// </summary>
	void GetPropiedadComprada(ErrorRedBase error,string dummy) {
		if (!error.isOK) {
			switch (error.codigo) {
			case 4:
				ColaMensajes.EncolarMensajeBasicoServerConfirmacion(error,this.CallbackSinEscudos);
				break;
			case 5:
				ColaMensajes.EncolarMensajeBasicoServerConfirmacion(error, this.CallbackSinDinero);
				break;
			default:
				OnError(error);
				break;
			}
		}
		else {
			Jugador.propiedades.ActualizarPostCompra(idPropiedadenCompra);
			Propiedad prop = Jugador.propiedades.ObtenerPorId(idPropiedadenCompra);
			GA.API.Design.NewEvent("PropiedadComprada:" + prop.tipo, (float)prop.idpropiedad);
			if (prop.escudos > 0)
				GA.API.Design.NewEvent("EscudosGastados:CompraPropiedad",(float)prop.escudos);
			if (prop.creditos > 0)
				GA.API.Design.NewEvent("DineroGastado:CompraPropiedad",(float)prop.creditos);
			if (prop.energia > 0)
				GA.API.Design.NewEvent("IncrementoHabilidad:ENERGIA",(float)prop.energia);
			if (prop.moral > 0)
				GA.API.Design.NewEvent("IncrementoHabilidad:MORAL",(float)prop.moral);
			_jugador.recursos.dinero -= prop.creditos;
			_jugador.recursos.escudos -= prop.escudos;
			_jugador.recursos.energia += prop.energia;
			_jugador.recursos.energiaactual += prop.energia;
		}
		PeticionesPendientes--;
	}
	#endregion

	#region Fisico :)
	public static void ActualizarFisico() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedJugador.GetFisico(djugador.GetFisico));
		djugador.PeticionesPendientes++;
	}
	/// <summary>
	/// Applied only when codigo is 0, tested directly rather than through isOK. A failure shows no
	/// message.
	/// </summary>
	void GetFisico(ErrorRedBase error,Jugador_Fisico caracteristicas) {
		if (error.codigo == 0) {
			_jugador.fisico = caracteristicas;
		}
		PeticionesPendientes--;
	}
	#endregion


	#region Misiones

	public static void ActualizarMisiones() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedMisiones.GetListadoMisiones(djugador.GetDatosMisiones));
		djugador.PeticionesPendientes++;
	}
	/// <summary>
	/// misiones is replaced only on success, but it is non-null afterwards in every case.
	/// ActualizarMisionesPendientes reads Jugador.misiones without checking it.
	/// </summary>
	void GetDatosMisiones(ErrorRedBase error, Misiones miss) {
		OnError(error);
		if (error.isOK) {
			_jugador.misiones = miss;
		}
		if (_jugador.misiones == null) {
			_jugador.misiones = new Misiones();
		}
		PeticionesPendientes--;
	}

	public static void RecibirMisionesAcabadas() {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		djugador.StartCoroutine(UtilidadesRedMisiones.GetMisionesAcabadas(djugador.GetMisionesAcabadas));
		djugador.PeticionesPendientes++;
	}

	/// <summary>
	/// Merges mission updates returned with other actions into the loaded list by id. A null or
	/// empty list does nothing, and unknown ids are only logged.
	/// </summary>
	public void ActualizarMisionesPendientes(List<Mision> listado) {
		if (listado == null || listado.Count == 0)
			return;
		foreach (Mision mision in listado) {
			Mision misionref = Jugador.misiones.listado.Find(obj => mision.id == obj.id);
			if (misionref != null) 
				misionref.Actualizar(mision);
			else {
				PRINOTRADebug.LogWarning("DatosJugador: Intentando actualizar una mision de la que no tengo constancia (id" + mision.id + ")");
			}
		}
	}

	/// <summary>
	/// Reply for finished missions. recursos, inventario and puntoshabilidad are optional, and each
	/// one replaces its local value when present.
	/// </summary>
	public class ResultadosMisiones {
		public List<Mision> listado;
		public Jugador_Recursos recursos;
		public Inventario inventario;
		public int? puntoshabilidad;
	}
	/// <summary>
	/// Each finished mission is celebrated, reported and removed from the active list. When the
	/// reply carries recursos, they replace the local ones after the loop, which restarts the
	/// recharger; only without them are rewards added one by one. Example: two missions worth 50
	/// and 30 credits add 80 when recursos is null.
	/// </summary>
	void GetMisionesAcabadas(ErrorRedBase error,ResultadosMisiones miss) {
		OnError(error);
		if (error.isOK) {
			foreach (Mision mision in miss.listado) {
				mision.MarcarAcabada();
				// mensajito de felicitacion :)
				ColaMensajes.EncolarMensajeObtencionesMisiones(mision,mision.OnCambiarSeccion,false);

				GA.API.Design.NewEvent("MisionTerminada", (float)mision.id);
				if (mision.recompensa.escudos > 0)
					GA.API.Design.NewEvent("EscudosGanados:MisionTerminada",(float)mision.recompensa.escudos);
				if (mision.recompensa.fama > 0)
					GA.API.Design.NewEvent("FamaGanada:MisionTerminada",(float)mision.recompensa.fama);
				if (mision.recompensa.creditos > 0)
					GA.API.Design.NewEvent("DineroGanado:MisionTerminada",(float)mision.recompensa.creditos);

				if (Jugador.misiones != null) {
					Mision existente = Jugador.misiones.listado.Find(obj => mision.id == obj.id);
					if (existente != null) {
						Jugador.misiones.listado.Remove(existente);
					}
				}
				if (miss.recursos == null) {
					Jugador.recursos.dinero += mision.recompensa.creditos;
					Jugador.recursos.escudos += mision.recompensa.escudos;
					Jugador.recursos.fama += mision.recompensa.fama;
				}
			}
			if (miss.recursos != null) {
				GetRecursos(ErrorRedBase.CrearOK(),miss.recursos);
			}
			if (miss.inventario != null) {
				Jugador.inventario = miss.inventario;
			}
			if (miss.puntoshabilidad.HasValue) {
				_jugador.habilidades.hpuntos = miss.puntoshabilidad.Value;
			}
		}
		if (_jugador.misiones == null) {
			_jugador.misiones = new Misiones();
		}
		PeticionesPendientes--;
	}

	#endregion


	#region Datos Iniciales

	/// <summary>
	/// Bundle of the first data the player needs: each field is copied onto Jugador by
	/// SetDatosIniciales.
	/// </summary>
	public class DatosIniciales {
		public Equipo equipo;
		public Jugador_Fisico fisico;
		public PropiedadesJugador propiedades;
		public Jugador_Habilidades habilidades;
		public ListaNoticias news;
		public DatosJugador.UpdateBasicaHome inicialeshome;
		public GUIDailyBonus.DatosDailyBonus dailybonus;
		public Inventario inventario;
	}

	public class UpdateBasicaHome {
		public List<Regalo> regalos;
		public List<MensajeMail> mensajes;
		public List<Mision> misiones;
	}

	/// <summary>
	/// Creates the player if needed and copies the initial data. PrimerDailyBonus is kept only when
	/// the bonus is ready. SiguienteDailybonus is now plus siguientebonus seconds, or now when no
	/// bonus data came; siguientebonus 3600 gives one hour from now. Missions, mail and gifts are
	/// set only when inicialeshome exists, with an empty mail list if mensajes is null. A null
	/// datos only creates the player.
	/// </summary>
	public static void SetDatosIniciales(DatosIniciales datos) {
		DatosJugador djugador = DatosJugador.ObtenerDatosJugador ();
		if (djugador._jugador == null)
			djugador._jugador = new Jugador ();
		if (datos != null) {
			djugador._jugador.equipo = datos.equipo;
			djugador._jugador.fisico = datos.fisico;
			djugador._jugador.propiedades = datos.propiedades;
			djugador._jugador.habilidades = datos.habilidades;
			djugador._jugador.PrimerPeriodico = datos.news;
			djugador._jugador.PrimerDailyBonus = datos.dailybonus != null && datos.dailybonus.isReady ? datos.dailybonus : null;
			djugador._jugador.SiguienteDailybonus = DateTime.Now.AddSeconds(datos.dailybonus != null? datos.dailybonus.siguientebonus : 0);
			djugador._jugador.inventario = datos.inventario;
			if (datos.inicialeshome != null) {
				djugador._jugador.misiones = new Misiones() { listado = datos.inicialeshome.misiones };
				if (datos.inicialeshome.mensajes != null) {
					djugador._jugador.mensajesMail = new ListaMensajesMail() { mensajes = datos.inicialeshome.mensajes };
				}
				else {
					djugador._jugador.mensajesMail = new ListaMensajesMail();
				}
				djugador._jugador.regalos = new InfoRegalos() { listado = datos.inicialeshome.regalos};
			}
		}
	}

	#endregion
}
