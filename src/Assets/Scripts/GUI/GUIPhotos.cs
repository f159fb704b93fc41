using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System.IO;

public class GUIPhotos : GUIEstadoBase {

	/// <summary>
	/// Animacion para abrir y cerrar la ventana
	/// </summary>
	public UITweener AnimacionVentana;

	/// <summary>
	/// Panel donde mostramos nuestro album
	/// </summary>
	public GameObject pnAlbum;

	/// <summary>
	/// Panel donde hacemos las fotos y estan nuestros botones de accion
	/// </summary>
	public GameObject pnFotos;

	/// <summary>
	/// Panel de una foto en concreto, para poder compartirla, etc
	/// </summary>
	public GameObject pnDetalleFotos;

	/// <summary>
	/// El centelleo de la camara que hace al dar la foto
	/// </summary>
	public GameObject CamaraFlash;

	/// <summary>
	/// Icono de la camara de fotos para enfocar
	/// </summary>
	public GameObject CamaraFocus;

	/// <summary>
	/// The panel ayuda.
	/// </summary>
	public GameObject PanelAyuda;

	/// <summary>
	/// Camara del jugador que esta en la escena
	/// </summary>
	public Camera CamaraJugador;

	/// <summary>
	/// Camara larga de la escena
	/// </summary>
	public Camera CamaraEscena;
	
	/// <summary>
	/// Camara de fotos que dispara la foto sin hud
	/// </summary>
	public Camera CamaraFotos;
	
	/// <summary>
	/// La camara que usamos para hacer el render del flieback, si no hubiera una camara solo para generar estas fotos
	/// Saldria el hud dentro de la foto...
	/// </summary>
	public Camera CamaraFotosScreenShot;
	
	/// <summary>
	/// La ultima foto tomada
	/// </summary>
	public Texture2D UltimaFoto;
	
	/// <summary>
	/// Sonido del obturador de la camara de fotos
	/// </summary>
	public AudioClip SonidoShutter;

	/// <summary>
	/// Velocidad de rotacion de la camara
	/// </summary>
	public float VelocidadRotacion = 0.5f;

	/// <summary>
	/// Velocidad del zoom de la camara
	/// </summary>
	public float VelocidadZoom = 0.5f;

	/// <summary>
	/// Velocidad de la altura de la camara
	/// </summary>
	public float VelocidadAltura = 0.5f;

	/// <summary>
	/// Velocidad al mover la camara de lado a lado
	/// </summary>
	public float VelocidadPanning = 0.5f;

	/// <summary>
	/// El controlador de paginas que usamos para el album
	/// </summary>
	public MultiPageController PageController;

	/// <summary>
	/// El maximo de fotos que el usuario del juego puede tomar
	/// </summary>
	public int MaximoFotos = 36;
	
	/// <summary>
	/// camara orbital
	/// </summary>
	private CamaraOrbit _camaraOrbital;
	
	/// <summary>
	/// indica si el movimiento de camara esta activo
	/// </summary>
	private bool _activarMovimiento = false;

	/// <summary>
	/// indica la distancia del pinch
	/// </summary>
	private float _pinchDistance = 0.0f;

	/// <summary>
	/// indica si se esta tomando una foto en estos momentos
	/// </summary>
	private bool _tomandoFoto = false;
	
	/// <summary>
	/// el path de la imagen abierta en el visor
	/// </summary>
	private string _fotoAbierta = null;
	
	/// <summary>
	/// indica si se esta enviando el tweet en estos momentos
	/// </summary>
	private bool _sendingTweet = false;

	/// <summary>
	/// Indica si se esta enviando el status por facebook
	/// </summary>
	private bool _postingFacebook = false;
	
	/// <summary>
	/// Indica si ha fallado el post por facebook
	/// </summary>
	private bool _facebookFailed = false;
	
	/// <summary>
	/// El listado de fotos del album
	/// </summary>
	private List<string> _listadoFotos;

	/// <summary>
	/// Lista de fotos a ser borradas al salir del estado
	/// </summary>
	private List<string> _listadoABorrar;
	
	/// <summary>
	/// cantidad de fotos del listado pendientes de añadir al album
	/// </summary>
	private int FotosTomadas = 0;

	/// <summary>
	/// Elemente comparer para ordenar las fotos por fecha al estilo borrow
	/// </summary>
	public class ElementComparer:IComparer<MultiPageElement>{
		public int Compare(MultiPageElement a, MultiPageElement b){
			string valueA = a.Data as string;
			string valueB = b.Data as string;
			// Operands are swapped, so paths sort in descending string order.
			return valueB.CompareTo(valueA);
		}
	}

	/// <summary>
	/// Obtiene las ultimas fotos
	/// </summary>
	/// <returns>The ultimas.</returns>
	/// <param name="cuantas">cantidad de fotos a obtener</param>
	/// <param name="thumbnail">indica si el path debe de ser al thumbnail de la foto</param>
	/// <returns></returns>
	public string[] ObtenerUltimas(int cuantas, bool thumbnail){
		List<string> tomadas = new List<string>();
		
		string format = thumbnail ? "_{0}_thumb.png" : "_{0}.png";
		// For character 77 the filter is "_77_thumb.png" or "_77.png". The leading underscore
		// stops "_177.png" from matching.
		string filter = string.Format(format, Config.Cuenta.idpersonaje);
		
		// The list is walked from the end, where new photos are appended, so the newest come
		// first. The result holds at most cuantas entries.
		for(int i = _listadoFotos.Count - 1; i >= 0; i--){
			string foto = _listadoFotos[i];
			string f = foto;
			if (thumbnail)
				f = foto.Replace(".png", "_thumb.png");
			if (f.Contains(filter))
				tomadas.Add(f);
			if (tomadas.Count >= cuantas)
				break;
		}
		
		return tomadas.ToArray();
	}

	public override void Awake ()
	{
		base.Awake ();
		_camaraOrbital = CamaraFotos.GetComponent<CamaraOrbit>();
	}

	/// <summary>
	/// Metodo para cerrar la ventana de fotos
	/// </summary>
	public void OnCerrar(){
		StateManager.Instance.currentState="GUIPrincipal";
		AnimacionVentana.Toggle();
		// The event receiver is cleared after Toggle.
		AnimacionVentana.eventReceiver=null;
	}

	/// <summary>
	/// Metodo para cerrar la vista del album y volver a la camara de fotos
	/// </summary>
	public void OnCerrarAlbum(){
		NGUITools.SetActive(pnAlbum, false);
		NGUITools.SetActive(pnFotos, true);
		_activarMovimiento = true;
	}
	
	/// <summary>
	/// Metodo para abrir el detalle de la foto
	/// </summary>
	public void AbrirDetalleFoto(string foto){
		if (pnDetalleFotos){
			_activarMovimiento = false;
			_fotoAbierta = foto;
			NGUITools.SetActive(pnDetalleFotos, true);
			NGUITools.SetActive(pnFotos, false);
			UIRemoteTexture remote = (UIRemoteTexture)pnDetalleFotos.GetComponentInChildren(typeof(UIRemoteTexture));
			if ( remote != null) {
				remote.LoadTexture("foo", new ImagenCacheable {ruta = foto});
			}else{
				Debug.LogWarning("GUIPhotos:AbrirDetalleFoto : null remote texture");
			}
		}
	}

	/// <summary>
	/// Abre el detalle de la foto en el item clicked.
	/// </summary>
	/// <param name="element">Element.</param>
	public void OnPulsarFoto(MultiPageElement element){
		if (element != null){
			OnCerrarAlbum();
			AbrirDetalleFoto(element.Data as string);
		}
	}

	/// <summary>
	/// Cierra el detalle de la foto.
	/// </summary>
	public void OnCerrarDetalleFoto(){
		((UIRemoteTexture)pnDetalleFotos.GetComponentInChildren(typeof(UIRemoteTexture))).ReleaseRemote();
		NGUITools.SetActive(pnDetalleFotos, false);
		OnAbrirAlbum();
	}
	
	/// <summary>
	/// Borra los viejos datos cacheados por la aplicación
	/// </summary>
	private void DeleteImages(){
		if (_listadoABorrar!=null)
			foreach(string foto in _listadoABorrar){
				ImageManager.Instance.DeleteCacheEntry(foto, 0, true);
			}
	}
	
	/// <summary>
	/// Marks as delete.
	/// </summary>
	/// <param name="foto">Foto.</param>
	private void MarkAsDelete(string foto){
		if (_listadoABorrar == null)
			_listadoABorrar = new List<string>();
		_listadoABorrar.Add(foto);
	}
	
	/// <summary>
	/// Borra una imagen de la cache de imagenes cacheable y refresca los datos en la card
	/// </summary>
	/// <param name="conf">Si es <c>true</c> conf.</param>
	public void ConfirmarBorrarFoto(bool conf){
		if (conf){
			MultiPageElement element = null;
			//obtenemos el item url remoto
			foreach( MultiPageElement e in PageController.Elements){
				string b = e.Data as string;
				if (b.CompareTo(_fotoAbierta) == 0){
					element = e;
					break;
				}
			}
			if (element != null){
				PageController.DeleteElement(element);
			}
			// Files are only queued here. They are removed in EndState through DeleteImages, while
			// the list in PlayerPrefs is updated right away.
			MarkAsDelete(_fotoAbierta);
			MarkAsDelete(_fotoAbierta.Replace(".png", "_thumb.png"));
			_listadoFotos.Remove(_fotoAbierta);
			GuardarListadoFotos();
			OnCerrarDetalleFoto();
		}
	}
	
	/// <summary>
	/// Lanza el mensaje de confirmar borrar foto
	/// </summary>
	public void OnBorrarFoto(){
		ColaMensajes.EncolarMensajeConfirmacion(I18N.GetString("confirmar_borrar_foto_titulo"), I18N.GetString("confirmar_borrar_foto_cuerpo"), ConfirmarBorrarFoto);
	}
	
	/// <summary>
	/// Abre el album y esconde los objetos de la foto
	/// </summary>
	public void OnAbrirAlbum(){
		if (pnAlbum){
			_activarMovimiento = false;
			NGUITools.SetActive(pnAlbum, true);
			NGUITools.SetActive(pnFotos, false);
			
			int max = _listadoFotos.Count;
			bool ok = false;
			
			string filter = string.Format("_{0}.png", Config.Cuenta.idpersonaje);
			
			// Only the last FotosTomadas paths are new to PageController. Earlier ones were added
			// on a previous open and are not added again.
			for(int i=max - FotosTomadas;i<max;i++){
				if (_listadoFotos[i].Contains(filter)){
					MultiPageElement element = PageController.AddElement();
					element.Data = (object)_listadoFotos[i];
					element.PageClicked += OnPulsarFoto;
					// The thumbnail path is worked out and loaded only when the page element
					// starts, not when it is added.
					element.PageStarted+= (MultiPageElement e)=>{
						UIRemoteTexture remote = ((UIRemoteTexture)e.GetComponentInChildren(typeof(UIRemoteTexture)));
						if (remote != null) {
							ImagenCacheable cacheable = new ImagenCacheable();
							cacheable.ruta = (e.Data as string).Replace(".png", "_thumb.png");
							cacheable.version = 0;
							remote.LoadTexture("FOO", cacheable);
						}else
							Debug.LogWarning("OnAbrirAlbum: Remotetexture for "+element.Data+" is null !");
					};
				}
				// This is set for every new entry, even one filtered out, so any new entry
				// triggers a re-sort.
				ok = true;
			}
			
			if (ok){
				PageController.SortBy(new GUIPhotos.ElementComparer());
				// The counter is reset only when something was added, so the next open adds only
				// photos taken after this point.
				FotosTomadas = 0;
			}

			// After the descending sort, page 0 holds the entries that sort first.
			PageController.CurrentPage = 0;
		}
	}
	
	/// <summary>
	/// Comprueba que existe el fichero pequeño con el thumbnail de la foto y lo genera si no existe.
	/// </summary>
	/// <returns><c>true</c>, if thumbnail was comprobared, <c>false</c> otherwise.</returns>
	/// <param name="foto">Foto.</param>
	private bool ComprobarThumbnail(string foto){
		//miramos el nombre de la foto que seria el thumbnail
		string thumbnail = foto.Replace(".png", "_thumb.png");

		string pathFotoThumb = ImageManager.Instance.GetPath(thumbnail);

		string pathFoto =  ImageManager.Instance.GetPath(foto);
		if (!File.Exists(pathFoto))	// la foto no existe
			return false;
		
		if (!File.Exists(pathFotoThumb)){
			//generamos y guardamos el thumbnail
			Texture2D ff = new Texture2D(2, 2);
			ff.LoadImage(ImageManager.Instance.GetBytes(foto));
			ff.Apply();
			//guardamos el thumbnail
			Texture2D fft = new Texture2D(ff.width/4, ff.height/4, TextureFormat.ARGB32, false);
			// GetPixels(2) returns mip level 2, which is a quarter of the width and height and so
			// matches the new texture. A 1024x512 photo gives a 256x128 thumbnail. This needs the
			// source texture to have mipmaps.
			fft.SetPixels(ff.GetPixels(2));
			fft.Apply();
			ImageManager.Instance.SaveCacheEntry(fft, thumbnail, 0, true, true);
		}
		
		return true;
	}

	/// <summary>
	/// Obtenemos la lista de las fotos de PlayerPrefs
	/// </summary>
	public void CargarListadoFotos(){
		string json = PlayerPrefs.GetString("BALF:PhotoList", string.Empty);
		if (string.IsNullOrEmpty(json)){
			_listadoFotos = new List<string>();
		}else {
			try {
				string[] rawList = JsonReader.Deserialize<string[]>(json);
				_listadoFotos = new List<string>();
				foreach(string foto in rawList){
					// Entries whose full-size file is missing are dropped. Missing thumbnails are
					// regenerated.
					if (ComprobarThumbnail(foto)){
						_listadoFotos.Add(foto);
					}
				}
				// Every loaded photo counts as pending, so the first album open adds them all to
				// PageController.
				FotosTomadas = _listadoFotos.Count; 
			}catch(Exception e){
				PRINOTRADebug.LogError( "Error cargando álbum de fotos: "+e.Message);
				// If the exception hits mid-loop, the entries read so far are kept.
				if (_listadoFotos == null){
					_listadoFotos = new List<string>();
				}
				FotosTomadas = _listadoFotos.Count;
			}
		}
	}
	
	/// <summary>
	/// Guarda las direcciones de las fotos en PlayerPrefs en formato json
	/// </summary>
	private void GuardarListadoFotos(){
		string json = JsonWriter.Serialize(_listadoFotos.ToArray());
		PlayerPrefs.SetString("BALF:PhotoList", json);
	}
	
	/// <summary>
	/// Almacena la textura como una foto en el album del jugador
	/// y tambien crea el thumbnail para guardarlo en el album
	/// </summary>
	/// <param name="textura">imagen</param>
	private void GuardarFoto(Texture2D textura){
		long now = DateTime.UtcNow.ToBinary();
		// Names follow the pattern time_index_character.png. The "_character.png" suffix is what
		// ObtenerUltimas and OnAbrirAlbum filter on.
		string thumbnail = string.Format("{2}_{0}_{1}_thumb.png", _listadoFotos.Count, Config.ConfigActual.cuenta.idpersonaje, now.ToString());
		string path = string.Format("{2}_{0}_{1}.png", _listadoFotos.Count, Config.ConfigActual.cuenta.idpersonaje, now.ToString());
		//guardamos
		ImageManager.Instance.SaveCacheEntry(textura, path, 0, true, true);
		//guardamos el thumbnail
		Texture2D thumb = new Texture2D(textura.width/4, textura.height/4, TextureFormat.ARGB32, false);
		// Same quarter-size mip copy as in ComprobarThumbnail. The screenshot is created with a
		// mip chain, so level 2 exists.
		thumb.SetPixels(textura.GetPixels(2));
		ImageManager.Instance.SaveCacheEntry(thumb, thumbnail, 0, true, true);
		DestroyImmediate(thumb);
		//actualizamos la lista
		_listadoFotos.Add(path);
		FotosTomadas++;
		GuardarListadoFotos();
	}
	
	/// <summary>
	/// Metodo que se ejecuta al entrar en el estado de fotos
	/// </summary>
	public override void BeginState ()
	{
		base.BeginState ();
		
		//cargamos el estado de la ayuda
		int ayuda = PlayerPrefs.GetInt("EsconderAyuda", 0);
		NGUITools.SetActive(PanelAyuda, ayuda == 0);
		
		PRINOTRAFacebookManager manager = MonoSingleton<PRINOTRAFacebookManager>.Instance;

		manager.SetDelegateGameObject(this.gameObject);
		
		NGUITools.SetActive(pnAlbum, false);
		NGUITools.SetActive(pnDetalleFotos, false);
		NGUITools.SetActive(pnFotos, true);

        CamaraJugador.enabled=false;
        CamaraEscena.enabled=false;
        CamaraFotos.enabled=true;
        CamaraFotosScreenShot.enabled=false;

        // 1024x512 target with a 16-bit depth buffer. TomaFoto sizes the screenshot from it, and
        // EndState destroys it.
        RenderTexture myRenderTexture = new RenderTexture(1024, 512, 16, RenderTextureFormat.ARGB32);
		myRenderTexture.name = this.name;
		myRenderTexture.Create();
		
		//creamos un rendertexture que hay que limpiar al salir del estado
		CamaraFotosScreenShot.targetTexture = myRenderTexture;
		CamaraFotosScreenShot.rect = new Rect(0, 0, 1, 1);
		
		NGUITools.SetActive(CamaraFlash, false);
		_activarMovimiento = true;
		_tomandoFoto = false;
		_sendingTweet = false;
		
		CargarListadoFotos();
	}
	
	/// <summary>
	/// Al salir reseteamos las camaras
	/// </summary>
	public override void EndState ()
	{
		CamaraJugador.enabled=true;
        CamaraEscena.enabled=true;
        CamaraFotos.enabled=false;
		RenderTexture targetTexture = CamaraFotosScreenShot.targetTexture;
        // The texture is detached from the camera before it is destroyed.
        CamaraFotosScreenShot.targetTexture=null;
		DestroyImmediate (targetTexture);

		PageController.ClearPages();

		DeleteImages();

		base.EndState ();
	}

	/// <summary>
	/// Cambio de pose del personaje, disparado al cambiar el material.
	/// </summary>
	public void OnCambioPose(){
	}
	
	/// <summary>
	/// Cerrar la ayuda.
	/// </summary>
	public IEnumerator CerrarAyuda(){
		float time = UtilidadesNGUI.PlayAllTweens(PanelAyuda, false, false);
		yield return new WaitForSeconds(time);
		NGUITools.SetActive(PanelAyuda, false);
	}

	/// <summary>
	/// metodo que se ejecuta al pulsar el boton de cerrar ayuda
	/// </summary>
	public void OnCerrarAyuda(){
		PlayerPrefs.SetInt("EsconderAyuda", 1);
		StartCoroutine(CerrarAyuda());
	}
	
	/// <summary>
	/// Toma la foto, la guarda y muestra
	/// Es una coroutine para el flasheo, etc
	/// Tambien hay que desactivar los botones y lo suyo mientras
	/// se realiza la toma
	/// </summary>
	/// <returns>The foto.</returns>
	private IEnumerator TomaFoto(){
		// The photo limit is checked before the _tomandoFoto guard, so a press at the limit always
		// shows the message.
		if (_listadoFotos.Count >= MaximoFotos){
			ColaMensajes.EncolarMensajeBasico(I18N.GetString("fotos_maximas_titulo"), I18N.GetString("fotos_maximas_mensaje"));
			yield break;
		}
		
		if (!_tomandoFoto){
			_tomandoFoto =true;
			_activarMovimiento = false;
			//obtenemos la captura de pantalla
			int width = CamaraFotosScreenShot.targetTexture.width;
            int height = CamaraFotosScreenShot.targetTexture.height;
			//creamos la textura con la captura
            Texture2D screenshot = new Texture2D(width, height, TextureFormat.ARGB32, true, true);
			screenshot.filterMode = FilterMode.Trilinear;
			CamaraFotosScreenShot.Render();
			//pasamos a readpixels
			yield return new WaitForEndOfFrame();
			RenderTexture.active = CamaraFotosScreenShot.targetTexture;
            screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenshot.Apply();
            RenderTexture.active = null;
			
			NGUITools.SetActive(CamaraFlash, true);
			UltimaFoto = screenshot;
			GuardarFoto(UltimaFoto);
			// The texture is destroyed once it has been saved, and UltimaFoto is left null.
			DestroyImmediate(UltimaFoto);
			UltimaFoto = null;
			Resources.UnloadUnusedAssets();
			yield return new WaitForSeconds(UtilidadesNGUI.PlayAllTweens(CamaraFocus, true, true));
			//sonido del volumen relativo de la toma de la foto
			NGUITools.PlaySound(SonidoShutter);
			yield return new WaitForSeconds(UtilidadesNGUI.PlayAllTweens(CamaraFlash, true, true));
			NGUITools.SetActive(CamaraFlash, false);

			_tomandoFoto = false;
			_activarMovimiento = true;
		}else
			yield return new WaitForEndOfFrame();
	}
	
	/// <summary>
	/// Metodo que se ejecuta al pulsar el boton de foto
	/// </summary>
	public void OnTomaFoto(){
		StartCoroutine(TomaFoto());
	}
	
	/// <summary>
	/// Indica si algo ha fallado en la posteada por facebook
	/// </summary>
	/// <param name="success">success</param>
	/// <param name="obj">response object</param>
	public void FacebookPhotoPosted(bool success, object obj){
		_postingFacebook = false;
		_facebookFailed = !success;
	}
	
	/// <summary>
	/// Metodo que se ejecuta al pulsar el boton de facebook en la foto
	/// </summary>
	public void OnFacebookPhoto(){
		StartCoroutine(FacebookStatus());
	}
	
	/// <summary>
	/// coroutine que publica el status en facebook con la foto
	/// </summary>
	/// <returns>The update.</returns>
	private IEnumerator FacebookStatus(){
		if (!_postingFacebook && PRINOTRAFacebookManager.Supported){
			_postingFacebook = true;
			_facebookFailed = false;
			pnFullScreen.MostrarLoading(true);
			PRINOTRAFacebookManager manager = MonoSingleton<PRINOTRAFacebookManager>.Instance;
			manager.SetDelegateGameObject(this.gameObject);
			if (!manager.IsSessionValid){
				manager.Login();
			}
			// Only success or a failure handler below setting _facebookFailed ends this wait.
			while(!manager.IsSessionValid){
				if (_facebookFailed){
					_postingFacebook = false;
					pnFullScreen.MostrarLoading(false);
					ColaMensajes.EncolarMensajeBasico(I18N.GetString("facebook_fallido_titulo").ToUpper(), I18N.GetString("facebook_fallido"));
					yield break;
				}
				yield return new WaitForEndOfFrame();
			}

			if (!manager.CanWrite)
				manager.RequestWritePermission();
			
			while(!manager.CanWrite){
				if (_facebookFailed){
					_postingFacebook = false;
					pnFullScreen.MostrarLoading(false);
					ColaMensajes.EncolarMensajeBasico(I18N.GetString("facebook_fallido_titulo").ToUpper(), I18N.GetString("facebook_fallido"));
					yield break;
				}
				yield return new WaitForEndOfFrame();
			}
				
			string status = I18N.GetString("foto_facebook_cuerpo");
			// If the localized text has placeholders that do not fit, the unformatted text is
			// posted.
			try{
				status =  string.Format(status, Config.Cuenta.codigosocio, Config.Cuenta.nombreusuario);
			} catch(Exception e){
				Debug.LogWarning("OnFacebookPhoto:FormatException "+e.Message);
			}
			manager.PostPhoto(status, ImageManager.Instance.GetPath(_fotoAbierta), FacebookPhotoPosted);
			// FacebookPhotoPosted clears _postingFacebook and ends this wait.
			while(_postingFacebook)
				yield return new WaitForEndOfFrame();
			//ponemos un mensaje de publicado
			pnFullScreen.MostrarLoading(false);
			if (_facebookFailed){
				ColaMensajes.EncolarMensajeBasico(I18N.GetString("facebook_fallido_titulo"), I18N.GetString("facebook_fallido"));
			}else{
				ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.GetMensaje("facebook_actualizado"));
				GA.API.Design.NewEvent("Publicar:Facebook:Foto");
			}
		}
	}
	
	/// <summary>
	/// Indica si hubo algun problema con el delegado de facebook
	/// </summary>
	public void FacebookDidNotLogin(){
		_postingFacebook = false;
		_facebookFailed = true;
	}
	
	/// <summary>
	/// Indica si la sesión en facebook es invalida
	/// </summary>
	public void FacebookSessionInvalidated(){
		_postingFacebook = false;
		_facebookFailed = true;
	}
	
	/// <summary>
	/// Indica si hubo algun problema con la session de facebook
	/// </summary>
	public void FacebookSessionDidExtendToken(){
		_facebookFailed = false;
	}
	
	/// <summary>
	/// Indica si hubo algun error en facebook
	/// </summary>
	public void FacebookError(){
		_postingFacebook = false;
		_facebookFailed = true;
	}
	
	/// <summary>
	/// Callback que llega al subir la foto a twitter
	/// </summary>
	/// <param name="ok">inidica si se ha subido o no correctamente</param>
	private void OnTwitterStatus(bool ok){
		pnFullScreen.MostrarLoading(false);
		_sendingTweet = false;
		if (ok){
			ColaMensajes.EncolarMensajeBasicoServer(Config.Localizacion.GetMensaje("twitter_actualizado"));
			GA.API.Design.NewEvent("Publicar:Twitter:Foto");
		}else{
			ColaMensajes.EncolarMensajeBasico(I18N.GetString("tweet_fallido_titulo").ToUpper(), I18N.GetString("tweet_fallido_cuerpo"));
		}
	}

	/// <summary>
	/// coroutine que manda el tweet de la foto
	/// </summary>
	/// <param name="text">texto del mensaje</param>
	/// <returns>The tweet.</returns>
	private IEnumerator SendTweet(string text){
		if (!_sendingTweet){
			_sendingTweet = true;
			pnFullScreen.MostrarLoading(true);

			while(!MonoSingleton<PRINOTRATwitterManager>.Instance.IsInitilized){
				yield return new WaitForEndOfFrame();
			}

			// A failed or logged-off manager is reset before waiting for READY.
			if (MonoSingleton<PRINOTRATwitterManager>.Instance.Status == PRINOTRATwitterManager.AuthStatus.FAILED || MonoSingleton<PRINOTRATwitterManager>.Instance.Status == PRINOTRATwitterManager.AuthStatus.LOGGED_OFF){
				MonoSingleton<PRINOTRATwitterManager>.Instance.Reset();
			}

			while(MonoSingleton<PRINOTRATwitterManager>.Instance.Status != PRINOTRATwitterManager.AuthStatus.READY){
				if (MonoSingleton<PRINOTRATwitterManager>.Instance.Status == PRINOTRATwitterManager.AuthStatus.FAILED){
					ColaMensajes.EncolarMensajeBasico(I18N.GetString("tweet_fallido_titulo").ToUpper(), I18N.GetString("tweet_fallido_cuerpo"));
					_sendingTweet = false;
					pnFullScreen.MostrarLoading(false);
					yield break;
				}
				yield return new WaitForEndOfFrame();
			}
			
			string mediastring = ImageManager.Instance.GetPath(_fotoAbierta);
			// The loading indicator and _sendingTweet are cleared in OnTwitterStatus, not here.
			MonoSingleton<PRINOTRATwitterManager>.Instance.Tweet(text, mediastring, OnTwitterStatus);
		}
	}
	
	/// <summary>
	/// Metodo que se ejecuta al pulsar el boton de tweet
	/// </summary>
	public void OnTweetPhoto(){
		UIRemoteTexture remote = (UIRemoteTexture)pnDetalleFotos.GetComponentInChildren(typeof(UIRemoteTexture));
		if (remote != null){
			UITexture texture = (UITexture)remote.GetComponent(typeof(UITexture));
			if (texture != null){
				string texto = I18N.GetString("foto_tweet_cuerpo");
				try{
					texto = string.Format(texto, Config.Cuenta.codigosocio, Config.Cuenta.nombreusuario);
				} catch(Exception e){
					Debug.LogWarning("OnTweetPhoto:FormatException "+e.Message);
				}
				StartCoroutine(SendTweet(texto));
			}
		}
	}

	/// <summary>
	/// Update
	/// </summary>
	void FixedUpdate () {
		//mover la camara con el mouse...
		//NOTA: Incorporado el movimiento para android y apple (multitouch)
		if (_activarMovimiento){
			if (Input.touchCount == 1) {
			      if (Input.touches[0].phase == TouchPhase.Moved) { 
					float h = Input.GetAxis ("Mouse X");
					float v = Input.GetAxis ("Mouse Y");
					// One-finger drag reads the Mouse X/Y axes and scales them by speed/5.5. The
					// default 0.5 gives about 0.091 per axis unit.
					_camaraOrbital.RotacionGrados += h * (VelocidadRotacion / 5.5f);
					_camaraOrbital.AlturaGrados -= v * (VelocidadAltura /5.5f);
			      }
			   }
			   if (Input.touchCount == 2) {
			      if (Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began) {
			         // The pinch distance is divided by screen height so it does not depend on
			         // resolution. Fingers 540 px apart on a 1080 px screen give 0.5.
			         _pinchDistance = (Input.touches[0].position - Input.touches[1].position).magnitude / Screen.height;
			      }
			      
			      if (Input.touches[0].phase == TouchPhase.Moved && Input.touches[1].phase == TouchPhase.Moved) {
			      	//dependiendo de si los deltas del touch en realidad van en la misma direccion, es decir, suman el indicador de zoom o el de panning
			      	Vector2 dir0 = Input.touches[0].deltaPosition.normalized;
			      	Vector2 dir1 = Input.touches[1].deltaPosition.normalized;
			      	float dist = (Input.touches[0].position - Input.touches[1].position).magnitude / Screen.height;
			      	float dot = Vector2.Dot(dir0, dir1);
			      	//hacemos el zoom
			      	if (dot <= -0.8f){
						float diff = dist - _pinchDistance;
						// Spreading the fingers lowers Distancia. A change of 0.1 with
						// VelocidadZoom 0.5 lowers it by 0.5.
						_camaraOrbital.Distancia -= diff * VelocidadZoom * 10;
			      	}else
			      	if (dot >= 0.8f){
				      	float xo = Mathf.Max(dir0.x, dir1.x);
				      	float yo = Mathf.Max(dir0.y, dir1.y);
						_camaraOrbital.PanX += xo * VelocidadPanning;
						_camaraOrbital.PanY += yo * VelocidadPanning;
			      	}
			         // Updated every moved frame, so diff is the change since the previous frame.
			         _pinchDistance = dist;
			      }
			   }
		}
	}
}
