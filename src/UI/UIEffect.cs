/*
 * Shows floating text. A new label is created beside the given one, copying its font, color,
 * position and scale, and a coroutine on that new label slides it vertically while fading it out
 * over Duracion seconds, then destroys it. The original label is never changed.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Efectos de texto: una copia de la etiqueta con el texto indicado que sube (o baja) y se desvanece.
/// </summary>
public static class UIEffect {

    private const float Duracion = 1f;

    /// <summary>
    /// Abs fixes the direction whatever sign the caller passes: both 30 and -30 move the text up by
    /// 30.
    /// </summary>
    public static void PresetAnimacionSubiendo(UILabel label, string texto, float distancia) {
        Animar(label, texto, Mathf.Abs(distancia));
    }

    public static void PresetAnimacionBajando(UILabel label, string texto, float distancia) {
        Animar(label, texto, -Mathf.Abs(distancia));
    }

    private static void Animar(UILabel label, string texto, float distancia) {
        // The new label is created under the original's parent so that copying localPosition puts
        // it in the same spot. Depth plus one draws it above the original.
        UILabel clon = NGUITools.AddWidget<UILabel>(label.transform.parent.gameObject);
        clon.font = label.font;
        clon.color = label.color;
        clon.depth = label.depth + 1;
        clon.text = texto;
        clon.transform.localPosition = label.transform.localPosition;
        clon.transform.localScale = label.transform.localScale;
        // The coroutine runs on the new label itself, so it stops if that label is destroyed
        // early.
        clon.StartCoroutine(RutinaAnimar(clon, distancia));
    }

    private static IEnumerator RutinaAnimar(UILabel clon, float distancia) {
        Vector3 inicio = clon.transform.localPosition;
        Vector3 fin = inicio + new Vector3(0f, distancia, 0f);
        float t = 0f;
        while (t < 1f) {
            // With Duracion 1 at 60 fps, t rises by about 0.0167 each frame, so the effect lasts
            // about 60 frames. The clamp makes the last step exactly 1, which ends the loop at
            // full distance with alpha 0.
            t = Mathf.Clamp01(t + Time.deltaTime / Duracion);
            clon.transform.localPosition = Vector3.Lerp(inicio, fin, t);
            clon.alpha = 1f - t;
            yield return null;
        }
        NGUITools.Destroy(clon.gameObject);
    }
}
