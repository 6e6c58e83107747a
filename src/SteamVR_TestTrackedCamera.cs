/*
 * Shows the tracked camera's image on a material and sizes the target to the image's aspect.
 * OnEnable acquires the first camera source and OnDisable releases it, so each use is paired.
 * Update copies the shared texture, crops it to the frame bounds if requested, and moves the
 * target to the camera's tracked pose.
 */
using UnityEngine;
using Valve.VR;

public class SteamVR_TestTrackedCamera : MonoBehaviour
{
	public Material material;
	public Transform target;
	public bool undistorted = true;
	public bool cropped = true;

	void OnEnable()
	{
		var source = SteamVR_TrackedCamera.Source(undistorted, 0);
		source.Acquire();

		if (!source.hasCamera)
		{
			// Disabling here runs OnDisable, which releases the source acquired above.
			enabled = false;
		}
	}

	void OnDisable()
	{
		material.mainTexture = null;

		var source = SteamVR_TrackedCamera.Source(undistorted, 0);
		source.Release();
	}

	void Update()
	{
		var source = SteamVR_TrackedCamera.Source(undistorted, 0);

		Texture2D texture = source.texture;
		if (texture == null)
		{
			return;
		}

		// Texture is shared - update regardless of origin.
		material.mainTexture = texture;

		// A 640 by 480 texture, for example, gives an aspect of about 1.333.
		var aspect = (1.0f * texture.width) / texture.height;

		// Crop viewable bounds of camera texture, as requested.
		if (cropped)
		{
			var bounds = source.frameBounds;

			material.mainTextureOffset = new Vector2(bounds.uMin, bounds.vMin);
			var x = bounds.uMax - bounds.uMin;
			var y = bounds.vMax - bounds.vMin;
			material.mainTextureScale = new Vector2(x, y);

			// The sign of a bound difference can be negative, so only its magnitude adjusts the
			// aspect.
			aspect *= Mathf.Abs(x / y);
		}
		else
		{
			material.mainTextureOffset = Vector2.zero;
			// A scale of minus one on V flips the uncropped image vertically.
			material.mainTextureScale = new Vector2(1f, -1f);
		}

		// The height is divided by the aspect: an aspect of 1.333 gives a height of 0.75 for a
		// width of 1.
		target.localScale = new Vector3(1f, 1f / aspect, 1f);

		// Position render model if we have a device to follow.
		if (source.hasTracking)
		{
			var t = source.transform;
			target.localPosition = t.pos;
			target.localRotation = t.rot;
		}
	}
}
