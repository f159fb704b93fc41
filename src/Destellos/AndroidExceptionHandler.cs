/*
 * Survives scene loads and writes any error string passed to OnError to the log.
 */
using UnityEngine;

public class AndroidExceptionHandler : MonoBehaviour
{

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void OnError(string error)
    {
        Debug.Log("AndroidExceptionHandler :" + error);
    }
}
