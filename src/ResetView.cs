/*
 * Recenters the VR view in steps spread over about one second. Recenter, called from Start or from
 * the C key or joystick button 7, resets the timer and step counter. Update then moves the counter
 * from 0 to 4 and calls the subclass's RecenterState at each step. Subclasses use m_state to
 * choose what to do, and they must clear m_recenter to end the sequence.
 */
using UnityEngine;
using UnityEngine.XR;
using Valve.VR;

public abstract class ResetView : MonoBehaviour
{
	public bool m_dyn_height;
	public float m_Y_floor;
	public float m_Y_forced;

	protected Camera m_cam;
	protected float m_timer;
	protected bool m_recenter;
	protected int m_state;
	protected float m_new_Y;
	protected int m_cullingMask;

	void Start()
	{
		m_cam = GetComponent<Camera>();
		// The original culling mask is kept so that a subclass can restore it after hiding the
		// scene.
		m_cullingMask = m_cam.cullingMask;

		Recenter();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.C) || Input.GetKeyDown("joystick button 7"))
		{
			Recenter();
		}

		if (m_recenter)
		{
			m_timer -= Time.deltaTime;

			// Step 1 runs on the first frame. Step 2 waits until the timer falls to 0.1 s, about
			// 0.9 s after Recenter. Because the timer keeps falling, steps 3 and 4 then follow on
			// the next two frames.
			if (m_timer <= 0.1f && m_state == 3)
			{
				m_state = 4;
				RecenterState();
			}

			else if (m_timer <= 0.1f && m_state == 2)
			{
				m_state = 3;
				RecenterState();
			}

			else if (m_timer <= 0.1f && m_state == 1)
			{
				m_state = 2;
				RecenterState();
			}

			else if (m_state == 0)
			{
				m_state = 1;
				RecenterState();
			}
		}
	}

	public void Recenter()
	{
		m_recenter = true;
		m_timer = 1f;			//duration of recentering state
		m_state = 0;
	}

	/// <summary>
	/// Moves the parent rig, not the camera, so that head tracking stays relative to it.
	/// </summary>
	protected void SetForcedHeight()
	{
		Vector3 TempPos = transform.parent.position;
		TempPos.y = m_Y_forced;
		transform.parent.position = TempPos;
	}

	protected abstract void RecenterState();
	protected abstract void SetDynHeight();
}
