using System;

using UnityEngine;

using JsonFx.Json;


[Serializable]
public class WidgetsTrabajoCiudad
{
    /// <summary>
    /// Label with the work's name
    /// </summary>
    public UILabel lbNombre;

    /// <summary>
    /// Texture with the work image.
    /// </summary>
    public UIRemoteTexture spImagenTrabajo;

    public UISprite spfondo;

    /// <summary>
    /// Label that contains the earned points when the job is completed
    /// </summary>
    public UILabel lbFama;

    /// <summary>
    /// Label that contains the money earned when completing this job
    /// </summary>
    public UILabel lbDinero;

    /// <summary>
    /// Label with the energy points required to do this job
    /// </summary>
    public UILabel lbEnergia;

    /// <summary>
    /// UI Slidebar witch indicates the completed percentage of the selected work.
    /// </summary>
    public UISlider slProgreso;

    /// <summary>
    /// Background UI sprite behind the ProgressBar.
    /// </summary>
    public UISprite spProgreso;

    /// <summary>
    /// Percentage advance label, indicating the percentage of chapter work completed.
    /// </summary>
    public UILabel lbProgreso;

    /// <summary>
    /// UI's button that allows the user to work and complete work.
    /// </summary>
    public GameObject btnTrabajar;

    /// <summary>
    /// Container of the first item's slot (items won in the mission).
    /// </summary>
    public GameObject item1;

    /// <summary>
    /// Container of the second item's slot (items won in the mission).
    /// </summary>
    public GameObject item2;

    /// <summary>
    /// Container of the third item's slot (items won in the mission).
    /// </summary>
    public GameObject item3;

    /// <summary>
    /// UI Remote Texture of the image of the item associated.
    /// </summary>
    public UIRemoteTexture spItem1;

    /// <summary>
    /// UI Remote Texture of the image of the item associated.
    /// </summary>
    public UIRemoteTexture spItem2;

    /// <summary>
    /// UI Remote Texture of the image of the item associated.
    /// </summary>
    public UIRemoteTexture spItem3;

    /// <summary>
    /// Background sprite of the first item's slot.
    /// </summary>
    public UISprite spFondoItem1;

    /// <summary>
    /// Background sprite of the second item's slot.
    /// </summary>
    public UISprite spFondoItem2;

    /// <summary>
    /// Background sprite of the third item's slot.
    /// </summary>
    public UISprite spFondoItem3;

    /// <summary>
    /// Label with the name of the object won against a rival.
    /// </summary>
    public UILabel lbItem1;
}

public class UITrabajoCiudad : MonoBehaviour {

    /// <summary>
    /// Atributos que apuntan a los diferentes controles de la interfaz.
    /// </summary>
    public WidgetsTrabajoCiudad widgets;

    /// <summary>
    /// Object containing all the work's data.
    /// </summary>
    public TrabajoCarrera trabajo;

    /// <summary>
    /// GUI Controller of the city's state. It manages the user actions and updates the interface.
    /// </summary>
    public GUICiudad Controlador;

#region IMethods

    /// <summary>
    /// Initialize the panel's job, assigning all the required attributes for a correct visualitation.
    /// </summary>
	public void Init(){

		// A null job leaves every widget as it was.
		if (trabajo == null) 
		{
			return;
		}

		widgets.lbNombre.text = trabajo.titulo.ToUpper();
		widgets.lbDinero.text = "+" + trabajo.creditos.ToString();
		widgets.lbEnergia.text = trabajo.energia.ToString();
		widgets.lbFama.text = "+" + trabajo.experiencia.ToString();
		
		// This is float division, so 3 of 4 attempts gives 0.75 and the label shows "75\n%". Zero
		// needed attempts yields NaN or infinity rather than an exception.
		widgets.slProgreso.sliderValue = (float)trabajo.intentosrealizados / (float)trabajo.intentosnecesarios;
		// The green bar appears only on exact equality. More attempts than needed keep the other
		// sprite.
		widgets.spProgreso.spriteName = trabajo.intentosrealizados == trabajo.intentosnecesarios ? "barra-porcentaje-vert-verde" : "barra-porcentaje-vert-allo";
		widgets.lbProgreso.text = Mathf.RoundToInt(widgets.slProgreso.sliderValue * 100).ToString() + "\n%";


		// Rival jobs use the boss cell and boss button sprites, and show no energy cost.
		if (trabajo.rival != null) {
			widgets.spfondo.spriteName = "celda-trabajos-boss";
			
			UIImageButton button = widgets.btnTrabajar.GetComponent<UIImageButton>();
			button.normalSprite = "btn-jugar-partido-boss-trabajos";
			button.hoverSprite = "btn-jugar-partido-boss-trabajos";
			button.pressedSprite = "btn-jugar-partido-boss-trabajos-PRESS";
			button.target.spriteName = "btn-jugar-partido-boss-trabajos";

			widgets.lbEnergia.text = string.Empty;

		}	
		
		// A rival job that has reached its needed attempts loses its work button.
		if (trabajo.rival != null && trabajo.intentosrealizados >= trabajo.intentosnecesarios) {
			NGUITools.SetActive(widgets.btnTrabajar, false);
		}

        //Initialize the job's object slots
        int slt = 0;
        // All three slots start hidden, so only the slots filled below are visible.
        NGUITools.SetActive(widgets.item1, false);
        NGUITools.SetActive(widgets.item2, false);
        NGUITools.SetActive(widgets.item3, false);

		// The slot index carries on from materials into objects. For example, two materials use
		// slots 0 and 1, and the first object uses slot 2.
		if (trabajo.items != null && trabajo.items.Count > 0) {
		    foreach (MaterialInventario m in trabajo.items) {
					// An unknown material, or one without an image, shows its slot with no texture
					// loaded.
					if (m.conocido && m.imagen != null) {
				  		RellenarSlot( slt, m.imagen);
				  } else {	      
				  		NGUITools.SetActive(slt == 0 ? widgets.item1 : slt == 1 ? widgets.item2 : widgets.item3, true);
				  }
				  slt++;
		    }
		    
		    
		}
		
		
		if (trabajo.objetos != null && trabajo.objetos.Count > 0)
		{
			
			foreach (Item o in trabajo.objetos)
			{
				// For a rival, an object without an image leaves its slot hidden. lbItem1 ends up
				// with the name of the last object.
				if (trabajo.rival != null) {
				if (o.imagen != null)
				  {
				      RellenarSlot(slt, o.imagen);
				  }
				  widgets.lbItem1.text = o.nombre;
				}
				else
				{
					if (o.imagen != null)
				  	{
				      RellenarSlot(slt, o.imagen);
				  	} else 
				  	{	      
				  		NGUITools.SetActive(slt == 0 ? widgets.item1 : slt == 1 ? widgets.item2 : widgets.item3, true);
				    }
				}
				(slt == 0 ? widgets.spFondoItem1 : slt == 1 ? widgets.spFondoItem2 : widgets.spFondoItem3).spriteName = "bg-item-objeto";
				slt++;
			}
			
		}
		

        // With no job image, the texture is left unchanged.
        if (trabajo.imagen != null)
        {
            widgets.spImagenTrabajo.LoadTexture(Config.CDN, trabajo.imagen);
        }
	}

	/// <summary>
	/// Only indices 0 to 2 are handled. Any other value does nothing.
	/// </summary>
	public void RellenarSlot(int slt, ImagenCacheable codigo)
	{
		if (slt == 0)
		{
			NGUITools.SetActive(widgets.item1, true);
			widgets.spItem1.LoadTexture(Config.CDN, codigo);
			
		}
		if (slt == 1)
		{
			NGUITools.SetActive(widgets.item2, true);
			widgets.spItem2.LoadTexture(Config.CDN, codigo);
		}
		if (slt == 2)
		{
			NGUITools.SetActive(widgets.item3, true);
			widgets.spItem3.LoadTexture(Config.CDN, codigo);
		}
	}


    /// <summary>
    /// Starts the user's work in the specified job.
    /// </summary>
    public void Trabajar()
    {
        Controlador.Trabajar(trabajo);
    }

	#endregion
}
