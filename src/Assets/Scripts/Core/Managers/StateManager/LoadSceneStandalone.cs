/*
 * Runs in the intermediate loading scene. It reads and deletes the target scene name from
 * PlayerPrefs, clears cached images and unused assets, then loads the target scene asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadSceneStandalone : MonoBehaviour
{
    public string Scene = string.Empty;

    #region Mono

    void Start()
    {
        Scene = PlayerPrefs.GetString("LoadScene_Next", string.Empty);
        // Deleting the key means a later visit to this scene will not pick up an old target.
        PlayerPrefs.DeleteKey("LoadScene_Next");

        if (string.IsNullOrEmpty(Scene))
        {
            PRINOTRADebug.LogError("LoadSceneStandalone: No scene defined !");
        }
        else
        {
            StartCoroutine("LoadLevel");
        }
    }

    #endregion

    IEnumerator LoadLevel()
    {
        ImageManager.Instance.ClearCache(false);

        var wait = Resources.UnloadUnusedAssets();
        while (!wait.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        Handheld.ClearShaderCache();

        // Below-normal priority makes the asynchronous load slower but keeps frames smoother while
        // it runs.
        Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
        var op = Application.LoadLevelAsync(Scene);
        while (!op.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
    }
}
