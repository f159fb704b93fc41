/*
 * Shows the state of one penalty slot through five NGUI sprites: Reset leaves only Desactivado
 * visible with both flash tweens rewound, while Ganar and Perder run one shared coroutine that
 * shows a flash sprite over the final result sprite, then hides the flash and Desactivado once the
 * flash's tweens finish.
 */
using System.Collections;
using UnityEngine;

public class ElementoPenalti : MonoBehaviour
{
    public UISprite Desactivado, Ganado, Perdido, FlashGanado, FlashPerdido;
    public void Reset()
    {
        NGUITools.SetActive(Desactivado.gameObject, true);

        UtilidadesNGUI.ResetAllTweens(FlashGanado.gameObject);
        UtilidadesNGUI.ResetAllTweens(FlashPerdido.gameObject);

        NGUITools.SetActive(Ganado.gameObject, false);
        NGUITools.SetActive(Perdido.gameObject, false);
        NGUITools.SetActive(FlashGanado.gameObject, false);
        NGUITools.SetActive(FlashPerdido.gameObject, false);
        NGUITools.SetActive(Ganado.gameObject, false);

    }

    public void Ganar()
    {
        StartCoroutine(RutinaFlash(FlashGanado.gameObject, Ganado.gameObject));
    }

    public void Perder()
    {
        StartCoroutine(RutinaFlash(FlashPerdido.gameObject, Perdido.gameObject));
    }

    IEnumerator RutinaFlash(GameObject flash, GameObject final)
    {
        NGUITools.SetActive(flash, true);
        NGUITools.SetActive(final, true);

        UtilidadesNGUI.PlayAllTweens(final, true, true);
        // The value returned for the flash sets the wait in seconds, so the flash tweens, not the
        // final ones, decide when the coroutine continues.
        float secs = UtilidadesNGUI.PlayAllTweens(flash, true, true);

        yield return new WaitForSeconds(secs);

        NGUITools.SetActive(flash, false);

        // The final sprite is left active, so the slot ends showing only the won or lost result.
        NGUITools.SetActive(Desactivado.gameObject, false);
    }

}
