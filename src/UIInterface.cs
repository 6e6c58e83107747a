/*
 * Copies five slider values into their text labels every frame. Each pair is skipped when its
 * slider is unassigned, but the label itself is not checked, so any assigned slider needs its
 * label assigned too.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInterface : MonoBehaviour
{
    [SerializeField]
    private Slider m_slider_spacing = null;

    [SerializeField]
    private Text m_text_spacing = null;

    [SerializeField]
    private Slider m_slider_length = null;

    [SerializeField]
    private Text m_text_length = null;

    [SerializeField]
    private Slider m_slider_size = null;

    [SerializeField]
    private Text m_text_size = null;

    [SerializeField]
    private Slider m_slider_ladder = null;

    [SerializeField]
    private Text m_text_ladder = null;

    [SerializeField]
    private Slider m_slider_speed = null;

    [SerializeField]
    private Text m_text_speed = null;


    // Update is called once per frame
    void Update()
    {
        if(m_slider_spacing != null)
        {
            m_text_spacing.text = m_slider_spacing.value.ToString("0.0");
        }

        if (m_slider_length != null)
        {
            m_text_length.text = m_slider_length.value.ToString("0.0");
        }

        if (m_slider_size != null)
        {
            // Size is shown with two decimals, so 1.234 reads 1.23, while the other sliders show
            // one decimal.
            m_text_size.text = m_slider_size.value.ToString("0.00");
        }

        if (m_slider_ladder != null)
        {
            m_text_ladder.text = m_slider_ladder.value.ToString("0.0");
        }

        if (m_slider_speed != null)
        {
            m_text_speed.text = m_slider_speed.value.ToString("0.0");
        }
    }
}
