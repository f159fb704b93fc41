using System.Collections.Generic;

//Clase donde se guarda la informacion de un trabajo de una ciudad de la carrera
public class TrabajoCarrera {

	public int idtrabajo;
	public string titulo;
	public ImagenCacheable imagen;

	public int energia;
	public int creditos;
	public int experiencia;

	public int intentosnecesarios;
	public int intentosrealizados;

	public List<MaterialInventario> items;
	public List<Item> objetos;

	public Retos.Rival rival;

	public DatosCiudadCarrera ciudad;

	public bool Acabado() {
		return intentosrealizados >= intentosnecesarios;
	}

	public void Progresar() {
		intentosrealizados++;
		if (ciudad != null) {
			ciudad.InvalidarCache();
		}
	}

	// El boss es el ultimo trabajo de la ciudad, este es el anterior a el
	public bool UltimoTrabajoCiudadNoBoss() {
		return ciudad.trabajos.IndexOf(this) == ciudad.trabajos.Count - 2;
	}

	public void MarcarComoVistoMaterial(int idpremio) {
		if (items != null) {
			foreach (MaterialInventario m in items.FindAll(obj => obj.iditem == idpremio)) {
				m.conocido = true;
			}
		}
	}

	public void MarcarComoVistoObjeto(int idpremio) {
		if (objetos != null) {
			foreach (Item o in objetos.FindAll(obj => obj.idobjeto == idpremio)) {
				o.conocido = true;
			}
		}
	}
}
