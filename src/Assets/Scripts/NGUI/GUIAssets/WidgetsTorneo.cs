/*
 * Card for one tournament. It shows the name, the icon, and the position and points once the
 * tournament has started. Before it finishes, the card lists the entry requirements coloured by
 * whether they are met, plus a countdown. After it finishes, the card shows the player's prize.
 * OnPremios forwards the tournament to the selection screen's controller.
 */
using UnityEngine;

public class WidgetsTorneo : MonoBehaviour {
	
	public WidgetsPiezaTorneo widgets;
	public GUISeleccionarTorneo Controlador;
	
	public Torneos.Torneo torneoActual;
	
	public void Asignar(Torneos.Torneo _tor)
	{
		torneoActual = _tor;
		widgets.lbNombre.text = _tor.nombre;
			
		if (_tor.imagen != null)
			widgets.spIcono.LoadTexture(Config.CDN, _tor.imagen);
		
		if (torneoActual.comenzado) {
			// A value of 0 is shown as "-". The N0 format adds group separators, for example
			// 12,345.
			widgets.lbPosicion.text = (_tor.posicion != 0) ? _tor.posicion.ToString("N0") : "-";
			widgets.lbPuntos.text = (_tor.puntos != 0) ? _tor.puntos.ToString("N0") : "-";
			
			// These indicators change only once the tournament has started. Otherwise they keep
			// their previous state.
			NGUITools.SetActive(widgets.dtARecoger, _tor.finalizado);
			NGUITools.SetActive(widgets.dtEnMarcha, !_tor.finalizado);
		}
		
		if (!_tor.finalizado)
		{
			string requisitos = string.Empty;
			
			foreach (Torneos.RequisitoTorneo req in _tor.requisitos)
			{
				// NGUI colour tags wrap each requirement, with one colour for unmet and another
				// for met. "[-]" ends the colour, and each requirement sits on its own line.
				if (!req.cumplido)
					requisitos += "[E75262]" + req.texto + "[-]\n";
				else
					requisitos += "[82BB5A]" + req.texto + "[-]\n";
			}
			
			widgets.lbRequisitos.text = requisitos;
			
			// The "00" format pads to two digits, so 5 becomes "05".
			widgets.lbDias.text = _tor.dias.ToString("00");
			widgets.lbHoras.text = _tor.horas.ToString("00");
			widgets.lbMins.text = _tor.minutos.ToString("00");
		}
		else
		{
			Torneos.PremioTorneo prem = _tor.GetPremio();
			if (prem!=null)
				widgets.brTusPremios.Configurar(prem.escudos, prem.creditos, prem.fama, prem.objetos, prem.materiales);
			else
				widgets.brTusPremios.Configurar(0, 0, 0, null, null);
		}
	}

	public void OnPremios()
	{
		Controlador.OnPremios(torneoActual);
	}
}

[System.Serializable]
public class WidgetsPiezaTorneo {
	public UILabel lbNombre;
	public UILabel lbDias;
	public UILabel lbHoras;
	public UILabel lbMins;
	
	public UILabel lbPosicion;
	public UILabel lbPuntos;

	public UILabel lbRequisitos;
	
	public UIRemoteTexture spIcono;
	
	public GameObject dtEnMarcha;
	public GameObject dtARecoger;

	public UIBloqueRecompensas brTusPremios;
}
