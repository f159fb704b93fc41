/// <summary>
/// Clase que describe una receta para fabricar un material
/// </summary>
public class RecetaMaterial : Receta
{
}
