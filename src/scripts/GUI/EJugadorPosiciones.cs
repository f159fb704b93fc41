// Los valores son los idposicion del servidor (1 a 11, 0 es sin posicion)
public enum EJugadorPosiciones
{
    Portero = 1,
    DefensaLateralDerecho = 2,
    DefensaCentralDerecho = 3,
    DefensaCentralIzquierdo = 4,
    DefensaLateralIzquierdo = 5,
    CentrocampistaMedioDefensivo = 6,
    CentrocampistaMedioDerecho = 7,
    CentrocampistaMedioCentro = 8,
    CentrocampistaMedioIzquierdo = 9,
    SegundoDelantero = 10,
    Delantero = 11
}
