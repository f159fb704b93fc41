/*
 * Base state component whose EndState stops this component's coroutines. Subclasses override
 * BeginState, EndState and Awake.
 */
using UnityEngine;


public class GameState : MonoBehaviour 
{

	public bool IsReady = false;
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
	
	}
	
	public virtual void BeginState()
	{
		
	}
	
	public virtual void EndState()
	{
		StopAllCoroutines();
	}
	
	public virtual void Awake()
	{
		
	}
	
}
