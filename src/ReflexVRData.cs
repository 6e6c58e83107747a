/*
 * Holds session settings across scene loads. Awake keeps the first instance as _Instance with
 * DontDestroyOnLoad, destroys later duplicates, and sets an en-US culture on the current thread.
 * Menu callbacks record free mode and show the panel group for the chosen mode. SaveData copies
 * the menu controls under "Paramétrage de la séance" into the public fields. LoadScene then picks
 * the next scene from Mode and ProtocolStroop. ReflexVRInitializer later reads these fields
 * through the GameObject named ReflexVRData.
 */
using System.Collections.Generic;
using System.Threading;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ReflexVRData : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject instead.
    /// </summary>
    public static ReflexVRData _Instance;

    [HideInInspector]
    public GridGenerationScript.GameMode Mode;
    [HideInInspector]
    public Vector2 CubeMatrix = new Vector2(3, 3);
    [HideInInspector]
    public int WallAngle = 90;
    [HideInInspector]
    public bool FlatWall;
    [HideInInspector]
    public float SizeMultiplier = 1;
    [HideInInspector]
    public int OttavaNumber = 1;
    [HideInInspector]
    public float WallScale;
    [HideInInspector]
    public float SequenceSpeed = 1;
    [HideInInspector]
    public bool FreeMode;
    [HideInInspector]
    public int SequenceIndex;
    [HideInInspector]
    public float VerticalSpacing;
    [HideInInspector]
    public float SessionTime;
    [HideInInspector]
    public bool ConditionIsTextContent = true;
    [HideInInspector]
    public string ColorToPress = "Rouge";
    public int ColorToPressInt;
    [HideInInspector]
    public float DelayText = 2.5f;
    [HideInInspector]
    public float WallHeight = 1.56f;
    public float WallSpacing = 1f;
    public bool ProtocolStroop = true;


    public void OnFreeModeChange(bool state)
    {
        FreeMode = state;
    }

    /// <summary>
    /// Index 0 shows the sequence container and the sequence information, 1 the reflex container,
    /// and 2 the Stroop container; all other groups are hidden, and an index outside 0 to 2 hides
    /// every group.
    /// </summary>
    public void OnDropdownModeChange(int index)
    {
        var dialogueContainer = GameObject.Find("Paramétrage de la séance");
        // GameObject.Find returns null for an inactive container, and then no panel changes.
        if (dialogueContainer != null)
        {
            List<List<GameObject>> panels = new List<List<GameObject>>() {

                new List<GameObject>() { dialogueContainer.transform.Find("SequenceContainer").gameObject,
                                         dialogueContainer.transform.Find("InternalInformations/SequenceInformations").gameObject },
                new List<GameObject>() { dialogueContainer.transform.Find("ReflexContainer").gameObject },
                new List<GameObject>() { dialogueContainer.transform.Find("StroopContainer").gameObject },

            };



            for (int i = 0; i < panels.Count; i++)
            {
                for (int j = 0; j < panels[i].Count; j++)
                {
                    if (panels[i][j] != null)
                    {
                        panels[i][j].SetActive(i == index);
                    }
                }
            }
        }
    }

    public void SaveData()
    {
        // The Stroop protocol reads only the wall distance and forces STROOP mode. Otherwise every
        // setting is read. The Stroop settings are shown first, since GameObject.Find only finds active objects.
        GameObject.Find("StroopVR").transform.GetChild(0).Find("Paramétrage de la séance/StroopContainer").gameObject.SetActive(true);
        ProtocolStroop = GameObject.Find("Paramétrage de la séance/StroopContainer/ProtocolToggle").GetComponent<Toggle>().isOn;

        // GameObject.Find only sees active objects, so the container is activated before the path
        // lookups below.
        GameObject.Find("StroopVR").transform.GetChild(0).Find("Paramétrage de la séance").gameObject.SetActive(true);

        if (!ProtocolStroop)
        {
            // The cast relies on the dropdown's option order matching the GameMode enum order.
            Mode = (GridGenerationScript.GameMode)GameObject.Find("Paramétrage de la séance/ModeDropdown").GetComponent<TMP_Dropdown>().value;
            FlatWall = GameObject.Find("Paramétrage de la séance/FlatWallToggle").GetComponent<Toggle>().isOn;
            SizeMultiplier = GameObject.Find("Paramétrage de la séance/InternalInformations/SizeMultiplierSlider").GetComponent<Slider>().value;
            // The slider value is truncated to an int, so 89.7 becomes 89.
            WallAngle = (int)GameObject.Find("Paramétrage de la séance/InternalInformations/WallLengthSlider").GetComponent<Slider>().value;
            WallScale = GameObject.Find("Paramétrage de la séance/InternalInformations/WallDistanceSlider").GetComponent<Slider>().value;
            // TryParse leaves SessionTime at 0 for empty or invalid text. Below, such text counts as
            // 1 in the matrix fields, as MatrixUIManager resets it, and leaves DelayText unchanged.
            float.TryParse(GameObject.Find("Paramétrage de la séance/InternalInformations/SessionTimeInputField").GetComponent<TMP_InputField>().text, out SessionTime);
            WallHeight = GameObject.Find("Paramétrage de la séance/InternalInformations/WallHauteurSlider").GetComponent<Slider>().value;
            // For example, fields "4" and "abc" give a matrix of (4, 1).
            CubeMatrix = new Vector2(
                                        int.TryParse(GameObject.Find("Paramétrage de la séance/StroopContainer/CubeMatrixFieldX").GetComponent<TMP_InputField>().text, out int x) ? x : 1,
                                        int.TryParse(GameObject.Find("Paramétrage de la séance/StroopContainer/CubeMatrixFieldY").GetComponent<TMP_InputField>().text, out int y) ? y : 1
                                    );
            ConditionIsTextContent = GameObject.Find("Paramétrage de la séance/StroopContainer/ConditionIsTextContentToggle").GetComponent<Toggle>().isOn;
            var dropdown = GameObject.Find("Paramétrage de la séance/StroopContainer/ColorToPressDropdown").GetComponent<TMP_Dropdown>();
            ColorToPress = dropdown.options[dropdown.value].text;
            DelayText = float.TryParse(GameObject.Find("Paramétrage de la séance/StroopContainer/DelayTextField").GetComponent<TMP_InputField>().text, out float delay) ? delay : DelayText;
            WallSpacing = GameObject.Find("Paramétrage de la séance/InternalInformations/WallEspacementSlider").GetComponent<Slider>().value;

        }
        else
        {
			// On the protocol path only Mode and WallScale change; every other field keeps its
			// default or the value from an earlier save, since this object survives scene loads.
			Mode = GridGenerationScript.GameMode.STROOP;
            WallScale = GameObject.Find("Paramétrage de la séance/InternalInformations/WallDistanceSlider").GetComponent<Slider>().value; 

        }

    }

    void Awake()
    {
        // Runs before the duplicate check, so a duplicate is also marked persistent just before it
        // is destroyed.
        DontDestroyOnLoad(this);
        if (_Instance == null)
        {
            _Instance = this;
        }
        else
        {
            DestroyObject(gameObject);
        }

        // Fixes float parsing and formatting to a '.' decimal separator, so "2.5" parses as 2.5
        // even under a culture that uses commas.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
    }

    public void LoadScene()
    {
        // Only STROOP mode combined with the protocol loads the Stroop scene; STROOP mode without
        // the protocol goes to the session scene.
        if (Mode == GridGenerationScript.GameMode.STROOP && ProtocolStroop)
        {
            SceneManager.LoadScene("ReflexVR_Stroop");
        }
        else
        {
            SceneManager.LoadScene("ReflexVR_Session");
        }
    }

}
