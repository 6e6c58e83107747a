/*
 * Runs a timed three-part Stroop session as a chain of phases indexed by m_inc. Even phases (0, 2,
 * 4) fill and show one panel of stimuli, and odd phases (1, 3, 5) pause so a score can be
 * recorded. Update moves to the next phase when that phase's entry in m_Timer counts down to zero,
 * but only while m_play is true. SetPause clears m_play and SetPlay sets it again, so a score
 * pause lasts until SetPlay is called. Keypad plus and minus keep a tally that SetPause copies
 * into the score field of the sequence that just ended. After phase 5 the scene exits.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// This class manage the Stroop test
/// 
/// Three sequences
/// - Write the text content
/// -- The protocol have a DELAY of text
/// - Write the written color
/// -- The protocol have a DELAY of text
/// - Write the text content while text color are differents
/// 
/// The total score and the last score of sequences are available
/// </summary>
public class StroopManager : MonoBehaviour
{
    public TMP_Text               m_Timer_text;
    /// <summary>
    /// Holds one countdown in seconds per phase, indexed by m_inc, so it needs at least six
    /// entries. The values are decremented in place, so one run uses them up.
    /// </summary>
    public float[]                m_Timer;
    /// <summary>
    /// Holds the current phase, from 0 to 5. When it reaches 6 the session ends.
    /// </summary>
    private int                   m_inc = 0;

    [HideInInspector] public bool m_play = false;
    [HideInInspector] public bool m_end = false;

    public GameObject             m_pannel1;
    public GameObject             m_pannel2;
    public GameObject             m_pannel3;
    public GameObject             ScorePanel;
    public GameObject             Sequence1GO;
    public GameObject             Sequence2GO;
    public GameObject             Sequence3GO;

    public InputField             Input1;
    public InputField             Input2;
    public InputField             Input3;
    public int                    Score1;
    public int                    Score2;
    public int                    Score3;
    public Button                 NextSequenceButton;
    /// <summary>
    /// Holds the keypad tally. It changes only while playing, is clamped to 0..50 and is cleared at
    /// each pause.
    /// </summary>
    private int                   m_counter = 0;
    public TextMeshProUGUI        CounterFeedback;

    /// <summary>
    /// Becomes true once the current phase's setup has run. It is cleared whenever m_inc advances,
    /// so each phase sets itself up exactly once.
    /// </summary>
    private bool                  m_create = false;
    /// <summary>
    /// This array runs parallel to m_colors: the word at an index names the color at the same
    /// index.
    /// </summary>
    private string[]              m_colors_str;
    private Color[]               m_colors;



    void Start()
    {
        m_colors_str = new string[4];
        m_colors_str[0] = "Rouge";
        m_colors_str[1] = "Jaune";
        m_colors_str[2] = "Vert";
        m_colors_str[3] = "Bleu";

        m_colors = new Color[4];
        m_colors[0] = Color.red;
        m_colors[1] = Color.yellow;
        m_colors[2] = Color.green;
        m_colors[3] = Color.blue;

        // The words are French by default and are replaced only when the I2 language is English.
        // The colors stay the same.
        if(I2.Loc.Language.GetLanguage() =="English")
        {
            m_colors_str[0] = "Red";
            m_colors_str[1] = "Yellow";
            m_colors_str[2] = "Green";
            m_colors_str[3] = "Blue";
        }

        // Shows the first phase's starting time before play begins.
        m_Timer_text.text = m_Timer[m_inc].ToString("0.0");
        ScorePanel.SetActive(false);
        Sequence1GO.SetActive(false);
        Sequence2GO.SetActive(false);
        Sequence3GO.SetActive(false);

        m_counter = 0;
        CounterFeedback.text = m_counter.ToString();
    }


    void Update()
    {
        if(m_play)
        {
            // Runs the one-time setup for the current phase. Phase 5 pauses without hiding the
            // third panel.
            if(!m_create)
            {
                if(m_inc == 0)
                {
                    CreatePannel1();
                }
                else if(m_inc == 1)
                {
                    DisableAllPanels();
                    SetPause();
                }
                else if(m_inc == 2)
                {
                    CreatePannel2();
                }
                else if(m_inc == 3)
                {
                    DisableAllPanels();
                    SetPause();
                }
                else if(m_inc == 4)
                {
                    CreatePannel3();
                }
                else if(m_inc == 5)
                {
                    SetPause();
                }

                // This is also set when m_inc is past 5, so nothing is set up again on the exit
                // frame.
                m_create = true;
            }

            // This check comes before the countdown, so m_Timer is never indexed at 6.
            if(m_inc > 5)
            {
                if (GPIsOn.IsOn())
                {
                    Application.Quit();
                }
                else
                {
                    Destroy(GameObject.Find("ReflexVRData"));
                    SceneManager.LoadScene("ReflexVR_Menu");
                }
                return;
            }

            // Only the current phase's time runs down. While paused this block is skipped, and the
            // remaining time resumes after SetPlay.
            m_Timer[m_inc] -= Time.deltaTime;
            m_Timer_text.text = m_Timer[m_inc].ToString("0.0");
            if(m_Timer[m_inc] <= 0)
            {
                m_create = false;
                m_inc++;
            }
        }

        else if(!m_play)
        {
            // While paused, keeps the next-sequence button in step with the score inputs.
            CheckScoreInputBeforePlay();
        }

        if(Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            CounterIncrement();
        }

        if(Input.GetKeyDown(KeyCode.KeypadMinus))
        {
            CounterDecrement();
        }
    }

    public void CheckScoreInputBeforePlay()
    {
        // Once a sequence row is shown it stays active, so every row shown so far must have text.
        // For example, at the second pause both Input1 and Input2 need a value.
        if ((Sequence1GO.activeSelf && String.IsNullOrEmpty(Input1.text)) || (Sequence2GO.activeSelf && String.IsNullOrEmpty(Input2.text)) || (Sequence3GO.activeSelf && String.IsNullOrEmpty(Input3.text)))
        {
            NextSequenceButton.interactable = false;
        }
        else
        {
            NextSequenceButton.interactable = true;
        }
    }


    public void Play()
    {
        // Unlike SetPlay, this leaves the score panel as it is.
        m_play = !m_play;
    }

    public void SetPlay()
    {
        ScorePanel.SetActive(false);
        m_play = true;
    }
    
    /// <summary>
    /// Shows the score row for the sequence that just ended (m_inc 1, 3 or 5) and locks the earlier
    /// row's input. It also prefills the new input with the keypad tally; a tally of 0 leaves any
    /// typed text untouched. The tally is then reset for the next sequence.
    /// </summary>
    public void SetPause()
    {
        m_play = false;
        ScorePanel.SetActive(true);
        if(m_inc == 1)
        {
            Sequence1GO.SetActive(true);

            if (m_counter != 0)
            {
                Input1.text = m_counter.ToString();
            }
        }

        if(m_inc == 3)
        {
            // Locks the first input field found under the earlier row, so its score can no longer
            // be edited.
            Sequence1GO.GetComponentInChildren<InputField>().interactable = false;
            Sequence2GO.SetActive(true);

            if (m_counter != 0)
            {
                Input2.text = m_counter.ToString();
            }
        }

        if (m_inc == 5)
        {
            Sequence2GO.GetComponentInChildren<InputField>().interactable = false;
            Sequence3GO.SetActive(true);

            if (m_counter != 0)
            {
                Input3.text = m_counter.ToString();
            }
        }

        CounterReset();
    }



    private void CreatePannel1()
    {
        m_pannel1.SetActive(true);
        m_pannel2.SetActive(false);
        m_pannel3.SetActive(false);



        // Gives each child a word index from 0 to 3 that differs from the previous child's, so no
        // two neighbours show the same word. Because the tracker starts at 0, the first child is
        // never given index 0.
        int originalRandom = 0;
        for (int i = 0; i < m_pannel1.transform.childCount; i++)
        {
            int random = 0;
            
            random = UnityEngine.Random.Range(10, 20);

            do
            {
                random = UnityEngine.Random.Range(0, 4);

            } while (originalRandom == random);

            // Each child's first child holds the TextMeshPro label.
            m_pannel1.transform.GetChild(i).GetChild(0).GetComponent<TextMeshPro>().text = m_colors_str[random];

            originalRandom = random;
        }
    }

    private void CreatePannel2()
    {
        m_pannel1.SetActive(false);
        m_pannel2.SetActive(true);
        m_pannel3.SetActive(false);



        // Applies the same neighbour rule as CreatePannel1, but to the child's mesh color instead
        // of a word.
        int originalRandom = 0;
        for (int i = 0; i < m_pannel2.transform.childCount; i++)
        {
            int random = 0;

            random = UnityEngine.Random.Range(10, 20);
            do
            {
                random = UnityEngine.Random.Range(0, 4);

            } while (originalRandom == random);

            // Setting .material gives each renderer its own material instance, so the children can
            // differ.
            m_pannel2.transform.GetChild(i).GetComponent<MeshRenderer>().material.color = m_colors[random];

            originalRandom = random;
        }
    }

    private void CreatePannel3()
    {
        m_pannel1.SetActive(false);
        m_pannel2.SetActive(false);
        m_pannel3.SetActive(true);



        // Draws two indices per child. The word index differs from the previous child's word. The
        // ink index differs from both this child's word and the previous child's ink, so no word
        // is drawn in its own color. Example: with previous word 2 and ink 1, and word 3 drawn,
        // the ink must avoid 3 and 1, leaving 0 or 2.
        int originalRandomColor = 0;
        int originalRandomText = 0;
        for (int i = 0; i < m_pannel3.transform.childCount; i++)
        {
            int random = 0;
            
            random = UnityEngine.Random.Range(10, 20);
            do
            {
                random = UnityEngine.Random.Range(0, 4);
            }
            while (originalRandomColor == random);
            
            int randomColor = 0;
            randomColor = UnityEngine.Random.Range(10, 20);
            do
            {
                randomColor = UnityEngine.Random.Range(0, 4);
            }
            while (randomColor == random || originalRandomText == randomColor);
            
            m_pannel3.transform.GetChild(i).GetChild(0).GetComponent<TextMeshPro>().text = m_colors_str[random];
            m_pannel3.transform.GetChild(i).GetChild(0).GetComponent<TextMeshPro>().color = m_colors[randomColor];
            
            originalRandomColor = random;
            originalRandomText = randomColor;
        }

    }

    public void CounterIncrement()
    {
        if(m_play)
        {
            // The prefix ++ changes m_counter before the clamp, and the clamp then holds it in
            // 0..50, so a press at 50 stays at 50.
            m_counter = Mathf.Clamp(++m_counter, 0, 50);
            CounterFeedback.text = m_counter.ToString();
        }
    }

    public void CounterDecrement()
    {
        if(m_play)
        {
            m_counter = Mathf.Clamp(--m_counter, 0, 50);
            CounterFeedback.text = m_counter.ToString();
        }
    }

    public void CounterReset()
    {
        m_counter = 0;
        CounterFeedback.text = m_counter.ToString();
    }
    
    public void DisableAllPanels()
    {
        m_pannel1.SetActive(false);
        m_pannel2.SetActive(false);
        m_pannel3.SetActive(false);
    }
}
