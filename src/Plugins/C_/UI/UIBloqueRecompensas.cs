/*
 * Fills a reward summary. It has three currency rows, for credits, shields and fame, and each row
 * is shown only when its amount is positive, formatted with digit grouping. Materials, then items,
 * go into the preset wgItems slots in order. Any slots left over are hidden, and the UITable is
 * repositioned.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WidgetsElementosBasico {
    public GameObject goElemento;
    public UILabel lbTexto;
    public UILabel lbNombre;
    public UISprite spIcono;
    public UIRemoteTexture spIconoR;
    public UISprite spFondo;
}

public class UIBloqueRecompensas : MonoBehaviour {
    public GameObject Creditos;
    public UILabel lbCreditos;
    public GameObject Escudos;
    public UILabel lbEscudos;
    public GameObject Fama;
    public UILabel lbFama;
    public WidgetsElementosBasico[] wgItems;

    UITable tbRecompensas;

    void Awake() {
        tbRecompensas = gameObject.GetComponent<UITable>();
    }

    /// <summary>
    /// wgItems must have at least as many slots as there are materials plus items. For example, 2
    /// materials and 1 item with 5 slots fill slots 0 and 1 with materials and slot 2 with the
    /// item, and hide slots 3 and 4.
    /// </summary>
    public void Configurar(int escudos, int dinero, int fama, List<Item> objetos, List<MaterialInventario> materiales) {

        // The table is looked up again here in case this runs before Awake.
        if (tbRecompensas == null) {
            tbRecompensas = gameObject.GetComponent<UITable>();
        }

        if (fama > 0) {
            lbFama.text = "+" + fama.ToString("N0");
            NGUITools.SetActive(Fama, true);
        } else {
            NGUITools.SetActive(Fama, false);
        }

        if (dinero > 0) {
            lbCreditos.text = "+" + dinero.ToString("N0");
            NGUITools.SetActive(Creditos, true);
        } else {
            NGUITools.SetActive(Creditos, false);
        }
        if (escudos > 0) {
            lbEscudos.text = "+" + escudos.ToString("N0");
            NGUITools.SetActive(Escudos, true);
        } else {
            NGUITools.SetActive(Escudos, false);
        }

        int contador = 0;

        if(materiales != null){
            foreach (MaterialInventario mat in materiales) {
                WidgetsElementosBasico obj = wgItems[contador];

                NGUITools.SetActive(obj.goElemento, true);
                obj.lbTexto.text = "+" + mat.cantidad.ToString("N0");
                if (obj.lbNombre != null) {
                    obj.lbNombre.text = mat.nombre;
                }
                obj.spIconoR.LoadTexture(Config.CDN, mat.imagen);
                obj.spFondo.spriteName = "bg-item";
                contador++;
            }
        }

        if(objetos != null){
             foreach (Item it in objetos) {
                WidgetsElementosBasico obj = wgItems[contador];

                NGUITools.SetActive(obj.goElemento, true);
                // Items always show a quantity of one.
                obj.lbTexto.text = "+1";
                if (obj.lbNombre != null) {
                    obj.lbNombre.text = it.nombre;
                }
                obj.spIconoR.LoadTexture(Config.CDN, it.imagen);
                obj.spFondo.spriteName = "bg-item-objeto";
                contador++;
            }
        }

        // Any slot not filled above is hidden, so slots from an earlier, longer call do not
        // linger.
        for (; contador < wgItems.Length; contador++) {
            NGUITools.SetActive(wgItems[contador].goElemento, false);
        }

        if (tbRecompensas != null) {
            tbRecompensas.Reposition();
        }
    }
}
