/*
 * Fits this camera's viewport and orthographic size to the screen area between two marked corner
 * transforms as seen by a source camera, and updates them after each frame's movement.
 */
using UnityEngine;

/// <summary>
/// This script automatically sets the camera's orthographic size such that it shows exactly as much as desired.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	Camera mCam;

	void Start()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// The corners' pixel positions become a 0–1 viewport rect; screen y grows upward, so
			// the bottom-right corner gives the bottom edge, e.g. 800x600 with corners (100,500)
			// and (300,200) gives x 0.125, y 0.333, width 0.25, height 0.5.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			
			float size = fullSize * rect.height;

			if (rect != mCam.rect)
			{
				mCam.rect = rect;
			}

			if (mCam.orthographicSize != size)
			{
				mCam.orthographicSize = size;
			}
		}
	}
}
