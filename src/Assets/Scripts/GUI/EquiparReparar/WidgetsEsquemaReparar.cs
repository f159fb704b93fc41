/*
 * Inspector-serialized widgets for the repair diagram: a container, a fading background and one
 * icon per repairable inventory slot.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WidgetsEsquemaReparar {

	public GameObject Contenedor;
	public TweenAlpha AnimFondo;

	public List<WidgetTrozoReparable> trozos;

	[System.Serializable]
	public class WidgetTrozoReparable {
		public EInventarioSlot slot;
		public UISprite spIcono;
	}
}
