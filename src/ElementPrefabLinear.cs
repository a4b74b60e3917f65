/*
 * Sets a code label and a text label together and reads each back from its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementPrefabLinear : MonoBehaviour
{
    public Text code;
    public Text text;
    public void newElementPrefabLinear(string code, string text) { 
        this.code.text=code;
        this.text.text=text;
    }

    public string getCode() {
        return code.text;
    }

    public string getText() {
        return text.text;
    }
}
