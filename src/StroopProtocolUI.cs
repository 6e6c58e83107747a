/*
 * Hides every object in m_UIGO while the Toggle on this object is on, and shows them while it is
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Desactivate UI on activation
/// </summary>
public class StroopProtocolUI : MonoBehaviour
{
    public GameObject[] m_UIGO;
    

    /// <summary>
    /// Applies the toggle's state again each time the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        activ(GetComponent<Toggle>().isOn);
    }


    void Start()
    {
        
    }

    
    void Update()
    {
        
    }

    public void activ(bool _activ)
	{
		for (int i = 0; i < m_UIGO.Length; i++)
		{
			m_UIGO[i].SetActive(!_activ);
		}
	}
}
