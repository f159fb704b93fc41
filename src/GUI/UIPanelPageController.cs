using System.Collections;
using UnityEngine;

/// <summary>
/// Lista paginada: cada celda del grid es una pagina (UIPanelPageElement) y se muestra una cada vez.
/// Al cambiar de pagina avisa a eventReceiver con functionName(int pagina).
/// </summary>
public class UIPanelPageController : MonoBehaviour
{
    /// <summary>
    /// Grid que contiene las paginas
    /// </summary>
    public UIGrid Grid;

    /// <summary>
    /// Objeto al que se avisa del cambio de pagina, y funcion que recibe el numero de pagina
    /// </summary>
    public GameObject eventReceiver;
    public string functionName;

    /// <summary>
    /// Velocidad del desplazamiento animado
    /// </summary>
    public float Velocidad = 8f;

    private Vector3 _origen;
    private bool _hayOrigen;
    private Vector3 _destino;

    /// <summary>
    /// Numera las paginas en el orden del grid y vuelve a la primera
    /// </summary>
    public void Reset()
    {
        // Lays the grid out first, so the positions GotoPage reads are the current ones.
        Grid.Reposition();
        int pagina = 0;
        foreach (Transform hijo in Grid.transform)
        {
            UIPanelPageElement elemento = hijo.GetComponent<UIPanelPageElement>();
            // Inactive children and children without the component get no number, so the numbers
            // run 0, 1, 2… without gaps. An inactive element keeps whatever PageNumber it had, and
            // GotoPage skips it.
            if (elemento != null && hijo.gameObject.activeSelf)
            {
                elemento.PageNumber = pagina++;
            }
        }
        GotoPage(0, false);
    }

    public void Reactivar()
    {
        Reset();
    }

    /// <summary>
    /// Mueve el grid para que la pagina indicada quede en el centro
    /// </summary>
    public void GotoPage(int page, bool animate)
    {
        // The origin is taken once, on the first call, before any page move. Every later target is
        // measured from it, so a grid moved by other code is not noticed.
        if (!_hayOrigen)
        {
            _origen = Grid.transform.localPosition;
            _hayOrigen = true;
        }

        foreach (UIPanelPageElement elemento in Grid.transform.GetComponentsInChildren<UIPanelPageElement>(true))
        {
            if (!elemento.gameObject.activeSelf || elemento.PageNumber != page) continue;

            Vector3 posicion = elemento.transform.localPosition;
            // For example, with the origin at (0,0) and a page at local x 600, the grid goes to x
            // -600, so that page sits where the grid's origin was. z stays at the origin's value.
            _destino = new Vector3(_origen.x - posicion.x, _origen.y - posicion.y, _origen.z);
            // Stops an animation left from an earlier call, so two coroutines never pull toward
            // different targets. String-based stop only reaches coroutines started by name, as on
            // the line below.
            StopCoroutine("RutinaMover");
            if (animate)
            {
                StartCoroutine("RutinaMover");
            }
            else
            {
                Grid.transform.localPosition = _destino;
            }

            // The event is also sent for the GotoPage(0) done by Reset. When no active element has
            // the requested number, nothing moves and nothing is sent.
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            {
                eventReceiver.SendMessage(functionName, page, SendMessageOptions.DontRequireReceiver);
            }
            return;
        }
    }

    private IEnumerator RutinaMover()
    {
        // Lerp only approaches the target, so the loop stops within 1 unit and snaps. Clamp01
        // keeps a long frame from overshooting; at speed 8 and 60 fps each frame covers about 13%
        // of the remaining distance.
        while ((Grid.transform.localPosition - _destino).magnitude > 1f)
        {
            Grid.transform.localPosition = Vector3.Lerp(Grid.transform.localPosition, _destino, Mathf.Clamp01(Time.deltaTime * Velocidad));
            yield return null;
        }
        Grid.transform.localPosition = _destino;
    }
}
