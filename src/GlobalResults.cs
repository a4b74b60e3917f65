/*
 * Builds a results table. A bold header cell goes under header for each header, then one
 * PanelResult row per result under contentGrid. A row is red when its last entry is "False", green
 * when it is "True", and keeps the prefab colour otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GlobalResults : MonoBehaviour
{
    public GameObject individualResult, header, panelResult, contentGrid;

    public void newGlobalResults(List<string> headers, List<string[]> results)
    {
        for (int i = 0; i < headers.Count; i++)
        {
            GameObject individualResultHeader = Instantiate(individualResult, header.transform);
            individualResultHeader.GetComponent<IndividualResult>().newIndividualResult(headers[i], true);
        }

        // Reads the first row's last entry, so an empty results list, or an empty first row,
        // throws before any row is built.
        print(results[0][results[0].Length - 1]);
        foreach (string[] subset in results)
        {

            GameObject singlePanelResult = Instantiate(panelResult, contentGrid.transform);

            if (subset[subset.Length - 1].Equals("False"))
            {
               singlePanelResult.GetComponent<Image>().color= PanelResult.redResult;
            }

            if (subset[subset.Length - 1].Equals("True"))
            {
                singlePanelResult.GetComponent<Image>().color= PanelResult.greenResult;
            }
            // The row itself leaves out "True" and "False" entries, so the flag only shows as
            // colour.
            singlePanelResult.GetComponent<PanelResult>().newPanelResult(subset);
        }
    }
}
