using UnityEngine;

/// <summary>
/// Modelo con una malla por pose (hijos con el nombre de la pose): deja visible solo la pedida.
/// </summary>
public class MeshSelector : MonoBehaviour {
	
	public void SetMesh(string pose) {
		if (string.IsNullOrEmpty(pose)) return;
		Transform elegido = transform.Find(pose);
		if (elegido == null) return;
		foreach (Transform hijo in transform) {
			hijo.gameObject.SetActive(hijo == elegido);
		}
	}
}
