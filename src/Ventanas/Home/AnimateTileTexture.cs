using UnityEngine;
using System.Collections;

/// <summary>
/// Video de la tele de la casa: reproduce una textura con los fotogramas en rejilla (Columnas x Filas),
/// moviendo el offset del material del renderer.
/// </summary>
public class AnimateTileTexture : MonoBehaviour
{
	public int Columnas = 4;
	public int Filas = 4;
	public float FramesPorSegundo = 10f;

	public Texture2D PlayTexture;

	private Texture _texturaOriginal;
	private bool _reproduciendo;

	public void Play()
	{
		Material material = renderer.material;
		if (!_reproduciendo)
			_texturaOriginal = material.mainTexture;
		material.mainTexture = PlayTexture;
		material.mainTextureScale = new Vector2(1f / Columnas, 1f / Filas);
		_reproduciendo = true;
		StopCoroutine("RutinaAnimar");
		StartCoroutine("RutinaAnimar");
	}

	public void Stop()
	{
		StopCoroutine("RutinaAnimar");
		if (_reproduciendo)
		{
			Material material = renderer.material;
			material.mainTexture = _texturaOriginal;
			material.mainTextureScale = new Vector2(1f, 1f);
			material.mainTextureOffset = Vector2.zero;
		}
		_reproduciendo = false;
	}

	private IEnumerator RutinaAnimar()
	{
		int frame = 0;
		while (true)
		{
			int columna = frame % Columnas;
			int fila = frame / Columnas;
			// Las filas se cuentan desde arriba, y el offset desde abajo
			renderer.material.mainTextureOffset = new Vector2((float)columna / Columnas, 1f - (float)(fila + 1) / Filas);
			frame = (frame + 1) % (Columnas * Filas);
			yield return new WaitForSeconds(1f / FramesPorSegundo);
		}
	}
}
