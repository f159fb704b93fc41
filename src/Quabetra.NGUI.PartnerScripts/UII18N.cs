/*
 * Localizes the UIWidget on the same object: labels receive the translated text, and sprites
 * receive the translated string as their sprite name. Every instance adds itself to a static list
 * on Awake and leaves it on OnDestroy, so LocalizeAll can refresh all live instances at once. Each
 * one also localizes itself on Start and on a Localization message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(UIWidget))]
public class UII18N : MonoBehaviour 
{
	// siempre habra un único lugar donde guardar esto
	private static List<UII18N> _instanced;
	
	public string key;
	public ECapitalizacionCadena estilo = ECapitalizacionCadena.PrimeraMayuscula;
	
	void OnLocalize(Localization loc) { Localize(); }
	
	
	public static void LocalizeAll() {
		if (_instanced != null) {
            foreach (UII18N utf in _instanced) {
				utf.Localize();
			}
			
		}
	}
	
	void Awake() {
		// inicializamos la lista la primera pasada
		if( _instanced == null ) {
			_instanced = new List<UII18N>();
		}
		_instanced.Add(this);
	}
	
	void OnDestroy() {
		// protección
		if (!Application.isPlaying)
			return;
		
		if( _instanced != null )
			_instanced.Remove(this);
	}
	
	void Start()
	{
		Localize();
	}
	
	public void Localize()
	{
		
		UIWidget widget = GetComponent< UIWidget >() as UIWidget;
		
		UILabel label	= widget as UILabel;
		UISprite sprite	= widget as UISprite;
		
		// If no key was specified, use the label's text as the key
		if(string.IsNullOrEmpty(key) && label != null) {
			key = label.text;
		}
		
		// With neither key nor label text, the GameObject name serves as the key.
		string key_value = string.IsNullOrEmpty (key) ? widget.name : key;
		string value = string.Empty;
		switch (estilo)
		{
		case ECapitalizacionCadena.PrimeraMayuscula :
			value = I18N.GetStringCap(key_value);
			break;
		case ECapitalizacionCadena.TodoMayusculas :
			value = I18N.GetString(key_value).ToUpper();
			break;
		case ECapitalizacionCadena.TodoMinusculas :
			value = I18N.GetString(key_value);
			break;
		case ECapitalizacionCadena.TalCual :
			value = I18N.GetString(key_value);
			break;
		default:
			break;
		}
		if ( label != null )
		{
			label.text = value;
		}
		else if( sprite != null )
		{
			sprite.spriteName = value;
			sprite.MakePixelPerfect();
		}
	}
}
