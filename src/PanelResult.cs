/*
 * Fills one results row: each entry except "True" and "False" becomes a plain IndividualResult
 * cell under thisGrid, in order. The static colours are used outside this class: redResult and
 * greenResult by GlobalResults, greenResult by ASetOfResult.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelResult : MonoBehaviour
{
    
public static readonly Color32 redResult = new Color32 (250, 199, 201,255), greenResult = new Color32(85,197,81,255);
public Image panelResult;
    public GameObject singleResult, thisGrid;


    public void newPanelResult(string [] results)
    {
        foreach (string individualResult in results)
        {
            if (!individualResult.Equals("False") && !individualResult.Equals("True"))
            {
               GameObject indRes=Instantiate(singleResult,thisGrid.transform);
                indRes.GetComponent<IndividualResult>().newIndividualResult(individualResult,false);
            }
        }
    }
}
