using System;

/// <summary>
/// Formatos cortos para los tiempos restantes de fabricacion y de ofertas.
/// </summary>
public static class TimeSpanExtensions
{
    /// <summary>
    /// Las dos unidades mayores: "1d 02h", "2h 05m" o "5m 10s"
    /// </summary>
    public static string ToStringFormatShort(this TimeSpan tiempo)
    {
        if (tiempo < TimeSpan.Zero) tiempo = TimeSpan.Zero;
        if (tiempo.Days > 0)
            return string.Format("{0}d {1:00}h", tiempo.Days, tiempo.Hours);
        if (tiempo.Hours > 0)
            return string.Format("{0}h {1:00}m", tiempo.Hours, tiempo.Minutes);
        return string.Format("{0}m {1:00}s", tiempo.Minutes, tiempo.Seconds);
    }

    /// <summary>
    /// Hasta los segundos: "26h 05m 10s" o "5m 10s"
    /// </summary>
    public static string ToStringFormatShortPrecise(this TimeSpan tiempo)
    {
        if (tiempo < TimeSpan.Zero) tiempo = TimeSpan.Zero;
        int horas = (int)tiempo.TotalHours;
        if (horas > 0)
            return string.Format("{0}h {1:00}m {2:00}s", horas, tiempo.Minutes, tiempo.Seconds);
        return string.Format("{0}m {1:00}s", tiempo.Minutes, tiempo.Seconds);
    }
}
