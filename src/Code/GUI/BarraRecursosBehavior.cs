/*
 * Shows the player's resources. Awake asks DatosJugador to refresh resources when they are null or
 * all zero. OnEnable starts a loop that waits frame by frame for the player and resources to
 * exist. It then writes money, shields, energy, fame and level into labels once a second. Every
 * label and the slider are optional and skipped when unassigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class BarraRecursosBehavior : MonoBehaviour
{
	// Labels de recursos
	public UILabel ValorDinero;
	public UILabel ValorEscudos;
	public UILabel ValorEnergia;
	
	// GUI Experiencia y Nivel
	public UILabel ValorFama;
	public UISlider ObjetoFama;
	public UILabel ValorNivel;
	
	// Tiempo entre consultas
	public float IntervaloActualizacion = 5;
	
	public static BarraRecursosBehavior barraActual = null;
	
	private void Awake()
	{
		if(DatosJugador.Jugador!=null)
		{
			// Null and zeroed resources both trigger the same refresh.
			if(DatosJugador.Jugador.recursos==null)
			{
				DatosJugador.ActualizarRecursos();
			}
			else if(DatosJugador.Jugador.recursos.IsZero())
			{
				DatosJugador.ActualizarRecursos();
			}
		}
		
        barraActual = this;
        
	}

	/// <summary>
	/// Never ends by itself; it stops only when Unity stops the object's coroutines, for example
	/// when it is disabled.
	/// </summary>
	IEnumerator ActualizaCarteles()
	{
		while(true)
		{
			while (DatosJugador.Jugador==null)
			{
				yield return new WaitForEndOfFrame();
			}			
			while (DatosJugador.Jugador.recursos == null)
			{
				yield return new WaitForEndOfFrame();
			}
			
			Jugador_Recursos recursos = DatosJugador.Jugador.recursos;
			
			// Reposicionamos los indicadores de
			// los recursos
			if(ValorDinero!=null)
				ValorDinero.text = string.Format("{0:#,0}", recursos.dinero);		
			if(ValorEscudos!=null)
				ValorEscudos.text = recursos.escudos.ToString("N0");
			if(ValorEnergia!=null)
				ValorEnergia.text = recursos.energiaactual.ToString("N0")+"/"+recursos.energia.ToString("N0");
				
			// Controlamos cómputo actual para nivel y barra de progreso
			if(ObjetoFama!=null)
			{
				// Progress within the current level: fama 1500, famanivel 1000, famasnivel 2000
				// gives 500 / 1000 = 0.5.
				float currentFamaToNextLevel = (recursos.fama - recursos.famanivel);
				float currentNextLevelFamaToNextLevel = (recursos.famasnivel-recursos.famanivel);
				ObjetoFama.sliderValue = currentFamaToNextLevel / currentNextLevelFamaToNextLevel;
			}
			
			if(ValorFama!=null)
			{
				ValorFama.text = string.Format("{0:#,0} / {1:#,0}", recursos.fama, recursos.famasnivel);
			}
			
			if(ValorNivel!=null)
				ValorNivel.text = string.Format(I18N.GetStringCap("nivel").ToUpper()+" {0:#,0}", recursos.nivel);
				
			// Todos los segundos
			yield return new WaitForSeconds(1);
		}
			
	}
    
    void OnEnable()
    {
         // Started by name, so a StopCoroutine call with the same string can stop it.
         StartCoroutine("ActualizaCarteles");
    }
}
