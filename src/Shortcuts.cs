using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Arrow keys rotate the view. Escape or button 6 returns to the menu. Return or button 0 starts
/// the session or the Stroop game.
/// </summary>
public class Shortcuts : MonoBehaviour
{
    UtilsEventManager m_utilsEventManager;
    public StroopManager m_stroopManager;
    public Camera m_camEye;

    public TextMeshProUGUI txt;

    public UnityEngine.UI.Button StartButton;


    private void Start()
    {
        if (SceneManager.GetActiveScene().name == "ReflexVR_Session")
        {
            // m_utilsEventManager is set only in ReflexVR_Session, and the Return handler uses it
            // only in that scene.
            m_utilsEventManager = GetComponent<UtilsEventManager>();
            if (I2.Loc.Language.GetLanguage() == "English")
            {
                txt.text = "Start the session";
            }
        }
    }
    void Update()
    {
        float direction = Input.GetAxis("HorizontalArrows");

        // Tourner la camapera avec les flèches droit et gauche du clavier
        if (SceneManager.GetActiveScene().name == "ReflexVR_Session")
        {
            if (direction < -0.0001f || direction > 0.0001f)
            {
                Vector3 delta = transform.eulerAngles;
                // At full axis input this turns 20 degrees per second, independent of frame rate.
                delta.y += direction * 20 * Time.deltaTime;
                transform.eulerAngles = delta;
            }
        }

        // Retour au menu de démarrage lors de l'appuie sur Echape ou la touche fléchée du bas du flight stick
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Joystick1Button6))
        {
            // While GPIsOn.IsOn() is true, Escape does nothing.
            if (!GPIsOn.IsOn())
            {
                m_camEye.clearFlags = CameraClearFlags.SolidColor;
                // A culling mask of 0 renders nothing, which blanks the view before the menu
                // loads.
                m_camEye.cullingMask = 0;

                // Destroying the settings object stops the session settings from carrying back
                // into the menu.
                Destroy(GameObject.Find("ReflexVRData"));

                SceneManager.LoadScene("ReflexVR_Menu");
                return;
            }
        }
        // lancer la séance lors de l'appuie sur entré ou la touche fléchée du milieu du flight stick
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Joystick1Button0))
        {
            if (SceneManager.GetActiveScene().name == "ReflexVR_Session")
            {
                // Start is pressed only while no sequence is running. The return stops the Stroop
                // handler below from also reacting.
                if (!m_utilsEventManager.StartSequence)
                {
                    StartButton.onClick.Invoke();
                }
                return;
            }
        }
        // lancer la phase de jeu lors de l'appuie sur entré ou la touche fléchée du milieu du flight stick
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Joystick1Button0))
        {
            if (SceneManager.GetActiveScene().name == "ReflexVR_Stroop")
            {
                m_stroopManager.Play();
            }
        }



    }

}
