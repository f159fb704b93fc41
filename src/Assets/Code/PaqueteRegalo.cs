using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Crea el GameObject y lo coloca donde toca.
/// </summary>
public class PaqueteRegalo : MonoBehaviour 
{
	public List<Renderer> partesCaja;

	public List<Renderer> partesLazo;

	public GameObject PrefabHud;

	public float speed = 10f;

	public bool isColocando = true;

	public static float alturaBase = 0.5f;
	public static float profundidadBase = -6f;

	/// <summary>
	/// Both tables are read with the same random index, so they must keep the same length. Entry i
	/// of coloresLazo pairs with entry i of coloresCaja.
	/// </summary>
	private static Color[] coloresCaja = new Color[] { new Color(1f, 0.79f, 0.38f), new Color(0.21f, 0.84f, 1f), new Color(1f, 0.21f, 0.41f), new Color(0.27f, 0.27f, 0.27f), new Color(0.27f, 0.27f, 0.27f), new Color(0.27f, 0.27f, 0.27f) };
	private static Color[] coloresLazo = new Color[] { new Color(0.4f, 0.4f, 0.4f), new Color(0.4f, 0.4f, 0.4f), new Color(0.4f, 0.4f, 0.4f), new Color(1f, 0.8f, 0.29f), new Color(0f, 0.78f, 1f), new Color(0.57f, 1f, 0.4f) };

    /// <summary>
    /// Encomendar la caída del paquete
    /// </summary>
	void Start () 
	{
		// The integer Random.Range excludes its maximum, so the index stays inside both tables.
		int colorind = Random.Range(0, coloresCaja.Length);

		Color cCaja = coloresCaja[colorind];
		Color cLazo = coloresLazo[colorind];
		foreach(Renderer r in partesCaja)
		{
			// Renderer.materials returns per-renderer instances, so recolouring one package leaves
			// the shared materials untouched.
			foreach(Material m in r.materials)
			{
				m.color = cCaja;
			}
		}

		foreach (Renderer r in partesLazo)
		{
			foreach(Material m in r.materials)
			{
				m.color = cLazo;
			}
		}

		isColocando = true;
		TweenPosition tw = GetComponent<TweenPosition>();
        if (tw != null)
        {
            // The package falls from its spawn position straight down to alturaBase, keeping x and
            // z.
            tw.from = transform.position;
            tw.to = new Vector3(transform.position.x, alturaBase, transform.position.z);
            tw.PlayForward();
        }
	}

    /// <summary>
    /// Marca la caída como completada y lanza la animación de standby del paquete
    /// </summary>
	void CaidaCompletada()
	{
		// Standby loops only while isColocando is false, so the flag must be cleared before the
		// loop starts.
		isColocando = false;

		PlayAnimacionStandby();
	}

    /// <summary>
    /// Envía al paquete a abrirse. Espera unos instantes y después espera al resultado de un callback.
    /// </summary>
    /// <param name="cbAbrir">Delegado al mando cuando termine</param>
    /// <param name="regalo">regalo que pasamos al delegado</param>
	public void PlayAnimacionAbrir(Abrir cbAbrir, Regalo regalo)
	{
		Animation anims = GetComponent<Animation>();
		if(anims != null)
		{
			// Stopping by name works because Standby is started by name in PlayAnimacionStandby.
			StopCoroutine("Standby");

			anims.Play("abriendose");
			// The callback waits the full clip length. Without an Animation component, the
			// callback is never called.
			StartCoroutine(CallbackApertura(anims.GetClip("abriendose").length, cbAbrir, regalo));
		}
	}

    /// <summary>
    /// Caballback llamado cuando la animación termina
    /// </summary>
    /// <param name="time">tiempo que esperar antes del Callback</param>
    /// <param name="cbAbrir">delegado al que enviamos el regalo para después mostrar por pantalla</param>
    /// <param name="regalo">regalo que contiene el paquete</param>
    /// <returns>Rutina</returns>
	IEnumerator CallbackApertura(float time, Abrir cbAbrir, Regalo regalo)
	{
		yield return new WaitForSeconds(time);

		if(cbAbrir != null)
		{
			cbAbrir(regalo);
		}
	}

    /// <summary>
    /// Envía a este paquete a realizar la rutina de standby, volviéndose a realizar de forma aleatoria si sigue en el mismo estado.
    /// </summary>
	public void PlayAnimacionStandby()
	{
		Animation anims = GetComponent<Animation>();
		StartCoroutine("Standby", anims);
	}

    /// <summary>
    /// lanza la animación predetermianda, espera de forma aleatoria y la vuelve a lanzar si el paquete sigue en el mismo estado.
    /// </summary>
    /// <param name="animaciones">animación que lanzar</param>
    /// <returns>rutina</returns>
	IEnumerator Standby(Animation animaciones)
	{
		// A random start delay of 0.1 to 1 s keeps packages created together from shaking in step.
		yield return new WaitForSeconds(Random.Range(0.1f, 1.0f));

		while(!isColocando)
		{
			if(animaciones != null)
			{
				animaciones.Play("temblor");
			}
			yield return new WaitForSeconds(2f);
		}
	}

    /// <summary>
    /// Monta el HUD del paquete de regalo
    /// </summary>
    /// <param name="parent">padre del objeto que creamos</param>
    /// <param name="CamaraHUD">cámara que envía el objeto a sus coordenadas de pantalla</param>
    /// <param name="CamaraEscena"></param>
    /// <param name="Master">estado principal</param>
    /// <param name="regalo">regalo para enviar al objeto creado</param>
	public void CrearHud(GameObject parent, Camera CamaraHUD, Camera CamaraEscena, GUIPrincipal Master, Regalo regalo)
	{
		
		GameObject go = NGUITools.AddChild(parent, PrefabHud);
		
		UnitHUD uh = go.GetComponent<UnitHUD>();
        if (uh != null)
        {
            uh.GameCamera = CamaraEscena;
            uh.target = gameObject.transform;
        }

		HudRegaloHome hrh = go.GetComponent<HudRegaloHome>();
		if(hrh != null)
		{
			hrh.Paquete = this;
			hrh.Master = Master;
			hrh.regalo = regalo;
		}
	}

    public delegate void Abrir(Regalo regalo);
}
