/*
 * Drives the menu bar's look. On each enable it waits until the player's level is nonzero. It then
 * highlights the button matching opcionActual and dims the rest, and hides Propiedades and
 * Crafting when BloqueoSubsecciones does not allow them. Finally it loads the club icon once
 * Config.CDN has a value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class BarraMenuBehavior : MonoBehaviour
{
	// Estado del botón
	public EOpcionesBarraMenu opcionActual;

	// Botones del menú
    public GameObject btnHome;
    public GameObject btnRetos;
	public GameObject btnCarrera;
	public GameObject btnPropiedades;
	public GameObject btnCrafting;
	public GameObject btnTienda;
	public GameObject btnOpciones;
	
	// Fuentes del menú
	public UIFont fuenteActual;
	public UIFont fuenteResto;
	
	public UIRemoteTexture spIconoClub;
	
	/// <summary>
	/// Holds whichever bar ran Awake last; a later bar overwrites it.
	/// </summary>
	public static BarraMenuBehavior barraActual = null;
	
	public void Awake()
	{
        barraActual = this;
	}
	
    void OnEnable()
    {
        StartCoroutine(ActualizarBarra());
    }
	
	public IEnumerator ActualizarBarra()
	{
		yield return new WaitForEndOfFrame();
		
		// Polls once a second, so the buttons are styled only after the level is nonzero.
		while(DatosJugador.Jugador.recursos.nivel == 0)
        {
            yield return new WaitForSeconds(1f);
        }
		
		AplicarEstado(opcionActual == EOpcionesBarraMenu.Home, btnHome, true);
		AplicarEstado(opcionActual == EOpcionesBarraMenu.Retos, btnRetos, true);
		AplicarEstado(opcionActual == EOpcionesBarraMenu.Carrera, btnCarrera, true);
		AplicarEstado(opcionActual == EOpcionesBarraMenu.Propiedades, btnPropiedades, BloqueoSubsecciones.CheckPermitido(BloqueoSubsecciones.SeccionesBloqueables.propiedades));
		AplicarEstado(opcionActual == EOpcionesBarraMenu.Crafting, btnCrafting, BloqueoSubsecciones.CheckPermitido(BloqueoSubsecciones.SeccionesBloqueables.crafting));
		AplicarEstado(opcionActual == EOpcionesBarraMenu.Tienda, btnTienda, true);
		AplicarEstado(opcionActual == EOpcionesBarraMenu.Opciones, btnOpciones, true);
        // Each enable runs the whole sequence again, including the icon load.
        StartCoroutine(CargaIconoClub());
	}
    
    IEnumerator CargaIconoClub()
    {
        // Polls every half second until the CDN base is set; if escudomenu is null, no icon is
        // loaded.
        while(string.IsNullOrEmpty(Config.CDN))
        {
            yield return new WaitForSeconds(0.5f);
        }
        
        if(Config.Imagenes.escudomenu!=null)
            spIconoClub.LoadTexture(Config.CDN, Config.Imagenes.escudomenu);
    }
	
	/// <summary>
	/// estado picks the highlighted look; accesible false hides the button instead and skips all
	/// styling.
	/// </summary>
	void AplicarEstado(bool estado, GameObject boton, bool accesible)
	{
		if(boton == null)
			return;
            
        if (!accesible)
        {
            // Hiding is deferred to the end of the frame through a coroutine rather than done at
            // once.
            StartCoroutine(DisableBotones(boton));
            return;
        }
	
		
		NGUITools.SetActive(boton, true);
		UILabel objLab = boton.GetComponentInChildren<UILabel>();
		UISlicedSprite objSprite = boton.GetComponentInChildren<UISlicedSprite>();
		
		if(objLab != null)
		{
			// Selected: fuenteActual at full alpha. Others: fuenteResto at half alpha.
			objLab.font = estado ? fuenteActual : fuenteResto;
			objLab.alpha = estado ? 1f: 0.5f;
		}
		
		if(objSprite != null)
		{
			objSprite.alpha = estado ? 1f: 0.5f;
		}
	}
    
    IEnumerator DisableBotones(GameObject boton)
    {
        yield return new WaitForEndOfFrame();
        NGUITools.SetActive(boton, false);       
    }
}
