/*
 * Looks up localized strings by key in the dictionary held by Config, through a lazily created
 * singleton component that survives scene loads. Keys are lower-cased before lookup, so callers
 * may pass any case. Missing keys are logged as warnings and returned wrapped as [*key*], so they
 * stand out on screen.
 */
using System;

using UnityEngine;

public class I18N : MonoBehaviour {
 
 
	
	#region singleton
	private static I18N _instancia = null;
	
	/// <summary>
	/// The first call creates the host GameObject and marks it DontDestroyOnLoad, so later scenes
	/// reuse the same instance.
	/// </summary>
	public static I18N ObtenerI18N()
	{
		if (_instancia == null)
		{
			GameObject singleton = new GameObject();
			DontDestroyOnLoad(singleton);
			_instancia = singleton.AddComponent<I18N>();
			singleton.name = "SingletonI18N";
		}
		return _instancia;
	}
	#endregion singleton
	
	
	
	// estático para mayor comodidad y uso
	public static string GetString( string clave ) {
		return ObtenerI18N()._GetString(clave);
	}
	
	
	// método para I18N que no queremos que sea estático
	private string _GetString( string clave ) {
		clave = clave.ToLower();
		if ( Config.Diccionario!=null && Config.Diccionario.ContainsKey( clave ) ) {
			return Config.Diccionario[clave];
		}
		else {
			PRINOTRADebug.LogWarning( "Solicitada una cadena no registrada :'" + clave + "'" );
			return "[*" + clave  + "*]";
		}
	}
	
	// estático para mayor comodidad y uso
	public static string GetStringCap( string clave ) {
		return ObtenerI18N()._GetStringCap(clave);
	}
	
	
	// método para I18N que no queremos que sea estático
	private string _GetStringCap( string clave ) {
		clave = clave.ToLower();
		if ( Config.Diccionario!=null && Config.Diccionario.ContainsKey( clave ) ) {
			string tmp = Config.Diccionario[clave];
			// Upper-cases only the first character of the stored text, e.g. "jugar partido"
			// becomes "Jugar partido".
			return Char.ToUpper(tmp[0])+tmp.Substring(1);
		}
		else {
			PRINOTRADebug.LogWarning( "Solicitada una cadena no registrada :'" + clave + "'" );
			return "[*" + clave  + "*]";
		}
	}
	
	/// <summary>
	/// Unlike GetString, this neither logs nor creates the singleton, so it can check a key before
	/// looking it up.
	/// </summary>
	public static bool ExisteCadena( string clave ) {
		clave = clave.ToLower();
		return Config.Diccionario!=null && Config.Diccionario.ContainsKey( clave );
	}
	
	
}
