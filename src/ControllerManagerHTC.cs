/*
 * Drives a tracked controller through SteamVR. Start caches the tracked components and opens the
 * input device for the object's index. Each Update reads the trigger into the base flags and
 * pulses the motor while the haptic timer runs. SwapControllersIndex trades device indices with
 * the partner controller set in m_controller_2.
 */
using UnityEngine;

public class ControllerManagerHTC : ControllerManager
{
	[SerializeField] private ControllerManagerHTC m_controller_2;
	[SerializeField] private ResetView m_recenter;

	private SteamVR_TrackedController _controller;
	private SteamVR_TrackedObject _object;
	private int m_controllerIndex;
	private SteamVR_Controller.Device m_device;

	void Start()
	{
		_controller = GetComponent<SteamVR_TrackedController>();
		_object = GetComponent<SteamVR_TrackedObject>();
		m_controllerIndex = (int)_object.index;
		m_device = SteamVR_Controller.Input(m_controllerIndex);
	}

	void Update()
	{
		m_haptic_timer -= Time.deltaTime;
		// The stop flag forces both flags false even while the trigger is physically held.
		m_cliked = !m_stop_trigger_button && m_device.GetPressDown(SteamVR_Controller.ButtonMask.Trigger);
		m_pressed = !m_stop_trigger_button && m_device.GetPress(SteamVR_Controller.ButtonMask.Trigger);

		// HapticWhitTime(0.5f), for example, gives about half a second of pulses at power 5000,
		// one per frame.
		if(m_haptic_timer > 0)
        {
			HapticWhitPower(5000);
		}
	}

	public override bool GetPadPressDown()
	{
		// An inactive controller reports no touchpad press, whatever the device state.
		if (gameObject.activeInHierarchy)
		{
			return m_device.GetPressDown(SteamVR_Controller.ButtonMask.Touchpad);
		}
		else
		{
			return false;
		}
	}

	public override void SwapControllersIndex(int _newIndex, bool _again = true)
	{
		// Nothing is swapped unless the partner is active.
		if (m_controller_2.gameObject.activeInHierarchy)
		{
			_object.SetDeviceIndex(_newIndex);

			// The partner receives this controller's old index before it is overwritten below;
			// passing false keeps the partner from calling back, so the mutual calls stop after
			// one round.
			if (_again) { m_controller_2.SwapControllersIndex(m_controllerIndex, false); }

			m_controllerIndex = _newIndex;
			// The device handle is taken again so that later reads use the new index.
			m_device = SteamVR_Controller.Input(m_controllerIndex);
		}
	}

	public override bool IsLost()
	{
		return !m_device.hasTracking;
	}

	public override void Haptic()
	{
		m_device.TriggerHapticPulse(170, Valve.VR.EVRButtonId.k_EButton_Axis0);
	}

	public override void HapticWhitPower(ushort _power)
    {
		m_device.TriggerHapticPulse(_power, Valve.VR.EVRButtonId.k_EButton_Axis0);
	}

	public override int GetIndex()
    {
		return m_controllerIndex;
    }
}
