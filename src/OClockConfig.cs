/*
 * Configures a device by sending timed command sequences over every active serial port whose Llave
 * is "H", and switches the calibration screen's colors and windows. Each public handler starts a
 * coroutine that writes one line, waits, then writes the next, so the delays space out consecutive
 * commands. The loops do not stop at the first match, so every port with that key receives the
 * full sequence in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OClockConfig : MonoBehaviour
{    
    public InputField parallel1, parallel2;

    private string identifier = string.Empty;

    /// <summary>
    /// Switches the window to the given size in windowed mode and keeps the identifier for this
    /// menu.
    /// </summary>
    public void newOClockMainMenu(int resWidth, int resHeight, float atach, string identifier)
    {
        Screen.SetResolution(resWidth, resHeight, false);
        this.identifier = identifier;
    }

    public void iniciarCalibracionSensorBrillo()
    {
        StartCoroutine(seleccionarOpcionCalibracion());
    }

    private IEnumerator seleccionarOpcionCalibracion()
    {
        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
        {
            if (ComManager.getActivePorts()[i].Llave.Equals("H"))
            {
                ComManager.getActivePorts()[i].SendSerialDataAsLine("1002");
                // The one-second pause separates 1002 from the 1004 that follows on the same port.
                yield return new WaitForSeconds(1.0f);
                ComManager.getActivePorts()[i].SendSerialDataAsLine("1004");
            }
        }
    }

    public void setGrayImageCalib(Image theImg)
    {
        theImg.color = new Color32(72, 72, 72, 255);
    }

    public void setMicAsResponse()
    {
        StartCoroutine(setMicAsResponseTrigger());
    }
    private IEnumerator setMicAsResponseTrigger()
    {
        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
        {
            if (ComManager.getActivePorts()[i].Llave.Equals("H"))
            {
                // 1008 and 1004 are followed by 1 here, and by 2 in the ELO variant below;
                // otherwise both sequences are the same.
                ComManager.getActivePorts()[i].SendSerialDataAsLine("1008");
                yield return new WaitForSeconds(1.0f);
                ComManager.getActivePorts()[i].SendSerialDataAsLine("1004");
                yield return new WaitForSeconds(0.5f);
                ComManager.getActivePorts()[i].SendSerialDataAsLine("1");
                yield return new WaitForSeconds(0.5f);
                ComManager.getActivePorts()[i].SendSerialDataAsLine("1004");
            }
        }
    }

    public void setELOAsResponse()
    {
        StartCoroutine(setELOAsResponseTrigger());
    }
    private IEnumerator setELOAsResponseTrigger()
    {
        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
        {
            if (ComManager.getActivePorts()[i].Llave.Equals("H"))
            {
                ComManager.getActivePorts()[i].SendSerialDataAsLine("1008");
                yield return new WaitForSeconds(1.0f);
                ComManager.getActivePorts()[i].SendSerialDataAsLine("1004");
                yield return new WaitForSeconds(0.5f);
                ComManager.getActivePorts()[i].SendSerialDataAsLine("2");
                yield return new WaitForSeconds(0.5f);
                ComManager.getActivePorts()[i].SendSerialDataAsLine("1004");
            }
        }
    }    

    public void setParallelOutputs()
    {
        // Both fields must hold integers from 0 to 255, e.g. "12" and "300" send nothing; text
        // that is not an integer makes int.Parse throw before any coroutine starts.
        if(parallel1.text != string.Empty && parallel2.text != string.Empty && int.Parse(parallel1.text) >= 0 && int.Parse(parallel1.text) <= 255 && int.Parse(parallel2.text) >= 0 && int.Parse(parallel2.text) <= 255)
            StartCoroutine(setParallels(0.5f, parallel1.text, parallel2.text));
    }

    private IEnumerator setParallels(float delay, string output1, string output2)
    {
        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
        {
            if (ComManager.getActivePorts()[i].Llave.Equals("H"))
            {
                ComManager.getActivePorts()[i].SendSerialDataAsLine("1006");
                yield return new WaitForSeconds(delay);
                ComManager.getActivePorts()[i].SendSerialDataAsLine("1004");
                yield return new WaitForSeconds(delay);
                // Re-parsing normalizes the text, so "007" is sent as "7".
                ComManager.getActivePorts()[i].SendSerialDataAsLine(int.Parse(output1).ToString());
                yield return new WaitForSeconds(delay);
                ComManager.getActivePorts()[i].SendSerialDataAsLine(int.Parse(output2).ToString());
                yield return new WaitForSeconds(delay);
                ComManager.getActivePorts()[i].SendSerialDataAsLine("1004");
            }
        }
    }

    public static void triggerStimuliCalibWhite(){
        // White and black fills of the object tagged "CalibGround" let the brightness sensor be
        // calibrated.
        GameObject.FindWithTag("CalibGround").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }
    public static void triggerStimuliCalibBlack(){
        GameObject.FindWithTag("CalibGround").GetComponent<Image>().color = new Color32(0, 0, 0, 255);
    }
    public static void hideCalibrationWindow(){   
        // FindWithTag finds only active objects, so each window must still be active when this
        // runs.
        GameObject.FindWithTag("CalibSensorWindow").SetActive(false);
        GameObject.FindWithTag("OnTest").SetActive(false);
    }    
}
