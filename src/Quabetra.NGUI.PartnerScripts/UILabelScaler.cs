/*
 * Shrinks a UILabel's transform uniformly in x and y when its printed text would be wider than
 * TargetWidth, and restores the scale captured on Start when the text fits. LateUpdate reruns the
 * check when the label has changed or UpdateNow is set; Start sets UpdateNow, so the first frame
 * is always sized.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UILabelScaler : MonoBehaviour 
{
	
	private Transform _transform;
	private Vector3 _originalScale;
	
	private UILabel _label;
	
	
	public float TargetWidth = 100f;
	
	public bool UpdateNow;
	
	// Use this for initialization
	void Start () 
	{
		_transform = transform;
		_originalScale = transform.localScale;
		
		_label = GetComponent<UILabel>();
		
		UpdateNow = true;
	}
	
	void UpdateLabel()
	{
		Vector2 printedSize = _label.font.CalculatePrintedSize(_label.processedText,true,UIFont.SymbolStyle.Colored);
		
		// Example: original x scale 20 and printed width 8 give 160; with TargetWidth 100 the
		// factor is 0.625, so x scale becomes 12.5, y shrinks by the same factor and z is kept.
		float size = _originalScale.x * printedSize.x;
			
		if(size > TargetWidth)
		{
			float s = TargetWidth / size;
			_transform.localScale = new Vector3(_originalScale.x * s, _originalScale.y * s,_originalScale.z);
		}
		else
		{
			_transform.localScale = _originalScale;
		}
		UpdateNow = false;
	}
	
	void LateUpdate() 
	{
		if ( (_label.hasChanged && TargetWidth > 0f) || UpdateNow)
		{
			UpdateLabel();
		}
	}
	

}
