/// <summary>
/// Pairs an image path with a version number for remote texture loading.
/// </summary>
public class ImagenCacheable {

    public string ruta;
    public int version;

}
