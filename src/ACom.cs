/*
 * Shows one serial port as a row with a check mark and a toggle. newACom creates a port object
 * from serialPrefab, opens the named port on it with this row as owner, and starts a 10-second
 * timer with the toggle disabled. When setName receives the device's name, it cancels the timer
 * and, unless the name is "Unknown Device", enables the toggle; if no name arrives in time, the
 * timer labels the row "Unknown Device". changeState then adds the port to ComManager or removes
 * it, as the row is checked or unchecked.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ACom : MonoBehaviour
{

    public Text titulo, specificTitle;

    public Image Check;
    bool state;
    private UnitySerialPort unitySerialPort;
    public GameObject serialPrefab;
    GameObject ownerSerialP;
    public Button toggle;

    public void newACom(string titulo)
    {
        unitySerialPort = UnitySerialPort.Instance;

        ownerSerialP = Instantiate(serialPrefab);
        this.titulo.text = titulo;
        state = true;
        // state is set true first so that this call flips it to false, hiding the check mark and
        // taking the new port out of ComManager.
        changeState();
        ownerSerialP.GetComponent<UnitySerialPort>().OpenSerialPort(titulo,gameObject);
        Invoke("temporizerForUnknownDevices", 10);
        toggle.interactable = false;
    }

    private void temporizerForUnknownDevices()
    {
        setName("Unknown Device");
        toggle.interactable = false;
    }

    public void changeState()
    {
        state = !state;
        Check.gameObject.SetActive(state);
        if (state)
        {
            ComManager.addCom(ownerSerialP.GetComponent<UnitySerialPort>());
        }
        else
        {
            // The removal is skipped while ComManager.serialPortList is empty.
            if (ComManager.serialPortList.Count != 0)
            {
                ComManager.removeCom(ownerSerialP.GetComponent<UnitySerialPort>());
            }
        }
    }

    public void setName(string name)
    {
        if (!name.Equals("Unknown Device"))
        {
            toggle.interactable = true;
        }
        specificTitle.text = name;
        // CancelInvoke with no arguments stops every pending Invoke on this component, including
        // the unknown-device timer.
        CancelInvoke();
    }

    public string getCurrentName()
    {
        return specificTitle.text;
    }

}
