using UnityEngine;

// El estado "GUIFans" que nombran GUIPrincipal, GUIOpciones y las visitas: la lista de fans del jugador.
// Cada fila es un WidgetFan; su Master (un objeto de la fila) sabe su fan y atiende OnFavorito, OnVisitar y OnRetar.
public class GUIFans : GUIEstadoBase {

	public UIGrid grFans;
	public GameObject PrefabFan;
	public string EstadoRetorno;

	private bool cargando = false;

	public override void BeginState ()
	{
		base.BeginState ();
		DatosJugador.ActualizarFans ();
		cargando = true;
	}

	public override void Update ()
	{
		base.Update ();
		if (cargando && !DatosJugador.ObtenerDatosJugador ().ResolviendoPeticiones) {
			cargando = false;
			foreach (Transform hijo in grFans.transform) {
				Destroy (hijo.gameObject);
			}
			if (DatosJugador.Jugador.fans == null) return;	// el servidor no dio la lista: queda su mensaje
			foreach (Fan fan in DatosJugador.Jugador.fans.fans) {
				GameObject fila = NGUITools.AddChild (grFans.gameObject, PrefabFan);
				fila.name = fan.idpersonaje.ToString ();
				WidgetFan widget = fila.GetComponent<WidgetFan> ();
				widget.nombre.text = fan.nombre;
				widget.nivel.text = fan.nivel.ToString ();
				NGUITools.SetActive (widget.estrella.gameObject, fan.fav != 0);
				FilaFan master = widget.Master.AddComponent<FilaFan> ();
				master.fan = fan;
				master.widget = widget;
			}
			grFans.repositionNow = true;
		}
	}

	public void OnCerrar ()
	{
		StateManager.Instance.currentState = EstadoRetorno;
	}

	public class FilaFan : MonoBehaviour {

		public Fan fan;
		public WidgetFan widget;

		void OnFavorito ()
		{
			fan.fav = fan.fav != 0 ? 0 : 1;
			NGUITools.SetActive (widget.estrella.gameObject, fan.fav != 0);
		}

		void OnVisitar ()
		{
			PlayerPrefs.SetInt ("idpersonaje_fan_visitar", fan.idpersonaje);
			Tip.GotoSeccion ("Home", "GUIPreparandoVisita", string.Empty);
		}

		void OnRetar ()
		{
			Retos.LimpiarDatos ();
			Retos.RivalSeleccionado = fan.GenerarRival ();
			PlayerPrefs.SetString ("StateManager_InitialState", "GUISeleccionarRival");
			StateManager.Instance.LoadLevel ("Retos");
		}
	}
}
