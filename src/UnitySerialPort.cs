using System; using System.IO.Ports;
using System.Collections; using System.Threading; using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine; using System.ComponentModel; using System.Globalization;
using UnityEngine.UI; using System.IO;

//Interface Class that describes the manager and actual COM port
public class UnitySerialPort : MonoBehaviour
{
    string llave;
    private GameObject objChooserRelation;
    
    public GameObject popUpObject;
    public Transform popUpParent;
    public InputField miInput;

    /// <summary>
    /// Each instance's Awake overwrites this, so it refers to whichever component woke last.
    /// OpenSerialPort writes its status text through it.
    /// </summary>
    public static UnitySerialPort Instance;
    #region ### Private Serial Port Declarations  ###

    private bool closeable = false;

    public SerialPort SerialPort = null;
    public LoopUpdateMethod UpdateMethod;
    private Thread serialThread = null;

    
    public bool OpenPortOnStart;//open the serial port on startup


    private bool isRunning = false;

    private string[] arrayData;
    
    public GameObject ComStatusText;

    //Examples Status Text Objects
    public GameObject RawDataText;
    private bool showed = false;
    public string handshakedPort;
    private ComMessager thisCom = new ComMessager();
    /// <summary>
    /// Static and shared by all instances; every AvailablePorts call empties and refills it.
    /// </summary>
    public static ArrayList publicList = new ArrayList();
    #endregion

    #region ### Public Serial Port Propreties  ###
  
    private string portStatus = string.Empty;//Serial Port Status
    public string ComPort = "COM1";//Serial Port # connection to Arduino
    public Int32 BaudRate = 9600;//BaudRate speed to connect to Game
    /// <summary>
    /// In milliseconds. ReadLine waits up to ReadTimeout, and in Coroutine mode that wait happens
    /// on Unity's main thread every frame.
    /// </summary>
    public Int32 ReadTimeout = 100;//Reading time Out (For mayor robustness and avoid port blockage)
    public Int32 WriteTimeout = 10;//Writing time Out (For mayor robustness and avoid port blockage)
    #endregion

    #region ### Game Values Declaration From Serial Port ###
    
    private string rawData = "Ok";//Raw data from Serial Port
    #endregion

    #region ### Serial Port Setter/Getters ###

    public string PortStatus
    {
        get { return portStatus; }
        set { portStatus = value; }
    }

    public Boolean IsRunning
    {
        get { return isRunning; }
        set { isRunning = value; }
    }

    public string RawData
    {
        get { return rawData; }
        set { rawData = value; }
    }

    public string[] ArrayData
    {
        get { return arrayData; }
        set { arrayData = value; }
    }
    #endregion

    /// <summary>
    /// Other components find a port by this value; Virtual_LCD_Control sends only to the port whose
    /// Llave is "31202".
    /// </summary>
    public string Llave
    {
        get
        {
            return llave;
        }

        set
        {
            llave = value;
        }
    }

    public enum LoopUpdateMethod
    {
        Threading = 0,
        Coroutine = 1
    }

    /// <summary>
    /// MAIN LOOP FOR PORT CONNECTION
    /// </summary>
    #region ### Serial Port Runtime Methods ###
    private void Awake()
    {

        Instance = this;
        AvailablePorts();
        if (ComStatusText != null)
        {
            ComStatusText.GetComponent<GUIText>().text = "ComStatus: Closed";
        }
        
    }

    public bool getCloseableState()
    {
        return closeable;
    }

    public void setCloseableState(bool state)
    {
        closeable = state;
    }

    //Example of a data received handler
    private void GameObjectSerialPort_DataRecievedEvent(string[] Data, string RawData)
    {
        print("Data Recieved: " + RawData);
        print("Array Printed: " + Data[0] + "," + Data[1]);
    }
    //*****************************************************************
    //Built in methods of Unity Scripting
    void Start()
    {
        if (OpenPortOnStart)
        {
            OpenSerialPort(ComPort, null);
            print("hola");
        }     
    }

    void Update()
    {
        //Check if port is NOT open
        if (SerialPort == null || !SerialPort.IsOpen) { 
            return;
        }

        try
        {
            //Display Raw Data on GUI
            if (RawDataText != null){
                RawDataText.GetComponent<GUIText>().text = RawData;
            }
        }
        catch (Exception e)
        {
            print("No data:: " + e.Message);
        }
    }

    void OnApplicationQuit()
    {
        // Resets the window size before the port and loops are shut down.
        Screen.SetResolution(445, 265, false);
        closingSafe();
    }
    
    /// <summary>
    /// The port is closed before the loops stop, so a read that fails meanwhile takes the "port
    /// closed" branch in GenericSerialLoop instead of quitting the application.
    /// </summary>
    public void closingSafe()
    {

        CloseSerialPort();
        //Sleep a little bit and set paused to false
        Thread.Sleep(500);
        isRunning = false;
        StopSerialThread();
        StopSerialCoroutine();
        Thread.Sleep(500);
        StopAllCoroutines();
    }

    #region ### Serial Port Communication Methods ###

    public void OpenSerialPort(string myPort,GameObject chooser)
    {
        string prepend = string.Empty;

        // Names longer than four characters, such as COM10, get the \\.\ device prefix.
        // handshakedPort keeps the name as passed in.
        if (myPort.Length > 4)
        {
            prepend = @"\\.\";
        }

        handshakedPort = myPort;
        showed = false;
        objChooserRelation = chooser;

        try
        {
            // Opens the serial port and giving attributes to the status bar; a port opened
            // earlier by this component is closed first.
            if (SerialPort != null) SerialPort.Close();
            SerialPort = new SerialPort(prepend + myPort, BaudRate);
            SerialPort.ReadTimeout = ReadTimeout;
            SerialPort.WriteTimeout = WriteTimeout;
            SerialPort.Open();
            SerialPort.DtrEnable = true;


            if (Instance != null)
            {
                if (Instance.ComStatusText != null)
                    Instance.ComStatusText.GetComponent<GUIText>().text = "ComStatus: Open";
            }

            //Setup Threading for Updates
            if (UpdateMethod == LoopUpdateMethod.Threading)
            {
                // A new thread starts only if none exists; a thread left from an earlier open
                // keeps reading.
                if (serialThread == null)
                {
                    StartSerialThread();
                }
            }

            if (UpdateMethod == LoopUpdateMethod.Coroutine)
            {
                // If a loop is already running, the flag is cleared and the code waits 100 ms
                // before the coroutine restarts.
                if (!isRunning)
                {
                    StartSerialCoroutine();
                }
                else
                {
                    isRunning = false;
                    Thread.Sleep(100);

                    try
                    {
                        StopCoroutine("SerialCoroutineLoop");
                    }
                    catch (Exception x)
                    {
                        print("Error N: " + x.Message);
                    }

                    StartSerialCoroutine();
                }

                
            }
            print("SerialPort successfully opened!");
        }
        catch (Exception e)
        {
            // Any failure, including a busy or missing port, is only printed, and the caller is
            // not told.
            print("Puerto ocupado o desconectado. : " + e.Message);
        }
    }

    public void CloseSerialPort()
    {
        try
        {
            SerialPort.Close();
            // If SerialPort is null the exception is caught, and the error is printed only while a
            // port is still open.
            if (Instance.ComStatusText != null)
                Instance.ComStatusText.GetComponent<GUIText>().text = "ComStatus: Closed";
        }
        catch (Exception e)
        {
            if(SerialPort != null && SerialPort.IsOpen)
            {
                print("Problemas cerrando el puerto: "+e.Message);
            }
        }
        print("Puerto cerrado, Error = 0!");
    }

    public string getNameOfThisPort()
    {
        return handshakedPort;
    }
    /// <summary>
    /// Needs the chooser passed to OpenSerialPort; Start passes null.
    /// </summary>
    public void setChooserName(string name)
    {
        objChooserRelation.GetComponent<ACom>().setName(name);
    }

    /// <summary>
    /// Handles the serial port reading with a coroutine
    /// </summary>
    public void StartSerialCoroutine()
    {
        isRunning = true;
        StartCoroutine("SerialCoroutineLoop");
    }

    //*Method that retrieve the data from port into rawdata string variable
    public IEnumerator SerialCoroutineLoop()
    {
        while (isRunning)
        {
            GenericSerialLoop();
            yield return null;
        }
        print("Finalizando Corrutina!");
    }

    public void StopSerialCoroutine()
    {
        isRunning = false;
        Thread.Sleep(100);

        try
        {
            StopCoroutine("SerialCoroutineLoop");
        }
        catch (Exception x)
        {
            print("Error 2A: " + x.Message);
        }
        
        if (SerialPort != null)
        {
            // After this, the Send methods skip their write because SerialPort is null.
            SerialPort = null;
        }
        portStatus = "Ended Serial Loop Coroutine!";
        print("Corrutina Finalizada.");
    }

    /// <summary>
    /// Handles the serial port reading with a separate thread
    /// </summary>
    public void StartSerialThread()
    {
        try
        {
            serialThread = new Thread(SerialThreadLoop);
            isRunning = true;
            serialThread.Start();
            print("Serial thread started!");
        }
        catch (Exception e)
        {
            Debug.Log("Error iniciando threading : " + e.Message);
        }

        
    }

    //*Method that retrieve the data from port into rawdata string variable
    private void SerialThreadLoop()
    {
        while (isRunning)
        {
            GenericSerialLoop();
        }
        print("Finalizando Threading!");
    }

    public void StopSerialThread()
    {
        // Clearing the flag and waiting 100 ms gives the loop a chance to end by itself before
        // Abort is used.
        isRunning = false;
        Thread.Sleep(100);
        if (serialThread != null)
        {
            serialThread.Abort();
            Thread.Sleep(100);
            serialThread = null;
        }

        if (SerialPort != null)
        {
            SerialPort = null;
        }
        portStatus = "Ended Serial Loop Thread";
        print("Ended Serial Loop Thread!");
    }

    /// <summary>
    /// Sends the given string to the serial port
    /// </summary>
    public void SendSerialDataAsLine(string data)//
    {
        //Non Null port
        if (SerialPort != null)
        {
            //Write the data to serial port
            SerialPort.Write(data);
        }

        // Logged even when SerialPort is null and nothing was written. Write adds no line ending,
        // so data must carry any terminator the device expects.
        print("Sent data: " + data + " to " + getNameOfThisPort());
    }

    /// <summary>
    /// Sends the given string to the serial port after a delay
    /// </summary>
    public IEnumerator SendSerialDataAsLineDelayed(string data, float delay)
    {
        // The port is checked when the delay ends, not when the coroutine is started.
        yield return new WaitForSeconds(delay);

        //Non Null port
        if (SerialPort != null)
        {
            //Write the data to serial port
            SerialPort.Write(data);
        }

        print("Sent data: " + data + " to " + getNameOfThisPort());
    }

    /// <summary>
    /// Generic Unity Coroutine one time use for when you need to send delayed data
    /// </summary>
    public IEnumerator SendSerialData(string data, float delay)
    {
        yield return new WaitForSeconds(delay);

        //Non Null port
        if (SerialPort != null)
        {
            //Write the data to serial port
            SerialPort.Write(data);
        }

        print("Sent data: " + data + " to " + getNameOfThisPort());
    }

	/// <summary>
	/// The generic loop used by both the coroutine and the thread to read from the serial port.
	/// </summary>
    private void GenericSerialLoop()
    {
        try
        {
            // A timeout on ReadLine is normal when no line has arrived, and the catch below
            // ignores it.
            if (SerialPort.IsOpen)
            {
                //Read the data from the serial Port
                string rawdata = SerialPort.ReadLine();
                
                print("Totally RawD : " + rawdata + " From " + getNameOfThisPort());

                if (rawdata != null && rawdata != string.Empty)
                {
                    // In Threading mode this runs on the worker thread, not on Unity's main
                    // thread.
                    thisCom.receiver(rawdata, this);
                }
            }
        }
        catch (System.TimeoutException)
        {
            // Do nothing on timeout - the serial port just wasn't ready for us yet
        }
        catch (Exception e)
        {
            // Any other read error while the port is open closes it and quits the application.
            if (SerialPort.IsOpen)
            {
                SerialPort.Close();
                Debug.Log("Error, recibiendo datos con aplicacion detenida. : " + e.TargetSite);
                Debug.Log("Error, recibiendo datos con aplicacion detenida. : " + e.Data);
                Debug.Log("Error, recibiendo datos con aplicacion detenida Stack. : " + e.StackTrace);
                Application.Quit();
            }
            else
            {
                print("Error : Port Closed Exception!");
            }
        
        }
    }
    #endregion

    public void AvailablePorts()
    {
        
        try
        {
            publicList.Clear();
        }
        catch(UnityException) { }

        // Lists the port names the system reports at call time.
        string[] pName = SerialPort.GetPortNames();

        foreach (string item in pName)
        {
            publicList.Add(item);
        }
        print("Populated");
    }

    public void sendStringTo(string data)
    {
        SerialPort.Write(data);  
    }

    #endregion

}
