/*
 * Skips a menu when launched with --gpv3 and SkipMenuEnabled is set: after WaitFrameCount frames
 * it clicks the start button and every listed active button each frame until a click reaches a
 * registered listener. The component's Image stays enabled in that mode and is hidden otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PatientManager_AutoStart_Menu : MonoBehaviour
{
	public bool SkipMenuEnabled = true;
	public int WaitFrameCount = 3;

	public bool debug_simulateGPv3Args = false;

	private static bool arg_gpv3 = false;

	public Button startButton;

	private Image _autoStartImage;
	private bool _startTriggered = false;
	private int _frameCount = 0;

	public List<Button> startButtonList = new List<Button>();

	private void Awake ()
	{
		_autoStartImage = this.GetComponent<Image>();

		if (_autoStartImage != null)
		{
			_autoStartImage.enabled = true;
		}

		if (this.startButton)
		{
			this.startButton.onClick.AddListener (() => { _startTriggered = true; });
		}

		foreach(var button in startButtonList)
		{
			// Only buttons active during Awake get the listener; a listed button activated later
			// can still be invoked but will not stop the automatic clicking.
			if(button != null && button.gameObject.activeInHierarchy)
			{
				button.onClick.AddListener (() => { _startTriggered = true; });
			}
		}
	}

	private void Start()
	{
		arg_gpv3 = Environment.GetCommandLineArgs ().ToList ().Contains ("--gpv3");

		if(arg_gpv3 && SkipMenuEnabled)
		{
			Debug.Log ("Skip menu required.");
		}

		else if (_autoStartImage != null)
		{
			_autoStartImage.enabled = false;
		}


	}

	private void Update ()
	{
		if (!_startTriggered && arg_gpv3 && SkipMenuEnabled)
		{
			// With WaitFrameCount 3 the counter reaches 3 on the third Update, so clicking starts
			// on the fourth.
			if (_frameCount >= WaitFrameCount)
			{
				Debug.Log ("[GPV3] Menu : AutoStart triggered");

				if (startButton != null && startButton.gameObject.activeInHierarchy)
				{
					startButton.onClick.Invoke ();
				}

				foreach(var button in startButtonList)
				{
					if (button != null && button.gameObject.activeInHierarchy)
					{
						button.onClick.Invoke ();
					}
				}
			}
			else
			{
				_frameCount++;
			}
		}
	}
}
