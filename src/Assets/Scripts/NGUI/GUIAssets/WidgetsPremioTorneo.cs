/*
 * Fills one prize row with its rank range label and its reward block, taken from a
 * Torneos.PremioTorneo.
 */
using UnityEngine;

public class WidgetsPremioTorneo : MonoBehaviour {
	
	public WidgetsElementoPremioTorneo widgets;
	public Torneos.PremioTorneo premioActual;
	
	public void Asignar(Torneos.PremioTorneo _premio)
	{
		// Equal bounds use the single-rank format, for example 1 and 1. Equality is checked first,
		// so 0 and 0 also land here. A posmax of 0 means an open-ended range from posmin upward.
		// Anything else is shown as a range.
		if ( _premio.posmin== _premio.posmax ) {
			widgets.lbRango.text = string.Format ( I18N.GetString ("torneos_premios_formatorangounico") , _premio.posmin.ToString () );
		} else {
			if ( _premio.posmax == 0 ) {
				widgets.lbRango.text = string.Format ( I18N.GetString ("torneos_premios_formatorangoindefinidomax") , _premio.posmin.ToString () );
			} else {
				widgets.lbRango.text = string.Format ( I18N.GetString ("torneos_premios_formatorangos") , _premio.posmin.ToString () , _premio.posmax.ToString () );
			}
		}
		
		widgets.rRecompensas.Configurar ( _premio.escudos , _premio.creditos , _premio.fama , _premio.objetos , _premio.materiales );
	}
}

[System.Serializable]
public class WidgetsElementoPremioTorneo {
	public UILabel lbRango;
	
	public UIBloqueRecompensas rRecompensas;
}
