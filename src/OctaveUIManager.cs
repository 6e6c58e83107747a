/*
 * Every frame, resets a TMP input field to "1" unless its text is exactly "1", "2" or "3", so "4"
 * or " 2" reset.
 */
using UnityEngine;
using TMPro;

public class OctaveUIManager : MonoBehaviour
{
    TMP_InputField inputField;
    void Start()
    {
        inputField = GetComponent<TMP_InputField>();
    }

    // Update is called once per frame
    void Update()
    {
        if(inputField.text != "1" && inputField.text != "2" && inputField.text != "3")
        {
            inputField.text = "1";
        }
    }
}
