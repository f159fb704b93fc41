// Ajustes de la variante IXRIVIO; en esta compilacion (BALF) son los de BALF_Settings.
public class IXRIVIO_Settings
{
	public static readonly IXRIVIO_Settings Instance = new IXRIVIO_Settings();

	public string Franquicia
	{
		get { return BALF_Settings.Instance.Franquicia; }
	}

	public string GetVersionShort()
	{
		return BALF_Settings.Instance.GetVersionString(false);
	}
}
