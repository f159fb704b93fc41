/*
 * Loads an NGUI texture through the shared ImageManager. LoadTexture releases any earlier image,
 * records the path and version it wants, and requests the image. ImagenRecibida then shows the
 * texture. ReleaseRemote undoes whichever state is current: it cancels a pending request or
 * releases a received image. _peticion is -1 when no request is pending.
 */
using UnityEngine;

/// <summary>
/// Textura NGUI que se descarga del CDN (o de la cache de disco) a traves del ImageManager.
/// </summary>
public class UIRemoteTexture : UITexture {

    private ImagenCacheable _imagenActual;
    private bool _recibida;
    private int _peticion = -1;

    public void LoadTexture(string cdn, ImagenCacheable imagen) {
        if (imagen == null || string.IsNullOrEmpty(imagen.ruta)) return;
        // Nothing is done if the same path and version are already shown or still on their way. A
        // change of version alone triggers a new load.
        if (_imagenActual != null && _imagenActual.ruta == imagen.ruta && _imagenActual.version == imagen.version && (_recibida || _peticion >= 0)) return;

        ReleaseRemote();
        // Keeps its own copy of the path and version so that later changes to the caller's object
        // do not affect this comparison.
        _imagenActual = new ImagenCacheable { ruta = imagen.ruta, version = imagen.version };
        int peticion = ImageManager.Instance.RequestImage(cdn, imagen.ruta, imagen.version, true, true, ImagenRecibida);
        // When the image comes from the cache, ImagenRecibida has already run inside RequestImage.
        // _peticion then stays -1, so ReleaseRemote will release the image rather than cancel a
        // request.
        if (!_recibida) _peticion = peticion; // si estaba en cache ya ha llegado
    }

    public void LoadFromDictionary(string clave) {
        ImagenCacheable imagen;
        if (Config.DiccionarioImagenes != null && Config.DiccionarioImagenes.TryGetValue(clave, out imagen)) {
            LoadTexture(Config.CDN, imagen);
        } else {
            Debug.LogWarning("UIRemoteTexture: imagen no encontrada en el diccionario: " + clave);
        }
    }

    public void ReleaseRemote() {
        if (_peticion >= 0) {
            ImageManager.Instance.CancelRequest(_peticion);
            _peticion = -1;
        }
        // Only a received image is released. A pending request was already cancelled just above.
        if (_imagenActual != null && _recibida) {
            ImageManager.Instance.ReleaseImage(_imagenActual.ruta, _imagenActual.version);
        }
        _imagenActual = null;
        _recibida = false;
        this.mainTexture = null;
    }

    private void ImagenRecibida(ImageManager.RequestStatus status, Texture2D textura) {
        _peticion = -1;
        // If the texture arrives as null, _recibida stays false, so ReleaseRemote will not release
        // anything and the texture stays empty.
        if (textura != null) {
            _recibida = true;
            this.mainTexture = textura;
        }
    }
}
