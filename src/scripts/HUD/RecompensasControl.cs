using System;

using UnityEngine;


/// <summary>
/// 
	/// Control de la pantalla de carrera
	/// 
/// </summary>

[Serializable]
public class WidgetsRecompensasCarrera
{
    /// <summary>
    /// Componente remoto de imagen del trabajo realizado.
    /// </summary>
    public UIRemoteTexture spIconoTrabajo;

    /// <summary>
    /// Label con el titulo del trabajo.
    /// </summary>
    public UILabel lbTituloTrabajo;

    /// <summary>
    /// Label con la cantidad de dinero obtenido.
    /// </summary>
    public UILabel lbDinero;

    /// <summary>
    /// Label con la cantidad de fama obtenida.
    /// </summary>
    public UILabel lbFama;

    /// <summary>
    /// Label con el nombre del item de la bolsa.
    /// </summary>
    public UILabel lbCreditosBolsa;

    /// <summary>
    /// Componente remoto de imagen del premio bolsa obtenido.
    /// </summary>
    public UIRemoteTexture spIconoItem;

    /// <summary>
    /// Componente de animación del item.
    /// </summary>
    public UITweener InicioAnimacionItem;


    /// <summary>
    /// Componente de animación de componentes.
    /// </summary>
    public UITweener InicioAnimacionComponentes;

    /// <summary>
    /// Componente visual de la barra de progreso.
    /// </summary>
    public UISprite spProgreso;

    /// <summary>
    /// Label con el porcentaje de progreso del trabajo realizado.
    /// </summary>
    public UILabel lbProgreso;

    /// <summary>
    /// Componente del slider que representa la barra de progreso.
    /// </summary>
    public UISlider slProgreso;
    
}

/// <summary>
/// Sequence: the progress bar animates over tiempoAnimacionbarra seconds, then the lower components
/// tween. Once those finish and the prize image has loaded, the item tween starts, or the next
/// button appears if there is no prize.
/// </summary>
public class RecompensasControl : MonoBehaviour {

	public WidgetsRecompensasCarrera widgetsResultados;

    private GameObject btnSiguiente;
    private float tiempoAnimacionbarra = 0.4f;
    private float valorObjetivo;
    private float valorInicial;
    private float tiempo;
    private bool acabadoProgreso; //Flag que indica cuando ha  terminado la animación de la barra de progreso
    private bool acabadosElementos; //Flag que indica cuando ha terminado la animación de los elementos de la parte inferior (progress bar, item...)
    private bool imagenCargada; //Flag que indica cuando se ha cargado la imagen del  premio
    private bool animandoItem; //Flag que indica cuando se está reproduciendo la animación del item
    private ResolucionTrabajo _resultados; //Resultados finales de la resolución del trabajo
    
        
    void Start () {


	}


    #region IMetodosPublicos

    /// <summary>
    /// Inicializa el componente de control, asignando las propiedades los controles visibles
    /// de la pantalla.
    /// </summary>
    /// <param name="trabajoActual">Trabajo actual en curso.</param>
    /// <param name="r">Objeto con los resultados del trabajo.</param>
    /// <param name="bSig">Boton de siguiente. Este componente se activará cuando se complete la reproducción de las animaciones.</param>
    /// <param name="intentosprevios">Intentos realizados en el trabajo hasta la fecha.</param>
    public void Init(TrabajoCarrera trabajoActual, ResolucionTrabajo r, GameObject bSig, int intentosprevios){

        _resultados = r;
        btnSiguiente = bSig;

        if (trabajoActual.imagen != null) {
            widgetsResultados.spIconoTrabajo.LoadTexture(Config.CDN, trabajoActual.imagen);
        }
        widgetsResultados.lbTituloTrabajo.text = trabajoActual.titulo.ToUpper();

        widgetsResultados.lbDinero.text = "+" + _resultados.creditos.ToString();
        widgetsResultados.lbFama.text = "+" + _resultados.fama.ToString();

        // Only the first prize is shown.
        PremioTrabajo premio = _resultados.premios != null && _resultados.premios.Count > 0 ? _resultados.premios[0] : null;
        
        if (premio != null)
        {
        // Credits take precedence over shields. A prize with neither shows its name.
        if (premio.creditos != null && premio.creditos > 0)
        {
            widgetsResultados.lbCreditosBolsa.text = "+" + premio.creditos.ToString();
        }
        else if (premio.escudos != null && premio.escudos > 0)
        {
            widgetsResultados.lbCreditosBolsa.text = "+" + premio.escudos.ToString();
        }
        else
        {
            widgetsResultados.lbCreditosBolsa.text = premio.nombre;
        }
        
        if (premio.imagen != null)
        {
            widgetsResultados.spIconoItem.LoadTexture(Config.CDN, premio.imagen);
        }
        else
        {
            //Si no hay imagen de premio, se le notifica que se ha cargado
            //  correctamente, para no retrasar la animación
            TerminarCargaImagen();
        }
        }
        else
        {
            //Si no hay imagen de premio, se le notifica que se ha cargado
            //  correctamente, para no retrasar la animación
            TerminarCargaImagen();
        }

        // The bar animates from previous attempts over needed attempts to the result's share. For
        // example, 2 of 5 goes to 3 of 5, which is 0.4 to 0.6. A zero denominator gives NaN or
        // infinity.
        valorObjetivo = (float)_resultados.intactual / (float)_resultados.inttotal;
        valorInicial = (float)intentosprevios / (float)trabajoActual.intentosnecesarios;

        widgetsResultados.slProgreso.sliderValue = valorInicial;
        // The sprite comes from the final result, so a run that completes the job is green from
        // the start.
        widgetsResultados.spProgreso.spriteName = _resultados.intactual == _resultados.inttotal ? "barra-porcentaje-vert-verde" : "barra-porcentaje-vert-allo";
        widgetsResultados.lbProgreso.text = Mathf.RoundToInt(widgetsResultados.slProgreso.sliderValue * 100).ToString() + "\n%";


        // The next button stays hidden until the animations finish.
        NGUITools.SetActive(btnSiguiente, false);
    }

    public void AcabarTweenComponentes()
    {
        // Update waits on this flag before starting the item stage.
        acabadosElementos = true;
    }

    public void TerminarCargaImagen()
    {
        imagenCargada = true;
    }

    public void ActivarbotonSiguiente()
    {
        NGUITools.SetActive(btnSiguiente, true);
    }

    #endregion

    #region IMetodosPrivados

    /// <summary>
    /// Comienza la animación de los componentes de la parte inferior (premios y progreso).
    /// </summary>
    public void EmpezarTweenComponentes()
    {
        widgetsResultados.InicioAnimacionComponentes.enabled = true;
        widgetsResultados.InicioAnimacionComponentes.Reset();
        widgetsResultados.InicioAnimacionComponentes.Play(true);
        // The flag is reset so the item stage waits for this tween to finish.
        acabadosElementos = false;
    }

    /// <summary>
    /// Comienza la animación del item.
    /// </summary>
    public void EmpezarTweenItem()
    {
        widgetsResultados.InicioAnimacionItem.enabled = true;
        widgetsResultados.InicioAnimacionItem.Reset();
        widgetsResultados.InicioAnimacionItem.Play(true);
        animandoItem = true;
    }

    #endregion

    void Update () {

        //Si no ha terminado la animación de la barra de progreso
        if (!acabadoProgreso)
        {
            //Actualizo el contador de tiempo
            tiempo += Time.deltaTime;

            //Se actualizan los valores del slider y el label del porcentaje de progreso
            widgetsResultados.slProgreso.sliderValue = Mathf.Lerp(valorInicial, valorObjetivo, tiempo / tiempoAnimacionbarra);
            widgetsResultados.lbProgreso.text = Mathf.RoundToInt(widgetsResultados.slProgreso.sliderValue * 100).ToString() + "\n%";

            //Si ha terminado, comienza la animación de los componentes de la parte inferior
            if (tiempo > tiempoAnimacionbarra)
            {
                EmpezarTweenComponentes();
                acabadoProgreso = true;
            }
            
        }
        //Si ha terminado de animarse la barra de progreso
        else
        {
            // animandoItem is set even when there is no prize, so this branch runs only once.
            if (imagenCargada && acabadosElementos && !animandoItem)
            {
                if (_resultados.premios != null && _resultados.premios.Count > 0)
                {
                    // With a prize, this method only starts the item tween. It does not enable the
                    // next button in that case.
                    EmpezarTweenItem();
                }
                else
                {
                    ActivarbotonSiguiente();
                }
                animandoItem = true;

            }

        }

	
	}  
}
