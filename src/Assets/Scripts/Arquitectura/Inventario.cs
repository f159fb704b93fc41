using System.Collections.Generic;

public class Inventario {
	public int total;
	public int escudosaumento;
	public List<MaterialInventario> items;

	public Inventario() {
		this.items = new List<MaterialInventario>();
	}

	// El id de un item del inventario es su posicion (la que se envia al servidor al borrarlo)
	public void Borrar(MaterialInventario item) {
		this.items.RemoveAll(obj => obj.id == item.id);
	}
}
