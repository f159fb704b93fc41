/// <summary>
/// Seven menu-bar options, Home through Opciones, valued 0 to 6.
/// </summary>
public enum EOpcionesBarraMenu {
	Home,
	Carrera,
	Retos,
	Crafting,
	Propiedades,
	Tienda,
	Opciones
}
