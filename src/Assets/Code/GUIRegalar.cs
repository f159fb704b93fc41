/*
 * Drives the gift-choosing window of a visit: BeginState clears any earlier choice, shows how many
 * gifts remain and rebuilds the item list from the player's inventory, loading it first when it is
 * missing. Each list widget reports clicks to MarcarRegalo, while MarcarRegaloSorpresa picks the
 * surprise gift instead; both keep a single choice at a time and adjust the shown counts. OnEnviar
 * hands the choice to GUIPrincipalVisitas, which places it on a later double click, then closes
 * the window.
 */
using UnityEngine;

/// <summary>
/// Gestiona el estado de elegir regalo a dejar.
/// </summary>
public class GUIRegalar : GUIEstadoBase
{
    public UITweener AnimacionVentana;
    
    public GUIPrincipalVisitas Principal;
    public UIRemoteTexture spRegaloSeleccionado;
    public UISprite spRegaloSorpresaSeleccionado;
    public GameObject spMarcoDorado;
    public UILabel lbRegalosRestantes;

    public UIImageButton btnEnviar;

    public UILabel lbTuRegalo, lbCantidadRegaloActual;

    public GameObject PrefabItems;
    public UITable tbElementos;
    public UIDraggablePanel pnElementos;

    /// <summary>
    /// Selection state: at most one of isRegaloSorpresa and idItemRegalo is set, and
    /// idWidgetItemRegalo is the widget whose shown count was lowered for idItemRegalo.
    /// </summary>
    bool isRegaloSorpresa = false;
    MaterialInventario idItemRegalo = null;
    WidgetItemRegalable idWidgetItemRegalo = null;

    /// <summary>
    /// Marcar todo lo visible como invisible y limpiar variables.
    /// </summary>
    public override void BeginState()
    {
        base.BeginState();

        isRegaloSorpresa = false;
        idItemRegalo = null;
        NGUITools.SetActive(spRegaloSeleccionado.gameObject, false);
        NGUITools.SetActive(spRegaloSorpresaSeleccionado.gameObject, false);
        NGUITools.SetActive(spMarcoDorado.gameObject, false);
        NGUITools.SetActive(btnEnviar.gameObject, false);
        NGUITools.SetActive(lbCantidadRegaloActual.gameObject, false);

        lbTuRegalo.text = I18N.GetString("regalar_eligeunregalo").ToUpper();

        // Clears any pending placement on the visit screen so an earlier choice isn't placed after
        // the window reopens.
        Principal.ResetRegalo();

        // Shows pending gifts over the daily limit; with 2 pending and a limit of 5 the text ends
        // in " 2/5".
        lbRegalosRestantes.text = I18N.GetString("regalar_regalosrestantes") + " " + Principal.datosVisita.regalospendientes + "/" + Config.Configuracion.regalosdiariosfans.ToString();

        StartCoroutine(CargarInventario());
    }

    /// <summary>
    /// Coge el inventario del jugador desde DatosJugador y poblar la lista.
    /// </summary>
    /// <returns>Rutina</returns>
    System.Collections.IEnumerator CargarInventario()
    {
        if (DatosJugador.Jugador.inventario == null)
        {
            if (DatosJugador.Jugador.inventario == null)
            {
                DatosJugador.ActualizarInventario();
            }

            pnFullScreen.MostrarLoading(true);
            // Keeps the loading overlay up and polls every 0.2 seconds until the player data
            // requests finish.
            while (DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones)
            {
                yield return new WaitForSeconds(0.2f);
            }
            pnFullScreen.MostrarLoading(false);
        }

        // Children are gathered into a list before destroying them, so the transform isn't changed
        // while it is being iterated; DestroyImmediate removes them at once, before the new items
        // are added.
        System.Collections.Generic.List<GameObject> children = new System.Collections.Generic.List<GameObject>();
        foreach (Transform child in tbElementos.gameObject.transform)
        {
            children.Add(child.gameObject);
        }
        children.ForEach(delegate(GameObject child)
        {
            DestroyImmediate(child.gameObject);
        });
        tbElementos.repositionNow = true;
        tbElementos.repositionNow = true;
        //Cargar mis objetos del servidor
        foreach (MaterialInventario mat in DatosJugador.Jugador.inventario.items)
        {
            GameObject go = NGUITools.AddChild(tbElementos.gameObject, PrefabItems);

            go.name = mat.nombre;

            WidgetItemRegalable ieScript = go.GetComponent<WidgetItemRegalable>();
            // Giving each widget this controller is what routes its clicks back to MarcarRegalo.
            ieScript.Controlador = this;
            ieScript.CargarDatos(mat);
        }
    }

    public void OnCerrar()
    {
        // Returns to the visit state and toggles the window animation; clearing eventReceiver
        // stops the tween from messaging a receiver when it ends.
        StateManager.Instance.currentState = "GUIPrincipalVisitas";
        AnimacionVentana.Toggle();
        AnimacionVentana.eventReceiver = null;
    }

    #region Marcación

    /// <summary>
    /// Marca el modo de envío de regalo sorpresa visualmente.
    /// </summary>
    public void MarcarRegaloSorpresa()
    {
        // A previously chosen material gets its widget's count restored, with a +1 effect showing
        // it went back to the stack.
        if (idItemRegalo != null)
        {
            idWidgetItemRegalo.RestaurarCuenta();
            UIEffect.PresetAnimacionSubiendo(idWidgetItemRegalo.lbCantidad, "+1", 40f);
        }
        isRegaloSorpresa = true;
        idItemRegalo = null;
        NGUITools.SetActive(spRegaloSeleccionado.gameObject, false);
        NGUITools.SetActive(spRegaloSorpresaSeleccionado.gameObject, true);
        NGUITools.SetActive(btnEnviar.gameObject, true);
        NGUITools.SetActive(spMarcoDorado.gameObject, true);
        NGUITools.SetActive(lbCantidadRegaloActual.gameObject, false);

        lbTuRegalo.text = I18N.GetString("regalar_turegalo").ToUpper();

    }

    /// <summary>
    /// Toma nota de que ahora hay que enviar el material seleccionado como regalo.
    /// </summary>
    /// <param name="mat"></param>
    /// <param name="boton"></param>
    public void MarcarRegalo(MaterialInventario mat, WidgetItemRegalable boton)
    {
        // Choosing the same material again does nothing, so its count isn't lowered twice.
        if (mat == idItemRegalo)
        {
            return;
        }
        else
        {
            // Switching from another material restores that widget's count; otherwise the +1
            // effect plays on lbCantidadRegaloActual.
            if (idItemRegalo != null)
            {
                idWidgetItemRegalo.RestaurarCuenta();
                UIEffect.PresetAnimacionSubiendo(idWidgetItemRegalo.lbCantidad, "+1", 40f);
            }else
            {
                UIEffect.PresetAnimacionSubiendo(lbCantidadRegaloActual, "+1", 40f);
            }
        }
        isRegaloSorpresa = false;
        idItemRegalo = mat;
        idWidgetItemRegalo = boton;
        // Only the shown count drops by one; the material's cantidad is left as it is, which lets
        // RestaurarCuenta undo the change.
        boton.DecrementarCuenta();

        NGUITools.SetActive(spRegaloSeleccionado.gameObject, true);
        NGUITools.SetActive(spRegaloSorpresaSeleccionado.gameObject, false);
        NGUITools.SetActive(btnEnviar.gameObject, true);
        spRegaloSeleccionado.LoadTexture(Config.CDN, mat.imagen);
        NGUITools.SetActive(spMarcoDorado.gameObject, true);
        NGUITools.SetActive(lbCantidadRegaloActual.gameObject, true);
        lbTuRegalo.text = I18N.GetString("regalar_turegalo").ToUpper();
        UIEffect.PresetAnimacionBajando(boton.lbCantidad, "-1", -40f);
    }
    #endregion

    /// <summary>
    /// Pide a la parte determinada que active la opción para colocar un regalo a falta de un click de mouse.
    /// </summary>
    public void OnEnviar()
    {
        // The surprise gift is checked first; with nothing chosen no gift is handed on, but the
        // window still closes.
        if (isRegaloSorpresa)
        {
            Principal.ColocarRegaloSorpresa();
        }
        else if (idItemRegalo != null)
        {
            Principal.ColocarRegaloMaterial(idItemRegalo);
        }
        OnCerrar();
    }
}
