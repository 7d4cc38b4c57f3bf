/*
 * Tap detection for 3D colliders: the hit test casts a ray from the camera, and positions stay in
 * screen pixels.
 */
using UnityEngine;

/// <summary>
/// 3Dオブジェクト用のタップチェック
/// </summary>
public class TapDetector3D : TapDetector
{
	protected override bool IsTouch()
    {
		Ray ray = m_Camera.ScreenPointToRay( Input.mousePosition );
		RaycastHit hit;
		hit = new RaycastHit();

        // Rayを飛ばしHit判定を取る
		if (Physics.Raycast( ray, out hit ) )
        {
			GameObject obj = hit.collider.gameObject;
			// Only the first hit counts, so an object in front blocks the tap.
			if( obj == gameObject ) {
				return true;
			}
		}

        return false;
    }

	protected override Vector3 GetInputPosition()
    {
		// Raw screen pixels, so the distance limit is measured in pixels.
		return Input.mousePosition;
	}
}
