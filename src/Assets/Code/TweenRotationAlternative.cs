using UnityEngine;

/// <summary>
/// Tween de rotacion que interpola los angulos de Euler uno a uno (sin pasar por quaterniones),
/// de modo que de 0 a 360 da una vuelta completa: sirve para spinners y destellos.
/// </summary>
public class TweenRotationAlternative : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
    }
}
