/*
 * At start, resets each element in Penaltis along with MuerteSubita, then hides MuerteSubita's
 * object so only the regular penalty markers show.
 */
using UnityEngine;

public class ContenedorPenalti : MonoBehaviour
{
    public ElementoPenalti[] Penaltis;
    public ElementoPenalti MuerteSubita;

    void Start()
    {
        Reset();
    }

    void Reset()
    {
        foreach (ElementoPenalti point in Penaltis)
        {
            point.Reset();
            MuerteSubita.Reset();
        }
        NGUITools.SetActive(MuerteSubita.gameObject, false);
    }
}
