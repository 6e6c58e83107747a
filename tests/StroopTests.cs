/*
 * Drives the Stroop protocol scene through its three timed parts using short test timings. It
 * checks which panels and score fields show, that the timer freezes at pauses and that word and
 * ink layouts hold in two languages. It also checks the 0–50 keypad tally, that a gp.lock file
 * turns the end into a quit, and that the menu then starts sessions with new settings. The shared
 * order is that Enter replaces m_Timer before any frame runs. Run then starts with Return and, for
 * each part, waits it out, fills that part's score field and presses next through Next.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StroopTests
{
    /// <summary>Enters the protocol scene from the menu with parts of the given seconds and pauses of 0.1 s.</summary>
    static StroopManager Enter(float part)
    {
        Play.Session(GridGenerationScript.GameMode.STROOP, () => Play.Menu<Toggle>("StroopContainer/ProtocolToggle").isOn = true);
        var m = Play.Get<StroopManager>("StroopManager");
        // m_Timer alternates part and pause lengths, six entries for three parts, so Enter(0.5f)
        // yields {0.5, 0.1, 0.5, 0.1, 0.5, 0.1}.
        m.m_Timer = new[] { part, 0.1f, part, 0.1f, part, 0.1f };
        return m;
    }

    /// <summary>Starts with Return and runs the three parts, typing a score at each pause and pressing the next button.</summary>
    static void Run(StroopManager m, float part, Action<int> inPart = null, Action<int> atPause = null)
    {
        Play.Frames(1, KeyCode.Return);
        for (int p = 0; p < 3; p++)
        {
            // Six frames let the part's panel switch on before inPart checks it.
            Play.Frames(6);
            inPart?.Invoke(p);
            // Waiting the whole part length lands in the following pause, where atPause runs.
            Play.Seconds(part);
            atPause?.Invoke(p);
            // Only the current part's field is filled, which is what lets the next button become
            // enabled.
            new[] { m.Input1, m.Input2, m.Input3 }[p].text = "5";
            Next(m);
        }
    }

    /// <summary>
    /// Asserts that the next button is enabled one frame later, presses it, then waits 0.2 s, twice
    /// the pause length Enter sets.
    /// </summary>
    static void Next(StroopManager m)
    {
        Play.Frames(1);
        Assert.True(m.NextSequenceButton.interactable);
        m.NextSequenceButton.onClick.Invoke();
        Play.Seconds(0.2f);
    }

    [Fact]
    public void ProtocolRunsThroughThreePartsAndPausesBackToTheMenu()
    {
        var m = Enter(0.5f);
        var timer = Play.Get<TMP_Text>("StroopManager/Timer");
        var panels = new[] { m.m_pannel1, m.m_pannel2, m.m_pannel3 };
        Run(m, 0.5f, p =>
        {
            // Only the first part's timer is checked: with 0.5 s parts, six frames in, it shows
            // 0.4.
            if (p == 0) Assert.Equal("0.4", timer.text);
            Assert.Equal(new[] { p == 0, p == 1, p == 2 }, panels.Select(x => x.activeSelf));
            Assert.False(m.ScorePanel.activeSelf);
        }, p =>
        {
            // The text is captured and compared five frames later, showing that the timer stops
            // during a pause.
            var shown = timer.text;
            Play.Frames(5);
            Assert.Equal(shown, timer.text);
            Assert.True(m.ScorePanel.activeSelf);
            // At pause p, sequences up to p are shown, while fields before p lock: at p = 1 the
            // inputs read {false, true, true}.
            Assert.Equal(new[] { true, p > 0, p > 1 }, new[] { m.Sequence1GO, m.Sequence2GO, m.Sequence3GO }.Select(g => g.activeSelf));
            Assert.Equal(new[] { p < 1, p < 2, true }, new[] { m.Input1, m.Input2, m.Input3 }.Select(f => f.interactable));
        });
        // Without gp.lock, the end returns to the menu instead of quitting.
        Assert.Equal("ReflexVR_Menu", Host.ActiveScene);
        Assert.False(Host.QuitCalled);
    }

    static readonly Color[] Inks = { Color.red, Color.yellow, Color.green, Color.blue };

    /// <summary>Every entry is one of the four and differs from its neighbour's.</summary>
    static int[] Neighbours(int[] a)
    {
        // Each panel holds twelve items; a text or colour missing from the arrays gives -1 and
        // fails the range check.
        Assert.Equal(12, a.Length);
        Assert.All(a, i => Assert.InRange(i, 0, 3));
        // Only neighbours are compared, so a value may repeat two places apart.
        for (int i = 1; i < a.Length; i++) Assert.NotEqual(a[i - 1], a[i]);
        return a;
    }

    [Fact]
    public void PanelsDifferFromTheirNeighboursInTheLanguagesWords()
    {
        var saved = CultureInfo.CurrentUICulture;
        try
        {
            // Runs alternate fr-FR and en-US, starting in French, three times each.
            for (int run = 0; run < 6; run++)
            {
                bool english = run % 2 == 1;
                CultureInfo.CurrentUICulture = new CultureInfo(english ? "en-US" : "fr-FR");
                var names = english ? new[] { "Red", "Yellow", "Green", "Blue" } : new[] { "Rouge", "Jaune", "Vert", "Bleu" };
                var m = Enter(0.1f);
                var items = new[] { m.m_pannel1, m.m_pannel2, m.m_pannel3 }.Select(x => x.transform.Cast<Transform>().ToArray()).ToArray();
                Func<Transform, TMP_Text> word = t => t.GetChild(0).GetComponent<TMP_Text>();
                Run(m, 0.1f, atPause: p =>
                {
                    // Part one is checked by word, part two by mesh colour, and part three by
                    // both, where each word must also differ from its own ink.
                    if (p == 0) Neighbours(items[0].Select(t => Array.IndexOf(names, word(t).text)).ToArray());
                    if (p == 1) Neighbours(items[1].Select(t => Array.IndexOf(Inks, t.GetComponent<MeshRenderer>().material.color)).ToArray());
                    if (p != 2) return;
                    var words = Neighbours(items[2].Select(t => Array.IndexOf(names, word(t).text)).ToArray());
                    var inks = Neighbours(items[2].Select(t => Array.IndexOf(Inks, word(t).color)).ToArray());
                    Assert.All(Enumerable.Range(0, 12), i => Assert.NotEqual(words[i], inks[i]));
                });
            }
        }
        finally { CultureInfo.CurrentUICulture = saved; }
    }

    [Fact]
    public void TallyHeldWithin0To50WhilePlayingFillsTheFieldAndNextWaitsForShownFields()
    {
        var m = Enter(2);
        var tally = Play.Get<TMP_Text>("StroopManager/CounterFeedback");
        // A plus press before the start button does not count.
        Play.Frames(1, KeyCode.KeypadPlus);
        Assert.Equal("0", tally.text);
        Play.Get<Button>("CanvasUI/StartButton").onClick.Invoke();
        // Minus at 0 stays 0, the lower bound.
        Play.Frames(2, KeyCode.KeypadMinus);
        Assert.Equal("0", tally.text);
        // Fifty-five presses stop at 50, the upper bound.
        Play.Frames(55, KeyCode.KeypadPlus);
        Assert.Equal("50", tally.text);
        // When the 2 s part ends, the tally is copied into Input1 and reset to 0.
        Play.Seconds(1);
        Assert.Equal(("50", "0"), (m.Input1.text, tally.text));
        // During the pause, plus presses leave the tally at 0.
        Play.Frames(1, KeyCode.KeypadPlus);
        Assert.Equal("0", tally.text);
        Next(m);
        Play.Seconds(2);
        Play.Frames(1);
        Assert.True(m.Sequence2GO.activeSelf);
        // The new field starts empty, and the next button stays disabled until it holds a value.
        Assert.Equal("", m.Input2.text);
        Assert.False(m.NextSequenceButton.interactable);
        m.Input2.text = "12";
        Next(m);
    }

    [Fact]
    public void WithGpLockTheEndQuitsInsteadOfGoingToTheMenu()
    {
        // The lock is deleted in finally so later tests end at the menu.
        var gpLock = Path.Combine(AppContext.BaseDirectory, "gp.lock");
        File.WriteAllText(gpLock, "");
        try
        {
            Run(Enter(0.1f), 0.1f);
            // The end quits and leaves the Stroop scene active instead of loading the menu.
            Assert.True(Host.QuitCalled);
            Assert.Equal("ReflexVR_Stroop", Host.ActiveScene);
        }
        finally { File.Delete(gpLock); }
    }

    [Fact]
    public void StartFromTheMenuAfterTheProtocolUsesTheNewSettings()
    {
        Run(Enter(0.1f), 0.1f);
        Assert.Equal("ReflexVR_Menu", Host.ActiveScene);
        // The toggle and X field are set while in STROOP, and the mode is then switched, to check
        // that those edits survive the change.
        Play.Menu<TMP_Dropdown>("ModeDropdown").value = (int)GridGenerationScript.GameMode.STROOP;
        Play.Menu<Toggle>("StroopContainer/ProtocolToggle").isOn = false;
        Play.Menu<TMP_InputField>("StroopContainer/CubeMatrixFieldX").text = "5";
        Play.Menu<TMP_Dropdown>("ModeDropdown").value = (int)GridGenerationScript.GameMode.REFLEX;
        Play.Menu<Button>("StartButton").onClick.Invoke();
        Play.Frames(2);
        Assert.Equal("ReflexVR_Session", Host.ActiveScene);
        // Both the carried data and the grid must reflect the new choices, not the protocol run's.
        var data = Play.Get<ReflexVRData>("ReflexVRData");
        Assert.Equal((GridGenerationScript.GameMode.REFLEX, 5f, false), (data.Mode, data.CubeMatrix.x, data.ProtocolStroop));
        Assert.Equal(GridGenerationScript.GameMode.REFLEX, Play.Get<GridGenerationScript>("Container").Mode);
    }
}
