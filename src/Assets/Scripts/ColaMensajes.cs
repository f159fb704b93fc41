/*
 * Builds descriptions of on-screen message panels (basic, confirmation, inventory, shop, tutorial,
 * reward and selector) through static factory methods, and holds them in two static
 * first-in-first-out queues until a display layer takes them out. MensajeGUI carries the title,
 * the text, one of three icon sources, the panel type and an optional accept/reject callback;
 * MensajeGUIObtencion and MensajeGUISelector add reward data and option lists. ColaMensajes wraps
 * each factory in an Encolar method: mission, tip, special-offer and generic reward messages go to
 * MensajesPendientesMisiones, and every other message goes to MensajesPendientes. A consumer must
 * check the matching TieneMensajesPendientes method before each GetSiguiente call, because
 * Queue.Dequeue throws InvalidOperationException on an empty queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Instances come only from the static Crear methods, because the constructor is protected. When a
/// factory does not set tipoPanelNecesario, such as the CrearMensajeBasico overloads, the field
/// keeps the enum's zero value.
/// </summary>
public class MensajeGUI{
	
	
	//Cabecera
	public int codigo;
	
	/// <summary>
	/// The basic overload that takes only a message sets titulo to string.Empty, so a caller must
	/// not assume titulo is null when no title was given.
	/// </summary>
	public string titulo;
	public string mensaje;

	/// <summary>
	/// There are three icon sources: a loaded texture, a cacheable remote image, or a string key
	/// held in DictIconoRemoto. Each factory in this file sets at most one of them, and
	/// CrearMensajeTutorial reuses DictIconoRemoto for its background key.
	/// </summary>
	public Texture2D IconoDirecto;
	public ImagenCacheable IconoRemoto;
	public string DictIconoRemoto;

	// Propiedades y callbacks de los mensajes de confirmacion y seleccion
	public bool SalirAlAceptar;

	//Necesito el tipo de mensaje que voy a mostrar, si es de inventario o simple
	public TiposPanelesMensajes tipoPanelNecesario;
	/// <summary>
	/// Only CrearMensajeGestionInventario sets this field, to the shield cost of one more inventory
	/// slot. Every other message leaves it at 0.
	/// </summary>
	public int CosteEscudos;
		
	/// <summary>
	/// The callback receives true when the player accepts. Whether it is set is the only thing
	/// EsMensajeConfirmacion checks.
	/// </summary>
	public delegate void CallBackMensajeConfirmacion(bool aceptado);
	public CallBackMensajeConfirmacion callback;		

	#region Constructores
	/// <summary>
	/// Subclasses in this file reach this constructor through their object initializers.
	/// </summary>
	protected MensajeGUI(){}
		
	public static MensajeGUI CrearMensajeBasico(string _titulo, string _mensaje){
		return new MensajeGUI (){titulo = _titulo, mensaje = _mensaje};
	}

	public static MensajeGUI CrearMensajeBasico(string _mensaje){
		return new MensajeGUI (){titulo = string.Empty, mensaje = _mensaje};
	}

	public static MensajeGUI CrearMensajeBasico(string _titulo, string _mensaje, ImagenCacheable img) {
		return new MensajeGUI () {titulo = _titulo, mensaje = _mensaje, IconoRemoto = img };
	}
	
	/// <summary>
	/// Every CrearMensajeConfirmacion overload sets the Confirmacion panel. The overloads differ
	/// only in which icon field they fill.
	/// </summary>
	public static MensajeGUI CrearMensajeConfirmacion(string _titulo, string _mensaje, CallBackMensajeConfirmacion cb){
		return new MensajeGUI(){titulo = _titulo, mensaje = _mensaje, 
			tipoPanelNecesario = TiposPanelesMensajes.Confirmacion, callback = cb};
	}
	
	public static MensajeGUI CrearMensajeConfirmacion(string _titulo, string _mensaje, 
	                                                  Texture2D _icono, CallBackMensajeConfirmacion cb){
		return new MensajeGUI(){titulo = _titulo, mensaje = _mensaje, IconoDirecto = _icono, 
			tipoPanelNecesario = TiposPanelesMensajes.Confirmacion, callback = cb};
	}
	
	public static MensajeGUI CrearMensajeConfirmacion(string _titulo, string _mensaje, ImagenCacheable _icono, 
	                                                  CallBackMensajeConfirmacion cb){
		return new MensajeGUI(){titulo = _titulo, mensaje = _mensaje, IconoRemoto = _icono, 
			tipoPanelNecesario = TiposPanelesMensajes.Confirmacion, callback = cb};
	}

	public static MensajeGUI CrearMensajeConfirmacion(string _titulo, string _mensaje, 
	                                                  string _icono, CallBackMensajeConfirmacion cb){
		return new MensajeGUI(){titulo = _titulo, mensaje = _mensaje, DictIconoRemoto = _icono, 
			tipoPanelNecesario = TiposPanelesMensajes.Confirmacion, callback = cb};
	}
	

	// Mensaje con las opciones del gestor de inventario
	public static MensajeGUI CrearMensajeGestionInventario(int costeAumentoSlot, CallBackMensajeConfirmacion cb){
		// This message has no title or text. The inventory panel is expected to build its own
		// content from CosteEscudos.
		return new MensajeGUI(){tipoPanelNecesario = TiposPanelesMensajes.Inventario, callback = cb, CosteEscudos = costeAumentoSlot};
	}

	// Mensaje con el pop-up de la tienda de escudos
	public static MensajeGUI CrearMensajeTiendaEscudos() {
		// The four shop and free-shield factories set only the panel type. The panel is left to
		// supply all of its own content.
		return new MensajeGUI() {tipoPanelNecesario = TiposPanelesMensajes.TiendaEscudos};
	}

	// Mensaje con el pop-up de la tienda de creditos
	public static MensajeGUI CrearMensajeTiendaDinero() {
		return new MensajeGUI() {tipoPanelNecesario = TiposPanelesMensajes.TiendaDinero};
	}

	// Mensaje con el pop-up de los escudos gratis
	public static MensajeGUI CrearMensajeEscudosGratis() {
		return new MensajeGUI() {tipoPanelNecesario = TiposPanelesMensajes.EscudosGratis};
	}	

	// Mensaje con el pop-up de la tienda chica de creditos
	public static MensajeGUI CrearMensajeTienda() {
		return new MensajeGUI() {tipoPanelNecesario = TiposPanelesMensajes.Tienda};
	}	

	/// <summary>
	/// The _fondo argument is stored in DictIconoRemoto, so a tutorial reuses the string-icon slot
	/// for its background.
	/// </summary>
	public static MensajeGUI CrearMensajeTutorial(string _titulo, string _mensaje, string _fondo) {
		
		return new MensajeGUI() {
			tipoPanelNecesario = TiposPanelesMensajes.Tutorial,
			titulo = _titulo,
			mensaje = _mensaje,
			DictIconoRemoto = _fondo,
			};
	}


	#endregion
	
	/// <summary>
	/// This returns true for any message that has a callback, not only Confirmacion panels. For
	/// example, CrearMensajeGestionInventario and CrearMensajeObtenciones with a non-null cb also
	/// count. A selector returns false, because it uses cbSelector instead.
	/// </summary>
	public bool EsMensajeConfirmacion(){
		return callback != null;
	}			
}

/// <summary>
/// Every factory here sets the Obtenciones panel, fills one payload field, and usually sets
/// tipoElementoRecibido to say which field to read. CrearMensajeObtenciones and
/// CrearMensajeObtencionesTienda leave that type at its zero value. Only the Tienda variant sets
/// comprado to true.
/// </summary>
public class MensajeGUIObtencion:MensajeGUI{
	
	public TiposElementosObtenibles tipoElementoRecibido;

	public Item itemRecibido;
	public List<MaterialInventario> materialesRecibidos; 
	public Receta esquemaObtenido;
	public Premio premioFans;
	public Mision mision;	
	public bool comprado;
	public RecompensaMision recompensa;

	#region Constructores

	public static MensajeGUI CrearMensajeObtencionesTienda(Item elemento, CallBackMensajeConfirmacion cb){
		return new MensajeGUIObtencion(){tipoPanelNecesario = TiposPanelesMensajes.Obtenciones, itemRecibido = elemento, comprado = true, callback = cb};
	}
	public static MensajeGUI CrearMensajeObtenciones(Item elemento, CallBackMensajeConfirmacion cb){
		return new MensajeGUIObtencion(){tipoPanelNecesario = TiposPanelesMensajes.Obtenciones, itemRecibido = elemento, callback = cb};
	}
	public static MensajeGUI CrearMensajeObtencionesEsquema(Receta elemento){
		return new MensajeGUIObtencion(){tipoPanelNecesario = TiposPanelesMensajes.Obtenciones, esquemaObtenido = elemento, tipoElementoRecibido = TiposElementosObtenibles.EsquemaCrafting};
	}
	/// <summary>
	/// This stores a Receta in esquemaObtenido exactly as CrearMensajeObtencionesEsquema does. The
	/// two differ only in tipoElementoRecibido, MaterialIndividual instead of EsquemaCrafting.
	/// </summary>
	public static MensajeGUI CrearMensajeObtencionesMaterial(Receta elemento){
		return new MensajeGUIObtencion(){tipoPanelNecesario = TiposPanelesMensajes.Obtenciones, esquemaObtenido = elemento, tipoElementoRecibido = TiposElementosObtenibles.MaterialIndividual};
	}
	public static MensajeGUI CrearMensajeObtencionesRotura(Item elemento){
		return new MensajeGUIObtencion(){tipoPanelNecesario = TiposPanelesMensajes.Obtenciones, itemRecibido = elemento, tipoElementoRecibido = TiposElementosObtenibles.ItemCashVender};
	}
	public static MensajeGUI CrearMensajeObtencionesFans(Premio obtenido, Item premio) {
		// The callback is read from premio, so premio must not be null, or this throws
		// NullReferenceException before anything is enqueued.
		return new MensajeGUIObtencion(){tipoPanelNecesario = TiposPanelesMensajes.Obtenciones, premioFans = obtenido, itemRecibido = premio, callback = premio.CompradoCallback, tipoElementoRecibido = TiposElementosObtenibles.PremioPorFans};
	}

	// La mision que se esta ganando o perdiendo (GetRecompensa) y si se esta recibiendo o perdiendo (recibida).
	public static MensajeGUI CrearMensajeObtencionesMisiones(Mision ms, CallBackMensajeConfirmacion cb, bool recibida) {
		// The recibida flag chooses between MisionRecibida and MisionPerdida, and the same Mision
		// object is carried either way.
		return new MensajeGUIObtencion(){tipoPanelNecesario = TiposPanelesMensajes.Obtenciones, callback = cb, mision = ms, tipoElementoRecibido = (recibida) ? TiposElementosObtenibles.MisionRecibida : TiposElementosObtenibles.MisionPerdida};
	}

	public static MensajeGUI CrearMensajeObtencionesConsejo(Tip tip) {

		// A tip reuses the mission display. Its title and text are wrapped in a fresh Mision
		// flagged as MisionRecibida, and accepting runs tip.OnCambiarSeccion.
		return new MensajeGUIObtencion() {
			tipoPanelNecesario = TiposPanelesMensajes.Obtenciones, 
			mision = new Mision() {
				titulo = tip.titulo,
				texto = tip.mensaje
			}, 
			callback = tip.OnCambiarSeccion, 
			tipoElementoRecibido = TiposElementosObtenibles.MisionRecibida
		};
	}

	public static MensajeGUI CrearMensajeObtencionesMaterialesGenerico(List<MaterialInventario> elementos, string _titulo, string _mensaje, CallBackMensajeConfirmacion cb, ImagenCacheable img) {

		return new MensajeGUIObtencion() {

			tipoPanelNecesario = TiposPanelesMensajes.Obtenciones, 
			titulo = _titulo, 
			mensaje = _mensaje, 
			IconoRemoto = img,
			materialesRecibidos = elementos, 
			tipoElementoRecibido = TiposElementosObtenibles.VariosMateriales, 
			callback = cb
		};
	}

	public static MensajeGUI CrearMensajeObtencionesRecompensaGenerico(RecompensaMision elementos, string _titulo, string _mensaje, CallBackMensajeConfirmacion cb, ImagenCacheable img) {
		
		return new MensajeGUIObtencion() {
			
			tipoPanelNecesario = TiposPanelesMensajes.Obtenciones, 
			titulo = _titulo, 
			mensaje = _mensaje, 
			IconoRemoto = img,
			recompensa = elementos, 
			tipoElementoRecibido = TiposElementosObtenibles.Otros, 
			callback = cb
		};
	}

	// Ahora mostramosel mensaje de la compra, no del objeto.
	public static MensajeGUI CrearMensajeOfertaEspecial(OfertaEspecial oferta) {

		// GetValueOrDefault turns a null tipoespecial into the enum's default value. Only the Cash
		// and Escudos types send an analytics design event; the message is built the same way in
		// every case.
		switch (oferta.tipoespecial.GetValueOrDefault()) {
			case EErroresEspeciales.Mensaje_Cash: GA.API.Design.NewEvent("OfertaEspecial:CASH"); break;
			case EErroresEspeciales.Mensaje_Escudos: GA.API.Design.NewEvent("OfertaEspecial:ESCUDOS"); break;
		}

		return new MensajeGUIObtencion() {
			tipoPanelNecesario = TiposPanelesMensajes.Obtenciones, 
			mision = new Mision() {
				titulo = oferta.titulo,
				texto = oferta.mensaje
			},
			callback = oferta.OnCambiarSeccion, 
			tipoElementoRecibido = TiposElementosObtenibles.MisionRecibida
		};
	}

	#endregion
}


/// <summary>
/// The selector keeps its callback in cbSelector, which receives the chosen option object. Because
/// the inherited callback stays null, EsMensajeConfirmacion is false for selectors.
/// </summary>
public class MensajeGUISelector : MensajeGUI {
	
	public List<System.Object> opciones;
	public object defecto;
	public delegate void CallBackMensajeSelector(object seleccionado);
	public CallBackMensajeSelector cbSelector;
	
	
	#region Constructores
	public static MensajeGUI CrearMensajeSelector(List<System.Object> op, object df, 
	                                              CallBackMensajeSelector cb){
		return new MensajeGUISelector(){opciones = op, 
			tipoPanelNecesario = TiposPanelesMensajes.Selector, cbSelector = cb,
			defecto = df};
	}
	#endregion
}


/// <summary>
/// Both queues are static, so they are shared by every caller for the life of the process. Nothing
/// here locks them, so all calls are expected to come from one thread.
/// </summary>
public class ColaMensajes {
	//Lista de mensajes pendientes
	private static Queue<MensajeGUI> MensajesPendientes = new Queue<MensajeGUI> ();
	// Estos mensajes se guardan a parte y se muestran en una fase previa a los normales 
	private static Queue<MensajeGUI> MensajesPendientesMisiones = new Queue<MensajeGUI> ();
	
	// Mensajes Simples
	public static void EncolarMensajeBasico(string titulo, string mensaje){
		MensajesPendientes.Enqueue (MensajeGUI.CrearMensajeBasico (titulo, mensaje));
	}

	public static void EncolarMensajeBasico(string mensaje){
		MensajesPendientes.Enqueue (MensajeGUI.CrearMensajeBasico (mensaje));
	}

	public static void EncolarMensajeBasico(string titulo, string mensaje, ImagenCacheable img) {
		MensajesPendientes.Enqueue (MensajeGUI.CrearMensajeBasico (titulo, mensaje, img));
	}

	/// <summary>
	/// Three special server error types replace the server's text with a local purchase or recharge
	/// prompt. Any other type is shown as a basic message with the server's title, text and image.
	/// </summary>
	public static void EncolarMensajeBasicoServer(ErrorRedBase err){

		switch (err.tipoespecial) {

			case EErroresEspeciales.Mensaje_Energia: EncolarMensajeRecargaEnergia(); break;
			case EErroresEspeciales.Mensaje_Escudos: EncolarMensajeCompraEscudos(); break;
			case EErroresEspeciales.Mensaje_Cash: EncolarMensajeCompraCreditos(); break;
			default: EncolarMensajeBasico(err.titulo, err.mensaje, err.imagen); break;
		}
	}

	/// <summary>
	/// For the energy, shield and cash types, cb is never stored or called, because the local
	/// prompt has its own callback. Only the default branch attaches cb.
	/// </summary>
	public static void EncolarMensajeBasicoServerConfirmacion(ErrorRedBase err, MensajeGUI.CallBackMensajeConfirmacion cb){

		switch (err.tipoespecial) {
			
			case EErroresEspeciales.Mensaje_Energia: EncolarMensajeRecargaEnergia(); break;
			case EErroresEspeciales.Mensaje_Escudos: EncolarMensajeCompraEscudos(); break;
			case EErroresEspeciales.Mensaje_Cash: EncolarMensajeCompraCreditos(); break;
			default: EncolarMensajeConfirmacion(err.titulo, err.mensaje, err.imagen, cb); break;
		}
	}

	// Mensaje con dos botones para ver si se acepta o no el mensaje
	public static void EncolarMensajeConfirmacion(string titulo, string mensaje, MensajeGUI.CallBackMensajeConfirmacion cb){
		MensajesPendientes.Enqueue (MensajeGUI.CrearMensajeConfirmacion(titulo, mensaje, cb));
	}
	
	public static void EncolarMensajeConfirmacion(string titulo, string mensaje, Texture2D icono, MensajeGUI.CallBackMensajeConfirmacion cb){
		MensajesPendientes.Enqueue (MensajeGUI.CrearMensajeConfirmacion(titulo, mensaje, icono, cb));
	}
	
	public static void EncolarMensajeConfirmacion(string titulo, string mensaje, ImagenCacheable icono, MensajeGUI.CallBackMensajeConfirmacion cb){
		MensajesPendientes.Enqueue (MensajeGUI.CrearMensajeConfirmacion(titulo, mensaje, icono, cb));
	}

	public static void EncolarMensajeConfirmacion(string titulo, string mensaje, string icono, MensajeGUI.CallBackMensajeConfirmacion cb){
		MensajesPendientes.Enqueue (MensajeGUI.CrearMensajeConfirmacion(titulo, mensaje, icono, cb));
	}	
		
		
	// Mensaje de inventario
	public static void EncolarMensajeInventario(int costeAumentoSlot, MensajeGUI.CallBackMensajeConfirmacion cb){
		MensajesPendientes.Enqueue (MensajeGUI.CrearMensajeGestionInventario (costeAumentoSlot, cb));
	}
	

	// Mensaje de Obtenciones del Inventario y similares
	public static void EncolarMensajeObtencionesTienda(Item objetoObtenido, MensajeGUI.CallBackMensajeConfirmacion cb){
		MensajesPendientes.Enqueue (MensajeGUIObtencion.CrearMensajeObtencionesTienda(objetoObtenido, cb));
	}
	public static void EncolarMensajeObtenciones(Item objetoObtenido, MensajeGUI.CallBackMensajeConfirmacion cb){
		MensajesPendientes.Enqueue (MensajeGUIObtencion.CrearMensajeObtenciones(objetoObtenido, cb));
	}	
	public static void EncolarMensajeObtencionesEsquema(Receta objetoObtenido){
		MensajesPendientes.Enqueue (MensajeGUIObtencion.CrearMensajeObtencionesEsquema(objetoObtenido));
	}
	public static void EncolarMensajeObtencionesMaterial(Receta objetoObtenido){
		MensajesPendientes.Enqueue (MensajeGUIObtencion.CrearMensajeObtencionesMaterial(objetoObtenido));
	}	
	public static void EncolarMensajeObtencionesRotura(Item objetoUtilizado){
		MensajesPendientes.Enqueue (MensajeGUIObtencion.CrearMensajeObtencionesRotura(objetoUtilizado));
	}	
	public static void EncolarMensajeObtencionesPremioFans(Premio elemento, Item premio){
		MensajesPendientes.Enqueue (MensajeGUIObtencion.CrearMensajeObtencionesFans(elemento, premio));
	}

	/// <summary>
	/// This message goes to the missions queue. Because cb defaults to null, the message is not a
	/// confirmation unless the caller supplies one.
	/// </summary>
	public static void EncolarMensajeObtencionesMisiones(Mision miss, MensajeGUI.CallBackMensajeConfirmacion cb = null, bool recibida = true){
		MensajesPendientesMisiones.Enqueue (MensajeGUIObtencion.CrearMensajeObtencionesMisiones(miss, cb, recibida));
	}

	/// <summary>
	/// Tips and special offers go to the missions queue, and they are displayed as accepted-mission
	/// panels, as built by the factories above.
	/// </summary>
	public static void EncolarMensajeObtencionesConsejos(Tip consejo) {
		MensajesPendientesMisiones.Enqueue (MensajeGUIObtencion.CrearMensajeObtencionesConsejo(consejo));
	}

	public static void EncolarOfertaEspecial (OfertaEspecial oferta) {
		MensajesPendientesMisiones.Enqueue (MensajeGUIObtencion.CrearMensajeOfertaEspecial(oferta));
	}	

	/// <summary>
	/// Generic material and reward messages also go to the missions queue, not the main queue, even
	/// though they carry their own title, text and image.
	/// </summary>
	public static void EncolarMensajeObtencionesMaterialesGenerico(List<MaterialInventario> elementos, 
	                                                               string _titulo, string _mensaje, 
	                                                               MensajeGUI.CallBackMensajeConfirmacion cb,
	                                                               ImagenCacheable img){

		MensajesPendientesMisiones.Enqueue (MensajeGUIObtencion.CrearMensajeObtencionesMaterialesGenerico(elementos, _titulo, _mensaje, cb, img));
	}

	public static void EncolarMensajeObtencionesRecompensasGenerico(RecompensaMision elementos, 
	                                                                string _titulo, string _mensaje, 
	                                                                MensajeGUI.CallBackMensajeConfirmacion cb,
	                                                                ImagenCacheable img){
		
		MensajesPendientesMisiones.Enqueue (MensajeGUIObtencion.CrearMensajeObtencionesRecompensaGenerico(elementos, _titulo, _mensaje, cb, img));
	}

	/// <summary>
	/// The string "aviso_escudos" fills DictIconoRemoto. If the player accepts, the shop panel is
	/// enqueued at the end of the main queue, so it appears after any messages that were already
	/// waiting there.
	/// </summary>
	public static void EncolarMensajeCompraEscudos() {

		EncolarMensajeConfirmacion(I18N.GetString("mensaje_escudos_insuf_titulo").ToUpper(), 
		                           I18N.GetString("mensaje_escudos_insuf_cuerpo"), 
		                           "aviso_escudos",
		                           (acept => {if (acept) {EncolarMensajeTiendaEscudos();}}));
	}

	/// <summary>
	/// The localized body must contain a {0} placeholder for the recharge cost from the current
	/// configuration. If the player accepts, the code calls DatosJugador.RecargarEnergia directly
	/// instead of enqueuing a shop.
	/// </summary>
	public static void EncolarMensajeRecargaEnergia() {

		string s = I18N.GetString("mensaje_energia_insuf_cuerpo");

		EncolarMensajeConfirmacion(I18N.GetString("mensaje_energia_insuf_titulo").ToUpper(), 
		                           string.Format(s, Config.ConfigActual.config.costerecargaenergia), 
		                           "aviso_energia",
		                           (acept => {if (acept) {DatosJugador.RecargarEnergia();}}));
	}

	/// <summary>
	/// This follows the same pattern as the shield prompt, but accepting enqueues the money shop
	/// panel instead.
	/// </summary>
	public static void EncolarMensajeCompraCreditos() {

		EncolarMensajeConfirmacion(I18N.GetString("mensaje_creditos_insuf_titulo").ToUpper(), 
		                           I18N.GetString("mensaje_creditos_insuf_cuerpo"), 
		                           "aviso_cash",
		                           (acept => {if (acept) {EncolarMensajeTiendaDinero();}}));
	}
	
	// Mensaje especifico a la Tienda de Escudos
	public static void EncolarMensajeTiendaEscudos() {
		MensajesPendientes.Enqueue(MensajeGUI.CrearMensajeTiendaEscudos());
	}
	
	// Mensaje especifico a la Tienda de Dinero
	public static void EncolarMensajeTiendaDinero() {
		MensajesPendientes.Enqueue(MensajeGUI.CrearMensajeTiendaDinero());
	}

	// Mensaje especifico a los Escudos Gratis
	public static void EncolarMensajeEscudosGratis() {
		MensajesPendientes.Enqueue(MensajeGUI.CrearMensajeEscudosGratis());
	}

	// Mensaje para la tienda normal de items. En teoria es argumentable, pero en el juego no.
	public static void EncolarMensajeTienda() {
		MensajesPendientes.Enqueue(MensajeGUI.CrearMensajeTienda());
	}
	
	// Mensaje para enseñar un selector de varios items
	public static void EncolarMensajeSelector(List<System.Object> op, object df, MensajeGUISelector.CallBackMensajeSelector cb) {
		MensajesPendientes.Enqueue(MensajeGUISelector.CrearMensajeSelector(op, df, cb));
	}
		
	// Mensaje de tutorial especial
	public static void EncolarMensajeTutorial(string titulo, string mensaje, string imagen) {

		MensajesPendientes.Enqueue(MensajeGUI.CrearMensajeTutorial(titulo, mensaje, imagen));	
	}

	/// <summary>
	/// This returns any kind of message from the main queue, not only errors. It throws
	/// InvalidOperationException when the queue is empty, so TieneMensajesPendientes must be
	/// checked first.
	/// </summary>
	public static MensajeGUI GetSiguienteError(){
		return MensajesPendientes.Dequeue ();
	}
	
	public static bool TieneMensajesPendientes(){
		return (MensajesPendientes.Count > 0);
	}
	
	
	/// <summary>
	/// This is the missions-queue counterpart of GetSiguienteError, and it has the same empty-queue
	/// exception, so TieneMensajesPendientesMisiones must be checked first.
	/// </summary>
	public static MensajeGUI GetSiguienteErrorMisiones(){
		return MensajesPendientesMisiones.Dequeue ();
	}
	
	public static bool TieneMensajesPendientesMisiones(){
		return (MensajesPendientesMisiones.Count > 0);
	}
}
