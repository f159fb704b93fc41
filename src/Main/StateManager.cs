/*
 * Owns the GameState components under this object, keyed by object name, and keeps at most one
 * enabled. ChangeState only records a pending state. Update performs the switch on a later frame:
 * end, stop coroutines and disable the old state, then enable and begin the new one. Start
 * collects the states, reads a one-shot initial state that Tip.GotoSeccion may store in
 * PlayerPrefs, and requests it.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateManager : MonoBehaviour
{
    /// <summary>
    /// Static name of the last level requested through LoadLevel. It is cleared by LoadLevelForced
    /// so the same level can be reloaded.
    /// </summary>
    public static string loadedLevelName;
    public bool _ready;
    /// <summary>
    /// Assigned in Awake, so it is null before then, and the most recently awoken manager wins.
    /// </summary>
    private static StateManager _stInstance = null;
    public static StateManager Instance
    {
        get
        {
            return _stInstance;
        }
    }
    
    private Dictionary<string, GameState> _gameStates;
    private GameState _currentState;
    private GameState _nextState;
    private string _prevState;
    
    public GameState GetStateObject(string name)
    {
        GameState gs = null;
        _gameStates.TryGetValue(name, out gs);
        return gs;
    }
    
    public string prevState
    {
        get
        {
            return _prevState;
        }
    }
    
    public string currentState
    {
        get
        {
            if (_currentState == null)
                return string.Empty;
            return _currentState.gameObject.name;
        }
        
        // Assigning a name only queues the change. currentState still returns the old name until
        // Update runs.
        set
        {
            ChangeState(value);
        }
    }
    
    public string InitialState;
    
    void Awake()
    {
        _stInstance = this;
    }
    
    void Start()
    {
        _prevState = string.Empty;
        _gameStates = new Dictionary<string, GameState>();
        GameState[] gameStates = GetComponentsInChildren<GameState>();
        foreach (GameState gameState in gameStates)
        {
            // Every state starts disabled, so only the one switched in by Update becomes active.
            gameState.enabled = false;
            if (_gameStates.ContainsKey(gameState.name))
            {
                Debug.LogWarning("Duplicate GameState found with name " + gameState.name + ". Will overwrite !");
            }
            
            // With duplicate names the later component replaces the earlier one.
            _gameStates[gameState.name] = gameState;
        }
        
        string initialstate = PlayerPrefs.GetString("StateManager_InitialState", InitialState);
        // Deleting the key makes the stored state one-shot, so later Starts fall back to
        // InitialState.
        PlayerPrefs.DeleteKey("StateManager_InitialState");
        
        _ready = true;
        ChangeState(initialstate);
    }
    
    void Update()
    {
        // _ready stays false until Start builds the dictionary, so no switch can happen earlier.
        if (_nextState != null && _ready)
        {
            if (_currentState != null)
            {
                _currentState.EndState();

                _currentState.StopAllCoroutines();

                _currentState.enabled = false;
            }
            
            _currentState = _nextState;
            _nextState = null;
            
            _currentState.enabled = true;
            _currentState.BeginState();
        }
    }
    
    private void ChangeState(string name)
    {
        _nextState = null;
        // An unknown name leaves _nextState null, which also cancels any change already pending.
        _gameStates.TryGetValue(name, out _nextState);
        if (_nextState != null)
        {
            // prevState is updated even when the requested state equals the current one.
            _prevState = currentState;
            if (_nextState == _currentState)
            {
                _nextState = null; //No hay cambio de estado
            }
        }
        else
        {
            Debug.LogWarning("StateManager: Invalid state name: " + name);
        }
    }
    
    public void LoadLevelForced(string name)
    {
        loadedLevelName = string.Empty;
        LoadLevel(name);
        
    }
    
    public void LoadLevel(string name)
    {
        // Ignored while a level is loading or when the name matches the last requested level.
        if (!Application.isLoadingLevel && loadedLevelName != name)
        {
            LoadScene loadScene = (LoadScene)GetStateObject("LoadScene");
            
            if (loadScene != null)
            {
                BroadcastMessage("OnLoadScene", name, SendMessageOptions.DontRequireReceiver);
                loadScene.Scene = name;
                // Hands the scene name to the LoadScene state and switches to it instead of
                // loading directly.
                StateManager.Instance.currentState = "LoadScene";
            }
            else
            {
                BroadcastMessage("OnLoadScene", name, SendMessageOptions.DontRequireReceiver);
                Application.LoadLevel(name);
            }
            
            // Recorded at request time, even when the actual load happens later through the
            // LoadScene state.
            loadedLevelName = name;
        }
    }
}
