/*
 * Carries out the recenter steps for SteamVR. Each step recenters XR tracking and then applies
 * either the dynamic or the fixed height. In dynamic mode the view is blanked, the rig is set to
 * the floor height in standing space, the camera's world height is measured back in seated space,
 * the rig is raised to it, and the normal view is restored.
 */
using UnityEngine;
using UnityEngine.XR;
using Valve.VR;

public class ResetView_HTC : ResetView
{
	[SerializeField] private SteamVR_Render m_steamVR_render;

	protected override void RecenterState()
	{
		// Called at every step, not only once.
		InputTracking.Recenter();

		if (m_dyn_height) SetDynHeight();
		else SetForcedHeight();
	}

	protected override void SetDynHeight()
	{
		Vector3 TempPos = Vector3.zero;

		//Forced view to FLoor
		if (m_state == 1)
		{
			m_cam.clearFlags = CameraClearFlags.SolidColor;
			// A culling mask of zero hides every layer, so the solid clear colour shows while the
			// rig moves.
			m_cam.cullingMask = 0;

			TempPos = transform.parent.position;
			TempPos.y = m_Y_floor;
			transform.parent.position = TempPos;

			m_steamVR_render.trackingSpace = ETrackingUniverseOrigin.TrackingUniverseStanding;
		}

		// Back to Normal
		if (m_state == 2)
		{
			// The camera's world height in standing space, read before the switch to seated space,
			// becomes the rig height at step 3.
			m_new_Y = transform.position.y;

			m_steamVR_render.trackingSpace = ETrackingUniverseOrigin.TrackingUniverseSeated;
		}

		//Camera recentering
		if (m_state == 3)
		{
			TempPos = transform.parent.position;
			TempPos.y = m_new_Y;
			transform.parent.position = TempPos;
		}

		// Finalize
		if (m_state == 4)
		{
			m_cam.clearFlags = CameraClearFlags.Skybox;
			m_cam.cullingMask = m_cullingMask;

			// A state of -1 matches no branch in the base Update, and clearing m_recenter stops
			// the countdown until the next Recenter.
			m_state = -1;
			m_recenter = false;
		}
	}
}
