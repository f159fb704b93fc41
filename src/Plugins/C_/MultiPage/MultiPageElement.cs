/*
 * Forwards NGUI drag and press messages to the owning page's controller, so swiping over an
 * element turns pages, and raises events for start, enable, disable, press and click. Page must be
 * assigned before any drag or press input arrives.
 */
using UnityEngine;

public class MultiPageElement : MonoBehaviour {
	public delegate void PageHandler(MultiPageElement element);
	public delegate void PagePressedHandler(MultiPageElement element,bool pressed);

	public event PageHandler PageStarted;
	public event PageHandler PageEnabled;
	public event PageHandler PageDisabled;
	public event PagePressedHandler PagePressed;
	public event PageHandler PageClicked;

	public MultiPage Page;
	public object Data;


	void Start(){
		if(PageStarted != null)
			PageStarted(this);
	}

	public void Enable()
	{
		if(PageEnabled != null)
			PageEnabled(this);
	}
	public void Disable()
	{
		if(PageDisabled != null)
			PageDisabled(this);
	}
	void OnDrag(Vector2 delta)
	{
		// The controller is reached through Page.
		Page.Controller.OnDrag(delta);
	}
	void OnPress(bool pressed)
	{
		Page.Controller.OnPress(pressed);
		if(PagePressed != null)
			PagePressed(this, pressed);
	}

	void OnClick(){
		if(PageClicked != null)
			PageClicked(this);
	}
}
