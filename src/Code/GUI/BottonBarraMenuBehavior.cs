/*
 * Turns a click on a menu bar button into a scene load through StateManager, using the button's
 * EOpcionesBarraMenu value. An unlisted value does nothing.
 */
using UnityEngine;

public class BottonBarraMenuBehavior : MonoBehaviour
{
	// Estado del botón
	public EOpcionesBarraMenu opcion;
	
	void OnClick()
	{
		// Miramos de qué botón se trata
		switch(opcion)
		{
		// Each scene name is spelled the same as its enum member.
		case EOpcionesBarraMenu.Home:
			StateManager.Instance.LoadLevel("Home");
			break;
		case EOpcionesBarraMenu.Retos:
			StateManager.Instance.LoadLevel("Retos");
			break;
		case EOpcionesBarraMenu.Carrera:
			StateManager.Instance.LoadLevel("Carrera");
			break;
		case EOpcionesBarraMenu.Propiedades:
			StateManager.Instance.LoadLevel("Propiedades");
			break;
		case EOpcionesBarraMenu.Crafting:
			StateManager.Instance.LoadLevel("Crafting");
			break;
		case EOpcionesBarraMenu.Tienda:
			StateManager.Instance.LoadLevel("Tienda");
			break;
		case EOpcionesBarraMenu.Opciones:
			StateManager.Instance.LoadLevel("Opciones");
			break;
		}
	}
}
