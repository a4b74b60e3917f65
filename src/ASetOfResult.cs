/*
 * Builds one result row from a string array: the last entry, "True" or "False", sets the row
 * colour, and each other entry becomes a LabelGenerator label under labelParent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ASetOfResult : MonoBehaviour
{
    public GameObject label;
    public Transform labelParent;
    /// <summary>
    /// Returns true when the last entry is neither "True" nor "False"; an empty array runs no loop
    /// and returns false.
    /// </summary>
    public bool newSetOfResult(string[] result)
    {
        bool open=false;
        for (int i = 0; i < result.Length; i++)
        {
            if (result[result.Length - 1].Equals("False"))
            {
                GetComponent<Image>().color = new Color32(255, 87, 87,255);
            }
            else if (result[result.Length - 1].Equals("True"))
            {
                GetComponent<Image>().color = PanelResult.greenResult;
            }
            else
            {
                open=true;
            }
            // "True" and "False" entries are skipped wherever they sit, so they never become
            // labels.
            if (!result[i].Equals("False") && !result[i].Equals("True"))
            {


                GameObject temporal = Instantiate(label, labelParent);
                temporal.GetComponent<LabelGenerator>().newLabel(result[i]);
            }
        }
        return open;
    }
}
