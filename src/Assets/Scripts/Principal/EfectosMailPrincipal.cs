/*
 * Drives the mail button's notification effect: the button tween blinks, then the unread-count
 * bubble appears or its number changes. The public entry points zero the button sprite's alpha,
 * prepare the bubble and start a coroutine. Each coroutine first calls StartParpadeo and waits its
 * computed length, then animates the bubble and finishes with PararParpadeo. AjustarSinAnimar sets
 * the same end state with no tweening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EfectosMailPrincipal : MonoBehaviour {

    public UITweener anBoton;

    public UITweener anBurbuja;

    public GameObject goLabelBurbuja;

    public void StartEfectoMensajes(int count) {
        UISprite spBoton = anBoton.GetComponentInChildren<UISprite>();
        spBoton.alpha = 0.0f;

        StartCoroutine(EfectoMensaje(count));
    }

    public void StartEfectoMensajesNuevos(int prevcount, int newcount) {
        UISprite spBoton = anBoton.GetComponentInChildren<UISprite>();
        spBoton.alpha = 0.0f;

        UILabel lbLabelBurbuja = goLabelBurbuja.GetComponentInChildren<UILabel>();
        anBurbuja.gameObject.transform.localScale = new Vector3(1, 1, 1);
        // The old count shows first; EfectoMensajeNuevos swaps in the new number partway through
        // the label tween.
        lbLabelBurbuja.text = prevcount.ToString();

        StartCoroutine(EfectoMensajeNuevos(newcount));
    }

    public void AjustarSinAnimar(int count) {
        UISprite spBoton = anBoton.GetComponentInChildren<UISprite>();
        spBoton.alpha = 0.0f;

        UILabel lbLabelBurbuja = goLabelBurbuja.GetComponentInChildren<UILabel>();
        // A zero count shrinks the bubble to near-zero scale to hide it; any other count shows it
        // at full size.
        anBurbuja.gameObject.transform.localScale = count == 0 ? new Vector3(0.001f, 0.001f, 1) : new Vector3(1f, 1f, 1);
        lbLabelBurbuja.text = count.ToString(); 
    }


    private IEnumerator EfectoMensaje(int count) {
        int numRepeticiones = 2;
        UILabel lbLabelBurbuja = goLabelBurbuja.GetComponentInChildren<UILabel>();

        float dur = StartParpadeo(numRepeticiones);
        yield return new WaitForSeconds(dur);

        anBoton.enabled = false;
        // The wait for the bubble uses the button tween's duration plus delay, not the bubble
        // tween's own timing.
        dur = anBoton.duration + anBoton.delay;

        anBurbuja.enabled = true;
        anBurbuja.Reset();
        anBurbuja.PlayForward();
        lbLabelBurbuja.text = count.ToString();


        yield return new WaitForSeconds(dur);
        this.PararParpadeo();
        
    }

    private IEnumerator EfectoMensajeNuevos(int count)
    {
        int numRepeticiones = 2;
        UITweener anLabelBurbuja = goLabelBurbuja.GetComponent<UITweener>();
        UILabel lbLabelBurbuja = goLabelBurbuja.GetComponentInChildren<UILabel>();

        float dur = StartParpadeo(numRepeticiones);
        yield return new WaitForSeconds(dur);

        anBoton.enabled = false;
        dur = anLabelBurbuja.duration;

        anLabelBurbuja.enabled = true;
        anLabelBurbuja.PlayForward();
        yield return new WaitForSeconds(dur);
        // The text changes after one tween length, and a second wait of the same length follows,
        // so the number switch lands mid-animation.
        lbLabelBurbuja.text = count.ToString();
        yield return new WaitForSeconds(dur);

        anLabelBurbuja.enabled = false;

        this.PararParpadeo();
       
    }

    public void  PararParpadeo() {
        this.anBoton.enabled = false;
        this.anBurbuja.enabled = false;
        StopCoroutine("EfectoMensaje");
        StopCoroutine("EfectoMensajeNuevos");
    }

    private float StartParpadeo(int repeticiones) {
        // One repetition is a forward and a back pass, hence duration*2. For example, delay 0.5,
        // duration 0.25 and two repetitions give 0.5 + 0.25*2*2 = 1.5 seconds.
        float duration = anBoton.delay + (anBoton.duration * 2 * repeticiones);
        anBoton.enabled = true;
        anBoton.PlayForward();
        return duration;
    }




}
