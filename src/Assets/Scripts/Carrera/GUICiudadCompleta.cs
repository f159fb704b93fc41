/*
 * A UI state with no members of its own beyond those inherited from GUIEstadoBase.
 */
using UnityEngine;

public class GUICiudadCompleta : GUIEstadoBase {		
}
