// Los valores son los de MensajeMail.categoria del servidor
public enum CategoriasMensajesMail {
    Notificacion = 1,
    Retos = 2
}
