/*
 * Writes the country's upper-cased text into the child label at Start and, on click, sends the
 * country to InvocarMetodo on InvocarObjeto.
 */
using UnityEngine;

public class UIPaisSeleccionable : MonoBehaviour 
{
	public UtilidadesRedConfig.Pais Pais;
    public GameObject InvocarObjeto;
    public string InvocarMetodo;
	
    void Start () 
	{
        Actualizar();
	}
	
	private void Actualizar()
	{
		UILabel label = GetComponentInChildren<UILabel>();
		label.text = Pais.texto.ToUpper();
	}
	
	private void OnClick()
	{
        Debug.Log("Click!");
        if (InvocarObjeto != null)
        {
            InvocarObjeto.SendMessage(InvocarMetodo, Pais);
        }
	}
}
