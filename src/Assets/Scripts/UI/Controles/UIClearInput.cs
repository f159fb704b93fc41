/*
 * Empties the input and its child label on the first selection only, then stops.
 */
using UnityEngine;

public class UIClearInput : MonoBehaviour 
{
	public bool ClearInput = true;
	
	private void OnSelect(bool selected)
	{
		if (ClearInput && selected)
		{
			GetComponent<UIInput>().text = string.Empty;
			GetComponentInChildren<UILabel>().text = string.Empty;
			ClearInput = false;
		}
	}
}
