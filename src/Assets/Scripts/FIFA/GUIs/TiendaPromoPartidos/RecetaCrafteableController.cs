/*
 * Drives one crafting-recipe cell. Asignar copies a Receta into the inspector-wired widget groups
 * declared here: name, icon, up to three material costs, special and in-production frames,
 * background and buttons. Update counts the production time down each frame and switches the frame
 * to ready-to-collect once it passes zero. The button handlers pass recetaActual to
 * ControladorMateriales when it is set and otherwise to ControladorObjetos; OnTerminarYa and its
 * confirmation use ControladorObjetos only, and OnRevistarMateriales calls each controller that is
 * set.
 */
using UnityEngine;
using System;

/// <summary>
/// Root group of widget references for a cell, serializable so the nested groups can be assigned in
/// the inspector.
/// </summary>
[System.Serializable]
public class WidgetsMaterialCrafteable
{
    public UILabel lbNombre;
    public UIRemoteTexture spIcono;
    public UISprite spFondo;
    public WidgetsMaterialCrafteableEspecial Especial;
    public GameObject BloqueadoNivel;
    public UILabel lbNivelMinimoObjeto;
    public UISprite spMasInfo;
    public WidgetsMaterialCrafteableMarcoFabricacion Fabricando;
    public WidgetsMaterialCrafteableBotones Botones;
    public UIIncrementos incrementos;
    public WidgetsMaterialCrafteableCostes Costes;

}


/// <summary>
/// Three cost slots in display order. spSuma1 sits between slots 1 and 2 and is shown with slot 2,
/// while spSuma2 is shown with slot 3.
/// </summary>
[System.Serializable]
public class WidgetsMaterialCrafteableCostes
{
    public GameObject goCoste1;
    public GameObject goTick1;
    public UILabel lbCoste1;
    public UIRemoteTexture spCoste1;
    public UISprite spFondo1;
    public GameObject spSuma1;

    public GameObject goCoste2;
    public GameObject goTick2;
    public UILabel lbCoste2;
    public UIRemoteTexture spCoste2;
    public UISprite spFondo2;
    public GameObject spSuma2;

    public GameObject goCoste3;
    public GameObject goTick3;
    public UILabel lbCoste3;
    public UIRemoteTexture spCoste3;
    public UISprite spFondo3;

    /// <summary>
    /// Used for a cost label when available stock covers the required amount, and the incomplete
    /// colour otherwise.
    /// </summary>
    public Color clTextoCompleto;
    public Color clTextoIncompleto;

}

[System.Serializable]
public class WidgetsMaterialCrafteableEspecial
{
    public GameObject goEspecial;
    public UILabel lbTiempoEspecial;
    public UILabel lbCosteEspecial;

}

[System.Serializable]
public class WidgetsMaterialCrafteableMarcoFabricacion
{
    public GameObject goFabricando;
    public GameObject goAunFabricando;
    public GameObject goParaRecoger;
    public UILabel lbTiempoFabricacion;
    public UILabel lbCosteTerminarYa;
    public GameObject goMarcoCompleto;
    public GameObject goMarcoFabricando;

}

[System.Serializable]
public class WidgetsMaterialCrafteableBotones
{
    public GameObject goCandado;
    public GameObject goFabricar;
    public UILabel lbCosteFabricar;
    public GameObject goComprarFabricar;
    public UILabel lbCosteComprarFabricar;

}

public class RecetaCrafteableController : MonoBehaviour {

    public WidgetsMaterialCrafteable widgets;
   
    public GUIMateriales ControladorMateriales;
    public GUIObjetos ControladorObjetos;

    /// <summary>
    /// Set only by AsignarBase; every handler and Update path that dereferences it relies on
    /// Asignar having run first.
    /// </summary>
    private Receta recetaActual;
    /// <summary>
    /// Starts false, so the increments panel is hidden until IncrementosToggle is pressed.
    /// </summary>
    private bool incrementosShow;

    public void Update()
    {
        // Only recipes in production, with a non-null tiempofabricacion, count down.
        if (recetaActual != null && recetaActual.tiempofabricacion != null)
        {
            if (recetaActual.tsTiempoFabricacion > TimeSpan.Zero)
            {
                // Time.deltaTime in seconds is turned into ticks at 10,000,000 per second, so a
                // 0.016 s frame removes 160,000 ticks.
                recetaActual.tsTiempoFabricacion -= new TimeSpan((long)(Time.deltaTime * 10000000f));
                widgets.Fabricando.lbTiempoFabricacion.text = recetaActual.tsTiempoFabricacion.ToStringFormatShortPrecise();
            }
            else if (recetaActual.tsTiempoFabricacion < TimeSpan.Zero)
            {
                recetaActual.tsTiempoFabricacion = TimeSpan.Zero;
                widgets.Fabricando.lbTiempoFabricacion.text = I18N.GetString("crafting_listo").ToUpper();

                //Cambiar el marco
                NGUITools.SetActive(widgets.Fabricando.goParaRecoger, true);
                NGUITools.SetActive(widgets.Fabricando.goAunFabricando, false);
                NGUITools.SetActive(widgets.Fabricando.goMarcoCompleto, true);
                NGUITools.SetActive(widgets.Fabricando.goMarcoFabricando, false);
            }
        }
    }

    
    /// <summary>
    /// recetaActual is stored first because every Actualizar helper reads it. The background is the
    /// open cell only when materials suffice and nothing is in production.
    /// </summary>
    private void AsignarBase(Receta receta)
    {
        recetaActual = receta;
        widgets.lbNombre.text = receta.nombreResultado;
        if (receta.imagen != null)
        {
            widgets.spIcono.LoadTexture(Config.CDN, receta.imagen);
        }

        ActualizarCostes();
        ActualizarMarcoRecetaEspecial();
        ActualizarMarcoRecetaEnFabricacion();

        widgets.spFondo.spriteName = (recetaActual.MaterialesSuficientes()) && recetaActual.tiempofabricacion == null ? "celda-crafting-abierto" : "celda-crafting";

        ActualizarBotones();
    }

    /// <summary>
    /// Material recipes have no level requirement and no extra-info icon, so both are hidden.
    /// </summary>
    public void Asignar(RecetaMaterial receta)
    {
        AsignarBase(receta);
        NGUITools.SetActive(widgets.BloqueadoNivel, false);
        ShowIncrementos();
        NGUITools.SetActive(widgets.spMasInfo.gameObject, false);
    }


    /// <summary>
    /// The level lock appears when the recipe level exceeds the player's level; for example, recipe
    /// level 5 with a player at level 3 shows it, and level 3 hides it.
    /// </summary>
    public void Asignar(RecetaObjeto receta)
    {
        AsignarBase(receta);
        
        NGUITools.SetActive(widgets.BloqueadoNivel, receta.nivel > DatosJugador.Jugador.recursos.nivel);
        widgets.lbNivelMinimoObjeto.text = I18N.GetString("nivel").ToUpper() + " " + receta.nivel;
        widgets.incrementos.Configurar(receta.incrementos);
        ShowIncrementos();
        
    }

    /// <summary>
    /// The branches have a set precedence: in production hides all buttons; then a special recipe,
    /// or a unique one without enough materials, shows the padlock. Next, enough materials shows
    /// Fabricar with its cost, and otherwise the buy-and-make button shows the shields cost.
    /// </summary>
    private void ActualizarBotones()
    {
        bool mtsSuficientes = recetaActual.MaterialesSuficientes();
        if (recetaActual.tiempofabricacion != null)
        {
            //Estoy fabricando
            NGUITools.SetActive(widgets.Botones.goCandado, false);
            NGUITools.SetActive(widgets.Botones.goFabricar, false);
            NGUITools.SetActive(widgets.Botones.goComprarFabricar, false);

        }
        else if (recetaActual.isEspecial || (!mtsSuficientes && recetaActual.unico))
        {
            //Candado Especial
            NGUITools.SetActive(widgets.Botones.goCandado, true);
            NGUITools.SetActive(widgets.Botones.goFabricar, false);
            NGUITools.SetActive(widgets.Botones.goComprarFabricar, false);
        }
        else if (mtsSuficientes)
        {

            NGUITools.SetActive(widgets.Botones.goCandado, false);
            NGUITools.SetActive(widgets.Botones.goFabricar, true);
            NGUITools.SetActive(widgets.Botones.goComprarFabricar, false);
            widgets.Botones.lbCosteFabricar.text = recetaActual.costefabricacion.ToString();

        }
        else
        {
            NGUITools.SetActive(widgets.Botones.goCandado, false);
            NGUITools.SetActive(widgets.Botones.goFabricar, false);
            NGUITools.SetActive(widgets.Botones.goComprarFabricar, true);
            widgets.Botones.lbCosteComprarFabricar.text = recetaActual.EscudosNecesariosParaComprarSegunDisponibles().ToString();
        }
    }

    /// <summary>
    /// tiempocaducidad is in seconds and is scaled to ticks, so 3600 shows as one hour; null shows
    /// "--".
    /// </summary>
    private void ActualizarMarcoRecetaEspecial() {

        if (recetaActual.isEspecial)
        {
            widgets.Especial.lbCosteEspecial.text = recetaActual.costeDesbloquear.ToString();
            if(recetaActual.tiempocaducidad!=null)
                widgets.Especial.lbTiempoEspecial.text = new TimeSpan(recetaActual.tiempocaducidad.Value*10000000L).ToStringFormatShort();
            else
                widgets.Especial.lbTiempoEspecial.text = "--";

            NGUITools.SetActive(widgets.Especial.goEspecial, true);
        }
        else
        {
            NGUITools.SetActive(widgets.Especial.goEspecial, false);
        }

    }

    /// <summary>
    /// The countdown is rebuilt from tiempofabricacion seconds on every assignment. A value of 0
    /// leaves no time, so the ready-to-collect frames show immediately without waiting for Update.
    /// </summary>
    private void ActualizarMarcoRecetaEnFabricacion()
    {

        if (recetaActual.tiempofabricacion != null)
        {
            widgets.Fabricando.lbCosteTerminarYa.text = recetaActual.EscudosNecesariosParaTermnarFabricacionYa().ToString();
            recetaActual.tsTiempoFabricacion = new TimeSpan(recetaActual.tiempofabricacion.Value * 10000000L);
            widgets.Fabricando.lbTiempoFabricacion.text = recetaActual.tsTiempoFabricacion.ToStringFormatShortPrecise();
            NGUITools.SetActive(widgets.Fabricando.goFabricando, true);


            bool quedaTiempo = recetaActual.tsTiempoFabricacion > TimeSpan.Zero;
            NGUITools.SetActive(widgets.Fabricando.goParaRecoger, !quedaTiempo);
            NGUITools.SetActive(widgets.Fabricando.goAunFabricando, quedaTiempo);
            NGUITools.SetActive(widgets.Fabricando.goMarcoCompleto, !quedaTiempo);
            NGUITools.SetActive(widgets.Fabricando.goMarcoFabricando, quedaTiempo);
        }
        else
        {
            NGUITools.SetActive(widgets.Fabricando.goFabricando, false);
        }


    }

    /// <summary>
    /// While in production the whole cost row is hidden. Otherwise slot i shows GetComponente(i)
    /// and a null component hides that slot and its plus sign.
    /// </summary>
    private void ActualizarCostes()
    {
        if (recetaActual.tiempofabricacion != null)
        {
            NGUITools.SetActive(widgets.Costes.goCoste1, false);
            NGUITools.SetActive(widgets.Costes.goCoste2, false);
            NGUITools.SetActive(widgets.Costes.goCoste3, false);
            NGUITools.SetActive(widgets.Costes.spSuma1, false);
            NGUITools.SetActive(widgets.Costes.spSuma2, false);
            return;
        }

        MaterialInventario mtInv;
        mtInv = recetaActual.GetComponente(0);
        if (mtInv != null)
        {
            widgets.Costes.spCoste1.LoadTexture(Config.CDN, mtInv.imagen);
            // The label reads required/available, so 3 needed with 5 in stock shows "3/5" in the
            // complete colour with the tick and completed background.
            widgets.Costes.lbCoste1.text = mtInv.cantidad.ToString() + "/" + mtInv.disponibles.ToString();
            widgets.Costes.lbCoste1.color = mtInv.disponibles >= mtInv.cantidad ? widgets.Costes.clTextoCompleto : widgets.Costes.clTextoIncompleto;
            if (mtInv.disponibles >= mtInv.cantidad)
            {
                widgets.Costes.spFondo1.spriteName = "item-completado";
            }
            else
            {
                widgets.Costes.spFondo1.spriteName = "item-sin-completar";
            }
            NGUITools.SetActive(widgets.Costes.goCoste1, true);
            NGUITools.SetActive(widgets.Costes.goTick1, mtInv.disponibles >= mtInv.cantidad);
        }
        else
        {
            NGUITools.SetActive(widgets.Costes.goCoste1, false);
        }

        mtInv = recetaActual.GetComponente(1);
        if (mtInv != null)
        {
            widgets.Costes.spCoste2.LoadTexture(Config.CDN, mtInv.imagen);
            widgets.Costes.lbCoste2.text = mtInv.cantidad.ToString() + "/" + mtInv.disponibles.ToString();
            widgets.Costes.lbCoste2.color = mtInv.disponibles >= mtInv.cantidad ? widgets.Costes.clTextoCompleto : widgets.Costes.clTextoIncompleto;
            if (mtInv.disponibles >= mtInv.cantidad)
            {
                widgets.Costes.spFondo2.spriteName = "item-completado";
            }
            else
            {
                widgets.Costes.spFondo2.spriteName = "item-sin-completar";
            }

            NGUITools.SetActive(widgets.Costes.spSuma1, true);
            NGUITools.SetActive(widgets.Costes.goCoste2, true);
            NGUITools.SetActive(widgets.Costes.goTick2, mtInv.disponibles >= mtInv.cantidad);
        }
        else
        {
            NGUITools.SetActive(widgets.Costes.spSuma1, false);
            NGUITools.SetActive(widgets.Costes.goCoste2, false);
        }

        mtInv = recetaActual.GetComponente(2);
        if (mtInv != null)
        {
            widgets.Costes.spCoste3.LoadTexture(Config.CDN, mtInv.imagen);
            widgets.Costes.lbCoste3.text = mtInv.cantidad.ToString() + "/" + mtInv.disponibles.ToString();
            widgets.Costes.lbCoste3.color = mtInv.disponibles >= mtInv.cantidad ? widgets.Costes.clTextoCompleto : widgets.Costes.clTextoIncompleto;
            if (mtInv.disponibles >= mtInv.cantidad)
            {
                widgets.Costes.spFondo3.spriteName = "item-completado";
            }
            else
            {
                widgets.Costes.spFondo3.spriteName = "item-sin-completar";
            }
            NGUITools.SetActive(widgets.Costes.spSuma2, true);
            NGUITools.SetActive(widgets.Costes.goCoste3, true);
            NGUITools.SetActive(widgets.Costes.goTick3, mtInv.disponibles >= mtInv.cantidad);
        }
        else
        {
            NGUITools.SetActive(widgets.Costes.spSuma2, false);
            NGUITools.SetActive(widgets.Costes.goCoste3, false);
        }

    }


    #region Funciones de Crafteo
    /// <summary>
    /// Unlocking a special recipe is handled by the materials controller when one is set.
    /// </summary>
    public void OnDesbloqueoEspecial()
    {
        if (ControladorMateriales != null)
        {
            ControladorMateriales.OnDesbloqueoEspecial(recetaActual);
        }
        else
        {
            ControladorObjetos.OnDesbloqueoEspecial(recetaActual);
        }
    }

    /// <summary>
    /// With enough materials the recipe is made straight away; otherwise the player must confirm
    /// buying what is missing, and ComprarFabricarConfirmado continues the flow.
    /// </summary>
    public void OnFabricar()
    {
        if (recetaActual.MaterialesSuficientes())
        {
            if (ControladorMateriales != null) ControladorMateriales.OnFabricar(recetaActual); else ControladorObjetos.OnFabricar(recetaActual);
        }
        else
        {
            ColaMensajes.EncolarMensajeBasicoServerConfirmacion(
                Config.Localizacion.GetMensaje("crafting_confirmacion_comprarfabricar"),
                ComprarFabricarConfirmado);
        }
    }

    public void ComprarFabricarConfirmado(bool aceptar)
    {
        // Declining the dialog sends nothing to either controller.
        if (!aceptar) return; //Cancel

        if (ControladorMateriales != null)
        {
            ControladorMateriales.OnComprarYFabricar(recetaActual);
        }
        else
        {
            ControladorObjetos.OnComprarYFabricar(recetaActual);
        }
    }

    /// <summary>
    /// With time left, the player is asked to confirm paying to finish now, with the recipe name
    /// formatted into the title and body. If that localized message is missing nothing happens.
    /// With no time left, the finished item is collected through ControladorObjetos.
    /// </summary>
    public void OnTerminarYa()
    {
        if (recetaActual.tiempofabricacion != null)
        {
            if (recetaActual.tsTiempoFabricacion > TimeSpan.Zero)
            {
                ErrorRedBase mensaje = Config.Localizacion.GetMensaje("crafting_confirmacion_fabricarya");
                if (mensaje != null)
                {
                    mensaje.mensaje = string.Format(mensaje.mensaje, recetaActual.nombreResultado);
                    mensaje.titulo = string.Format(mensaje.titulo, recetaActual.nombreResultado);
                    mensaje.imagen = recetaActual.imagen;
                    ColaMensajes.EncolarMensajeBasicoServerConfirmacion(
                    mensaje, OnTerminarYaConfirmado);
                }
            }
            else
            {
                ControladorObjetos.OnRecoger(recetaActual);
            }
        }
    }

    public void OnTerminarYaConfirmado(bool aceptar)
    {
        if (aceptar)
        {
            ControladorObjetos.OnTerminarYa(recetaActual);
        }
    }

    /// <summary>
    /// Flips the increments panel and refreshes both the panel and the info icon to match.
    /// </summary>
    public void IncrementosToggle()
    {
        incrementosShow = !incrementosShow;
        ShowIncrementos();

    }

    public void ShowIncrementos()
    {
        widgets.incrementos.Show(incrementosShow);
        widgets.spMasInfo.spriteName = incrementosShow ? "icono-mas-info-volver" : "icono-mas-info";
    }

    /// <summary>
    /// Only applies while not in production and short of materials. Each controller that is set is
    /// asked to show the remaining components.
    /// </summary>
    public void OnRevistarMateriales()
    {
        if (recetaActual.tiempofabricacion != null || recetaActual.MaterialesSuficientes()) return;
        if (ControladorObjetos != null)
        {
            ControladorObjetos.OnVerComponentesRestantes(recetaActual);
        }
        if (ControladorMateriales != null)
        {
            ControladorMateriales.OnVerComponentesRestantes(recetaActual);
        }

    }

    /// <summary>
    /// Confirmation callback that opens the shop items section when accepted.
    /// </summary>
    public void IrAMateriales(bool aceptado)
    {
        if (!aceptado) return; //Cancel
        LinkSeccion.OnLink("Tienda", "GUITiendaItems");
    }

    #endregion


}
