/*
 * Keeps a static reference to the calibration pop-up so other code can write its percentage text;
 * instance stays null until Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalibratingPopUpHandler : MonoBehaviour {
    public Text percentHandler;
    public static CalibratingPopUpHandler instance;
    void Start()
    {
        instance = this;
        percentHandler.text = string.Empty; 
    }
    public void setTextPercentHandler(string value)
    {
        percentHandler.text = value;
    }
}
