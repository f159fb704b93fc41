/*
 * Carries an item and a list of updated missions together.
 */
using System.Collections.Generic;

public class ResultadoAgregarFan{
	
	public Item objeto;
	public List<Mision> misionesactualizadas;

}
