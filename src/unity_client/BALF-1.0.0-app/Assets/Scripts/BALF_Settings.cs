// Ajustes de la compilacion del cliente BALF (version, franquicia, tienda, entorno y servidor); DeveloperPanel los cambia.
public class BALF_Settings
{
	public static readonly BALF_Settings Instance = new BALF_Settings();

	public int VersionMajor = 1;
	public int VersionMinor = 2;
	public int VersionPatchLevel = 28;
	public int BuildNumber = 0;
	public string Franquicia = "balf";
	public bool IsKindle = false;
	public string NetEnviron = "release";
	public string MasterURL = string.Empty;
	public string SupportURL = "http://support.example/requests/mobile_api/create/";
	public string FacebookID = string.Empty;

	public string GetVersionString(bool full)
	{
		string version = string.Format("{0}.{1}.{2}", VersionMajor, VersionMinor, VersionPatchLevel);
		return full ? version + "." + BuildNumber : version;
	}
}
