/*
 * Drives a linear-movement test panel in three modes. It sends numeric commands to the serial port
 * keyed "31202" and turns readings passed to its static callbacks into result items and result
 * rows. newLinearMovement must run first, because it sets the static Instance and the static lists
 * that every static callback reaches through. In mode 1 the record button records, then the panel
 * waits for the subject to return near zero before start, and each setx2_t2 reading consumes one
 * queued goal. In mode 2, prepareRandom builds a shuffled queue of ten goals and saveRandomResults
 * consumes them. stopButtonPressed hands the collected rows to a ResultsManager and destroys this
 * panel.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class LinearMovementApparatus : MonoBehaviour
{
    /// <summary>
    /// Phase of the continuous recording: 0 before recording, 1 while recording, 2 after recording
    /// stops (return-to-zero phase), 3 after start in mode 1; onLedIndicators runs its zero
    /// countdown only in phase 2.
    /// </summary>
    public static int modeContinuous = 0;
    public GameObject queueblocker, resultsBlocker, itemListRecord, itemListQueue, itemListResults, globalResults;
    public Button recordButton, startButton, stopButton;
    public Text currentLocation, time, speedElement;
    public GameObject blocker, emergentSpace, whatHand, returnToZero;
    public GameObject readyToStartContinuos, endOfContinuous, infoRandom, goToCorner, goToCornerCont;
    public Text currentLocationReturner;
    public GameObject circleLoadContinuous, checkContinuous;

    private int mode;
    private bool recordingContinuous;
    /// <summary>
    /// Colors written to the two LED images by onLedIndicators and offLedIndicators.
    /// </summary>
    private Color32 onLed = new Color32(0, 165, 199, 255), offLed = new Color32(175, 175, 175, 255);
    public static LinearMovementApparatus Instance;
    /// <summary>
    /// Last reading from printReturnToZero, compared against the open range -50..50 in
    /// onLedIndicators.
    /// </summary>
    private int currentValueLocation;
    //VARIABLES CONTINUO
    public static int indexContinuous, indexPrivate;
    //Contador de resultados hechos
    int globalTime;
    SesionTokenSoftSuite token = new SesionTokenSoftSuite();
    string handDomination = "LEFT";
    /// <summary>
    /// x1,t1 hold the start sample and x2,t2 the end sample that setx2_t2 turns into one speed.
    /// </summary>
    public static float x1, x2;
    public static float t1, t2;
    public static List<GameObject> queueElements;
    public static List<GameObject> globalResultsElements;
    /// <summary>
    /// Five-column rows collected for ResultsManager; stopButtonPressed appends one total row
    /// before handing the list over.
    /// </summary>
    public List<string[]> globalResultasForHistory;
    string directory;
    List<string> listRandomTest;
    List<string> headers;

    /// <summary>
    /// Resets the shared static state, so a second panel replaces the first as Instance and starts
    /// with empty queues; the mode chosen here decides which branch the start and stop buttons
    /// take.
    /// </summary>
    public void newLinearMovement(int mode, SesionTokenSoftSuite token)
    {
        globalResultasForHistory = new List<string[]>();
        x1 = 0;
        t1 = 0;
        x2 = 0;
        t2 = 0;
        indexContinuous = 0; indexPrivate = 0; //Indice continuo.
        queueElements = new List<GameObject>(); //Lista local de elementos de la cola de ejecutoin.
        globalResultsElements = new List<GameObject>(); //Lista local de resultados de la ejecucioln, pueden ser modificados.
        Instance = this;

        offLedIndicators();
        globalTime = 0;
        //Configura elementos de acuerdo al modo de prueba
        //1. Clasico -> Se envian [1002] y [1004] de ser necesario.
        if (mode == 1)
        {
            recordButton.gameObject.SetActive(true);
            queueblocker.SetActive(false);
            resultsBlocker.SetActive(false);
            startButton.interactable = false;
            recordButton.interactable = true;
            recordingContinuous = false;
            emergentSpace.SetActive(true);
            blocker.SetActive(true);
            whatHand.SetActive(true);
        }
        //2. Recording | Apartir de una lista existente, el usuario puede cancelar el ejercicio. [Solo archivos de la misma longuitud] --> Solo crear lista ejemplo
        if (mode == 0)
        {
            emergentSpace.SetActive(true);
            blocker.SetActive(true);
            whatHand.SetActive(true);
        }
        //3. CTS Test. Se inician los valores del contador así como la lista de elementos a evaluar
        if (mode == 2)
        {
            // Ten fixed goal values; prepareRandom removes them as it queues them, so only a fresh
            // call of this method refills the list.
            listRandomTest = new List<string> { "100", "437", "684", "734", "397", "359", "414", "851", "488", "170" };
            emergentSpace.SetActive(true);
            blocker.SetActive(true);
            whatHand.SetActive(true);
            infoRandom.SetActive(true);
            goToCorner.SetActive(true);
        }

        this.mode = mode;
        this.token = token;
    }

    #region Clasico
    //Metodo inicalizador de test lineal
    public void checkForQueueElements()
    {
        //Diez elementops
        if (queueElements.Count != 10)
        {
            // Commands are sent only when the queue holds some items but not exactly ten, e.g. 4
            // items; an empty queue or one of 10 sends nothing.
            if (queueElements.Count != 0)
            {
                portSender("1," + "1004");
                portSenderDelayed("1004", 0.5f);
            }
        }
    }
    public void recordForContinuousTest()
    {
        // Acts as a toggle: the first press sends 1002 and enters phase 1; the next press sends
        // 1004, disables the button and opens the return-to-zero dialog in phase 2.
        if (recordingContinuous)
        {
            //Deten la grabacion...
            recordButton.interactable = false;
            portSender("1004");
            emergentSpace.SetActive(true);
            blocker.SetActive(true);
            returnToZero.SetActive(true);
            modeContinuous = 2;
        }
        else
        {
            portSender("1002");
            recordingContinuous = true;
            recordButton.GetComponent<Animation>().Play();
            modeContinuous = 1;
        }
    }

    public static void printReturnToZero(string location)
    {
        // Normalizes the reading through int.Parse, so "+007" is shown as "7"; a non-integer such
        // as "7.5" throws here.
        Instance.calibratingToZero(int.Parse(location).ToString());
    }

    private void calibratingToZero(string text)
    {
        currentLocationReturner.text = text;
        currentValueLocation = int.Parse(text);
    }

    public void setLeftHand()
    {
        handDomination = "LEFT";
    }
    public void setRightHand()
    {
        handDomination = "RIGHT";
    }

    public void startButtonPressed()
    {
        if (mode == 0)
        {
            portSender("1004");
            startButton.interactable = false;
        }
        // Phase 3 takes onLedIndicators out of its zero-countdown branch, cancelling any pending
        // completion.
        if (mode == 1) { portSender("1004"); modeContinuous = 3; }
        if (mode == 2) { portSender("1004"); }
    }
    public void stopButtonPressed()
    {
        SoftSuiteConfig.instance.blockPanelElements(true);
        //Indicador de que termino la prueba y guardar archivo di es necesario.
        //Mode 0 : Destruir
        if (mode == 0)
        {
            // Mode 0 keeps no results, so the panel is simply removed.
            Destroy(gameObject);
        }
        if (mode == 1)
        {
            portSender("1004");

            //Crear objeto y llenar
            GameObject results = Instantiate(globalResults, GameObject.FindWithTag("TestParent").transform);
            List<string[]> tempHistory = new List<string[]>();
            headers = new List<string>();
            headers.Add("Goal Distance (mm)");
            headers.Add("User Distance (mm)");
            headers.Add("Traveled Distance (mm)");
            headers.Add("Time (ms)");
            headers.Add("Speed (mm/ms)");
            string[] totalRow = { "------", "------", "Total T:", globalTime.ToString(), "------" };
            globalResultasForHistory.Add(totalRow);
            StartCoroutine(results.GetComponent<ResultsManager>().newExperimentResult(globalResultasForHistory, headers, tempHistory.Count, token));

            Destroy(gameObject);
        }
        if (mode == 2)
        {
            // quitTheTest then queues 2004 half a second later on the port's own coroutine, which
            // keeps running after this panel is destroyed.
            portSender("0,1004");
            quitTheTest();

            //Crear objeto y llenar
            GameObject results = Instantiate(globalResults, GameObject.FindWithTag("TestParent").transform);
            List<string[]> tempHistory = new List<string[]>();
            headers = new List<string>();
            headers.Add("Index");
            headers.Add("Goal Distance (mm)");
            headers.Add("User Distance (mm)");
            headers.Add("Time (ms)");
            headers.Add("Speed (mm/ms)");
            string[] totalRow = { "------", "------", "Total T:", globalTime.ToString(), "------" };
            globalResultasForHistory.Add(totalRow);
            StartCoroutine(results.GetComponent<ResultsManager>().newExperimentResult(globalResultasForHistory, headers, tempHistory.Count, token));

            Destroy(gameObject);

        }

    }

    //Comando de salida de la maquina de estados
    public static void quitTheTest()
    {
        // Goes through Instance, so it needs newLinearMovement to have run.
        Instance.portSenderDelayed("2004", 0.5f);
    }

    public static void saveRandomResults(string distance, string time)
    {
        // Readings that arrive with no goal left in the queue are ignored.
        if (queueElements.Count != 0)
        {
            float distanceTemp = float.Parse(distance, CultureInfo.InvariantCulture);
            float timeTemp = float.Parse(time, CultureInfo.InvariantCulture);
            // Example: distance "-240" and time "480" give 240 / 480 = 0.5 mm/ms; a time of 0
            // yields infinity rather than an exception.
            float speedTemp = Math.Abs(distanceTemp) / timeTemp;
            GameObject thisItem = Instantiate(Instance.itemListRecord, Instance.itemListResults.transform);
            thisItem.GetComponent<ElementPrefabLinear>().newElementPrefabLinear(("" + ++indexPrivate), queueElements[0].GetComponent<ElementPrefabLinear>().getText() + "\r\nSpeed: " + Math.Abs(speedTemp).ToString("f3") + " mm/ms" + "\r\nCurrent Subject Location: " + Math.Abs(distanceTemp));
            string[] resultRow = { indexPrivate.ToString(), queueElements[indexContinuous].GetComponent<ElementPrefabLinear>().getText(), Math.Abs(distanceTemp).ToString(), timeTemp.ToString(), Math.Abs(speedTemp).ToString("f3") };
            // Convert.ToInt32 rounds to the nearest integer with ties to even, so 412.5 ms adds
            // 412.
            Instance.globalTime = Instance.globalTime + Convert.ToInt32(timeTemp); //Add para tiempo global
            Instance.globalResultasForHistory.Add(resultRow);
            globalResultsElements.Add(thisItem);
            // The front goal is consumed, so the next reading is matched against the following
            // goal.
            Destroy(queueElements[0]);
            queueElements.RemoveAt(0);
            Instance.emergentSpace.SetActive(true);
            Instance.blocker.SetActive(true);
            Instance.goToCornerCont.SetActive(true);
        }
    }


    #endregion

    #region Continuo
    public static void setx1_t1(string location, string time)
    {
        // Invariant culture makes "12.5" parse the same under any system locale; malformed text
        // throws.
        x1 = float.Parse(location, CultureInfo.InvariantCulture); t1 = float.Parse(time, CultureInfo.InvariantCulture);
    }

    public static void setx2_t2(string location, string time)
    {
        //Aqui se evaluara nuevamente, debido a que los valores de x2 y de t2 son los finales
        x2 = float.Parse(location, CultureInfo.InvariantCulture);
        t2 = float.Parse(time, CultureInfo.InvariantCulture);
        double speedtemp = 0;
        print(x2 + "-" + x1 + "/" + t2 + "-" + t1);
        // Example: x1=100, t1=0, x2=350, t2=500 give distance 250, time 500 and speed 0.5 mm/ms.
        float distanceStep = Math.Abs(x2 - x1);
        float timeStep = t2 - t1;
        speedtemp = distanceStep / timeStep;
        print("Speed = " + speedtemp.ToString("0.####"));
        indexContinuous = 0;
        // The break means each call handles at most the front goal, one result per end sample.
        while(indexContinuous < queueElements.Count)
        {
            GameObject thisItem = Instantiate(Instance.itemListRecord, Instance.itemListResults.transform);
            thisItem.GetComponent<ElementPrefabLinear>().newElementPrefabLinear(("" + ++indexPrivate), queueElements[indexContinuous].GetComponent<ElementPrefabLinear>().getText()
                + "\r\nSpeed: " + Math.Abs(speedtemp).ToString("f3") + " mm/ms" + "\r\nCurrent Subject Location: " + x2);
            string[] resultRow = { queueElements[indexContinuous].GetComponent<ElementPrefabLinear>().getText(), x2.ToString(), distanceStep.ToString(), timeStep.ToString(), Math.Abs(speedtemp).ToString("f3") };
            Instance.globalTime = Instance.globalTime + Convert.ToInt32(timeStep); //Add para tiempo global
            Instance.globalResultasForHistory.Add(resultRow);
            globalResultsElements.Add(thisItem);
            Destroy(queueElements[indexContinuous]);
            queueElements.RemoveAt(0);
            print("Deleted");
            break;
        }
        // Once the last goal is consumed the end-of-test dialog opens over a blocker.
        if (queueElements.Count == 0)
        {
            //Termino la prueba
            Debug.Log("EMPTY");
            Instance.endOfContinuous.SetActive(true);
            Instance.emergentSpace.SetActive(true);
            Instance.blocker.SetActive(true);
        }
    }
    #endregion

    #region CTS Test
    public static void prepareRandom()
    {
        int itemNumber = 0;
        // The hand is drawn once for the whole list; when the draw is not above 0.5 the hand keeps
        // its current value.
        bool randomMano = UnityEngine.Random.value > 0.5f;
        if (randomMano)
        {
            Instance.handDomination = "RIGHT";
        }
        //Elementos hay que mezclar y añadir (A ciegas)
        while (Instance.listRandomTest.Count > 0)
        {
            int randomIndex = Instance.randomizeNoRepeat();
            itemNumber++;
            newItemListRecord(itemNumber + ".", "Goal: " + Instance.listRandomTest[randomIndex] + " | " + Instance.handDomination + " HAND");
            Instance.listRandomTest.RemoveAt(randomIndex);
        }
    }
    #endregion



    public static void newItemListRecord(string code, string text)
    {
        // Items are parented under the object tagged "ItemRecorder" and appended to queueElements,
        // which later readings consume front first.
        Instance.newItemListLinear(Instance.itemListRecord, GameObject.FindWithTag("ItemRecorder"), code, text);
    }

    private void newItemListLinear(GameObject itemList, GameObject itemLister, string code, string text)
    {
        GameObject thisItem = Instantiate(itemList, itemLister.transform);
        thisItem.GetComponent<ElementPrefabLinear>().newElementPrefabLinear(code, text);
        queueElements.Add(thisItem);
    }

    //Setear resultados Linear (Mode = 1 ; Mode = 0)
    public static void setClassicResults(string distance, string time)
    {
        // The labels are set before parsing, so on a parse failure the distance and time still
        // show while the speed keeps its previous text.
        try
        {
            Instance.currentLocation.text = (distance + " mm");
            Instance.time.text = (time + " ms");
            float distanceFloat = float.Parse(distance, CultureInfo.InvariantCulture);
            float timeFloat = float.Parse(time, CultureInfo.InvariantCulture);
            float speedElementFloat = Math.Abs(distanceFloat) / timeFloat;
            Instance.speedElement.text = speedElementFloat.ToString() + " mm/ms";
        }
        catch (Exception) { }
    }

    //On
    public static void onLedIndicators()
    {
        try
        {
            // FindWithTag finds only active objects; if either LED is missing the exception is
            // swallowed and nothing further runs.
            GameObject ledIndicator1 = GameObject.FindWithTag("LinearLedIndicator1");
            GameObject ledIndicator2 = GameObject.FindWithTag("LinearLedIndicator2");

            //On
            ledIndicator1.GetComponent<Image>().color = Instance.onLed;
            ledIndicator2.GetComponent<Image>().color = Instance.onLed;

            //Modo Back X
            if (modeContinuous == 2 && Instance.currentValueLocation > -50 && Instance.currentValueLocation < 50)
            {
                // One completion runs at a time, and only while the return-to-zero dialog is open,
                // however many readings arrive inside the range.
                if (!Instance.IsInvoking() && Instance.returnToZero.activeSelf) Instance.Invoke("completeCalibContinuous", 3.0f);
                // With a reading inside -50..50 in phase 2, completion fires 3 s later and closes
                // 2 s after that, 5 s in all; e.g. a reading of 30 starts the timer and a later 60
                // cancels it.
                Instance.circleLoadContinuous.SetActive(true);
            }
            else
            {
                // Leaving the range or the phase cancels both timed steps, so the subject must
                // hold near zero again for the full delay.
                Instance.CancelInvoke("completeCalibContinuous");
                Instance.CancelInvoke("closeCompleteCalibContinuous");
                Instance.checkContinuous.SetActive(false);
                Instance.circleLoadContinuous.SetActive(true);
            }
        }
        catch (Exception) { }
    }

    //Off
    public static void offLedIndicators()
    {
        // Called from newLinearMovement before the panel may be fully set up, so any lookup
        // failure is ignored.
        try
        {
            GameObject ledIndicator1 = GameObject.FindWithTag("LinearLedIndicator1");
            GameObject ledIndicator2 = GameObject.FindWithTag("LinearLedIndicator2");

            ledIndicator1.GetComponent<Image>().color = Instance.offLed;
            ledIndicator2.GetComponent<Image>().color = Instance.offLed;
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Runs only through the Invoke in onLedIndicators and shows the check mark before the dialog
    /// closes.
    /// </summary>
    private void completeCalibContinuous()
    {
        checkContinuous.SetActive(true);
        circleLoadContinuous.SetActive(false);
        Invoke("closeCompleteCalibContinuous", 2.0f);
    }
    /// <summary>
    /// Closes the return-to-zero dialog, opens the ready-to-start dialog and enables the start
    /// button.
    /// </summary>
    private void closeCompleteCalibContinuous()
    {
        emergentSpace.SetActive(true);
        blocker.SetActive(true);
        returnToZero.SetActive(false);
        checkContinuous.SetActive(false);
        circleLoadContinuous.SetActive(true);
        readyToStartContinuos.SetActive(true);
        startButton.interactable = true;
        indexContinuous = 0;
    }

    //Setear Location
    public static void setNewCurrentLocation(string value)
    {
        // Looks the label up by tag on each call, so it works on whichever panel currently shows
        // that tag.
        GameObject.FindWithTag("CurrentLocationLinear").GetComponent<Text>().text = value;
    }


    //Envia mensajes desde el panel actual
    private void portSender(string message)
    {
        // Only the first active port with key "31202" receives the line; if none matches, nothing
        // is sent.
        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
        {
            if (ComManager.getActivePorts()[i].Llave.Equals("31202"))
            {
                ComManager.getActivePorts()[i].SendSerialDataAsLine(message);
                break;
            }
        }
    }

    private void portSenderDelayed(string message, float delayer)
    {
        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
        {
            if (ComManager.getActivePorts()[i].Llave.Equals("31202"))
            {
                // The delayed send runs as a coroutine on the port component, not on this panel.
                ComManager.getActivePorts()[i].StartCoroutine(ComManager.getActivePorts()[i].SendSerialData(message, delayer));
                break;
            }
        }
    }

    //CTS Test
    private int randomizeNoRepeat()
    {
        // Range is exclusive of its upper bound, so the index is always valid while the list is
        // non-empty.
        return UnityEngine.Random.Range(0, listRandomTest.Count);
    }
}
