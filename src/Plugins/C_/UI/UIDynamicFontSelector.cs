/*
 * On Start, finds the option whose Key equals BALF_Settings.Instance.Franquicia and applies its
 * font and colour to the required UILabel. If no key matches, the label is left unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UIDynamicFontSelector : MonoBehaviour {

    [System.Serializable]
    public class Option{
        public string Key;
        public UIFont UseFont;
        public Color UseColor;
    }

    public Option[] Options;
    void Start() {
        SelectOption(BALF_Settings.Instance.Franquicia);
    }

	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The first option with a matching key wins.
    /// </summary>
    private Option GetOption(string key) {
        foreach (Option option in Options) {
            if (option.Key == key)
                return option;
        }

        return null;
    }

    public void SelectOption(string Key) {

        Debug.Log("Will select option " + Key);
        Option option = GetOption(Key);
        if (option != null) {
            UILabel label = GetComponent<UILabel>();

            if (label != null) {
                label.font = option.UseFont;
                label.color = option.UseColor;

            }
        }
    }
}
