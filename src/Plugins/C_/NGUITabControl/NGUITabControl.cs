/*
 * Acts as one tab in a group of checkbox tabs. When its checkbox becomes checked, it hides the
 * panel of the previously active tab, shows its own panel, sends "Reactivar" to that panel's
 * children, slides the shared selector under this tab and optionally sends a configured message.
 * Reactivar restores the default tab saved in PlayerPrefs by matching it against nombre.
 */
using UnityEngine;

public class NGUITabControl : MonoBehaviour {
    /// <summary>
    /// This field is static, so all tabs share it; it holds the panel of the tab activated last.
    /// </summary>
    public static UIPanel PanelActivo = null;
    public TweenPosition Selector;
    public UIPanel Panel;
    public Color ColorActivo = new Color(0.9f,0.66f,0.18f);
    public string nombre;
    UICheckbox check = null;

    public GameObject InvocarObjeto;
    public string InvocarMetodo;

    // Use this for initialization
    void Awake() {
        check = gameObject.GetComponent<UICheckbox>();

        if (check == null) {
            PRINOTRADebug.LogError("Soy un NGUITabControl miserable sin UICheckbox");
            return;
        }
    }

    void Reactivar() {

        if(PlayerPrefs.HasKey("NGUITabControl_Defaulttab"))
        {
            // A saved default tab overrides the checkbox state, so only the tab whose nombre
            // matches ends up checked.
            check.isChecked = nombre.Equals(PlayerPrefs.GetString("NGUITabControl_Defaulttab"));
        }

        if (check.isChecked) {           
            OnActivate();
        }else {
            NGUITools.SetActive(Panel.gameObject, false);
        }
    }
	
	void OnActivate () {       

        if (check.isChecked) {
            if (PanelActivo != null && PanelActivo != Panel) {
                NGUITools.SetActive(PanelActivo.gameObject, false);
            }
            if (Panel != null) {
                NGUITools.SetActive(Panel.gameObject, true);
            }            
            PanelActivo = Panel;
            Panel.BroadcastMessage("Reactivar", SendMessageOptions.DontRequireReceiver);

            MoverSelector();

            if (InvocarObjeto != null && !string.IsNullOrEmpty(InvocarMetodo))
            {
                // The configured method receives the checkbox state, which is always true on this
                // branch.
                InvocarObjeto.BroadcastMessage(InvocarMetodo, check.isChecked, SendMessageOptions.DontRequireReceiver);
            }
        }
	}

    void MoverSelector() {
        if (Selector != null) {
            // The selector tweens from wherever it is now to this tab's local position.
            Selector.from = Selector.transform.localPosition;
            Selector.to = transform.localPosition;
            Selector.Reset();
            Selector.Play(true);
        }
    }
}
