/*
 * Season summary panel. It shows the season number, the last match played with scores, names and
 * shields, the league description, and the player's position and points outside cup mode. The play
 * button is hidden here, prizes are handled by the controller, and leaving the league goes through
 * a confirmation message.
 */
using System;
using UnityEngine;
using Clasificacion = Liga.Division;

public class WidgetsLigaTemporada : PanelLiga
{
	public UILabel lbTemporada;
	public UILabel lbPosicion;
	public UILabel lbPuntos;
	public WidgetsPartidoLiga ultimoPartido;
	public UILabel lbDescripcion;

	public GameObject btnAbandonar;

	public override void Asignar(Liga liga, GUILigas ctrl)
	{
		base.Asignar(liga, ctrl);
		Actualizar();
	}

	public override void Actualizar()
	{
		// Returns before changing any label if the player's team is not in the league.
		EquipoLiga equipo = ligaActual.GetMio();
		if (equipo==null)
		{
			Debug.Log("No encuentro mi equipo en la liga");
			return;
		}

		// In cup mode the description becomes a fixed text, and the position and points labels are
		// not updated.
		bool esCopa = ligaActual.tocacopa;

		lbTemporada.text = string.Format(I18N.GetString("ligas_temporada"), ligaActual.temporada.ToString()).ToUpper();

		if (ligaActual.ultimopartido!=null)
		{
			NGUITools.SetActive(ultimoPartido.EquipoDerecho.ecEscudo.gameObject, true);
			NGUITools.SetActive(ultimoPartido.EquipoIzquierdo.ecEscudo.gameObject, true);

			// The score goes into the left side's result label as one string, for example "2 - 1".
			ultimoPartido.EquipoIzquierdo.lbResultado.text = ligaActual.ultimopartido.r1.ToString() + " - " + ligaActual.ultimopartido.r2.ToString();
			// The player's own team shows the account's team name. Any other team shows its rival
			// name.
			ultimoPartido.EquipoIzquierdo.lbNombre.text = (ligaActual.ultimopartido.equipoAnfitrion.mio)? Config.Cuenta.equipoactual.nombreequipo : ligaActual.ultimopartido.equipoAnfitrion.rival.nombreequipo;
			// Shield source order: the player's own shield, then the rival's image, then its JSON.
			// If neither is set, the shield is left as it was.
			if (ligaActual.ultimopartido.equipoAnfitrion.mio)
				ultimoPartido.EquipoIzquierdo.ecEscudo.ConfigurarMiEscudo();
			else if (ligaActual.ultimopartido.equipoAnfitrion.rival.imagenescudo!=null)
				ultimoPartido.EquipoIzquierdo.ecEscudo.Configurar(ligaActual.ultimopartido.equipoAnfitrion.rival.imagenescudo);
			else if (ligaActual.ultimopartido.equipoAnfitrion.rival.jsonescudo!=null)
				ultimoPartido.EquipoIzquierdo.ecEscudo.Configurar(ligaActual.ultimopartido.equipoAnfitrion.rival.jsonescudo);

			ultimoPartido.EquipoDerecho.lbNombre.text = (ligaActual.ultimopartido.equipoVisitante.mio)? Config.Cuenta.equipoactual.nombreequipo : ligaActual.ultimopartido.equipoVisitante.rival.nombreequipo;
			if (ligaActual.ultimopartido.equipoVisitante.mio)
				ultimoPartido.EquipoDerecho.ecEscudo.ConfigurarMiEscudo();
			else if (ligaActual.ultimopartido.equipoVisitante.rival.imagenescudo!=null)
				ultimoPartido.EquipoDerecho.ecEscudo.Configurar(ligaActual.ultimopartido.equipoVisitante.rival.imagenescudo);
			else if (ligaActual.ultimopartido.equipoVisitante.rival.jsonescudo!=null)
				ultimoPartido.EquipoDerecho.ecEscudo.Configurar(ligaActual.ultimopartido.equipoVisitante.rival.jsonescudo);
		}
		else
		{
			// With no last match, the shields are hidden and the labels blanked.
			NGUITools.SetActive(ultimoPartido.EquipoDerecho.ecEscudo.gameObject, false);
			NGUITools.SetActive(ultimoPartido.EquipoIzquierdo.ecEscudo.gameObject, false);
			
			ultimoPartido.EquipoIzquierdo.lbResultado.text = string.Empty;
			ultimoPartido.EquipoIzquierdo.lbNombre.text = string.Empty;
			ultimoPartido.EquipoDerecho.lbNombre.text = string.Empty;
		}

		lbDescripcion.text = (esCopa)? I18N.GetString("retos_copa_descripcion").ToUpper() : ligaActual.descripcion;

		if (!esCopa)
		{
			lbPosicion.text = equipo.posicion.ToString();
			lbPuntos.text = equipo.p.ToString();
		}

		// The abandon button is optional, and this panel hides it whenever it is assigned.
		if (btnAbandonar!=null)
			NGUITools.SetActive(btnAbandonar, false);
	}

	public override void ConfigurarBotonJugar(BotonJugarLiga btnJugar)
	{
		NGUITools.SetActive(btnJugar.goBotonJugar, false);
	}
	
	public void OnPremios()
	{
		Controlador.OnPremios();
	}
	
	public void OnAbandonar()
	{
		// The confirmation is queued only if the message exists. Its callback leaves the league
		// only when accepted.
		ErrorRedBase errorrb = Config.Localizacion.GetMensaje("ligas_confirmacionabandono");
		if (errorrb != null)
			ColaMensajes.EncolarMensajeBasicoServerConfirmacion(errorrb, OnAbandonarRealmente);
	}
	
	public void OnAbandonarRealmente(bool aceptar)
	{
		if (!aceptar)
			return;
		
		Controlador.OnAbandonar();
	}
}
