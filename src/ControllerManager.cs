/*
 * Shared base for VR hand controllers: subclasses fill the trigger flags each frame, and callers
 * read them through GetKeyDown and GetKey. StopTriggerButton clears the flags and sets a stop flag
 * that a subclass must honour until RestartTriggerButton is called. FixedUpdate copies the
 * transform's pose into protected fields for subclasses.
 */
using UnityEngine;

public abstract class ControllerManager : MonoBehaviour
{
	/// <summary>
	/// Static, so one value is shared by every controller instance.
	/// </summary>
	protected static float m_timer_trigger_pressed = 0;
	public bool m_pressed = false;
	public bool m_cliked = false;
	protected Vector3 m_position, m_eulerAngles;
	protected Quaternion m_rotation;
	protected int m_keydown = 0;
	protected bool m_stop_trigger_button = false;
	/// <summary>
	/// Seconds of haptic feedback left; a value of zero or below means none is running.
	/// </summary>
	protected float m_haptic_timer = -1;

	public abstract void SwapControllersIndex(int _newIndex, bool _again = true);
	public abstract bool GetPadPressDown();
	public abstract bool IsLost();
	public abstract void Haptic();
	public abstract void HapticWhitPower(ushort _power);
	public abstract int GetIndex();

	/// <summary>
	/// Clears the flags at once, so a read in the same frame already returns false.
	/// </summary>
	public void StopTriggerButton()
	{
		m_stop_trigger_button = true;
		m_keydown = 0;
		m_cliked = false;
		m_pressed = false;
	}

	public void RestartTriggerButton()
	{
		m_stop_trigger_button = false;
	}

	public bool GetKeyDown()
	{
		return m_cliked;
	}

	public bool GetKey()
	{
		return m_pressed;
	}

	void FixedUpdate()
    {
		m_position = transform.position;
		m_eulerAngles = transform.eulerAngles;
		m_rotation = transform.rotation;
	}

	/// <summary>
	/// Only stores the duration; a subclass counts it down and pulses while it stays above zero.
	/// </summary>
	public void HapticWhitTime(float timer)
	{
		m_haptic_timer = timer;
	}
}
