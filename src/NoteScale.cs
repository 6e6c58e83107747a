using UnityEngine;
using System.Collections.Generic;

/// <summary>

/// Utility class to handle note-pitch changes and track current note.

/// </summary>

public class NoteScale
{
	public static int CurrentNote = 0;


	public static void SetPianoNotePitchForClip( AudioSource sound, int nthNote, int ottavaNumber, List<AudioClip> DoSounds, bool playOnSet = false )

	{

		// Each step is one semitone, so 12 doubles the pitch. For example, 7 gives 2^(7/12) ≈
		// 1.498.
		sound.pitch = Mathf.Pow( 2.0f, (float)nthNote / 12.0f );
		if (playOnSet)

			sound.Play();

	}

}
