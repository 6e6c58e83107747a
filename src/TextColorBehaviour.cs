/*
 * Runs cube-grid sessions in the mode that GridGenerationScript reports at Start. In REFLEX mode,
 * after DelayText seconds, the first active child wall either gets a wrong cube, with the next
 * round started by Update, or gets one cube lit for activation. In STROOP mode each round gives
 * one random cube a word and an ink taken from MaterialList, and every counted input starts the
 * next round. UtilsEventManager.StartSequence gates scoring and Stroop rounds. The start button's
 * label tells SetCubeBehaviourMode whether to start or end the session.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TextColorBehaviour : MonoBehaviour
{
    public Material DeactivatedMaterial;
    public Material NeedActivationMaterial;
    public Material ActivatedMaterial;
    public Material WrongMaterial;
    /// <summary>
    /// Holds the pool of words and inks for Stroop rounds. A material's name is the word shown and
    /// its color is the ink. Forced targets are looked up by name, so the names must match the
    /// French color words used in SetCubeBehaviourModeText.
    /// </summary>
    public List<Material> MaterialList;

    /// <summary>
    /// These counts change only while StartSequence is true, and RestartButton sets them back to
    /// zero.
    /// </summary>
    [HideInInspector]
    public int TotalPressed;
    [HideInInspector]
    public int CorrectPressed;
    public float CorrectPressedPercentage;
    /// <summary>
    /// Holds the seconds left before a wrong-cube round ends. It counts down only while
    /// WrongIsActiv is true.
    /// </summary>
    public float WrongTimer;
    public bool WrongIsActiv;

    private GridGenerationScript.GameMode _Mode;
    /// <summary>
    /// Holds the time the last cube was lit in REFLEX mode. Reaction times are measured from it.
    /// </summary>
    private DateTime _LastActivationCube;

    public Camera              m_camEye;

    public TMP_Dropdown dropdownColor;

    /// <summary>
    /// Holds the coroutine most recently started by either StartSet method.
    /// </summary>
    public IEnumerator CoroutineMode;

    private UtilsEventManager m_utilsEventManager;

    /// <summary>
    /// When true, the target must appear as the word; when false, as the ink color.
    /// </summary>
    public bool ConditionIsTextContent = true;
    /// <summary>
    /// Holds the target color's dropdown label, which may be English or French. It is mapped to
    /// French before the material lookup.
    /// </summary>
    public string ColorToPress = "Rouge";
    public float DelayText = 2.5f;
    /// <summary>
    /// Gives the chance, in percent, of a wrong-cube round in REFLEX mode. A value of 0 turns it
    /// off.
    /// </summary>
    public int WrongPourcent = 30;

    /// <summary>
    /// Ignores input while no sequence runs. A true state counts as correct, and every counted
    /// input, right or wrong, adds to the total. In STROOP mode each counted input also starts the
    /// next round at once. The score is written to both the world-space text and the canvas text of
    /// the object named Debug. In REFLEX mode the seconds since the last cube was lit are appended.
    /// </summary>
    public void InputReceived(bool state, GameObject cube)
    {
        if(m_utilsEventManager.StartSequence == true)
        {
            if (state == true)
            {
                CorrectPressed++;
            }
            if (_Mode == GridGenerationScript.GameMode.STROOP)
            {
                StartSetCubeBehaviourModeText();
            }

            TotalPressed++;
            GameObject.Find("Debug").GetComponent<TextMeshPro>().text = "Score: " + CorrectPressed.ToString() + " / " + TotalPressed.ToString();
            GameObject.Find("Debug").GetComponentInChildren<TextMeshProUGUI>().text = "Score: " + CorrectPressed.ToString() + " / " + TotalPressed.ToString();

            if (_Mode == GridGenerationScript.GameMode.REFLEX)
            {
                GameObject.Find("Debug").GetComponent<TextMeshPro>().text += "\nDernier reflexe: " + (DateTime.Now - _LastActivationCube).TotalSeconds;
                GameObject.Find("Debug").GetComponentInChildren<TextMeshProUGUI>().text += "\nDernier reflexe: " + (DateTime.Now - _LastActivationCube).TotalSeconds;
            }
        }
    }


    /// <summary>
    /// Refreshes the score texts from the current counts without changing them.
    /// </summary>
    public void ChangeTxT_UI()
    {
        GameObject.Find("Debug").GetComponent<TextMeshPro>().text = "Score: " + CorrectPressed.ToString() + " / " + TotalPressed.ToString();
        GameObject.Find("Debug").GetComponentInChildren<TextMeshProUGUI>().text = "Score: " + CorrectPressed.ToString() + " / " + TotalPressed.ToString();

        if (_Mode == GridGenerationScript.GameMode.REFLEX)
        {
            GameObject.Find("Debug").GetComponent<TextMeshPro>().text += "\nDernier reflexe: " + (DateTime.Now - _LastActivationCube).TotalSeconds;
            GameObject.Find("Debug").GetComponentInChildren<TextMeshProUGUI>().text += "\nDernier reflexe: " + (DateTime.Now - _LastActivationCube).TotalSeconds;
        }

        // The value starts as the total, so zero presses show 0 instead of dividing by zero. For
        // example, 3 correct of 4 gives 75.
        float percentageOnSession = (float)TotalPressed;
        if (percentageOnSession > 0)
        {
            percentageOnSession = ((float)CorrectPressed / (float)TotalPressed) * 100f;
        }
        GameObject.Find("ScoreGP").GetComponentInChildren<TextMeshProUGUI>().text = percentageOnSession.ToString("0");
    }

    /// <summary>
    /// Turns off the session gate and sets the button label back to its start text, so the next
    /// SetCubeBehaviourMode call starts a session instead of ending one. A pending Stroop round
    /// finds StartSequence false after its wait and stops. The counts and texts are then zeroed.
    /// </summary>
    public void RestartButton()
    {
        m_utilsEventManager.StartSequence = false;

        string texteActuel = "Lancer la séance";
        string langage = I2.Loc.Language.GetLanguage();

        if (langage == "English")
            texteActuel = "Start the session";

        GameObject ButtonStart = GameObject.Find("CanvasUI/SessionConfigurationPanel_Color/Button");
        ButtonStart.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = texteActuel;

        CorrectPressed = 0;
        TotalPressed = 0;
        CorrectPressedPercentage = 0;
        GameObject.Find("Debug").GetComponent<TextMeshPro>().text = "Score: " + CorrectPressed.ToString() + " / " + TotalPressed.ToString();
        GameObject.Find("Debug").GetComponentInChildren<TextMeshProUGUI>().text = "Score: " + CorrectPressed.ToString() + " / " + TotalPressed.ToString();

        float percentageOnSession = (float)TotalPressed;
        if (percentageOnSession > 0)
        {
            percentageOnSession = ((float)CorrectPressed / (float)TotalPressed) * 100f;
        }
        GameObject.Find("ScoreGP").GetComponentInChildren<TextMeshProUGUI>().text = percentageOnSession.ToString("0");
    }


    /// <summary>
    /// Works as a start/stop button. StartSequence is toggled first, then the button label decides
    /// what happens. If the label already shows the stop text, the session ends. Otherwise the
    /// label changes to the stop text and the first round of the current mode starts.
    /// </summary>
    public void SetCubeBehaviourMode()
    {
        UtilsEventManager uem = GetComponent<UtilsEventManager>();
        uem.StartSequence = !uem.StartSequence;

        string texteActuel = "Arrêter la séance";
        string langage = I2.Loc.Language.GetLanguage();

        if (langage == "English")
            texteActuel = "Stop the session";

        GameObject ButtonStart = GameObject.Find("CanvasUI/SessionConfigurationPanel_Color/Button");
        // The comparison uses the current language, so the label must have been set in that same
        // language.
        if (ButtonStart.transform.Find("Text").GetComponent<TextMeshProUGUI>().text == texteActuel)
        {
            if(GPIsOn.IsOn() == true )
            {
                Application.Quit();
            }
            else
            {
                // A culling mask of zero renders no layers, so the eye camera draws only its solid
                // clear color while the menu loads.
                m_camEye.clearFlags = CameraClearFlags.SolidColor;
                m_camEye.cullingMask = 0;

                Destroy(GameObject.Find("ReflexVRData"));
                SceneManager.LoadScene("ReflexVR_Menu");
            }
            return;
        }

        ButtonStart.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = texteActuel;

        switch (_Mode)
        {
            case GridGenerationScript.GameMode.REFLEX:
                StartSetCubeBehaviourModeColor();
                break;

            case GridGenerationScript.GameMode.STROOP:
                StartSetCubeBehaviourModeText();
                break;
        }
    }

    /// <summary>
    /// Starts another round of the current mode without touching StartSequence or the button label.
    /// </summary>
    public void Restart()
    {

        switch (_Mode)
        {
            case GridGenerationScript.GameMode.REFLEX:
                StartSetCubeBehaviourModeColor();
                break;

            case GridGenerationScript.GameMode.STROOP:
                StartSetCubeBehaviourModeText();
                break;
        }
    }

    public void StartSetCubeBehaviourModeColor()
    {
        CoroutineMode = SetCubeBehaviourModeColor();
        StartCoroutine(CoroutineMode);
    }

    public void StartSetCubeBehaviourModeText()
    {
        CoroutineMode = SetCubeBehaviourModeText();
        StartCoroutine(CoroutineMode);
    }

    private IEnumerator SetCubeBehaviourModeColor()
    {
        // Before the delay, every cube on the first child wall is reset through the cube's first
        // child, while the lit cube below is reached through its child named Cube.
        if (_Mode == GridGenerationScript.GameMode.REFLEX)
        {
            int cubeCount = transform.GetChild(0).childCount;
            for (int j = 0; j < cubeCount; j++)
            {
                transform.GetChild(0).GetChild(j).GetChild(0).GetComponent<MeshRenderer>().material = DeactivatedMaterial;
                
            }
        }
        yield return new WaitForSeconds(DelayText);

        foreach (Transform wall in transform)
        {
            // Only the first active wall is used; the breaks stop after it.
            if (wall.gameObject.activeInHierarchy == true)
            {
                if (_Mode == GridGenerationScript.GameMode.REFLEX && WrongPourcent > 0)
                {
                    // Range(0, 100) yields 0..99 and the test includes equality, so a
                    // WrongPourcent of 30 triggers on 31 of the 100 values.
                    int pourcent = UnityEngine.Random.Range(0, 100);
                    if (pourcent <= WrongPourcent)
                    {
                        WrongIsActiv = true;
                        WrongTimer = 5f;
                        // A wrong round assigns WrongMaterial as a shared material, without an
                        // instance, and does not set NeedActivation. The break skips the normal
                        // cube for this round.
                        GameObject wrongCube = wall.GetChild(UnityEngine.Random.Range(0, wall.childCount)).gameObject;
                        if (wrongCube != null)
                        {
                            wrongCube.transform.Find("Cube").GetComponent<Renderer>().sharedMaterial = WrongMaterial;
                        }
                        break;
                    }
                }

                GameObject rndCube = wall.GetChild(UnityEngine.Random.Range(0, wall.childCount)).gameObject;
                if (rndCube != null)
                {
                    rndCube.transform.Find("Cube").GetComponent<Renderer>().sharedMaterial = NeedActivationMaterial;
                    rndCube.transform.Find("Cube").GetComponent<AudioSource>().Play();
                    rndCube.transform.Find("Cube").GetComponent<CubeTextColorAction>().NeedActivation = true;
                    // This timestamp is where InputReceived measures the reaction time from.
                    _LastActivationCube = DateTime.Now;
                }
                break;
            }
        }
    }

    private IEnumerator SetCubeBehaviourModeText()
    {
        // The short wait lets a stop or restart take effect first; if StartSequence is off by
        // then, no cube is changed.
        yield return new WaitForSeconds(0.2f);

        if (m_utilsEventManager.StartSequence == false)
        {
            yield return null;
            yield break;
        }

        foreach (Transform wall in transform)
        {
            if (wall.gameObject.activeInHierarchy == true)
            {
                // Random.Range(1000, 2000) reduced by repeated subtraction gives the remainder by
                // the count. For example, 1234 with 12 cubes leaves 10. The wall must have
                // children and MaterialList must not be empty, or these loops never end.
                int randomValue = 0;
                //monpanel
                randomValue = UnityEngine.Random.Range(1000, 2000);
                while (randomValue >= wall.childCount)
                {
                    randomValue -= wall.childCount;
                }
                GameObject rndCube = wall.GetChild(randomValue).gameObject;
                // enfant du panel
                if (rndCube != null)
                {
                    randomValue = UnityEngine.Random.Range(1000, 2000);
                    while (randomValue >= MaterialList.Count)
                    {
                        randomValue -= MaterialList.Count;
                    }
                    // matContent supplies the ink (both material and color), while matColor
                    // supplies the word through its name.
                    Material matContent = MaterialList[randomValue];

                    randomValue = UnityEngine.Random.Range(1000, 2000);
                    while (randomValue >= MaterialList.Count)
                    {
                        randomValue -= MaterialList.Count;
                    }
                    Material matColor = MaterialList[randomValue];



                    // The remainder by 10 is uniform over the 1000 values 1000..1999. The values
                    // 7, 8 and 9 force the target color into the cube in 3 rounds out of 10.
                    randomValue = UnityEngine.Random.Range(1000, 2000);
                    while (randomValue >= 10)
                    {
                        randomValue -= 10;
                    }
                    if (randomValue >= 7)
                    {
                        string color_value = ColorToPress;

                        // Maps English dropdown labels to the French material names; any other
                        // label is used as written.
                        switch (ColorToPress)
                        {
                            case "Red":
                                color_value = "Rouge";
                                break;

                            case "Blue":
                                color_value = "Bleu";
                                break;

                            case "Purple":
                                color_value = "Violet";
                                break;

                            case "Yellow":
                                color_value = "Jaune";
                                break;

                            case "Green":
                                color_value = "Vert";
                                break;

                            case "Orange":
                                color_value = "Orange";
                                break;

                            default:
                                break;
                        }

                        // The target replaces the word when ConditionIsTextContent is true, and
                        // the ink otherwise. Find returns null when no material has that name, and
                        // the null checks below then leave that part of the cube unchanged.
                        if (ConditionIsTextContent)
                            matColor = MaterialList.Find(x => x.name == color_value);
                        else
                            matContent = MaterialList.Find(x => x.name == color_value);
                    }
                        if (matContent != null)
                        rndCube.transform.Find("Cube/Text").GetComponent<TextMeshPro>().material = matContent;
                    if (matContent != null)
                        rndCube.transform.Find("Cube/Text").GetComponent<TextMeshPro>().color = matContent.color;
                    if (matColor != null)
                        rndCube.transform.Find("Cube/Text").GetComponent<TextMeshPro>().text = matColor.name;

                    // Words come from material names and are translated only when the language is
                    // English. Names the switch doesn't know pass through unchanged.
                    if (I2.Loc.Language.GetLanguage() == "English")
                    {
                        string text = rndCube.transform.Find("Cube/Text").GetComponent<TextMeshPro>().text;
                        switch (text)
                        {
                            case "Rouge":
                                text = "Red";
                                break;

                            case "Bleu":
                                text = "Blue";
                                break;

                            case "Violet":
                                text = "Purple";
                                break;

                            case "Jaune":
                                text = "Yellow";
                                break;

                            case "Vert":
                                text = "Green";
                                break;

                            case "Orange":
                                text = "Orange";
                                break;

                            default:
                                break;
                        }

                        rndCube.transform.Find("Cube/Text").GetComponent<TextMeshPro>().text = text;
                    }

                    // The prompt panel takes the parsed color only while it is fully transparent,
                    // so later rounds keep whatever color it already has.
                    if (GameObject.Find("CanvasUI/PressColorPanel").GetComponent<Image>().color.a == 0f)
                    {
                        Color color;
                        ColorUtility.TryParseHtmlString("#FFFFFF32", out color);
                        GameObject.Find("CanvasUI/PressColorPanel").GetComponent<Image>().color = color;
                    }

                    // Only French gets the French prompt. Every other language gets the English
                    // prompt, with ColorToPress inserted as the dropdown wrote it.
                    if (I2.Loc.Language.GetLanguage() == "French")
                    {
                        GameObject.Find("CanvasUI/PressColorPanel/PressColor").GetComponent<TextMeshProUGUI>().text = (ConditionIsTextContent == true ? "Appuyer sur le texte " : "Appuyer sur la couleur ") + ColorToPress;
                    }
                    else
                    {
                        GameObject.Find("CanvasUI/PressColorPanel/PressColor").GetComponent<TextMeshProUGUI>().text = (ConditionIsTextContent == true ? "Press the " + ColorToPress + " text" : "Press the " + ColorToPress + " Color " );
                    }

                    rndCube.transform.Find("Cube").GetComponent<AudioSource>().Play();
                    // Sets the cube's CubeTextColorAction timer back to 0 for the new word.
                    rndCube.transform.Find("Cube").GetComponent<CubeTextColorAction>().Timer = 0.0f;
                }
                break;
            }
        }
    }
    
    /// <summary>
    /// _value is a dropdown option index, and that option's label becomes the target.
    /// </summary>
    public void ChangeColor(int _value)
    {
        ColorToPress = dropdownColor.options[_value].text;
    }

    public void ChangeContent(bool _value)
    {
        ConditionIsTextContent = _value;
    }


    // Use this for initialization
    void Start()
    {
        m_utilsEventManager = GetComponent<UtilsEventManager>();
        _Mode = GetComponent<GridGenerationScript>().Mode;

        // This relies on enum order: the score text is written for REFLEX and for any mode
        // declared after it.
        if (_Mode >= GridGenerationScript.GameMode.REFLEX)
        {
            GameObject.Find("Debug").GetComponent<TextMeshPro>().text = "Score: " + CorrectPressed.ToString() + " / " + TotalPressed.ToString();
            GameObject.Find("Debug").GetComponentInChildren<TextMeshProUGUI>().text = "Score: " + CorrectPressed.ToString() + " / " + TotalPressed.ToString();
        }

        float percentageOnSession = (float)TotalPressed;
        if (percentageOnSession > 0)
        {
            percentageOnSession = ((float)CorrectPressed / (float)TotalPressed) * 100f;
        }
        GameObject.Find("ScoreGP").GetComponentInChildren<TextMeshProUGUI>().text = percentageOnSession.ToString("0");

    }

    // Update is called once per frame
    void Update()
    {
        // The percentage keeps its previous value while TotalPressed is 0. ScoreGP is rewritten
        // every frame without formatting, which replaces the rounded text written by ChangeTxT_UI.
        if (TotalPressed > 0)
        {
            CorrectPressedPercentage = ((float)CorrectPressed / (float)TotalPressed) * 100f;
        }
        GameObject.Find("ScoreGP").GetComponentInChildren<TextMeshProUGUI>().text = CorrectPressedPercentage.ToString();

        // Ends a reflex wrong-cube round after its timer and starts the next reflex round.
        if (WrongIsActiv)
        {
            WrongTimer -= Time.deltaTime;
            if (WrongTimer <= 0f)
            {
                WrongIsActiv = false;
                StartSetCubeBehaviourModeColor();
            }
        }
    }

    /// <summary>
    /// Parses with float.TryParse in the current culture. Text that can't be parsed leaves
    /// DelayText unchanged; for example, 3.5 sets 3.5 under a culture that uses a decimal point.
    /// </summary>
    public void AssignTextDelay(string txt)
    {
        float res = 0f;
        if (float.TryParse(txt, out res) == true)
        {
            DelayText = res;
        }
    }
}
