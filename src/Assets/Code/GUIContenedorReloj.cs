/*
 * Plays short randomized flashes for up to five stats: Activar hides every flash object, then for
 * each flag that is set enables that object and configures any rotation and scale tweens on it
 * with values jittered around the public From and To settings. The scale tween's finish callback
 * points at DesactivarObjeto on this object, which hides the game object of the component it
 * receives.
 */
using System;
using UnityEngine;

public class ContenedorDestellos : MonoBehaviour
{
    public GameObject DestelloAtaque, DestelloDefensa, DestelloMoral, DestelloTecnica, DestelloVelocidad;

    public float AlphaFrom, AlphaTo, AlphaJitter;
    public Vector3 ScaleFrom, ScaleTo, ScaleJitter;
    public Vector3 RotationFrom, RotationTo, RotationJitter;
    public float Duration = 0.2f, DurationJitter = 0.1f;


    /// <summary>
    /// Picks a value in a window of width jitter centred on value; for example value 0.2 and jitter
    /// 0.1 give a result between 0.15 and 0.25.
    /// </summary>
    private float GetJittered(float value, float jitter)
    {
        return UnityEngine.Random.Range(value - jitter / 2, value + jitter / 2);
    }

    /// <summary>
    /// Each axis is jittered on its own, using the matching component of jitter.
    /// </summary>
    private Vector3 GetJittered(Vector3 vec, Vector3 jitter)
    {
        return new Vector3(GetJittered(vec.x, jitter.x), GetJittered(vec.y, jitter.y), GetJittered(vec.z, jitter.z));
    }

    void Start()
    {
        Desactivar();
    }

    void ActivarDestello(GameObject destello)
    {
        NGUITools.SetActive(destello, true);
        // One jittered duration is shared by both tweens, so rotation and scale on the same flash
        // end together.
        float duracion = GetJittered(Duration, DurationJitter);

        TweenRotationAlternative tr = destello.GetComponent<TweenRotationAlternative>();
        if (tr != null)
        {
            Vector3 from = GetJittered(RotationFrom, RotationJitter);
            Vector3 to = GetJittered(RotationTo, RotationJitter);
            
            // Only the absolute z of each jittered rotation is kept and x and y are zeroed, so
            // jitter can never produce a negative z angle.
            tr.from = new Vector3(0, 0, Mathf.Abs(from.z));
            tr.to = new Vector3(0, 0, Mathf.Abs(to.z));
            tr.duration = duracion;
            // Reset before Play makes the tween start again from its new from value even if it
            // already ran.
            tr.Reset();
            tr.Play(true);
        }

        TweenScale ts = destello.GetComponent<TweenScale>();
        if (ts != null)
        {
            ts.from = GetJittered(ScaleFrom, ScaleJitter);
            ts.to = GetJittered(ScaleTo, ScaleJitter);
            ts.duration = duracion;
            ts.Reset();
            // Only the scale tween hides the flash when done; an object with just a rotation tween
            // stays active until the next Desactivar.
            ts.eventReceiver = this.gameObject;
            ts.callWhenFinished = "DesactivarObjeto";
            ts.Play(true);
        }

    }

    public void Activar(bool ataque, bool defensa, bool moral, bool velocidad, bool tecnica)
    {
        // Clearing first means flags passed as false turn those flashes off even if an earlier
        // call left them on.
        Desactivar();

        if (ataque)
        {
            ActivarDestello(DestelloAtaque);
        }

        if (defensa)
        {
            ActivarDestello(DestelloDefensa);
        }

        if (moral)
        {
            ActivarDestello(DestelloMoral);
        }

        if (tecnica)
        {
            ActivarDestello(DestelloTecnica);
        }

        if (velocidad)
        {
            ActivarDestello(DestelloVelocidad);
        }
    }

    public void Desactivar()
    {
        NGUITools.SetActive(DestelloAtaque, false);
        NGUITools.SetActive(DestelloDefensa, false);
        NGUITools.SetActive(DestelloMoral, false);
        NGUITools.SetActive(DestelloVelocidad, false);
        NGUITools.SetActive(DestelloTecnica, false);
    }

    public void DesactivarObjeto(Component obj)
    {
        NGUITools.SetActive(obj.gameObject, false);
    }

}
