/*
 * Drives the three game modes from menu to result through the Play helper. Each test opens a
 * session for one mode and advances simulated time in whole frames. It touches cubes by sending
 * them trigger messages, then reads the outcome from cube material names, text meshes, audio
 * sources, score fields and the active scene name. The helpers find a key cube either by its note
 * name under the wall or by its child index. The lit cube is the first one whose Text mesh is not
 * empty. Every test starts with Play.Session, so each one rebuilds the scene state it checks.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameMode = GridGenerationScript.GameMode;

public class GameTests
{
    /// <summary>
    /// Looks up the wall child named after the note, so Key(7) is the child called "7" and not
    /// necessarily the eighth child, unlike Play.Cube, which goes by index.
    /// </summary>
    static GameObject Key(int note) { return Play.Wall.transform.Find(note.ToString()).Find("Cube").gameObject; }
    static string Material(GameObject cube) { return cube.GetComponent<Renderer>().sharedMaterial.name; }
    static string Debug { get { return GameObject.Find("Debug").GetComponent<TextMeshPro>().text; } }
    static TextColorBehaviour Game { get { return Play.Get<TextColorBehaviour>("Container"); } }
    static void Start(string panel) { Play.Get<Button>("CanvasUI/SessionConfigurationPanel_" + panel + "/Button").onClick.Invoke(); }
    static GameObject[] Cubes { get { return Enumerable.Range(0, Play.Wall.transform.childCount).Select(Play.Cube).ToArray(); } }
    /// <summary>
    /// Returns null when no cube shows any text, and the Stroop test relies on that during the
    /// pause after the interval changes.
    /// </summary>
    static GameObject Lit { get { return Cubes.FirstOrDefault(c => c.transform.Find("Text").GetComponent<TextMeshPro>().text != ""); } }

    [Fact]
    public void SequencePlaysThenFollowsThePatientsPresses()
    {
        Play.Session(GameMode.SEQUENCE);
        // 1.498 is 2^(7/12) to three decimals, seven equal-tempered semitones above a pitch of 1.
        Assert.Equal(1.498f, Key(7).GetComponent<AudioSource>().pitch, 3);
        Assert.Equal(("Tone", "Semitone"), (Material(Key(0)), Material(Key(1))));
        Start("Sequence");
        // The demo steps one note per second: at 1.1 s key 0 is lit and the debug text names pitch
        // 0, and one second later key 0 is back to Tone while key 4 is lit.
        Play.Seconds(1.1f);
        Assert.Equal(("Activated", "Pitch: 0"), (Material(Key(0)), Debug));
        Play.Seconds(1);
        Assert.Equal(("Tone", "Activated"), (Material(Key(0)), Material(Key(4))));
        // Once the demo is over, the first note of the sequence is highlighted while it waits for
        // the patient.
        Play.Seconds(3);
        Assert.Equal("Highlight", Material(Key(0)));

        // A key outside the expected note turns Wrong only while it is touched and returns to Tone
        // on exit.
        Play.Touch(Key(2));
        Assert.Equal("Wrong", Material(Key(2)));
        Play.Touch(Key(2), "OnTriggerExit");
        Assert.Equal("Tone", Material(Key(2)));
        // Notes 0, 4, 7, 1 must each be highlighted before they are pressed. isPlaying is cleared
        // first, so the following check proves that the touch itself started the sound.
        foreach (var note in new[] { 0, 4, 7, 1 })
        {
            Assert.Equal("Highlight", Material(Key(note)));
            Key(note).GetComponent<AudioSource>().isPlaying = false;
            Play.Touch(Key(note));
            Assert.True(Key(note).GetComponent<AudioSource>().isPlaying);
            Play.Touch(Key(note), "OnTriggerExit");
        }
        Assert.Equal(("Tone", "Semitone"), (Material(Key(0)), Material(Key(1))));

        // Pressing start again after the sequence is finished returns to the menu scene one frame
        // later.
        Start("Sequence");
        Play.Frames(1);
        Assert.Equal("ReflexVR_Menu", Host.ActiveScene);
    }

    [Fact]
    public void PresetDropdownEnablesOnePresetAndFreeModePlaysAnyKey()
    {
        Play.Session(GameMode.SEQUENCE, () => Play.Menu<Toggle>("FreeModeToggle").isOn = true);
        // Choosing preset 1 leaves only the second SequenceBehaviour on the container enabled.
        Play.Get<TMP_Dropdown>("CanvasUI/SessionConfigurationPanel_Sequence/PresetDropdown").value = 1;
        Assert.Equal(new[] { false, true }, Play.Get<Transform>("Container").GetComponents<SequenceBehaviour>().Select(p => p.enabled));
        // Key 9 is outside the sequence, yet in free mode it lights as Activated and plays its
        // sound instead of turning Wrong.
        Play.Touch(Key(9));
        Assert.Equal(("Activated", true), (Material(Key(9)), Key(9).GetComponent<AudioSource>().isPlaying));
        Play.Touch(Key(9), "OnTriggerExit");
        Assert.Equal("Tone", Material(Key(9)));
    }

    [Fact]
    public void ReflexCountsPressesAndWrongCubesLeadToTheNextReflexRound()
    {
        Play.Session(GameMode.REFLEX);
        // At 100 the first cube shown is a wrong one, and after 2.6 s exactly one cube wears the
        // Wrong material.
        Game.WrongPourcent = 100;
        Start("Color");
        Play.Seconds(2.6f);
        Assert.Single(Cubes, c => Material(c) == "Wrong");
        Game.WrongPourcent = 0;
        // With no wrong cubes left, a single cube needs activation 7.5 s later. Reflex mode leaves
        // the colour prompt empty.
        Play.Seconds(5 + 2.5f);
        var lit = Assert.Single(Cubes, c => c.GetComponent<CubeTextColorAction>().NeedActivation);
        Assert.Equal("NeedActivation", Material(lit));
        Assert.Equal("", Play.Get<TMP_Text>("CanvasUI/PressColorPanel/PressColor").text);

        Play.Touch(lit);
        Assert.StartsWith("Score: 1 / 1\nDernier reflexe: ", Debug);
        Play.Seconds(2.6f);
        Assert.Equal("Activated", Material(lit));
        Assert.DoesNotContain(Cubes, c => c.GetComponent<CubeTextColorAction>().NeedActivation);
        Play.Touch(lit, "OnTriggerExit");
        Play.Seconds(2.6f);
        Assert.Single(Cubes, c => c.GetComponent<CubeTextColorAction>().NeedActivation);
        // Touching a cube that does not need activation counts as a miss: 1 of 2 presses, and the
        // score panel shows 50.
        Play.Touch(Cubes.First(c => !c.GetComponent<CubeTextColorAction>().NeedActivation));
        Play.Frames(1);
        var score = Play.Get<Transform>("ScoreGP").GetComponentInChildren<TMP_Text>();
        Assert.Equal(("Score: 1 / 2", "50"), (Debug.Split('\n')[0], score.text));
        // Moving the wall size slider resets both the debug score and the score panel to zero.
        Play.Get<Slider>("CanvasUI/WallConfigurationPanel/SizeMultiplier/Slider").value = 1.2f;
        Play.Frames(1);
        Assert.Equal(("Score: 0 / 0", "0"), (Debug, score.text));

        // The reset stopped the session: the first press starts it again, the second leaves.
        Start("Color");
        Start("Color");
        Play.Frames(1);
        Assert.Equal("ReflexVR_Menu", Host.ActiveScene);
    }

    [Fact]
    public void StroopWordsAreJudgedByTheirRule()
    {
        Play.Session(GameMode.STROOP);
        Start("Color");
        // With no colour chosen in the menu, the prompt asks for Rouge.
        Play.Seconds(0.3f);
        Assert.Equal("Appuyer sur le texte Rouge", Play.Get<TMP_Text>("CanvasUI/PressColorPanel/PressColor").text);
        // Turning the content toggle on and back off leaves judging on the word's colour, so
        // setting ColorToPress to the lit word's material name makes the touch correct.
        Play.Get<Toggle>("CanvasUI/SessionConfigurationPanel_Color/ContentToggle").isOn = true;
        Play.Get<Toggle>("CanvasUI/SessionConfigurationPanel_Color/ContentToggle").isOn = false;
        var text = Lit.transform.Find("Text").GetComponent<TextMeshPro>();
        Game.ColorToPress = text.material.name;
        Play.Touch(Lit);
        Assert.Equal((1, 1, ""), (Game.CorrectPressed, Game.TotalPressed, text.text));

        // Dropdown 3 then 0 brings the target back to Rouge. The content toggle now judges by the
        // written word, so only words reading Rouge count as correct.
        Play.Get<TMP_Dropdown>("CanvasUI/SessionConfigurationPanel_Color/ColorDropdown").value = 3;
        Play.Get<TMP_Dropdown>("CanvasUI/SessionConfigurationPanel_Color/ColorDropdown").value = 0;
        Play.Get<Toggle>("CanvasUI/SessionConfigurationPanel_Color/ContentToggle").isOn = true;
        int targets = 0;
        for (int round = 0; round < 300; round++)
        {
            Play.Seconds(0.2f);
            if (Lit.transform.Find("Text").GetComponent<TextMeshPro>().text == "Rouge") targets++;
            Play.Touch(Lit);
        }
        // The correct count is every Rouge word touched in the loop plus the one correct press
        // from the first part.
        Assert.Equal(targets + 1, Game.CorrectPressed);
        Assert.InRange(targets, 90, 165);

        // After the interval is set to 1 and then to text that is not a number, no word is shown
        // at 1.3 s, but one is shown by 1.5 s.
        var field = Play.Get<InputField>("CanvasUI/WallConfigurationPanel/Intervalle/InputField");
        field.text = "1";
        field.text = "soon";
        Play.Seconds(1.3f);
        Assert.Null(Lit);
        Play.Seconds(0.2f);
        Assert.NotNull(Lit);
        // 301 is the 300 loop presses plus the first press.
        Assert.Equal(301, Game.TotalPressed);

        // Restarting clears the score and puts the start button label back.
        Game.RestartButton();
        Assert.Equal(("Score: 0 / 0", "Lancer la séance"), (Debug, Play.Get<TMP_Text>("CanvasUI/SessionConfigurationPanel_Color/Button/Text").text));
    }

    [Fact]
    public void StroopWordsShowInEnglishAndAnswerInEitherLanguage()
    {
        Play.InEnglish(() =>
        {
            // Dropdown value 2 is the green target, and the prompt reads in English.
            Play.Session(GameMode.STROOP, () => Play.Menu<TMP_Dropdown>("StroopContainer/ColorToPressDropdown").value = 2);
            Start("Color");
            Play.Seconds(0.3f);
            Assert.Equal("Press the Green text", Play.Get<TMP_Text>("CanvasUI/PressColorPanel/PressColor").text);
            string word = Lit.transform.Find("Text").GetComponent<TextMeshPro>().text;
            // ColorToPress holds French colour names, so the English word on the cube is mapped
            // back before it is compared.
            var french = new Dictionary<string, string> { { "Red", "Rouge" }, { "Yellow", "Jaune" }, { "Green", "Vert" }, { "Blue", "Bleu" }, { "Purple", "Violet" }, { "Orange", "Orange" } };
            Game.ColorToPress = french[word];
            Play.Touch(Lit);
            Assert.Equal(1, Game.CorrectPressed);
            // Changing the colour dropdown during the session updates the prompt to the new
            // colour.
            Play.Get<TMP_Dropdown>("CanvasUI/SessionConfigurationPanel_Color/ColorDropdown").value = 3;
            Play.Seconds(0.3f);
            Assert.Equal("Press the Blue text", Play.Get<TMP_Text>("CanvasUI/PressColorPanel/PressColor").text);
        });
    }
}
