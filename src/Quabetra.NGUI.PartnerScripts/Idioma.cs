/*
 * Describes a language by locale code and display name; two instances are equal when their locale
 * codes match, and ToString returns the name for display.
 */
using UnityEngine;

public class Idioma 
{
    public string locale { get; set; }
    public string name { get; set; }

    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        Idioma otro = obj as Idioma;
        if (otro == null) return false;

        return locale == otro.locale;
    }

    public override string ToString()
    {
        return name;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
