/*
 * Each LateUpdate projects target.position plus offset through the game camera to viewport space,
 * then places this object at the same viewport point of the UI camera, keeping its own z. Start
 * resolves both cameras, falling back to the camera that renders the target's layer or this
 * object's layer, and destroys this object when no target is set. LateUpdate destroys it too once
 * the target is gone.
 */
using UnityEngine;

/// <summary>
/// Keeps this UI object placed over the screen position of a target in the world,
/// hiding its widgets when the target is farther from the game camera than MaxCamDist.
/// </summary>

[AddComponentMenu("NGUI/Examples/Unit HUD")]
public class UnitHUD : MonoBehaviour
{
    public Transform target;
    public Vector3 offset = Vector3.zero;
    public float MaxCamDist = -1f;
    public Camera GameCamera;
    public Camera UICamera;

    Transform mTrans;
    Transform mGameCamTrans;
    bool mVisible = true;
    Camera mGameCam;
    Camera mUICam;
    Vector3 mPos;

    void Start ()
    {
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }

        mTrans = transform;

        if (GameCamera == null)
        {
            mGameCam = NGUITools.FindCameraForLayer(target.gameObject.layer);
            GameCamera = mGameCam;
        }
        else
        {
            mGameCam = GameCamera;
        }

        mGameCamTrans = mGameCam.transform;

        if (UICamera == null)
        {
            mUICam = NGUITools.FindCameraForLayer(gameObject.layer);
            UICamera = mUICam;
        }
        else
        {
            mUICam = UICamera;
        }
    }

    void LateUpdate ()
    {


        if (target == null)
        {
            Destroy(gameObject);
            return;
        }

        Vector3 worldPos = target.position + offset;

		
        mPos = mGameCam.WorldToViewportPoint(worldPos);
        // A negative z means the point is behind the camera; mirroring it to a positive local z
        // and projecting again gives a viewport position in front of the camera.
        if (mPos.z < 0f)
        {
            mPos = mGameCamTrans.InverseTransformPoint(worldPos);
            mPos.z = Mathf.Abs(mPos.z);
            mPos = mGameCam.WorldToViewportPoint(mGameCamTrans.TransformPoint(mPos));
        }
		
		bool isActive = true;
		// A MaxCamDist of zero or less turns the distance check off, so the HUD stays visible at
		// any distance.
		if (MaxCamDist > 0f)
		{
			float camDist = (worldPos- mGameCamTrans.position).magnitude;
			isActive &= (MaxCamDist < 0f || MaxCamDist > camDist);
		}
        
        // Widgets are toggled only when visibility changes. mVisible starts true, so nothing is
        // touched until the first hide.
        if (mVisible != isActive)
        {
            mVisible = isActive;
            UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
			for (int i = 0, imax = widgets.Length; i < imax; ++i)
			{
                UIWidget widget = widgets[i];
				widget.enabled = mVisible;
			}
        }

        if (mVisible)
        {
            // mPos holds viewport coordinates here; the UI camera turns them into a world point,
            // and the object's own z is kept so its depth in the UI does not change.
            mPos = mUICam.ViewportToWorldPoint(mPos);
            mPos.z = mTrans.position.z;
            mTrans.position = mPos;
        }

        Debug.DrawLine(target.position, worldPos, Color.green);
    }
}
