/*
 * Picks a texture for the attached UITexture by the screen's aspect ratio. Start classifies the
 * screen once and applies the Image of each option whose Type matches, so the last match wins;
 * images of other options are set to null.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]

public class UITextureSwitcher : MonoBehaviour 
{
	public Option[] Options;

	[System.Serializable]
	public enum ScreenType 
	{
		SCREEN_43,
		SCREEN_43_HD,
		SCREEN_32,
		SCREEN_32_HD,
		SCREEN_169,
		SCREEN_169_HD, 
		SCREEN_DEFAULT
	}
	
	[System.Serializable]
	public class Option
	{
		public ScreenType Type;
		public Texture2D Image;
		
		public float rotation;
		public float width;
		public float height;
	}
	

	public ScreenType MyScreenType
	{
		get
		{
			// Aspect ratio times 100, truncated: 1024x768 gives 133 (SCREEN_43), 960x640 gives 150
			// (SCREEN_32), 1920x1080 gives 177 (SCREEN_169), and anything at 130 or below, such as
			// a portrait screen, gives SCREEN_DEFAULT.
			float ratio = (float)Screen.width/ (float)Screen.height;
			int body = (int)(ratio*100f); // 4:3 = 130, 3:2 = 150, 16:9 = 170;
			if (body > 170)	return ScreenType.SCREEN_169;
			else if (body > 145)	return ScreenType.SCREEN_32;
			else if (body > 130)	return ScreenType.SCREEN_43;
			else	return ScreenType.SCREEN_DEFAULT;
		}
		
		
	}
	
		
		

	// Use this for initialization
	void Start () 
	{
		ScreenType screen = MyScreenType;
		foreach (Option option in Options)
		{
			if (screen == option.Type)
			{
				UITexture tx = GetComponent<UITexture>();
				if (tx != null)
					tx.mainTexture = option.Image;
			}
			else
			{
				option.Image = null;
			}
				
		}
	}
	

}
