/*
 * Sets one table cell's text. Texts of 25 or more characters turn on best-fit resizing, and header
 * cells are made bold; neither setting is turned back off.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndividualResult : MonoBehaviour {
public Text texto;
    public void newIndividualResult(string text,bool bold)
    {
        texto.text = text;
        if (text.Length >= 25)
        {
            texto.resizeTextForBestFit = true;
        }
        if (bold)
        {
            texto.fontStyle = FontStyle.Bold;
        }
    }
}
