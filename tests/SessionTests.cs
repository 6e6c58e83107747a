/*
 * Checks the session scene after the menu hands over to it. It covers which wall configuration
 * panels each mode shows and how the wall places its cubes and builds its mesh. It also covers how
 * slider edits are grouped before the wall is rebuilt, the session timer counting up or down, and
 * quitting when a gp.lock file sits beside the binaries. The remaining tests check the keyboard
 * and joystick shortcuts and the countdown and single press that child runs with --autostart
 * report.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameMode = GridGenerationScript.GameMode;

public class SessionTests
{
    const string Panel = "CanvasUI/WallConfigurationPanel/";
    static GameMode Stroop = GameMode.STROOP;

    static TMP_Text StartLabel { get { return Play.Get<TMP_Text>("CanvasUI/SessionConfigurationPanel_Color/Button/Text"); } }

    [Fact]
    public void SetUpShowsTheStroopPanelsOnlyInStroopMode()
    {
        // GameObject.Find returns only active objects, so the missing CubeMatrix panel shows that
        // reflex mode hides it.
        Play.Session(GameMode.REFLEX);
        Assert.True(GameObject.Find("Container"));
        Assert.Null(GameObject.Find(Panel + "CubeMatrix"));
        Play.Session(Stroop);
        Assert.True(GameObject.Find(Panel + "CubeMatrix") && GameObject.Find(Panel + "TextIntervalle"));

        // With the protocol toggle on, the session has no Container, and the distance slider sits
        // directly under the canvas.
        Play.Session(Stroop, () =>
        {
            Play.Menu<Toggle>("StroopContainer/ProtocolToggle").isOn = true;
            Play.Menu<Slider>("InternalInformations/WallDistanceSlider").value = 4;
        });
        Assert.Null(GameObject.Find("Container"));
        Assert.Equal(4f, Play.Get<Slider>("CanvasUI/WallDistance/Slider").value);
    }

    [Theory]
    [InlineData(false, "4", "2", 0.9f)]
    [InlineData(true, "2", "5", 1.5f)]
    public void WallBuildsItsCubesAndMesh(bool flat, string x, string y, float spacing)
    {
        Play.Session(Stroop, () =>
        {
            Play.Menu<Toggle>("FlatWallToggle").isOn = flat;
            Play.Menu<TMP_InputField>("StroopContainer/CubeMatrixFieldX").text = x;
            Play.Menu<TMP_InputField>("StroopContainer/CubeMatrixFieldY").text = y;
            Play.Menu<Slider>("InternalInformations/WallEspacementSlider").value = spacing;
        });
        // The top cube's height is 0.35 + (rows - 1) * spacing: 2 rows at 0.9 give 1.25, and 5
        // rows at 1.5 give 6.35. A curved wall keeps cubes 2 units from the centre horizontally,
        // while a flat wall keeps x at 0.
        int rows = int.Parse(y);
        Assert.Equal(int.Parse(x) * rows, Play.Wall.transform.childCount);
        var top = Play.Wall.transform.GetChild(Play.Wall.transform.childCount - 1).localPosition;
        Assert.Equal(0.35f + (rows - 1) * spacing, top.y, 4);
        Assert.Equal(flat ? 0 : 2, flat ? top.x : Math.Sqrt(top.x * top.x + top.z * top.z), 4);

        var mesh = Play.Wall.GetComponent<MeshFilter>().mesh;
        // The flat wall's 8 vertices and 36 indices are a box of 12 triangles, while the curved
        // wall has 182 vertices and 540 indices.
        Assert.Equal(flat ? 8 : 182, mesh.vertices.Length);
        Assert.Equal(flat ? 36 : 540, mesh.triangles.Length);
        // The height is 0.7 + (rows - 1) * spacing, which gives 1.6 and 6.7 for the two cases, and
        // the texture tiles 9 times across and three times the height vertically.
        float height = 0.7f + (rows - 1) * spacing;
        Assert.Equal(height, mesh.vertices[flat ? 2 : 91].y, 4);
        var tiling = Play.Wall.GetComponent<MeshRenderer>().sharedMaterial.mainTextureScale;
        Assert.Equal((90 * 2 * 0.05f, height * 3), (tiling.x, tiling.y));
    }

    [Fact]
    public void SlidersRegenerateTheWallOncePerWindowAfterTheWait()
    {
        Play.Session(Stroop);
        var size = Play.Get<Slider>(Panel + "SizeMultiplier/Slider");
        var first = Play.Wall.transform.GetChild(0);
        // A change made in the first window after setup leaves the existing cubes in place.
        size.value = 1.5f;
        Assert.True(first);

        // After the wait, the changes rebuild the wall at once, so the first cube is destroyed.
        // With Y emptied, the wall has three cubes in a single row, with the mesh top at 0.7.
        Play.Seconds(1.5f);
        Play.Get<TMP_InputField>(Panel + "CubeMatrix/YField").text = "";
        size.value = 1.4f;
        size.value = 1.2f;
        Assert.False(first);
        Assert.Equal(1.2f, size.value);
        Assert.Equal((3, 0.7f), (Play.Wall.transform.childCount, Play.Wall.GetComponent<MeshFilter>().mesh.vertices.Max(v => v.y)));
        Assert.Equal(Vector3.one * 1.39f, Play.Wall.transform.GetChild(0).localScale);

        var spacing = Play.Get<Slider>(Panel + "WallEspacement/Slider");
        Play.Frames(1);
        spacing.value = 1;
        // Asking for 1 reads back 0.99 because the slider clamps to its range. Only one SetYPos
        // event is recorded for the spacing changes.
        Assert.Equal(0.99f, spacing.value, 4);
        spacing.value = 0.8f;
        Assert.Equal(new[] { "SetYPos" }, Play.Get<PlayMakerFSM>("Container").sentEvents);

        var holder = Play.Wall.transform.GetChild(0);
        holder.localScale = Vector3.one * 3;
        // Rescaling sets the holder back to the current size slider value of 1.2, whatever scale
        // it had before.
        Play.Get<UtilsEventManager>("Container").RescaleWallCubes(1);
        Assert.Equal(Vector3.one * 1.2f, holder.localScale);
    }

    [Fact]
    public void TimerCountsDownToTheMenuOrUpWithoutATime()
    {
        // With no session time, the timer counts up from 0 once the session starts.
        Play.Session(GameMode.REFLEX);
        Play.Get<Button>("CanvasUI/SessionConfigurationPanel_Color/Button").onClick.Invoke();
        Play.Seconds(1);
        Assert.Equal("1.0", Play.Get<TMP_Text>(Panel + "SessionTime/Timer").text);

        // With a time of 1, the timer shows 0.5 remaining halfway through and returns to the menu
        // once it runs out.
        Play.Session(GameMode.REFLEX, () => Play.Menu<TMP_InputField>("InternalInformations/SessionTimeInputField").text = "1");
        Play.Frames(5);
        Play.Get<Button>("CanvasUI/SessionConfigurationPanel_Color/Button").onClick.Invoke();
        Play.Seconds(0.5f);
        Assert.Equal("0.5", Play.Get<TMP_Text>(Panel + "SessionTime/Timer").text);
        Play.Seconds(0.6f);
        Assert.Equal("ReflexVR_Menu", Host.ActiveScene);
    }

    [Fact]
    public void TimerQuitsUnderGp()
    {
        // While gp.lock exists, the timer's expiry calls quit instead of loading the menu, and
        // Escape does not leave the session. The finally block deletes the file so later tests run
        // without it.
        var gpLock = Path.Combine(AppContext.BaseDirectory, "gp.lock");
        File.WriteAllText(gpLock, "");
        try
        {
            Play.Session(GameMode.REFLEX, () => Play.Menu<TMP_InputField>("InternalInformations/SessionTimeInputField").text = "0.5");
            Play.Get<Button>("CanvasUI/SessionConfigurationPanel_Color/Button").onClick.Invoke();
            Play.Seconds(0.6f);
            Assert.True(Host.QuitCalled);
            Assert.Equal("ReflexVR_Session", Host.ActiveScene);

            Play.Frames(1, KeyCode.Escape);
            Assert.Equal("ReflexVR_Session", Host.ActiveScene);
        }
        finally { File.Delete(gpLock); }
    }

    [Fact]
    public void ShortcutsTurnStartAndLeave()
    {
        Play.InEnglish(() =>
        {
            Play.Session(GameMode.REFLEX);
            Assert.Equal("Start the session", StartLabel.text);
        });

        Play.Session(GameMode.REFLEX);
        // Holding the arrow axis at 1 for one second turns the container to 20 degrees.
        Host.axes["HorizontalArrows"] = 1;
        Play.Seconds(1);
        Host.axes.Clear();
        Assert.Equal(20, GameObject.Find("Container").transform.eulerAngles.y, 2);

        // Return starts the session, joystick button 0 does not leave it, and button 6 blanks the
        // eye camera and returns to the menu.
        Play.Frames(1, KeyCode.Return);
        Assert.Equal("Arrêter la séance", StartLabel.text);
        Play.Frames(1, KeyCode.Joystick1Button0);
        Assert.Equal("ReflexVR_Session", Host.ActiveScene);

        var eye = Play.Get<Camera>("Rig/Camera (eye)");
        Play.Frames(1, KeyCode.Joystick1Button6);
        Assert.Equal((CameraClearFlags.SolidColor, 0), (eye.clearFlags, eye.cullingMask));
        Assert.Equal("ReflexVR_Menu", Host.ActiveScene);
    }

    [Fact]
    public void AutoStartFlagCountsDownThenPressesOnce()
    {
        // The child run samples the countdown text and fill every 50 frames and presses start at
        // frame 152. Without a count, it presses on the first frame.
        string counted = Play.Child("exercise", "--autostart", "3");
        Assert.Contains("<size=200>2</size><size=50>,9</size> 0.01", counted);
        Assert.Contains("<size=200>0</size><size=50>,9</size> 0.67", counted);
        Assert.Contains("pressed at 152 ReflexVR_Session Arrêter la séance", counted);
        Assert.Contains("pressed at 1 ReflexVR_Session", Play.Child("exercise", "--autostart"));

        // Without the flag, the session never presses start on its own.
        Play.Session(GameMode.REFLEX);
        Play.Seconds(1);
        Assert.Equal("Lancer la séance", StartLabel.text);
    }
}
