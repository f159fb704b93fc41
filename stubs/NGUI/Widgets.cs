// Replaces NGUI 2.x widgets (UIWidget, sprites, labels, textures, fonts, panels); written from the game's calls.
// Nothing is drawn: widgets only keep their state.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;

	public int depth;
	public Material material { get; set; }
	public Texture mainTexture { get; set; }

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public virtual void MakePixelPerfect () { }
	public virtual void MarkAsChanged () { }
}

public class UISprite : UIWidget
{
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas;
	public string spriteName;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite { }

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public UIFont font;
	public int lineWidth;
	public bool hasChanged;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText != value) { mText = value; hasChanged = true; }
		}
	}

	/// <summary>
	/// Returns the text unwrapped, with lineWidth ignored, whereas NGUI's processedText is the text
	/// after wrapping to the label's line width.
	/// </summary>
	public string processedText { get { return mText; } }
}

public class UITexture : UIWidget
{
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None, Uncolored, Colored }

	// Size in units of the font size: every glyph counts as one square em.
	public Vector2 CalculatePrintedSize (string text, bool encoding, SymbolStyle symbolStyle)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		string[] lines = text.Split('\n');
		int longest = 0;
		foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
		return new Vector2(longest, lines.Length);
	}
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 clipRange;

	public Transform cachedTransform { get { return transform; } }
}

public class Localization : MonoBehaviour { }
