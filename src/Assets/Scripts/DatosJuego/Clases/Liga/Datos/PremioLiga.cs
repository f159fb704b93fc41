/*
 * One prize tier covering a range of table positions, with its rewards and a promotion or
 * relegation marker. It also provides a shared colour palette indexed by tier.
 */
using System.Collections.Generic;
using UnityEngine;

public class PremioLiga {
    public int posmin;
    public int posmax;
    public int escudos;
    public int fama;
    public int creditos;
    public int puntoshabilidad;
    public PremioLigaAscensoDescenso ascensodescenso;

    public static List<Color> ColoresPremios;

    /// <summary>
    /// The seven colours are built on the first call, or again if the list has been emptied. An
    /// index that is negative or past the end returns the last colour.
    /// </summary>
    public static Color GetColor(int rango) {
        if (ColoresPremios == null || ColoresPremios.Count == 0) {
            ColoresPremios = new List<Color>();
            ColoresPremios.Add(new Color(0.027F, 0.531F, 0.925F));
            ColoresPremios.Add(new Color(0.347F, 0.519F, 0.152F));
            ColoresPremios.Add(new Color(0.91F, 0.687F, 0.156F));
            ColoresPremios.Add(new Color(0.79F, 0.398F, 0.199F));
            ColoresPremios.Add(new Color(0.878f, 0.878f, 0.878f));
            ColoresPremios.Add(new Color(0.554f, 0.554f, 0.554f));
            ColoresPremios.Add(new Color(0.781f, 0.25f, 0.269f));
        }
        if (rango >= 0 && rango < ColoresPremios.Count) {
            return ColoresPremios[rango];
        } else {
            return ColoresPremios[ColoresPremios.Count-1];
        }
    }

    public bool Ascenso1 {
        get {
            return ascensodescenso == PremioLigaAscensoDescenso.ascenso1;
        }
    }

    public bool Ascenso2 {
        get {
            return ascensodescenso == PremioLigaAscensoDescenso.ascenso2;
        }
    }

    public bool Descenso {
        get {
            return ascensodescenso == PremioLigaAscensoDescenso.descenso;
        }
    }

    /// <summary>
    /// True for any value other than nada.
    /// </summary>
    public bool AscensoDescenso {
        get {
            return ascensodescenso != PremioLigaAscensoDescenso.nada;
        }
    }
}
