/*
 * Fills one item card used by both the equip and repair lists, chosen by isEquipar, and forwards
 * its buttons to the panel controller. ActualizarComponenteSlot(Item) stores the item and redraws.
 * The parameterless overload redraws the stored item, so it needs a prior call with an item. Both
 * modes show the name, icon and up to three stat bonuses, and the equipped state toggles the
 * border and the break button. Equip mode adds the level lock and a corner wear icon. Repair mode
 * adds the repair cost, durability text and a background by wear state.
 */
using UnityEngine;

public class ItemEquipableReparableController : MonoBehaviour
{

	public WidgetsObjeto widgets;
	public PanelEquiparRepararController panelEquiparRomper;

	public bool isEquipar;

	private Item objetoMostrado;

	public void ActualizarComponenteSlot(Item objeto)
	{
		this.objetoMostrado = objeto;
		this.ActualizarComponenteSlot();
	}

	public void ActualizarComponenteSlot()
	{
		this.widgets.lbNombre.text = objetoMostrado.nombre;

		if (objetoMostrado.imagen != null)
		{
			widgets.spIconoItem.LoadTexture(Config.CDN, objetoMostrado.imagen);
		}
		DatoIncremento incremento;
		// Indices 0 to 2 feed the three bonus rows; a null result hides that row.
		incremento = objetoMostrado.GetIncremento(0);
		if (incremento != null)
		{
			NGUITools.SetActive(widgets.Incremento1, true);
			// Non-negative bonuses get a plus sign: 5 shows +5, 0 shows +0, -3 shows -3.
			this.widgets.lbIncremento1.text = ((incremento.Mejora >= 0) ? "+" : string.Empty) + incremento.Mejora;
			// The sprite name is built from the attribute, so an icon sprite must exist for each
			// attribute value.
			this.widgets.spIncremento1.spriteName = "icono-habilidad-" + incremento.Atributo;
		}
		else
		{
			NGUITools.SetActive(widgets.Incremento1, false);
		}
		incremento = objetoMostrado.GetIncremento(1);
		if (incremento != null)
		{
			NGUITools.SetActive(widgets.Incremento2, true);
			this.widgets.lbIncremento2.text = ((incremento.Mejora >= 0) ? "+" : string.Empty) + incremento.Mejora;
			this.widgets.spIncremento2.spriteName = "icono-habilidad-" + incremento.Atributo;
		}
		else
		{
			NGUITools.SetActive(widgets.Incremento2, false);
		}
		incremento = objetoMostrado.GetIncremento(2);
		if (incremento != null)
		{
			NGUITools.SetActive(widgets.Incremento3, true);
			this.widgets.lbIncremento3.text = ((incremento.Mejora >= 0) ? "+" : string.Empty) + incremento.Mejora;
			this.widgets.spIncremento3.spriteName = "icono-habilidad-" + incremento.Atributo;
		}
		else
		{
			NGUITools.SetActive(widgets.Incremento3, false);
		}

		// PA QUI LAS COSAS QUE CAMBIAN SEGÚN ESTÉ EQUIPADO O NO
		bool equipado = DatosJugador.Jugador.equipo.GetEquipado(objetoMostrado);
		NGUITools.SetActive(widgets.spBordeElegido.gameObject, equipado);
		// The break button shows only on items that are not equipped.
		NGUITools.SetActive(widgets.btnRomper, !equipado);

		if (this.isEquipar)
		{
			NGUITools.SetActive(this.widgets.btnEquipar.gameObject, !equipado);

			// Compared against the player's level, an item of level 10 for a level 8 player
			// disables the button, shows the lock and fills the required-level label.
			this.widgets.btnEquipar.GetComponent<UIImageButton>().isEnabled = !(this.objetoMostrado.nivel > DatosJugador.Jugador.recursos.nivel);

			NGUITools.SetActive(widgets.BloqueoNivel, this.objetoMostrado.nivel > DatosJugador.Jugador.recursos.nivel);
			this.widgets.lbNivelMinimoRequerido.text = I18N.GetString("nivel").ToUpper() + " " + this.objetoMostrado.nivel;

			// Deteriorado and the fallback broken state each set a corner sprite; Perfecto hides
			// the corner icon.
			if (objetoMostrado.GetEstadoDuracion() == EEstadoDuracion.Deteriorado)
			{
				this.widgets.spIconoRotura.spriteName = "icono-esquina-deteriodado";
			}
			else if (objetoMostrado.GetEstadoDuracion() == EEstadoDuracion.Perfecto)
			{
				NGUITools.SetActive(this.widgets.spIconoRotura.gameObject, false);
			}
			else
			{
				this.widgets.spIconoRotura.spriteName = "icono-esquina-destruido";
			}
		}
		else
		{
			// The repair button is hidden only for items in perfect state.
			NGUITools.SetActive(this.widgets.btnReparar.gameObject, !(objetoMostrado.GetEstadoDuracion() == EEstadoDuracion.Perfecto));

			// N0 prints the points with no decimals and with the current culture's thousands
			// separator.
			this.widgets.lbCosteReparar.text = objetoMostrado.ObtenerPuntosReparacion().ToString("N0");
			// Durability reads current/maximum, for example 40/100, and each branch below appends
			// the localized state in parentheses.
			this.widgets.lbEstadoRotura.text = objetoMostrado.duracionactual + "/" + objetoMostrado.duracionmaxima + " ";

			if (objetoMostrado.GetEstadoDuracion() == EEstadoDuracion.Deteriorado)
			{
				this.widgets.spFondo.spriteName = "bg-celda-grande-allo";
				this.widgets.lbEstadoRotura.text += "(" + I18N.GetStringCap("deteriorado") + ")";
				this.widgets.EstadoRotura.spriteName = "iconito-deteriodado";
			}
			else if (objetoMostrado.GetEstadoDuracion() == EEstadoDuracion.Perfecto)
			{
				this.widgets.spFondo.spriteName = "bg-celda-grande-negro";
				this.widgets.lbEstadoRotura.text += "(" + I18N.GetStringCap("perfecto") + ")";
				// Perfect items get their durability text greyed.
				this.widgets.lbEstadoRotura.color = new Color(0.6f, 0.6f, 0.6f, 1f);
				this.widgets.EstadoRotura.spriteName = "iconito-reparar";
			}
			else
			{
				this.widgets.spFondo.spriteName = "bg-celda-grande-rojo";
				this.widgets.lbEstadoRotura.text += "(" + I18N.GetStringCap("roto") + ")";
				this.widgets.EstadoRotura.spriteName = "iconito-roto";
			}
		}
	}

	public void OnRomper()
	{
		panelEquiparRomper.OnRomper(objetoMostrado);
	}

	public void OnEquipar()
	{
		// Same rule as the button's enabled state: equal levels are allowed, and a higher item
		// level queues an error instead.
		if (this.objetoMostrado.nivel <= DatosJugador.Jugador.recursos.nivel)
		{
			panelEquiparRomper.OnEquipar(objetoMostrado);
		}
		else
		{
			// The message from Clonar gets the item level placed into its {0} before queuing.
			ErrorRedBase error = Config.Localizacion.GetMensaje("equipar_nivelinsuficiente").Clonar();
			error.mensaje = string.Format(error.mensaje, this.objetoMostrado.nivel);
			ColaMensajes.EncolarMensajeBasicoServer(error);
		}
	}

	public void OnReparar()
	{
		panelEquiparRomper.OnReparar(objetoMostrado);
	}
}
