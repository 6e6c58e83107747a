/*
 * Runs session timing and wall configuration for the scene. Start finds the shared ReflexVRData
 * object and the timer label. It chooses countdown mode when a session time is already set and
 * count-up mode when it is not. Update advances the timer once StartSequence is true and ends the
 * session at zero. The reset methods nudge slider values and rebuild the wall. Each is blocked for
 * 1.5 seconds after load, and while its own short reset flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class UtilsEventManager : MonoBehaviour
{

    private ReflexVRData _Data;

    private GameObject canvasUI;
    private GameObject TimerUI;
    private TMP_Text TimerText;
    private bool TimerIsActiv;

    private bool resetCubeSize = false;
    private float TimerResetCubeSize;
    private bool resetVerticalSpacing = false;
    private float TimerResetVerticalSpacing;
    public Slider CubeSizeSlider;
    public Slider VerticalSpacingSlider;
    public PlayMakerFSM playmaker;

    [HideInInspector] public bool StartSequence = false;
    /// <summary>
    /// Seconds after load before the reset methods will act.
    /// </summary>
    private float WaitTimer = 1.5f;

    void Start()
    {
        _Data = GameObject.Find("ReflexVRData").GetComponent<ReflexVRData>();
        canvasUI = GameObject.Find("CanvasUI");
        TimerUI = canvasUI.transform.Find("WallConfigurationPanel/SessionTime/Timer").gameObject;
        TimerText = TimerUI.GetComponent<TMP_Text>();
        // Any stored time of at least 0.0001 seconds is treated as a limit to count down from;
        // smaller values are reset to zero and the timer counts up.
        if (_Data.SessionTime >= 0.0001f)
        {
            TimerIsActiv = true;
        }
        else
        {
            _Data.SessionTime = 0;
        }
    }

    void Update()
    {
        // It keeps falling below zero, and the reset methods only test whether it is at most zero.
        WaitTimer -= Time.deltaTime;

        // The reset flags are cleared only here, once their 0.01 s timer has run out, so a second
        // call in the same or the next frame is ignored.
        if (resetCubeSize)
        {
            TimerResetCubeSize -= Time.deltaTime;
            if (TimerResetCubeSize <= 0)
            {
                resetCubeSize = false;
            }
        }

        if (resetVerticalSpacing)
        {
            TimerResetVerticalSpacing -= Time.deltaTime;
            if (TimerResetVerticalSpacing <= 0)
            {
                resetVerticalSpacing = false;
            }
        }

        if (TimerIsActiv && StartSequence)
        {
            _Data.SessionTime -= Time.deltaTime;

            TimerText.text = _Data.SessionTime.ToString("0.0");

            if (_Data.SessionTime <= 0)
            {  // Quitter l'application si le timer est à zéro
                // Ending either quits the application or destroys the shared data object and
                // returns to the menu scene.
                if (GPIsOn.IsOn()) { Application.Quit(); }
                else
                {
                    Destroy(GameObject.Find("ReflexVRData"));
                    SceneManager.LoadScene("ReflexVR_Menu");
                }
            }
        }
        else if (!TimerIsActiv && StartSequence)
        {
            _Data.SessionTime += Time.deltaTime;

            TimerText.text = _Data.SessionTime.ToString("0.0");
        }
    }

    /// <summary>
    /// Only the first active child is handled. Each of its children gets the BaseScale of its own
    /// "Cube" child; the factor argument is not read.
    /// </summary>
    public void RescaleWallCubes(float factor)
    {
        foreach (Transform o in transform)
        {
            if (o.gameObject.activeInHierarchy)
            {
                foreach (Transform child in o)
                {
                    child.localScale = child.transform.Find("Cube").GetComponent<CubeInformations>().BaseScale;
                }
                break;
            }
        }
    }

    public void ChangingPresetSequence(int index)
    {
        SequenceBehaviour[] presets = GetComponents<SequenceBehaviour>();
        for (int i = 0; i < presets.Length; i++)
        {
            // Only the component at the index is left enabled; an index outside the array disables
            // all of them.
            presets[i].enabled = index == i;
        }
    }

    public void StartPlaySequenceFromButton()
    {
        GameObject button = GameObject.Find("CanvasUI/SessionConfigurationPanel_Sequence/Button");

        // The button label holds the session state: if it already shows the stop text set below,
        // the click ends the session.
        if (button.transform.Find("Text").GetComponent<TextMeshProUGUI>().text == "Arrêter la séance")
        {
            if (GPIsOn.IsOn()) { Application.Quit(); }
            else
            {
                Destroy(GameObject.Find("ReflexVRData"));
                SceneManager.LoadScene("ReflexVR_Menu");
            }
            return;
        }

        button.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Arrêter la séance";

        StartPlaySequence();
    }

    public void StartPlaySequence()
    {
        // Toggled rather than set, so a second call stops the timer from advancing.
        StartSequence = !StartSequence;
        SequenceBehaviour[] presets = GetComponents<SequenceBehaviour>();
        for (int i = 0; i < presets.Length; i++)
        {
            if (presets[i].enabled)
            {
                // Only the first enabled preset's sequence is started.
                StartCoroutine(presets[i].PlaySequence());
                break;
            }
        }
    }

    public void ResetCubeSize()
    {
        if (!resetCubeSize && WaitTimer <= 0)
        {
            TimerResetCubeSize = 0.01f;
            resetCubeSize = true;

            // Lowering the slider by 0.01 rebuilds the wall.
            CubeSizeSlider.value -= 0.01f;

            GetComponent<GridGenerationScript>().RegenerateWall();
        }
    }
    public void ResetVerticalSpacing(float y)
    {
        // Also blocked while a cube-size reset is pending, so the two rebuilds cannot overlap.
        if (!resetVerticalSpacing && !resetCubeSize && WaitTimer <= 0)
        {
            TimerResetVerticalSpacing = 0.01f;
            resetVerticalSpacing = true;

            // An argument of -0.5 or less lowers the spacing by 0.2; any other value lowers it by
            // 0.01.
            if (y <= -0.5)
            {
                VerticalSpacingSlider.value -= 0.2f;
            }
            else
            {
                VerticalSpacingSlider.value -= 0.01f;
            }

            GetComponent<GridGenerationScript>().RegenerateWall();
            playmaker.SendEvent("SetYPos");
        }
    }
}
