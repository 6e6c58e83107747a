/*
 * Every frame, resets a TMP input field to "1" unless it parses as a whole number from 1 to 20, so
 * "0", "21" or empty become "1".
 */
using UnityEngine;
using TMPro;

public class MatrixUIManager : MonoBehaviour
{
    TMP_InputField inputField;
    void Start()
    {
        inputField = GetComponent<TMP_InputField>();
    }

    // Update is called once per frame
    void Update()
    {
        int val = 0;
        int.TryParse(inputField.text, out val);

        if (val <= 0 || val >= 21)
        {
            inputField.text = "1";
        }
    }
}
