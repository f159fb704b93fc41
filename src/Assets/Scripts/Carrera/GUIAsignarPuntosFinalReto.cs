/*
 * An empty UI state that adds nothing to the GUIEstadoBase behaviour it inherits.
 */
using UnityEngine;

public class GUIAsignarPuntosFinalReto : GUIEstadoBase {		
}
