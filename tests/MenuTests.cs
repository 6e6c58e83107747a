/*
 * Checks the menu's session settings panel: which containers the mode dropdown shows, the range
 * clamping of the octave and matrix fields, and the slider labels. Pressing Start stores every
 * setting in the ReflexVRData object, and the session scene then hands those values to its grid,
 * text behaviour and wall configuration panel. The tests also check that ReflexVRData keeps a
 * single live instance across scene loads, what a child run with the --gpv3 flag reports, the quit
 * button, and SceneHandler loading scenes by index or by name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Transform.Find also reaches inactive children, which GameObject.Find cannot, so activeSelf
    /// can be read on panels that are hidden.
    /// </summary>
    static GameObject Panel(string path) { return GameObject.Find("Paramétrage de la séance").transform.Find(path).gameObject; }

    [Fact]
    public void ModeDropdownShowsOnlyThatModesPanels()
    {
        Play.Menu();
        // Mode 0 is the default and shows only the sequence container.
        Assert.Equal((true, false, false), (Panel("SequenceContainer").activeSelf, Panel("ReflexContainer").activeSelf, Panel("StroopContainer").activeSelf));
        // Mode 1 shows the reflex container and also hides the sequence information panel.
        Play.Menu<TMP_Dropdown>("ModeDropdown").value = 1;
        Assert.True(Panel("ReflexContainer").activeSelf);
        Assert.False(Panel("SequenceContainer").activeSelf);
        Assert.False(Panel("InternalInformations/SequenceInformations").activeSelf);
        Assert.False(Panel("StroopContainer").activeSelf);
        // Mode 3 hides the reflex container too.
        Play.Menu<TMP_Dropdown>("ModeDropdown").value = 3;
        Assert.False(Panel("ReflexContainer").activeSelf);
    }

    [Fact]
    public void StartSavesEveryValueAndHandsItToTheSession()
    {
        // Every setting is changed before Start is pressed, so all of the stored values come from
        // this block.
        Play.Session(GridGenerationScript.GameMode.STROOP, () =>
        {
            Play.Menu<Toggle>("FlatWallToggle").isOn = true;
            Play.Menu<Slider>("InternalInformations/SizeMultiplierSlider").value = 1.5f;
            Play.Menu<Slider>("InternalInformations/WallLengthSlider").value = 120;
            Play.Menu<Slider>("InternalInformations/WallDistanceSlider").value = 3;
            Play.Menu<TMP_InputField>("InternalInformations/SessionTimeInputField").text = "60";
            Play.Menu<Slider>("InternalInformations/WallHauteurSlider").value = 2;
            Play.Menu<Slider>("InternalInformations/WallEspacementSlider").value = 0.5f;
            Play.Menu<TMP_InputField>("StroopContainer/CubeMatrixFieldX").text = "4";
            Play.Menu<TMP_InputField>("StroopContainer/CubeMatrixFieldY").text = "2";
            Play.Menu<Toggle>("StroopContainer/ConditionIsTextContentToggle").isOn = false;
            Play.Menu<TMP_Dropdown>("StroopContainer/ColorToPressDropdown").value = 2;
            Play.Menu<TMP_InputField>("StroopContainer/DelayTextField").text = "3.5";
        });
        Assert.Equal("ReflexVR_Session", Host.ActiveScene);
        var data = ReflexVRData._Instance;
        // WallAngle comes from the length slider and WallScale from the distance slider.
        // ColorToPress holds the French name Vert for dropdown value 2.
        Assert.Equal((GridGenerationScript.GameMode.STROOP, true, 1.5f, 120, 3f, 60f, 2f, 0.5f), (data.Mode, data.FlatWall, data.SizeMultiplier, data.WallAngle, data.WallScale, data.SessionTime, data.WallHeight, data.WallSpacing));
        Assert.Equal((new Vector2(4, 2), false, "Vert", 3.5f), (data.CubeMatrix, data.ConditionIsTextContent, data.ColorToPress, data.DelayText));

        var grid = Play.Get<GridGenerationScript>("Container");
        var text = Play.Get<TextColorBehaviour>("Container");
        // The session scene copies the stored values into its GridGenerationScript and
        // TextColorBehaviour.
        Assert.Equal((GridGenerationScript.GameMode.STROOP, true, 120, new Vector2(4, 2)), (grid.Mode, grid.FlatWall, grid.WallAngle, grid.CubeMatrix));
        Assert.Equal((false, "Vert", 3.5f), (text.ConditionIsTextContent, text.ColorToPress, text.DelayText));
        // A 4 by 2 matrix builds 8 cubes.
        Assert.Equal(8, Play.Wall.transform.childCount);
        var panel = "CanvasUI/WallConfigurationPanel/";
        // The wall configuration panel in the session starts from the values chosen in the menu.
        Assert.Equal(1.5f, Play.Get<Slider>(panel + "SizeMultiplier/Slider").value);
        Assert.Equal(3f, Play.Get<Slider>(panel + "WallDistance/Slider").value);
        Assert.Equal(120f, Play.Get<Slider>(panel + "WallLength/Slider").value);
        Assert.True(Play.Get<Toggle>(panel + "FlatWall/Toggle").isOn);
        Assert.Equal(2f, Play.Get<Slider>(panel + "WallHauteur/Slider").value);
        Assert.Equal(0.5f, Play.Get<Slider>(panel + "WallEspacement/Slider").value);
        Assert.Equal("3.5", Play.Get<InputField>(panel + "TextIntervalle/InputField").text);
        Assert.Equal("4", Play.Get<TMP_InputField>(panel + "CubeMatrix/XField").text);
    }

    [Fact]
    public void SettingsObjectLivesAcrossScenesAndStaysSingle()
    {
        Play.Session(GridGenerationScript.GameMode.STROOP, () =>
        {
            // Input that cannot be read falls back to defaults: the session time becomes 0, an
            // empty Y leaves the matrix at 3 by 1, and the delay becomes 2.5.
            Play.Menu<TMP_InputField>("InternalInformations/SessionTimeInputField").text = "soon";
            Play.Menu<TMP_InputField>("StroopContainer/CubeMatrixFieldY").text = "";
            Play.Menu<TMP_InputField>("StroopContainer/DelayTextField").text = "soon";
        });
        var data = ReflexVRData._Instance;
        Assert.Equal((0f, new Vector2(3, 1), 2.5f), (data.SessionTime, data.CubeMatrix, data.DelayText));
        // _Instance is the component on the scene object named ReflexVRData.
        Assert.Same(data, Play.Get<ReflexVRData>("ReflexVRData"));

        // Escape leaves the session after a frame. The old instance compares equal to null because
        // it has been destroyed, and the menu holds a new one.
        Play.Frames(1, KeyCode.Escape);
        Play.Frames(1);
        Assert.Equal("ReflexVR_Menu", Host.ActiveScene);
        Assert.True(data == null);
        var fresh = ReflexVRData._Instance;
        Assert.Same(fresh, Play.Get<ReflexVRData>("ReflexVRData"));

        // A second ReflexVRData object is destroyed after one frame, and the first one survives.
        var second = new GameObject("ReflexVRData").AddComponent<ReflexVRData>();
        Play.Frames(1);
        Assert.True(second == null);
        Assert.True(fresh);
    }

    [Fact]
    public void GpFlagPressesStartAndKeepsTheImage()
    {
        // The child run with --gpv3 reports the AutoStart image enabled and reaches the session
        // scene, while a normal run keeps the image off and stays in the menu after 10 frames.
        Assert.Contains("image True scene ReflexVR_Session", Play.Child("menu", "--gpv3"));

        Play.Menu();
        Play.Frames(10);
        Assert.False(Play.Get<Image>("AutoStart").enabled);
        Assert.Equal("ReflexVR_Menu", Host.ActiveScene);
    }

    [Fact]
    public void ProtocolToggleHidesItsSettingsAndEnablingSyncsThem()
    {
        Play.Menu();
        Play.Menu<TMP_Dropdown>("ModeDropdown").value = 2;
        var protocol = Play.Menu<Toggle>("StroopContainer/ProtocolToggle");
        // m_UIGO lists the objects that the protocol toggle hides.
        var hidden = protocol.GetComponent<StroopProtocolUI>().m_UIGO;
        protocol.isOn = true;
        Assert.All(hidden, go => Assert.False(go.activeSelf));
        protocol.isOn = false;
        Assert.All(hidden, go => Assert.True(go.activeSelf));

        // With the toggle on, switching modes away and back hides the object again even though it
        // was turned on by hand.
        protocol.isOn = true;
        hidden[0].SetActive(true);
        Play.Menu<TMP_Dropdown>("ModeDropdown").value = 1;
        Play.Menu<TMP_Dropdown>("ModeDropdown").value = 2;
        Assert.False(hidden[0].activeSelf);
    }

    [Fact]
    public void MatrixAndOctaveFieldsKeepTheirRange()
    {
        Play.Menu();
        var octave = Play.Menu<TMP_InputField>("SequenceContainer/OctaveField");
        // The octave field keeps 3, while 4 and an empty entry become 1 after a frame.
        foreach (var (typed, kept) in new[] { ("3", "3"), ("4", "1"), ("", "1") })
        {
            octave.text = typed;
            Play.Frames(1);
            Assert.Equal(kept, octave.text);
        }
        Play.Menu<TMP_Dropdown>("ModeDropdown").value = 2;
        var x = Play.Menu<TMP_InputField>("StroopContainer/CubeMatrixFieldX");
        // The matrix field keeps 20, while 21, 0 and text that is not a number become 1.
        foreach (var (typed, kept) in new[] { ("20", "20"), ("21", "1"), ("0", "1"), ("a", "1") })
        {
            x.text = typed;
            Play.Frames(1);
            Assert.Equal(kept, x.text);
        }
    }

    [Fact]
    public void SliderLabelsFollowTheirSliders()
    {
        Play.Menu();
        var size = Play.Menu<Slider>("InternalInformations/SizeMultiplierSlider");
        var length = Play.Menu<Slider>("InternalInformations/WallLengthSlider");
        size.value = 1.234f;
        length.value = 100;
        Play.Frames(1);
        // The size label shows two decimals and the length label shows one.
        Assert.Equal("1.23", size.transform.Find("Label").GetComponent<Text>().text);
        Assert.Equal("100.0", length.transform.Find("Label").GetComponent<Text>().text);
    }

    [Fact]
    public void FreeModeReachesTheGrid()
    {
        Play.Session(GridGenerationScript.GameMode.SEQUENCE, () => Play.Menu<Toggle>("FreeModeToggle").isOn = true);
        Assert.True(ReflexVRData._Instance.FreeMode);
        Assert.True(Play.Get<GridGenerationScript>("Container").FreeMode);
    }

    [Fact]
    public void QuitButtonAndSceneHandler()
    {
        Play.Menu();
        // The quit button calls the application quit, which Host records.
        Play.Menu<Button>("QuitButton").onClick.Invoke();
        Assert.True(Host.QuitCalled);

        var handler = new GameObject("Handler").AddComponent<SceneHandler>();
        // Scene index 2 loads ReflexVR_Stroop, and a second handler loads the menu by name.
        handler.LoadScene(2);
        Play.Frames(1);
        Assert.Equal("ReflexVR_Stroop", Host.ActiveScene);
        new GameObject("Handler").AddComponent<SceneHandler>().LoadScene("ReflexVR_Menu");
        Play.Frames(1);
        Assert.Equal("ReflexVR_Menu", Host.ActiveScene);
    }
}
