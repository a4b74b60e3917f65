/*
 * Writes a given string into the assigned UI Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleTextSetter : MonoBehaviour
{
    public Text thisText;

    public void setTextToThis(string text)
    {
        thisText.text = text;
    }
}
