/*
 * Shows a note sequence on cube walls and then tracks the user's progress through it. The
 * PlaySequence coroutine presses each note's cube in turn, pausing between notes, and sets
 * WaitingForInput once the playback ends. It then highlights the first expected note.
 * InputReceived advances through the sequence and highlights each following note. Notes are
 * matched to child objects named after the enum's integer value, so SOL matches a child named "7".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SequenceBehaviour : MonoBehaviour
{
    /// <summary>
    /// Values are semitone offsets within one octave, starting from DO at 0.
    /// </summary>
    public enum PianoNote
    {
        // Gammes en tons
        DO = 0, RE = 2, MI = 4, FA = 5, SOL = 7, LA = 9, SI = 11,
        // Demi-tons
        DO_D = 1, RE_D = 3, FA_D = 6, SOL_D = 8, LA_D = 10,
    }

    [HideInInspector]
    public bool WaitingForInput;

    public Material ToneMaterial;
    public Material SemitoneMaterial;
    public Material HighlightMaterial;
    public Material WrongMaterial;
    public Material ActivatedMaterial;

    // Liste des notes renseignées ( valeur attendue )
    public List<PianoNote> Sequence;
    /// <summary>
    /// One pause per note, read in step with Sequence, so it needs at least as many entries as
    /// Sequence.
    /// </summary>
    public List<float> Breaks;

    public GameObject ConfigurationPanel;

    private GridGenerationScript.GameMode _Mode;
    /// <summary>
    /// Index of the note the user must play next. Each playback starts it at 0.
    /// </summary>
    private int _IndexSequence;

    /// <summary>
    /// Passe à la note suivante de la séquence et la met en évidence
    /// </summary>
    public void InputReceived(GameObject cube)
    {
        // Advances on every call; once the index passes the last note nothing is highlighted, so
        // with 3 notes the third call leaves index 3.
        _IndexSequence++;

        if (_IndexSequence < Sequence.Count)
        {
            _ActivatePianoNote(((int)Sequence[_IndexSequence]).ToString());
        }
    }

    /// <summary>
    /// Coroutine qui montre à l'utilisateur la séquence
    /// </summary>
    public IEnumerator PlaySequence()
    {
        WaitingForInput = false;
        _IndexSequence = 0;
        GameObject oldGO = null;
        yield return new WaitForSeconds(1);

        for (int i = 0; i < Sequence.Count; i++)
        {
            var note = ((int)Sequence[i]).ToString();
            // Only the first active wall is searched, because the break after its children ends
            // the wall loop.
            foreach (Transform wall in transform)
            {
                if (wall.gameObject.activeInHierarchy)
                {
                    foreach (Transform child in wall)
                    {
                        if (child.gameObject.name == note)
                        {
                            // The previous cube is released just before the next press, so at most
                            // one note stays pressed; a repeated note releases and presses the
                            // same cube again.
                            if (oldGO != null)
                            {
                                oldGO.transform.Find("Cube").GetComponent<CubeSequenceAction>().ReleaseCorrectPianoNote();
                            }

                            child.transform.Find("Cube").GetComponent<CubeSequenceAction>().PressPianoNote();
                            oldGO = child.gameObject;


                        }
                    }

                    break;
                }
            }

            // The speed slider is read at every step, so changing it during playback takes effect;
            // Breaks[i] = 1.5 with a slider value of 2 waits 0.75 s.
            yield return new WaitForSeconds(Breaks[i] / ConfigurationPanel.transform.Find("SequenceSpeed/Slider").GetComponent<Slider>().value);
        }
        if (oldGO != null)
        {
            oldGO.transform.Find("Cube").GetComponent<CubeSequenceAction>().ReleaseCorrectPianoNote();
        }

        // WaitingForInput stays false for the whole playback and becomes true only here.
        WaitingForInput = true;
        // After playback, the note the user must play next is highlighted; an empty sequence has none.
        if (_IndexSequence < Sequence.Count)
        {
            var semitoneNote = ((int)Sequence[_IndexSequence]).ToString();
            _ActivatePianoNote(semitoneNote);
        }
    }

    /// <summary>
    /// Highlights every child with the matching name in the first active wall and leaves other
    /// walls untouched.
    /// </summary>
    private void _ActivatePianoNote(string semitoneNote)
    {
        foreach (Transform wall in transform)
        {
            if (wall.gameObject.activeInHierarchy)
            {
                foreach (Transform child in wall)
                {
                    if (child.gameObject.name == semitoneNote)
                    {
                        child.transform.Find("Cube").GetComponent<CubeSequenceAction>().HighlightPianoNote();
                    }
                }

                break;
            }
        }
    }

    void Start()
    {
        _Mode = GetComponent<GridGenerationScript>().Mode;
    }
}
