// En minusculas: el servidor los envia por nombre
public enum PremioLigaAscensoDescenso {
    nada,
    ascenso1,
    ascenso2,
    descenso
}
