/*
 * Shows a team crest from one of three sources: a remote image, a dictionary key, or a layered
 * composition. The composition uses fondo, forma and borde sprites plus ornament sprites. Each
 * Configurar overload sets its source and clears the other two, then calls Componer, which
 * activates the matching widgets and, if several sources are set, prefers the image, then the
 * dictionary, then the composition. Because the component runs in edit mode, setting reconfigurar
 * makes LateUpdate rebuild the crest in the editor.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InfoEscudoConfigurable {
    [System.Serializable]
    public class AdornoEscudoConfigurable {
        public float x;
        public float y;
        public int z;
        public int id;
    }
    [System.Serializable]
    public class ColorEscudoConfigurable {
        public int r;
        public int g;
        public int b;
        public float a;

        public Color GetColor() {
            // Channels are divided by 256, so 255 maps to about 0.996, not 1.
            return new Color(r / 256f, g / 256f, b / 256f,a);
        }
    }
    public int tipo = 1;
    public int forma = 1;
    public int fondo = 1;
    public int borde = 1;

    public ColorEscudoConfigurable colorforma;
    public ColorEscudoConfigurable colorfondo;

    public List<AdornoEscudoConfigurable> adornos;
}

[ExecuteInEditMode]
public class UIEscudoConfigurable : MonoBehaviour {

    private int depthAdorno = 3;

    public UIAtlas Atlas;
    public UIRemoteTexture spIcono;
    public UISprite capaFondo;
    public UISprite capaForma;
    public UISprite capaBorde;

    public GameObject RootAdornos;

    public InfoEscudoConfigurable configActual;

    public ImagenCacheable imgEscudo;
    public string imgDiccionario;

    public bool reconfigurar = false;

	public void Configurar(InfoEscudoConfigurable escudo){
        configActual = escudo;
        imgEscudo = null;
        imgDiccionario = null;
        Componer();
    }

    public void Configurar(ImagenCacheable escudo) {
        configActual = null;
        imgEscudo = escudo;
        imgDiccionario = null;
        Componer();
    }

    public void Configurar(string diccionario) {
        configActual = null;
        imgEscudo = null;
        imgDiccionario = diccionario;
        Componer();
    }

    void Componer() {        
        ClearAdornos();        
        NGUITools.SetActive(capaForma.gameObject, configActual != null);
        NGUITools.SetActive(capaBorde.gameObject, configActual != null);
        NGUITools.SetActive(capaFondo.gameObject, configActual != null);
        NGUITools.SetActive(RootAdornos, configActual != null);

        NGUITools.SetActive(spIcono.gameObject, imgEscudo !=null || !string.IsNullOrEmpty(imgDiccionario));

        if (imgEscudo != null) {
            spIcono.LoadTexture(Config.CDN,imgEscudo);
        }else if (!string.IsNullOrEmpty(imgDiccionario)){
            spIcono.LoadFromDictionary(imgDiccionario);
        }else if (configActual != null) {
            // Sprite names combine tipo and the part index: tipo 2 with fondo 3 gives "fondo-2-3".
            capaFondo.spriteName = "fondo-" + configActual.tipo + "-" + configActual.fondo;
            capaFondo.color = configActual.colorfondo != null ? configActual.colorfondo.GetColor() : Color.white;

            capaForma.spriteName = "forma-" + configActual.tipo + "-" + configActual.forma;
            capaForma.color = configActual.colorforma != null ? configActual.colorforma.GetColor() : Color.white;

            capaBorde.spriteName = "borde-" + configActual.tipo + "-" + configActual.borde;

            // adornos must be non-null when composing from a configuration.
            foreach (InfoEscudoConfigurable.AdornoEscudoConfigurable adorno in configActual.adornos) {
                CrearAdorno(adorno);
            }
        }
    }

    public void ConfigurarMiEscudo() {
        if (Config.Cuenta.equipoactual.imagenescudo != null) {
            Configurar(Config.Cuenta.equipoactual.imagenescudo);
        }else if (Config.Cuenta.equipoactual.jsonescudo != null) {
            Configurar(Config.Cuenta.equipoactual.jsonescudo);
        }
    }

    void LateUpdate() {
        if (reconfigurar) {
            reconfigurar = false;
            Componer();
        }
    }

    void CrearAdorno(InfoEscudoConfigurable.AdornoEscudoConfigurable adorno) {

        if (RootAdornos == null) {
            Debug.Log("No tengo raiz para poner adornos");
            return;
        }

        // The counter only numbers the object name; the draw depth comes from adorno.z.
        int depth = depthAdorno++;

        UISprite newAdorno= NGUITools.AddWidget<UISprite>(RootAdornos);
        newAdorno.name = "adorno-" + depth;
        newAdorno.atlas = Atlas;
        newAdorno.spriteName = "adorno-" + adorno.id;
        newAdorno.MakePixelPerfect();
        newAdorno.depth = adorno.z;
        Vector3 escala = capaFondo.transform.localScale;
       
        Vector3 escalaAdorno = newAdorno.transform.localScale;
        
        // The x value places the ornament's left edge as a fraction of the background width from
        // the background's left edge. With background scale 200, ornament scale 40 and x 0.5, this
        // gives 100 + 20 - 100 = 20.
        float posX = (adorno.x / 1) * escala.x + escalaAdorno.x / 2 - escala.x / 2;
        // The y value is measured downwards from the top edge in the same way: with y 0.25, this
        // gives -50 - 20 + 100 = 30.
        float posY = -(adorno.y / 1) * escala.y -escalaAdorno.y/2 + escala.y/2 ;// local
        newAdorno.transform.localPosition=new Vector3(posX, posY, 0);

    }

    void ClearAdornos() {

        // Children are collected first because destroying them while enumerating the transform
        // would change the set being iterated.
        List<GameObject> removeChild = new List<GameObject>();
        foreach (Transform child in RootAdornos.gameObject.transform) {
            removeChild.Add(child.gameObject);
        }
        
        // DestroyImmediate is used so removal also takes effect in edit mode.
        removeChild.ForEach(child=> DestroyImmediate(child));
        depthAdorno = 3;
    }

    /// <summary>
    /// Ornaments are not faded here; only the icon and the three base layers receive the alpha.
    /// </summary>
    public void SetAlpha(float alpha){
        spIcono.GetComponent<UITexture>().alpha = alpha;
        capaFondo.alpha = alpha;
        capaForma.alpha = alpha;
        capaBorde.alpha = alpha;
    }
}
