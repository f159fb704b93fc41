/*
 * Stretches one textured strip from a followed origin to a destination transform, so that chained
 * strips draw a path. The UnitHUD on the same object places the strip at its origin, and
 * ActualizarCoordenadas, called each frame by its owner, turns the strip toward the destination
 * and resizes the texture to the distance.
 */
using UnityEngine;


/// <summary>
/// Class for relative rotation and aling of 2D tiles to form circuit.
/// </summary>

public class SegmentoCamino : MonoBehaviour
{

#region PARAMETROS
    /// <summary>
    /// Distance covered by one texture repeat; a 3-unit strip with 0.5 gets a UV width of 6.
    /// </summary>
    public float divisorTileado;
    public float alturaTile;

#endregion

#region PROPIEDADES
    private UnitHUD seguidor;
    private UITexture grafico;

    private Transform fin;
    private Transform referenciaLocalDestino;

    private Transform _transform;
    private Transform _graficoTransform;

    public Vector3 OffsetOrigen
    {
        get
        {
            return seguidor.offset;
        }
        set
        {
            seguidor.offset = value;
        }
    }

#endregion

#region INIT
    void Awake()
    {
        seguidor = GetComponent<UnitHUD>();
        grafico = GetComponentInChildren<UITexture>();
        _transform = transform;
        _graficoTransform = grafico.transform;
    }

    public void SetReferenciasOrigen(Transform origen, Vector3 offsetOrigen)
    {
        seguidor.target = origen;
        seguidor.offset = offsetOrigen;
    }

    public void SetReferenciasDestino(Transform _fin, Transform _localOffset)
    {
        fin = _fin;
        referenciaLocalDestino = _localOffset;
    }
#endregion

#region METODOS

    public void ActualizarCoordenadas()
    {
        Vector3 p0 = _transform.localPosition;

	Vector3 p1 = fin.localPosition;
	// Subtracting the reference puts a destination outside this strip's parent into the same local
	// frame as the strip.
	if (referenciaLocalDestino != null)
		p1 -= referenciaLocalDestino.localPosition;

        Vector3 targetPos = p1 - p0;
        float targetDist = targetPos.magnitude;

        // The graphic runs along local +X, so that axis is turned toward the destination; the z
        // scale of 0 flattens it.
        _transform.rotation = Quaternion.FromToRotation(new Vector3(1f, 0f, 0f), targetPos);
        _graficoTransform.localScale = new Vector3(targetDist, alturaTile, 0f);
        grafico.uvRect = new Rect(grafico.uvRect.x, grafico.uvRect.y, targetDist / divisorTileado, grafico.uvRect.height);
	
    }

    #endregion
}
