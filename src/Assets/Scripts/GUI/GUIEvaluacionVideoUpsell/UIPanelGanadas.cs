/*
 * Toggles each slot between its won and lost sprite. Slots whose index is below ganadas show won,
 * so ganadas 2 of 5 gives two won and three lost.
 */
using UnityEngine;

public class UIPanelGanadas : MonoBehaviour {
	
	[System.Serializable]
	public class Jugada {
		public GameObject SpriteGanada;
		public GameObject SpritePerdida;
	}
	
	public Jugada[] ListadoSprites;
	
	public void Actualizar(int ganadas) {
		for (int i = 0; i < ListadoSprites.Length; i++) {
			bool ganada = i < ganadas;
			NGUITools.SetActive(ListadoSprites[i].SpriteGanada, ganada);
			NGUITools.SetActive(ListadoSprites[i].SpritePerdida, !ganada);
		}
	}
}
