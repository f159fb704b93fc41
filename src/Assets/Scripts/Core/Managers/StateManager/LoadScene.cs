/*
 * A game state that cancels pending image requests on entry and routes through the intermediate
 * "LoadScene", passing it the current and target scene names in PlayerPrefs.
 */
using UnityEngine;

public class LoadScene : GameState
{
    public GUISkin Skin;

    public string Scene;

    public override void BeginState()
    {
        base.BeginState();

        ImageManager.Instance.CancelAllRequests();

        PlayerPrefs.SetString("LoadScene_Prev", StateManager.loadedLevelName);
        PlayerPrefs.SetString("LoadScene_Next", Scene);
        Application.LoadLevel("LoadScene");
    }
}
