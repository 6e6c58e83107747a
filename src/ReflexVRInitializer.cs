/*
 * On scene start, copies the settings from the persistent ReflexVRData into the Container's
 * GridGenerationScript and TextColorBehaviour and into the CanvasUI controls. The Container is
 * activated in every scene except ReflexVR_Stroop. The session scene also fills the height and
 * spacing sliders, while other scenes fill a top-level wall distance slider. The matrix and text
 * settings are applied only in STROOP mode.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ReflexVRInitializer : MonoBehaviour
{
    private ReflexVRData _Data;
    public GameObject Container;

    // Use this for initialization
    void Start ()
    {
        // Depends on the object named ReflexVRData, which persists from the menu scene.
        _Data = GameObject.Find("ReflexVRData").GetComponent<ReflexVRData>();
        if (_Data != null)
        {
            if(SceneManager.GetActiveScene() != SceneManager.GetSceneByName("ReflexVR_Stroop"))
            {
				Container.SetActive(true);
            }

            GridGenerationScript gData = Container.GetComponent<GridGenerationScript>();
            // Both components are read from the Container's GameObject.
            TextColorBehaviour tData = gData.GetComponent<TextColorBehaviour>();

            var canvaUI = GameObject.Find("CanvasUI");
            gData.Mode = _Data.Mode;
            gData.FlatWall = _Data.FlatWall;
            gData.WallAngle = _Data.WallAngle;
            gData.FreeMode = _Data.FreeMode;
            

            // Setting a Slider value or a field's text fires its change event when the value
            // differs, so listeners on these controls run now.
            canvaUI.transform.Find("WallConfigurationPanel/SizeMultiplier/Slider").GetComponent<Slider>().value = _Data.SizeMultiplier;
            canvaUI.transform.Find("WallConfigurationPanel/WallDistance/Slider").GetComponent<Slider>().value = _Data.WallScale;
            canvaUI.transform.Find("WallConfigurationPanel/WallLength/Slider").GetComponent<Slider>().value = _Data.WallAngle;
            canvaUI.transform.Find("WallConfigurationPanel/FlatWall/Toggle").GetComponent<Toggle>().isOn = _Data.FlatWall;
            canvaUI.transform.Find("WallConfigurationPanel/SessionTime/Timer").GetComponent<TMP_Text>().text = _Data.SessionTime.ToString();
            // Both interval fields show the same DelayText value.
            canvaUI.transform.Find("WallConfigurationPanel/Intervalle/InputField").GetComponent<InputField>().text = _Data.DelayText.ToString();
            canvaUI.transform.Find("WallConfigurationPanel/TextIntervalle/InputField").GetComponent<InputField>().text = _Data.DelayText.ToString();

            // This compares by scene name, so ReflexVR_Stroop and every other scene take the else
            // branch.
            if (SceneManager.GetActiveScene().name == "ReflexVR_Session")
            {
                canvaUI.transform.Find("WallConfigurationPanel/WallHauteur/Slider").GetComponent<Slider>().value = _Data.WallHeight;
                canvaUI.transform.Find("WallConfigurationPanel/WallEspacement/Slider").GetComponent<Slider>().value = _Data.WallSpacing;
            }
            else
            {
                canvaUI.transform.Find("WallDistance/Slider").GetComponent<Slider>().value = _Data.WallScale;
            }

            switch (_Data.Mode)
            {
                // The matrix and text-interval panels are shown everywhere except the Stroop
                // scene.
                case GridGenerationScript.GameMode.STROOP:
                    if (SceneManager.GetActiveScene() != SceneManager.GetSceneByName("ReflexVR_Stroop"))
                    {
                        canvaUI.transform.Find("WallConfigurationPanel/CubeMatrix").gameObject.SetActive(true);
                    }
                   
                    if (SceneManager.GetActiveScene() != SceneManager.GetSceneByName("ReflexVR_Stroop"))
                    {
                        canvaUI.transform.Find("WallConfigurationPanel/TextIntervalle").gameObject.SetActive(true);
                    }
   
                    // Transform.Find also finds inactive children, so these fields are filled even
                    // where their panel stays hidden; a matrix value of 3 shows as "3".
                    canvaUI.transform.Find("WallConfigurationPanel/CubeMatrix/XField").GetComponent<TMP_InputField>().text = _Data.CubeMatrix.x.ToString();
                    canvaUI.transform.Find("WallConfigurationPanel/CubeMatrix/YField").GetComponent<TMP_InputField>().text = _Data.CubeMatrix.y.ToString();
                    gData.CubeMatrix = _Data.CubeMatrix;
                    tData.ConditionIsTextContent = _Data.ConditionIsTextContent;
                    tData.ColorToPress = _Data.ColorToPress;
                    tData.DelayText = _Data.DelayText;
                    break;
                // Other modes leave the matrix and text settings at the scene's own values.
                default:
                    break;
            }
        }
        
    }
}
