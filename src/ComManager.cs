/*
 * Lists the machine's serial ports as UI entries and, for ports that other code has registered,
 * completes a handshake and opens a matching apparatus window. Awake builds one prefab entry per
 * OS port name under aComParent. refreshComPorts rebuilds these entries. Ports are registered
 * through the static addCom and removeCom, so every ComManager instance shares one list.
 * printActivePorts walks that list and opens a window for each port under the object tagged
 * "MenuParenter": an O'Clock window when the port's Llave is "H", otherwise a software-suite menu.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using UnityEngine;
using UnityEngine.UI;
public class ComManager : MonoBehaviour {

    /// <summary>
    /// Static, so addCom, removeCom and getActivePorts all work on this one list object, whichever
    /// instance or caller uses them.
    /// </summary>
    public static List<UnitySerialPort> serialPortList = new List<UnitySerialPort>();

    /// <summary>
    /// Port names from the latest enumeration, in the order GetPortNames returned them.
    /// </summary>
    public List<string> currentPortsHolded = new List<string>();
    /// <summary>
    /// Kept so that clearPortRenders can destroy the entries it holds.
    /// </summary>
    public List<GameObject> listaRenderPuertos = new List<GameObject>();
    /// <summary>
    /// Filled only by addComToGlobalList and kept apart from serialPortList.
    /// </summary>
    public static List<UnitySerialPort> publicGlobalList = new List<UnitySerialPort>();

    public GameObject aComPrefab;
    public Transform aComParent;
    public GameObject serialProtocol;
    public GameObject softwareSuite;
    public GameObject oclock;


    public void Awake()
    {
            populateCom();

    }


    public static void addCom(UnitySerialPort port)
    {
        
        // Duplicates are not checked, so a port added twice is handshaken twice by
        // printActivePorts.
        serialPortList.Add(port);
        print("Agregado "+port.getNameOfThisPort());
    }

    public static void removeCom(UnitySerialPort port)
    {
        // List.Remove drops only the first match, so a port added twice stays listed once.
        serialPortList.Remove(port);
    }

    public static List<UnitySerialPort> getActivePorts()
    {
        return serialPortList;
    }

    public  void printActivePorts()
    {


        // Each handshake catches its own exceptions, so a failing port does not stop the loop over
        // the rest.
        for (int i = 0; i < getActivePorts().Count; i++)
        {

            print("THE KEY FOR SELECTED: " + getActivePorts()[i].Llave);
            // With no registered ports the loop body never runs and serialProtocol stays active.
            serialProtocol.SetActive(false);
            // ComMessager sets Llave to "H" when the device reports "O-clock kit RT".
            if (getActivePorts()[i].Llave.Equals("H")) 
            {
                completeHandshakeOClock(i);
                
            }
            else
            {
                if (getActivePorts().Count > 0)
                {
                    completeHandshake(i);   

                }

               

            }
        }
    }

    private void completeHandshake(int port)
    {
        try
        {
            print("COMPLETE HDSK " + getActivePorts()[port].Llave);

            // Suite devices get their key sent back twice, each as its own line; the O'Clock path
            // sends it once.
            getActivePorts()[port].SendSerialDataAsLine(getActivePorts()[port].Llave);
            getActivePorts()[port].SendSerialDataAsLine(getActivePorts()[port].Llave);
            int xResolution;
            int yResolution;
            // fixedRes chooses between the SVGA and XGA sizes held in Main; either pair is passed
            // on with scale 0.5 and the port's key.
            if (SplashScreen.fixedRes)
            {
                xResolution = Main.softSuiteSVGAWidth;
                yResolution = Main.softSuitSVGAHeight;

            }
            else
            {
                xResolution = Main.softSuiteXGAWidth;
                yResolution = Main.softSuiteXGAHeight;
            }
            // If no object carries the "MenuParenter" tag, the exception this raises is caught
            // below and only its stack trace is printed, so no window opens.
            GameObject softSuite = Instantiate(softwareSuite, GameObject.FindWithTag("MenuParenter").transform);
            softSuite.GetComponent<SoftSuiteConfig>().newSoftSuiteMainMenu(xResolution, yResolution, 0.5f, getActivePorts()[port].Llave);
        }
        catch (Exception e)
        {
            print(e.StackTrace);

        }

    }

    private void completeHandshakeOClock(int port)
    {
        try
        {

            print("COMPLETE HDSK " + getActivePorts()[port].Llave);

            getActivePorts()[port].SendSerialDataAsLine(getActivePorts()[port].Llave);
            
                GameObject serialOClockWindow = Instantiate(oclock, GameObject.FindWithTag("MenuParenter").transform);
                // This window size stays the same whatever fixedRes is.
                serialOClockWindow.GetComponent<OClockConfig>().newOClockMainMenu(301, 517, 0.5f, getActivePorts()[port].Llave);

        }
        catch (Exception e)
        {
            print(e.StackTrace);

        }
    }

    public void clearList()
    {
        // Only registered ports are cleared; the UI entries and currentPortsHolded stay as they
        // are.
        serialPortList.Clear();
    }


    private void populateCom()
    {
        // If the OS reports no ports, the array is empty and no entries are created.
        string[] ports = SerialPort.GetPortNames();

        for (int i = 0; i < ports.Length; i++)
        {
            print(ports[i]);
            GameObject renderPort = Instantiate(aComPrefab, aComParent);
            renderPort.GetComponent<ACom>().newACom(ports[i]);
            listaRenderPuertos.Add(renderPort);
            currentPortsHolded.Add(ports[i]);
        }
    }


    private List<string> getHoldedPorts()
    {

        return currentPortsHolded;

    }

    public void addComToGlobalList(UnitySerialPort port)
    {
        publicGlobalList.Add(port);
    }

    public void closeUnusedPorts()
    {
        for (int j = 0; j < publicGlobalList.Count; j++)
        {
            for (int i = 0; i < serialPortList.Count; i++)
            {
                if (publicGlobalList[j] == serialPortList[i])
                {
                }

            }
        }
    }


    public void refreshComPorts()

    {
        
        // Destroying the entries has to come before clearing listaRenderPuertos, because that list
        // is the only reference to them. Unity defers Destroy to the end of the frame, so old and
        // new entries exist side by side until then.
        currentPortsHolded.Clear();
        clearPortRenders();
        listaRenderPuertos.Clear();
        populateCom();
        print(currentPortsHolded.Count);
       
    }

    private void clearPortRenders()
    {
        for (int i = 0; i < listaRenderPuertos.Count; i++)
        {
            Destroy(listaRenderPuertos[i]);

        }
    }

    /// <summary>
    /// This overload is never called; it adds a port once for every earlier entry
    /// that differs from it.
    /// </summary>
    private void populateCom(List<String> antecedentes)
    {
        string[] ports = SerialPort.GetPortNames();

        if (ports.Length != antecedentes.Count)
        {
            for (int i = 0; i < ports.Length; i++)
            {

                for (int j = 0; j < antecedentes.Count; j++)
                {
                    if (!ports[i].Equals(antecedentes[j]))
                    {
                        print(ports[i]+" == "+ antecedentes[j]);
                        GameObject renderPort = Instantiate(aComPrefab, aComParent);
                        renderPort.GetComponent<ACom>().newACom(ports[i]);
                        currentPortsHolded.Add(ports[i]);
                    }
                }


            }
        }
    }
}
