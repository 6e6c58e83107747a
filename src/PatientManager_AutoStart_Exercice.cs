/*
 * Starts an exercise automatically when launched with --autostart and AutoStartEnabled is set. The
 * argument after the flag gives a countdown in seconds, shown on a wait canvas as whole seconds,
 * one tenth digit and a filling clock image. When it elapses, or the start button is clicked, the
 * listener marks the start as triggered and hides the canvas, ending the countdown.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PatientManager_AutoStart_Exercice : MonoBehaviour
{
	public bool AutoStartEnabled = false;
	public bool simulateGPV3 = false;

	public Button startButton;

	[Header("Wait canvas")]
	public GameObject canvas;
	public Text timeBeforeStartText;
	public Image timerClockwise;

	private static bool arg_autostart = false;
	private static float arg_autostartTimer;

	private bool _startTriggered = false;
	private float _elapsedTime = 0f;

	// Use this for initialization
	private void Start ()
	{
		canvas.SetActive(false);

		arg_autostart = Environment.GetCommandLineArgs().ToList().Contains("--autostart");

		if (startButton != null)
		{
			startButton.onClick.AddListener(() => { _startTriggered = true;canvas.SetActive(false); });
		}

		if (arg_autostart && AutoStartEnabled)
		{
			var index = Environment.GetCommandLineArgs().ToList().IndexOf("--autostart");

			if (index >= 0 && index + 1 < Environment.GetCommandLineArgs().Length) //make sure there is 1+ arguments after --autostart
			{
				int y;

				if (int.TryParse(Environment.GetCommandLineArgs()[index + 1], out y))
				{
					// A non-numeric value leaves the static timer unchanged, zero on first load,
					// which keeps the canvas hidden and starts on the first Update.
					arg_autostartTimer = y;
				}

				Debug.Log("Autostart timer set to " + arg_autostartTimer);
			}
			
			canvas.SetActive(arg_autostartTimer > 0);
		}
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (arg_autostart && AutoStartEnabled && !_startTriggered)
		{
			if (_elapsedTime >= arg_autostartTimer)
			{
				Debug.Log("Autostart triggered !");
				this.startButton.onClick.Invoke();
			}

			float remainingTime = Mathf.Max(arg_autostartTimer - _elapsedTime,0f);
			// With 3.47 seconds remaining this shows a large "3" followed by a small ",4".
			this.timeBeforeStartText.text = string.Empty
				+ string.Format("<size=200>{0}</size>", ((int)Mathf.Floor(remainingTime)).ToString("F0"))
				+ string.Format("<size=50>,{0}</size>", ((int)((remainingTime - Mathf.Floor(remainingTime))*10)).ToString("D1"))
				+ string.Empty;

			if( arg_autostartTimer != 0f)
			{
				// Fill grows from 0 to 1; the guard avoids dividing by a zero timer.
				timerClockwise.fillAmount = _elapsedTime / arg_autostartTimer;
			}
			this._elapsedTime += Time.deltaTime;


		}
	}
}
