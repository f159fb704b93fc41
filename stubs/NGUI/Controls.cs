// Replaces NGUI 2.x controls (checkbox, buttons, slider, input, popup list, UICamera); written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;
	bool mStarted;

	public bool isChecked
	{
		get { return mChecked; }
		set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
	}

	protected void Awake ()
	{
		if (checkSprite != null) checkSprite.alpha = startsChecked ? 1f : 0f;
	}

	protected void Start ()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	protected void OnClick ()
	{
		if (enabled) isChecked = !isChecked;
	}

	void Set (bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		}
		else if (mChecked != state)
		{
			if (radioButtonRoot != null && state)
			{
				foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
					if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
			}
			mChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	[SerializeField] bool mEnabled = true;

	/// <summary>
	/// isEnabled here only keeps a flag and swaps to the normal or disabled sprite. In NGUI it also
	/// turns the collider on or off, and this stub has no hover or pressed sprite changes.
	/// </summary>
	public bool isEnabled
	{
		get { return mEnabled; }
		set
		{
			if (mEnabled == value) return;
			mEnabled = value;
			if (target != null) target.spriteName = value ? normalSprite : disabledSprite;
		}
	}
}

public class UIButtonColor : MonoBehaviour
{
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
}

public class UIButton : UIButtonColor { }

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	protected void OnClick ()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonTween : MonoBehaviour { }

public class UISlider : IgnoreTimeScale
{
	[SerializeField] float mValue = 1f;

	/// <summary>
	/// This stub only stores the clamped value. NGUI's slider also redraws its foreground and thumb
	/// and notifies its event receiver.
	/// </summary>
	public float sliderValue { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
	[SerializeField] string mText = "";

	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	public string text { get { return mText; } set { mText = value ?? ""; } }

	// what "done" on the keyboard does: the text goes to eventReceiver (the input's own object when none)
	public void Submit()
	{
		(eventReceiver != null ? eventReceiver : gameObject).SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string selection;
}

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// Never updated in this stub, so it always stays zero. NGUI's UICamera sets it from each touch
	/// or mouse event.
	/// </summary>
	public static Vector2 lastTouchPosition = Vector2.zero;
}
