using UnityEngine;

/// <summary>
/// Utilidades para lanzar, reiniciar o parar de golpe los tweens NGUI de un objeto.
/// Las funciones Play devuelven lo que tarda el tween mas largo (duracion + retardo).
/// </summary>
public static class UtilidadesNGUI {

    // Todos los tweens del arbol que son del grupo indicado
    public static float PlayAllTweens(this GameObject go, bool forward, bool reset = false, int tweenGroup = 0) {
        float tiempo = 0f;
        foreach (UITweener tw in go.transform.GetComponentsInChildren<UITweener>()) {
            if (tw.tweenGroup == tweenGroup) {
                tiempo = Mathf.Max(tiempo, PlayTween(tw, forward, reset));
            }
        }
        return tiempo;
    }

    // Solo los tweens del propio objeto, sin mirar los hijos
    public static float PlayAllTweensNoRec(GameObject go, bool forward, bool reset = false) {
        float tiempo = 0f;
        foreach (UITweener tw in go.transform.GetComponentsInChildren<UITweener>()) {
            if (tw.gameObject == go) {
                tiempo = Mathf.Max(tiempo, PlayTween(tw, forward, reset));
            }
        }
        return tiempo;
    }

    public static void ResetAllTweens(GameObject go) {
        foreach (UITweener tw in go.transform.GetComponentsInChildren<UITweener>()) {
            tw.Reset();
        }
    }

    public static void StopAllTweens(GameObject go, bool reset, int tweenGroup) {
        foreach (UITweener tw in go.transform.GetComponentsInChildren<UITweener>()) {
            if (tw.tweenGroup == tweenGroup) {
                if (reset) tw.Reset();
                tw.enabled = false;
            }
        }
    }

    private static float PlayTween(UITweener tw, bool forward, bool reset) {
        tw.Play(forward);
        // Play fija el sentido, asi Reset lleva el tween al principio de ese sentido
        if (reset) tw.Reset();
        return tw.duration + tw.delay;
    }
}
