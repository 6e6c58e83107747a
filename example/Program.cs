// The host's part that Unity plays: it makes the three scenes in code (the objects that the
// scripts look up or are handed, with blank placeholder art), loads the menu and runs frames at a
// fixed frame time until Application.Quit.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // Passing true puts the LicenseChecker into the menu, which is also what gives
        // LicenceStatus a label for the print after the loop.
        Scenes.Register(true);
        // The name must match one that Register put into Host.Scenes.
        Host.Load("ReflexVR_Menu");
        while (!Host.QuitCalled) Host.Step(Scenes.FrameTime);
        // LicenceStatus is the label handed to the LicenseChecker, so this prints whatever that
        // script last wrote there.
        Console.WriteLine(Scenes.LicenceStatus.text);
        return 0;
    }
}

public static class Scenes
{
    /// <summary>
    /// Seconds handed to each Host.Step: at 0.02 s a frame, one simulated second takes 50 steps.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// Only Menu sets this, and only when licence is true; other builds, including a later
    /// Register(false), leave the earlier value in place.
    /// </summary>
    public static Text LicenceStatus;

    /// <summary>Names the scenes in build order. Tests and tries make the menu without the licence check.</summary>
    public static void Register(bool licence)
    {
        Host.Reset();
        Host.Scenes.Clear();
        // The lambda captures licence, so every later load of the menu is rebuilt with the same
        // choice; the other two builders take no argument and pass as method groups.
        Host.Scenes.Add(("ReflexVR_Menu", () => Menu(licence)));
        Host.Scenes.Add(("ReflexVR_Session", Session));
        Host.Scenes.Add(("ReflexVR_Stroop", Stroop));
    }

    /// <summary>
    /// The parent is set before SetActive; with active false the object, and everything later made
    /// under it, stays inactive in the hierarchy.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Every call makes a new GameObject named name for this one component, under parent when one
    /// is given.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null) where T : Component { return Make(name, parent).AddComponent<T>(); }

    /// <summary>Sets a serialized private field, as a scene file does.</summary>
    static void Set(object target, string field, object value)
    {
        // GetField with DeclaredOnly sees only the fields of that exact class, so the loop climbs
        // BaseType to reach a private field a base class declares; if no class in the chain
        // declares it, the method returns having set nothing.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
    }

    /// <summary>
    /// Min and max are set before value because the setter clamps to the current range: with the
    /// default 0..1, WallLengthSlider's 90 would become 1. The change raises onValueChanged, but no
    /// listener is attached yet.
    /// </summary>
    static Slider Slider(string name, GameObject parent, float min, float max, float value)
    {
        var s = Add<Slider>(name, parent);
        s.minValue = min; s.maxValue = max; s.value = value;
        return s;
    }

    static TMP_InputField Field(string name, GameObject parent, string text)
    {
        var f = Add<TMP_InputField>(name, parent);
        f.text = text;
        return f;
    }

    /// <summary>
    /// Options keep the given order and value stays 0, so the first option starts selected without
    /// a change event.
    /// </summary>
    static TMP_Dropdown Dropdown(string name, GameObject parent, params string[] options)
    {
        var d = Add<TMP_Dropdown>(name, parent);
        foreach (var o in options) d.options.Add(new TMP_Dropdown.OptionData(o));
        return d;
    }

    static Material Mat(string name, float r, float g, float b) { return new Material(name) { color = new Color(r, g, b) }; }

    /// <summary>The colour options as the localization shows them; the materials keep their French names.</summary>
    static string[] Colors
    {
        // Built afresh at each read from the current language, in the same order as
        // ColorMaterials. Orange is spelt alike in both lists and is the one colour missing from
        // CubeTextColorAction's translation table, so it compares equal untranslated.
        get { return I2.Loc.Language.GetLanguage() == "English" ? new[] { "Red", "Yellow", "Green", "Blue", "Purple", "Orange" } : new[] { "Rouge", "Jaune", "Vert", "Bleu", "Violet", "Orange" }; }
    }

    /// <summary>
    /// Six new materials on each call. CubeTextColorAction compares a word's material name with the
    /// chosen colour after translation, so an English choice Red and a material named Rouge both
    /// become Rouge.
    /// </summary>
    static List<Material> ColorMaterials()
    {
        return new List<Material> { Mat("Rouge", 1, 0, 0), Mat("Jaune", 1, 1, 0), Mat("Vert", 0, 1, 0),
                                    Mat("Bleu", 0, 0, 1), Mat("Violet", 0.5f, 0, 0.5f), Mat("Orange", 1, 0.5f, 0) };
    }

    static void Menu(bool licence)
    {
        // With licence false the menu has no LicenseChecker and LicenceStatus is not set.
        if (licence)
        {
            LicenceStatus = Add<Text>("Status");
            Make("Licence").AddComponent<LicenseChecker>().statusLabel = LicenceStatus;
        }

        var data = Make("ReflexVRData").AddComponent<ReflexVRData>();
        // The inner Make calls run first, giving the path StroopVR/Canvas/Paramétrage de la séance
        // for the controls below.
        var settings = Make("Paramétrage de la séance", Make("Canvas", Make("StroopVR")));
        // Enum.GetNames gives SEQUENCE, REFLEX, STROOP in declaration order, so an option's index
        // equals its GameMode value, and index 0, SEQUENCE, starts selected.
        var mode = Dropdown("ModeDropdown", settings, Enum.GetNames(typeof(GridGenerationScript.GameMode)));
        mode.onValueChanged.AddListener(data.OnDropdownModeChange);
        var flat = Add<Toggle>("FlatWallToggle", settings);
        Add<Toggle>("FreeModeToggle", settings).onValueChanged.AddListener(data.OnFreeModeChange);

        var info = Make("InternalInformations", settings);
        var size = Slider("SizeMultiplierSlider", info, 0.5f, 2, 1);
        var length = Slider("WallLengthSlider", info, 30, 180, 90);
        var distance = Slider("WallDistanceSlider", info, 1, 5, 2);
        var height = Slider("WallHauteurSlider", info, 0, 3, 1.56f);
        var spacing = Slider("WallEspacementSlider", info, 0.1f, 2, 0.3f);
        var time = Field("SessionTimeInputField", info, "");
        Make("SequenceInformations", info);

        // SequenceContainer stays active, matching SEQUENCE as the starting mode, while the Reflex
        // and Stroop containers below start inactive.
        Field("OctaveField", Make("SequenceContainer", settings), "1").gameObject.AddComponent<OctaveUIManager>();
        Make("ReflexContainer", settings, false);
        var stroop = Make("StroopContainer", settings, false);
        var protocol = Add<Toggle>("ProtocolToggle", stroop);
        var x = Field("CubeMatrixFieldX", stroop, "3");
        var y = Field("CubeMatrixFieldY", stroop, "3");
        x.gameObject.AddComponent<MatrixUIManager>();
        y.gameObject.AddComponent<MatrixUIManager>();
        var condition = Add<Toggle>("ConditionIsTextContentToggle", stroop);
        // Going from false to true raises onValueChanged, but this toggle has no listener.
        condition.isOn = true;
        // Colors is read now, so the option words follow the language at build time.
        var color = Dropdown("ColorToPressDropdown", stroop, Colors);
        var delay = Field("DelayTextField", stroop, "2.5");
        var protocolUI = protocol.gameObject.AddComponent<StroopProtocolUI>();
        protocolUI.m_UIGO = new[] { flat.gameObject, size.gameObject, length.gameObject, height.gameObject, spacing.gameObject,
                                    time.gameObject, x.gameObject, y.gameObject, condition.gameObject, color.gameObject, delay.gameObject };
        // m_UIGO is filled before the listener is added, so the list is in place before any toggle
        // change reaches activ.
        protocol.onValueChanged.AddListener(protocolUI.activ);

        var start = Add<Button>("StartButton", settings);
        // Listeners run in the order added, so each click runs SaveData before LoadScene.
        start.onClick.AddListener(data.SaveData);
        start.onClick.AddListener(data.LoadScene);
        var quit = Add<Button>("QuitButton", settings);
        quit.onClick.AddListener(quit.gameObject.AddComponent<Quitapplication>().Quit);

        var ui = settings.AddComponent<UIInterface>();
        // Each slider is paired with the suffix of its UIInterface fields; the distance slider's
        // fields end in ladder. Set reaches the m_slider_ and m_text_ fields even when they are
        // private.
        foreach (var (slider, field) in new[] { (spacing, "spacing"), (length, "length"), (size, "size"), (distance, "ladder") })
        {
            Set(ui, "m_slider_" + field, slider);
            Set(ui, "m_text_" + field, Add<Text>("Label", slider.gameObject));
        }

        var auto = Make("AutoStart");
        auto.AddComponent<Image>();
        auto.AddComponent<PatientManager_AutoStart_Menu>().startButton = start;
    }

    /// <summary>
    /// Builds a holder with one child named Cube, the shape GridGenerationScript expects: it finds
    /// Cube for CubeInformations and, in SEQUENCE mode, calls its CubeSequenceAction. Other cubes
    /// get CubeTextColorAction and the Text child its Start looks up.
    /// </summary>
    static GameObject CubePrefab(Material material, bool key)
    {
        var holder = Host.Asset(new GameObject(key ? "Key" : "CubeHolder"));
        var cube = Make("Cube", holder);
        cube.AddComponent<MeshRenderer>().sharedMaterial = material;
        cube.AddComponent<AudioSource>().clip = new AudioClip { name = key ? "Piano" : "Bip" };
        // The collider lets the controllers' colliders raise OnTriggerEnter and OnTriggerExit on
        // the cube.
        cube.AddComponent<Collider>();
        cube.AddComponent<CubeInformations>();
        if (key) cube.AddComponent<CubeSequenceAction>();
        else
        {
            cube.AddComponent<CubeTextColorAction>();
            Add<TextMeshPro>("Text", cube);
        }
        return holder;
    }

    /// <summary>The wall settings panel that the session and the Stroop scene share.</summary>
    static GameObject WallPanel(GameObject canvas, bool session)
    {
        var panel = Make("WallConfigurationPanel", canvas);
        Slider("Slider", Make("SizeMultiplier", panel), 0.5f, 2, 1);
        Slider("Slider", Make("WallDistance", panel), 1, 5, 2);
        Slider("Slider", Make("WallLength", panel), 30, 180, 90);
        Add<Toggle>("Toggle", Make("FlatWall", panel));
        Add<TextMeshProUGUI>("Timer", Make("SessionTime", panel));
        Add<InputField>("InputField", Make("Intervalle", panel));
        // TextIntervalle is active only in the Stroop panel; in the session its InputField still
        // exists and gets a listener.
        Add<InputField>("InputField", Make("TextIntervalle", panel, !session));
        if (session)
        {
            Slider("Slider", Make("WallHauteur", panel), 0, 3, 1.56f);
            Slider("Slider", Make("WallEspacement", panel), 0.1f, 2, 0.3f);
        }
        // CubeMatrix is inactive in the session, yet Transform.Find still reaches its fields,
        // since it also finds inactive children.
        var matrix = Make("CubeMatrix", panel, !session);
        Field("XField", matrix, "3").gameObject.AddComponent<MatrixUIManager>();
        Field("YField", matrix, "3").gameObject.AddComponent<MatrixUIManager>();
        return panel;
    }

    static void Session()
    {
        // The container starts inactive, so the Start of its scripts, GridGenerationScript's wall
        // build among them, does not run while it stays so.
        var container = Make("Container", null, false);
        Make("Initializer").AddComponent<ReflexVRInitializer>().Container = container;

        var canvas = Make("CanvasUI");
        var panel = WallPanel(canvas, true);
        var colorPanel = Make("SessionConfigurationPanel_Color", canvas);
        var colorButton = Add<Button>("Button", colorPanel);
        var colorText = Add<TextMeshProUGUI>("Text", colorButton.gameObject);
        colorText.text = "Lancer la séance";
        var colorDropdown = Dropdown("ColorDropdown", colorPanel, Colors);
        var contentToggle = Add<Toggle>("ContentToggle", colorPanel);
        var sequencePanel = Make("SessionConfigurationPanel_Sequence", canvas);
        var sequenceButton = Add<Button>("Button", sequencePanel);
        Add<TextMeshProUGUI>("Text", sequenceButton.gameObject).text = "Lancer la séance";
        Slider("Slider", Make("SequenceSpeed", sequencePanel), 0.5f, 3, 1);
        var presets = Dropdown("PresetDropdown", sequencePanel, "Preset 1", "Preset 2");
        var press = Make("PressColorPanel", canvas);
        // Alpha 0 makes this image fully transparent.
        press.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        Add<TextMeshProUGUI>("PressColor", press);

        var debug = Make("Debug");
        debug.AddComponent<TextMeshPro>();
        Add<TextMeshProUGUI>("Text", debug);
        Add<TextMeshProUGUI>("Text", Make("ScoreGP"));

        var rig = Make("Rig");
        var eye = Make("Camera (eye)", rig);
        eye.transform.localPosition = new Vector3(0, 1.2f, 0);
        var camera = eye.AddComponent<Camera>();
        var reset = eye.AddComponent<ResetView_HTC>();
        reset.m_dyn_height = true;
        reset.m_Y_forced = 1;
        Set(reset, "m_steamVR_render", eye.AddComponent<SteamVR_Render>());
        var hands = new ControllerManagerHTC[2];
        for (int i = 0; i < 2; i++)
        {
            // These names must stay as they are: CubeTextColorAction counts a touch only from
            // objects named exactly Controller (left) or Controller (right).
            var hand = Make(i == 0 ? "Controller (left)" : "Controller (right)", rig);
            // i + 1 gives device index 1 to the left hand and 2 to the right; the enum names only
            // None and Hmd.
            hand.AddComponent<SteamVR_TrackedObject>().index = (SteamVR_TrackedObject.EIndex)(i + 1);
            hand.AddComponent<SteamVR_TrackedController>();
            hand.AddComponent<Collider>();
            hands[i] = hand.AddComponent<ControllerManagerHTC>();
            Set(hands[i], "m_recenter", reset);
        }
        Set(hands[0], "m_controller_2", hands[1]);
        Set(hands[1], "m_controller_2", hands[0]);

        var grid = container.AddComponent<GridGenerationScript>();
        grid.CubePrefab = CubePrefab(Mat("Deactivated", 0.5f, 0.5f, 0.5f), false);
        var tone = Mat("Tone", 1, 1, 1);
        grid.PianoKeyPrefab = CubePrefab(tone, true);
        var text = container.AddComponent<TextColorBehaviour>();
        // Read back from the prefab, so DeactivatedMaterial is the very instance the cubes render
        // with, not a second material of the same colour.
        text.DeactivatedMaterial = grid.CubePrefab.transform.Find("Cube").GetComponent<Renderer>().sharedMaterial;
        text.NeedActivationMaterial = Mat("NeedActivation", 0, 1, 0);
        text.ActivatedMaterial = Mat("Activated", 0, 0, 1);
        text.WrongMaterial = Mat("Wrong", 1, 0, 0);
        // Index i of MaterialList is the colour of option i of colorDropdown.
        text.MaterialList = ColorMaterials();
        text.m_camEye = camera;
        text.dropdownColor = colorDropdown;
        var utils = container.AddComponent<UtilsEventManager>();
        utils.CubeSizeSlider = panel.transform.Find("SizeMultiplier/Slider").GetComponent<Slider>();
        utils.VerticalSpacingSlider = panel.transform.Find("WallEspacement/Slider").GetComponent<Slider>();
        utils.playmaker = container.AddComponent<PlayMakerFSM>();
        // Semitone keys are the PianoNote names ending in _D, so DO_D in the first preset falls on
        // a Semitone-tagged key.
        var sequences = new[] {
            new List<SequenceBehaviour.PianoNote> { SequenceBehaviour.PianoNote.DO, SequenceBehaviour.PianoNote.MI, SequenceBehaviour.PianoNote.SOL, SequenceBehaviour.PianoNote.DO_D },
            new List<SequenceBehaviour.PianoNote> { SequenceBehaviour.PianoNote.SOL, SequenceBehaviour.PianoNote.FA, SequenceBehaviour.PianoNote.MI } };
        // One SequenceBehaviour per PresetDropdown option; only the first starts enabled.
        for (int i = 0; i < 2; i++)
        {
            var preset = container.AddComponent<SequenceBehaviour>();
            preset.ToneMaterial = tone;
            preset.SemitoneMaterial = Mat("Semitone", 0, 0, 0);
            preset.HighlightMaterial = Mat("Highlight", 1, 1, 0);
            // WrongMaterial and ActivatedMaterial are the same instances TextColorBehaviour holds,
            // while each preset gets its own Semitone and Highlight materials.
            preset.WrongMaterial = text.WrongMaterial;
            preset.ActivatedMaterial = text.ActivatedMaterial;
            preset.Sequence = sequences[i];
            preset.Breaks = new List<float> { 1, 1, 1, 1 };
            preset.ConfigurationPanel = sequencePanel;
            preset.enabled = i == 0;
        }
        // RegenerateWall takes WallMeshBuilder from the object that holds GridGenerationScript and
        // has it build the wall's mesh.
        container.AddComponent<WallMeshBuilder>();
        var shortcuts = container.AddComponent<Shortcuts>();
        shortcuts.m_camEye = camera;
        shortcuts.txt = colorText;
        shortcuts.StartButton = colorButton;
        // Wall is the container's only, hence first, child, which RegenerateWall takes as the
        // wall; holders go under it, so a cube's parent's parent's parent is this container, where
        // CubeTextColorAction finds its two components.
        var wall = Make("Wall", container);
        wall.AddComponent<MeshFilter>();
        wall.AddComponent<MeshRenderer>().sharedMaterial = Mat("WallTexture", 1, 1, 1);

        // The lambda drops the slider value, since ResetCubeSize takes none.
        utils.CubeSizeSlider.onValueChanged.AddListener(v => utils.ResetCubeSize());
        utils.VerticalSpacingSlider.onValueChanged.AddListener(utils.ResetVerticalSpacing);
        // The Intervalle and TextIntervalle fields both feed AssignTextDelay.
        panel.transform.Find("Intervalle/InputField").GetComponent<InputField>().onValueChanged.AddListener(text.AssignTextDelay);
        panel.transform.Find("TextIntervalle/InputField").GetComponent<InputField>().onValueChanged.AddListener(text.AssignTextDelay);
        colorButton.onClick.AddListener(text.SetCubeBehaviourMode);
        colorDropdown.onValueChanged.AddListener(text.ChangeColor);
        contentToggle.onValueChanged.AddListener(text.ChangeContent);
        sequenceButton.onClick.AddListener(utils.StartPlaySequenceFromButton);
        presets.onValueChanged.AddListener(utils.ChangingPresetSequence);

        AutoStart(colorButton);
    }

    /// <summary>
    /// Each scene passes the button that starts it; the countdown text and clockwise image sit on a
    /// WaitCanvas child.
    /// </summary>
    static void AutoStart(Button start)
    {
        var auto = Make("AutoStart").AddComponent<PatientManager_AutoStart_Exercice>();
        auto.AutoStartEnabled = true;
        auto.startButton = start;
        auto.canvas = Make("WaitCanvas", auto.gameObject);
        auto.timeBeforeStartText = Add<Text>("Text", auto.canvas);
        auto.timerClockwise = Add<Image>("Clockwise", auto.canvas);
    }

    static void Stroop()
    {
        var container = Make("Container", null, false);
        Make("Initializer").AddComponent<ReflexVRInitializer>().Container = container;
        container.AddComponent<GridGenerationScript>();
        container.AddComponent<TextColorBehaviour>();
        var canvas = Make("CanvasUI");
        WallPanel(canvas, false);
        // A second WallDistance slider, directly under CanvasUI, besides the one inside the panel.
        Slider("Slider", Make("WallDistance", canvas), 1, 5, 2);

        var manager = Make("StroopManager").AddComponent<StroopManager>();
        manager.m_Timer_text = Add<TextMeshProUGUI>("Timer", manager.gameObject);
        manager.m_Timer = new float[] { 45, 3, 45, 3, 45, 3 };
        var panels = new GameObject[3];
        // Three inactive panels of twelve items: the second panel's items get a MeshRenderer with
        // their own white Ink material, the others a TextMeshPro child named Word.
        for (int p = 0; p < 3; p++)
        {
            panels[p] = Make("Panel" + (p + 1), null, false);
            for (int i = 0; i < 12; i++)
            {
                var item = Make("Item" + i, panels[p]);
                if (p == 1) item.AddComponent<MeshRenderer>().sharedMaterial = Mat("Ink", 1, 1, 1);
                else Add<TextMeshPro>("Word", item);
            }
        }
        manager.m_pannel1 = panels[0];
        manager.m_pannel2 = panels[1];
        manager.m_pannel3 = panels[2];
        manager.ScorePanel = Make("ScorePanel");
        var inputs = new InputField[3];
        var groups = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            groups[i] = Make("Sequence" + (i + 1), manager.ScorePanel);
            inputs[i] = Add<InputField>("Input" + (i + 1), groups[i]);
        }
        manager.Sequence1GO = groups[0]; manager.Sequence2GO = groups[1]; manager.Sequence3GO = groups[2];
        manager.Input1 = inputs[0]; manager.Input2 = inputs[1]; manager.Input3 = inputs[2];
        manager.NextSequenceButton = Add<Button>("NextSequenceButton", manager.ScorePanel);
        // NextSequenceButton and the scene's StartButton both call SetPlay.
        manager.NextSequenceButton.onClick.AddListener(manager.SetPlay);
        manager.CounterFeedback = Add<TextMeshProUGUI>("CounterFeedback", manager.gameObject);

        // This scene has no rig or controllers, only a top-level camera object for Shortcuts.
        var eye = Make("Camera (eye)");
        var shortcuts = Make("Shortcuts").AddComponent<Shortcuts>();
        shortcuts.m_stroopManager = manager;
        shortcuts.m_camEye = eye.AddComponent<Camera>();

        var start = Add<Button>("StartButton", canvas);
        start.onClick.AddListener(manager.SetPlay);
        AutoStart(start);
    }
}
