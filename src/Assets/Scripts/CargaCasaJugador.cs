/*
 * Loads one house scene additively once player data is ready. Start, when AutoCargarAlArrancar is
 * set, or Recargar launches the CargaCasa coroutine. It polls until pending requests finish and
 * properties exist, then picks a 1-based house number and sets CasaCargada when the async load
 * completes.
 */
using UnityEngine;
using System.Collections;

public class CargaCasaJugador : MonoBehaviour
{
	public string[] CasasDisponibles;
	public bool CasaCargada;

	private AsyncOperation _loadOp;

	/// <summary>
	/// Numbers are 1-based and -1 means use the player's current skin; 3 loads CasasDisponibles[2],
	/// while 0 or a skin of 0 gives -1, which is clamped to index 0.
	/// </summary>
	public int casaACargar = -1;
	public bool AutoCargarAlArrancar = true;

	void Start()
	{
		if (AutoCargarAlArrancar)
		{
			this.Recargar();
		}
	}

	IEnumerator CargaCasa()
	{
		while(DatosJugador.ObtenerDatosJugador().ResolviendoPeticiones || DatosJugador.Jugador.propiedades == null)
		{
			yield return new WaitForSeconds(1f);
		}
		// Cleared before loading, so it reads false while a reload is in progress; with an empty
		// list it stays false.
		CasaCargada = false;
		if (CasasDisponibles.Length > 0)
		{
			int casaActual = casaACargar >= 0 ? casaACargar-1 : DatosJugador.Jugador.propiedades.GetCasaActualSkin() - 1;
			casaActual = (casaActual < 0) ? 0 : casaActual;
			string casa = CasasDisponibles[casaActual];
			_loadOp = Application.LoadLevelAdditiveAsync(casa);
			yield return _loadOp;
			CasaCargada = true;
		}
		yield return null;
	}

	float ProgresoCarga
	{
		get
		{
			return (_loadOp == null)
						? 0f
						: _loadOp.progress;
		}
	}

	public void Recargar()
	{
		this.StartCoroutine(CargaCasa());
	}
}
