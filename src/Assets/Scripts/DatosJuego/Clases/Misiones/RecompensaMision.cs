/*
 * Rewards for completing a mission: credits, escudos, fame, items and materials.
 */
using System.Collections.Generic;

public class RecompensaMision {
    public int creditos;
    public int escudos;
    public int fama;
    public List<Item> objetos;
    public List<MaterialInventario> materiales;
}
