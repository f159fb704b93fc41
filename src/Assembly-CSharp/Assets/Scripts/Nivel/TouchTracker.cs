/*
 * Sends a GA.API design event for each touch that begins; the event is named "Touch_" plus Level
 * and placed at the touch position divided by the screen size.
 */
using UnityEngine;

public class TouchTracker : MonoBehaviour
{
	public string Level;
	// Process the touch inputs
	void Update()
	{
		foreach (Touch t in Input.touches)
		{
			if (t.phase == TouchPhase.Began)
			{
				//send the event
				float X = (float) t.position.x/(float)Screen.width;
				float Y = (float) t.position.y/(float)Screen.height;
				GA.API.Design.NewEvent("Touch_"+Level, new Vector3(X,Y,0));
			}
		}
	}
}
