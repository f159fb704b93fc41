// Error o mensaje de una respuesta del servidor (y mensajes localizados de Config); codigo 0 es OK.
public class ErrorRedBase {

    public int codigo;
    public string titulo;
    public string mensaje;
    public ImagenCacheable imagen;
    public EErroresEspeciales tipoespecial;

    public bool isOK {
        get { return codigo == 0; }
    }

    public ErrorRedBase Clonar ()
    {
        return (ErrorRedBase)MemberwiseClone();
    }

    public static ErrorRedBase CrearOK ()
    {
        return new ErrorRedBase();
    }
}
