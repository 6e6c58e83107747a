using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes behind the licence check, as a user would.</summary>
static class Play
{
    public static void Frames(int n, params object[] down)
    {
        for (int i = 0; i < n; i++) Host.Step(Scenes.FrameTime, down);
    }

    public static void Seconds(float s) { Frames((int)Math.Ceiling(s / Scenes.FrameTime)); }

    /// <summary>Runs the action with an English UI, as I2 reads it, then restores the culture.</summary>
    public static void InEnglish(Action action)
    {
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        try { action(); }
        finally { CultureInfo.CurrentUICulture = culture; }
    }

    public static T Get<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

    public static void Menu()
    {
        Scenes.Register(false);
        Host.Load("ReflexVR_Menu");
        Frames(1);
    }

    public static T Menu<T>(string name) { return Get<T>("Paramétrage de la séance/" + name); }

    /// <summary>Chooses the mode in the menu, lets setup change the menu, presses start and runs the scene's first frames.</summary>
    public static void Session(GridGenerationScript.GameMode mode, Action setup = null)
    {
        Menu();
        Menu<TMP_Dropdown>("ModeDropdown").value = (int)mode;
        setup?.Invoke();
        Menu<Button>("StartButton").onClick.Invoke();
        Frames(2);
    }

    public static GameObject Wall { get { return GameObject.Find("Container").transform.GetChild(0).gameObject; } }

    public static GameObject Cube(int i) { return Wall.transform.GetChild(i).Find("Cube").gameObject; }

    /// <summary>A controller enters the cube, as the physics would tell it.</summary>
    public static void Touch(GameObject cube, string message = "OnTriggerEnter")
    {
        cube.SendMessage(message, GameObject.Find("Controller (left)").GetComponent<Collider>());
    }

    /// <summary>Runs this test assembly as a child process with its own command line.</summary>
    public static string Child(params string[] args)
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        info.ArgumentList.Add(typeof(Play).Assembly.Location);
        foreach (var a in args) info.ArgumentList.Add(a);
        using var p = Process.Start(info);
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output;
    }

    /// <summary>The child process: makes the scenes behind the licence check and reports what happened.</summary>
    public static int Main(string[] args)
    {
        Menu();
        if (args[0] == "menu")
        {
            bool image = Get<Image>("AutoStart").enabled;
            Frames(5);
            Console.WriteLine("image " + image + " scene " + Host.ActiveScene);
            return 0;
        }
        Menu<TMP_Dropdown>("ModeDropdown").value = 1;
        Menu<Button>("StartButton").onClick.Invoke();
        Frames(1);
        var text = Get<TMP_Text>("CanvasUI/SessionConfigurationPanel_Color/Button/Text");
        int pressed = -1;
        for (int i = 1; i < 250; i++)
        {
            Frames(1);
            var wait = GameObject.Find("AutoStart")?.transform.Find("WaitCanvas");
            if (i % 50 == 2 && wait.gameObject.activeSelf)
                Console.WriteLine(wait.GetComponentInChildren<Text>().text + " " + wait.Find("Clockwise").GetComponent<Image>().fillAmount.ToString("0.00"));
            if (pressed < 0 && text.text != "Lancer la séance") pressed = i;
        }
        Console.WriteLine("pressed at " + pressed + " " + Host.ActiveScene + " " + text.text);
        return 0;
    }
}
