using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Cube behaviour for the reflex and Stroop grids. Expects a great-grandparent holding
/// GridGenerationScript and TextColorBehaviour components.
/// </summary>
public class CubeTextColorAction : MonoBehaviour {
	/// <summary>
	/// True while this cube is the lit target of a reflex round.
	/// </summary>
	[HideInInspector]
	public bool NeedActivation = false;

	/// <summary>
	/// Seconds since TextColorBehaviour lit this cube's word.
	/// </summary>
	[HideInInspector]
	public float Timer = 0.0f;

	private static readonly Dictionary<string, string> _French = new Dictionary<string, string>() {
		{ "Red", "Rouge" }, { "Yellow", "Jaune" }, { "Green", "Vert" }, { "Blue", "Bleu" }, { "Purple", "Violet" }
	};

	private GridGenerationScript.GameMode _Mode;
	private TextColorBehaviour _Behaviour;
	private TextMeshPro _Text;

	private string _ToFrench(string color)
	{
		return _French.ContainsKey (color) ? _French [color] : color;
	}

	private bool _IsController(Collider other)
	{
		return other.gameObject.name == "Controller (left)" || other.gameObject.name == "Controller (right)";
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!_IsController (other))
		{
			return;
		}

		if (_Mode == GridGenerationScript.GameMode.REFLEX)
		{
			bool correct = NeedActivation;
			_Behaviour.InputReceived (correct, this.gameObject);
			if (correct)
			{
				GetComponent<Renderer> ().sharedMaterial = _Behaviour.ActivatedMaterial;
				NeedActivation = false;
			}
		}
		// Only the lit word answers; it is judged on its text or on its ink.
		else if (_Mode == GridGenerationScript.GameMode.STROOP && _Text.text != "")
		{
			string pressed = _Behaviour.ConditionIsTextContent ? _Text.text : _Text.material.name;
			_Text.text = "";
			_Behaviour.InputReceived (_ToFrench (pressed) == _ToFrench (_Behaviour.ColorToPress), this.gameObject);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		// A hit reflex cube shows ActivatedMaterial until the controller leaves it; the next round starts then.
		if (_Mode == GridGenerationScript.GameMode.REFLEX && GetComponent<Renderer> ().sharedMaterial == _Behaviour.ActivatedMaterial && _IsController (other))
		{
			_Behaviour.Restart ();
		}
	}

	private void Update()
	{
		// A lit word left unpressed for DelayText seconds is cleared and the next one lit.
		if (_Mode == GridGenerationScript.GameMode.STROOP && _Text.text != "")
		{
			Timer += Time.deltaTime;
			if (Timer >= _Behaviour.DelayText)
			{
				_Text.text = "";
				_Behaviour.Restart ();
			}
		}
	}

	private void Start()
	{
		this._Mode = transform.parent.parent.parent.GetComponent<GridGenerationScript> ().Mode;
		this._Behaviour = transform.parent.parent.parent.GetComponent<TextColorBehaviour> ();
		this._Text = transform.Find ("Text").GetComponent<TextMeshPro> ();
	}
}
