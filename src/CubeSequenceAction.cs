/*
 * Drives one piano-key cube: contacts from the two controller objects swap its material, play its
 * audio and report correct presses to the first enabled SequenceBehaviour found three levels up
 * the hierarchy. NeedActivation marks the cube as the key expected next: highlighting sets it, a
 * correct press clears it, and a press while it is false shows the wrong material. In free mode,
 * read at Start from the GridGenerationScript on that same ancestor, any trigger contact presses
 * or releases the key and NeedActivation stays true.
 */
using UnityEngine;

public class CubeSequenceAction : MonoBehaviour {
	[HideInInspector]
	public bool NeedActivation = false;

	private int _CorrectPressed = 0;
	private int _TotalPressed = 0;

	private GridGenerationScript.GameMode _Mode;
	private bool _FreeMode = false;

	public void PressPianoNote()
	{
		var cubeRenderer = GetComponent<UnityEngine.Renderer> ();
		var activatedSequenceBehaviour = _GetActivatedSequenceBehaviour ();

		if (activatedSequenceBehaviour != null)
		{
			cubeRenderer.sharedMaterial = activatedSequenceBehaviour.ActivatedMaterial;
			Debug.Log (this.gameObject.name);
		}

		GetComponent<AudioSource>().Play();



		// The parent's name is shown as the pitch on a TextMeshPro found by the object name
		// "Debug".
		GameObject.Find ("Debug").GetComponent<TMPro.TextMeshPro>().text = "Pitch: " + transform.parent.name;

		// Outside free mode the press consumes the expected key, so a second touch shows the wrong
		// material.
		if (_FreeMode == false)
		{
			NeedActivation = false;
		}
	}

	public void ReleaseCorrectPianoNote()
	{
		var cubeRenderer = GetComponent<UnityEngine.Renderer> ();
		var activatedSequenceBehaviour = _GetActivatedSequenceBehaviour ();

		if (activatedSequenceBehaviour != null)
		{
			// The resting color comes from the parent's tag; a parent with any other tag keeps the
			// current material.
			if (transform.parent.gameObject.tag == "Tone")
			{
				cubeRenderer.sharedMaterial = activatedSequenceBehaviour.ToneMaterial;
			}

			else if (transform.parent.gameObject.tag == "Semitone")
			{
				cubeRenderer.sharedMaterial = activatedSequenceBehaviour.SemitoneMaterial;
			}
		}
	}

	public void WrongPressPianoNote()
	{
		var cubeRenderer = GetComponent<UnityEngine.Renderer> ();
		var activatedSequenceBehaviour = _GetActivatedSequenceBehaviour ();

		if (activatedSequenceBehaviour != null)
		{
			cubeRenderer.sharedMaterial = activatedSequenceBehaviour.WrongMaterial;
		}
	}

	public void ReleaseWrongPianoNote()
	{
		var cubeRenderer = GetComponent<UnityEngine.Renderer> ();
		var activatedSequenceBehaviour = _GetActivatedSequenceBehaviour ();

		if (activatedSequenceBehaviour != null)
		{
			cubeRenderer.sharedMaterial = activatedSequenceBehaviour.HighlightMaterial;
		}
	}

	public void HighlightPianoNote()
	{
		var cubeRenderer = GetComponent<UnityEngine.Renderer> ();
		var activatedSequenceBehaviour = _GetActivatedSequenceBehaviour ();

		if (activatedSequenceBehaviour != null)
		{
			cubeRenderer.sharedMaterial = activatedSequenceBehaviour.HighlightMaterial;
			if (_FreeMode == false)
			{
				NeedActivation = true;
			}
		}
	}

	private SequenceBehaviour _GetActivatedSequenceBehaviour()
	{
		// Sequence behaviours sit on the great-grandparent; the first enabled one in component
		// order is the active sequence, and null means none is enabled, so no material changes.
		var sequenceBehaviours = transform.parent.parent.parent.GetComponents<SequenceBehaviour> ();

		for (int i = 0; i < sequenceBehaviours.Length; i++)
		{
			if (sequenceBehaviours [i].enabled == true)
			{
				return sequenceBehaviours [i];
			}
		}

		return null;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (_FreeMode == true)
		{
			PressPianoNote ();
		}
		else
		{
			var activatedSequence = _GetActivatedSequenceBehaviour ();
			if (activatedSequence != null)
			{

				// Outside free mode, contacts count only from the two controller objects and only
				// while the active sequence waits for input.
				if( other.gameObject.name == "Controller (left)" 
					|| other.gameObject.name == "Controller (right)")
				{
					if (activatedSequence.WaitingForInput == true)
					{
						if (NeedActivation == true)
						{
							PressPianoNote ();
							activatedSequence.InputReceived (this.gameObject);
						} 
						else
						{
							WrongPressPianoNote ();
						}
					}
				}
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (_FreeMode == true)
		{
			ReleaseCorrectPianoNote ();
		}
		else
		{
			var activatedSequence = _GetActivatedSequenceBehaviour ();
			if (activatedSequence != null)
			{

				if( other.gameObject.name == "Controller (left)" 
					|| other.gameObject.name == "Controller (right)")
				{
					if (activatedSequence.WaitingForInput == true)
					{
						// A key not expected (NeedActivation false) gets its tone or semitone
						// material back on exit; a key still expected returns to the highlight
						// material.
						if (NeedActivation == false)
						{
							ReleaseCorrectPianoNote ();
						}
						else
						{
							ReleaseWrongPianoNote ();
						}
					}
				}
			}
		}
	}

	private void Start()
	{
		// Both values are copied once here, so later changes on GridGenerationScript are not
		// picked up.
		this._Mode = transform.parent.parent.parent.GetComponent<GridGenerationScript> ().Mode;
		this._FreeMode = transform.parent.parent.parent.GetComponent<GridGenerationScript> ().FreeMode;
		if (this._FreeMode == true)
		{
			NeedActivation = true;
		}
	}

}
