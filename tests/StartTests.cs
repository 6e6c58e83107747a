/*
 * Covers the start-up flow. Loading the menu scene runs a licence check that refuses and quits.
 * Calling Launch again repeats the refusal, and only Exit quits. Starting from the menu loads the
 * session scene in each mode, or the Stroop scene when its protocol toggle is on.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void ProgramStartIsRefusedAndQuits()
    {
        Scenes.Register(true);
        Host.Load("ReflexVR_Menu");
        // One step lets the check run before the quit flag and status text are read.
        Host.Step();
        Assert.True(Host.QuitCalled);
        Assert.Equal("License status: False. No licence server can be reached here: the licence is refused.", Scenes.LicenceStatus.text);
        // A wizard executable is also expected beside the assembly that holds LicenseChecker.
        Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(LicenseChecker).Assembly.Location), "QlmLicenseWizard.exe")));
    }

    [Fact]
    public void LicenceLaunchValidatesAgainAndExitQuits()
    {
        Scenes.Register(true);
        Host.Load("ReflexVR_Menu");
        var checker = Play.Get<LicenseChecker>("Licence");
        // Clearing the text shows that Launch writes the status again, rather than the test
        // reading the start-up message.
        Scenes.LicenceStatus.text = "";
        checker.Launch();
        Assert.StartsWith("License status: False.", Scenes.LicenceStatus.text);
        // DeleteKeys must not quit, so Exit is the only call that sets the quit flag.
        checker.DeleteKeys();
        Assert.False(Host.QuitCalled);
        checker.Exit();
        Assert.True(Host.QuitCalled);
    }

    [Theory]
    [InlineData(GridGenerationScript.GameMode.SEQUENCE, 12)]
    [InlineData(GridGenerationScript.GameMode.REFLEX, 9)]
    [InlineData(GridGenerationScript.GameMode.STROOP, 9)]
    public void SessionLoadsInEachMode(GridGenerationScript.GameMode mode, int cubes)
    {
        Play.Session(mode);
        Assert.Equal("ReflexVR_Session", Host.ActiveScene);
        // Ten frames let the wall build its cubes: 12 for SEQUENCE, 9 for the other two modes.
        Play.Frames(10);
        Assert.Equal(cubes, Play.Wall.transform.childCount);
        Assert.False(Host.QuitCalled);
    }

    [Fact]
    public void StroopProtocolSceneLoads()
    {
        Play.Session(GridGenerationScript.GameMode.STROOP, () => Play.Menu<Toggle>("StroopContainer/ProtocolToggle").isOn = true);
        Assert.Equal("ReflexVR_Stroop", Host.ActiveScene);
        Play.Frames(10);
        // No key is pressed, so the timer still shows its starting value.
        Assert.Equal("45.0", Play.Get<TMPro.TMP_Text>("StroopManager/Timer").text);
    }
}
