/*
 * Simulates an instrument's LCD keypad panel. onInitLCD must run first: it registers the static
 * instance, resets state and ten result slots, and starts the boot text sequence, which enables
 * the buttons after four 3-second steps. Button presses move through currentState, and some send
 * command strings to the first active port whose Llave is "31202". The static setClassicResults
 * and renderCurrentValues act on that stored instance, so they need onInitLCD to have run. Each
 * finished test is stored in the slot picked with up/down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class Virtual_LCD_Control : MonoBehaviour
{
    //Components
    public Button up, down, left, right, start_stop, reset;
    public GameObject screenOnLoad, screenLCD, onLoadBar_Test_inProgress;
    public Text LCDMainText, distance, speed, time, selectedTest;
    public static Virtual_LCD_Control instance;

    /// <summary>
    /// Start/Stop also sets 3 while instructions are shown; no case handles 3, so presses are
    /// ignored until renderCurrentValues sets 2.
    /// </summary>
    private int currentState;//0 initial ; 1 ready ;2 in progress

    /// <summary>
    /// Ten slots, indexed 0 to 9 by testSpace, each holding {distance, speed, time} as display
    /// strings.
    /// </summary>
    List<string[]> memoryResults;
    string[] blocksRes;
    private bool flagRenderValues;

    private int testSpace;


    public void onInitLCD()
    {
        instance = this;

        currentState = 0;

        testSpace = 0;

        memoryResults = new List<string[]>();

        screenOnLoad.SetActive(true);
        screenLCD.SetActive(false);

        up.interactable = false;
        down.interactable = false;
        left.interactable = false;
        right.interactable = false;
        start_stop.interactable = false;
        reset.interactable = false;

        blocksRes = new string[3] { "0", "0", "0" };

        resetResultsRam();

        loadSequenceText();
    }

    private void resetResultsRam()
    {
        for (int i = 0; i < 10; i++)
        {
            // All ten entries point to the same {"0","0","0"} array; setMemoryResults replaces an
            // entry with a new array instead of writing into it, so the other slots keep "0".
            memoryResults.Add(blocksRes);
        }
    }

    private void loadSequenceText()
    {
        LCDMainText.text = "Loading...";

        StartCoroutine(textSequence(3f));
    }

    /// <summary>
    /// With delay 3 the buttons become usable after about 12 seconds.
    /// </summary>
    IEnumerator textSequence(float delay)
    {
        yield return new WaitForSeconds(delay);
        LCDMainText.text = "TELMENO\r\nRESEARCH (c)2021";
        yield return new WaitForSeconds(delay);
        LCDMainText.text = "DRADADOR - 31202\r\nLINEAR MOVEMENT";
        yield return new WaitForSeconds(delay);
        LCDMainText.text = "Use keypad to\r\nSelect Option";
        yield return new WaitForSeconds(delay);
        LCDMainText.text = "Pulse Start to \r\ncontinue...";

        up.interactable = true;
        down.interactable = true;
        left.interactable = true;
        right.interactable = true;
        start_stop.interactable = true;
        reset.interactable = true;
    }

    private void renderMemoryResults(int index)
    {
        selectedTest.text = index.ToString();

        distance.text = memoryResults[index][0];
        speed.text = memoryResults[index][1];
        time.text = memoryResults[index][2];
    }

    private void setMemoryResults(string dis, string spe, string tme)
    {
        string[] blocksRess = new string[3] { dis, spe, tme };
        memoryResults[testSpace] = blocksRess;
        currentState = 1;
    }

    public void destroyObj()
    {
        // Only the ready state allows closing, so the panel cannot be removed mid-test or before
        // it has started.
        if (currentState == 1)
        {
            SoftSuiteConfig.instance.enableVirtualControllerButton();
            Destroy(gameObject);
        }

    }

    IEnumerator countdownInitClassicTest(float delay)
    {
        yield return new WaitForSeconds(delay);
        LCDMainText.text = "1. Grab and hold the sensor when you are ready to start the test";
        yield return new WaitForSeconds(delay);
        LCDMainText.text = "2. Without releasing the sensor, move it to the desired position";
        yield return new WaitForSeconds(delay);
        LCDMainText.text = "3. The test ends when the sensor is released";
        yield return new WaitForSeconds(delay);
        LCDMainText.text = "Ready?. Grab and hold the sensor to start the test";

        // Sent only after all four instruction messages, about 12 seconds after Start/Stop in the
        // ready state.
        portSender("1004");
        onLoadBar_Test_inProgress.SetActive(true);
    }

    public void pressStart_Stop()
    {
        switch (currentState)
        {
            case 0:
                currentState = 1;
                screenOnLoad.SetActive(false);
                screenLCD.SetActive(true);
                distance.text = "0";
                speed.text = "0";
                time.text = "0";
                selectedTest.text = testSpace.ToString();

                break;
            case 1:
                // State 3 blocks the keypad and Start/Stop until the run is reported by
                // renderCurrentValues.
                currentState = 3;
                portSender("1001");

                screenOnLoad.SetActive(true);
                screenLCD.SetActive(false);
                LCDMainText.text = "Instructions";

                StartCoroutine(countdownInitClassicTest(3f));

                break;
            case 2:
                currentState = 1;
                portSender("1004");
                break;
        }
    }

    public void pressReset()
    {
        if (currentState == 1)
        {
            SoftSuiteConfig.instance.openVirtualController();
            Destroy(gameObject);
        }

    }
    //Actual testSpace whole private variable is 0 at intialization
    public void pressUp()
    {
        // Bounded to 9 so the index stays inside the ten memoryResults slots.
        if (currentState == 1 && testSpace < 9)
        {
            testSpace++;
            renderMemoryResults(testSpace);
        }
    }

    public void pressDown()
    {


        if (currentState == 1 && testSpace > 0)
        {
            testSpace--;
            selectedTest.text = testSpace.ToString();
            renderMemoryResults(testSpace);
        }
    }

    public void pressLeft()
    {

    }

    public void pressRight()
    {

    }



    #region CONTROLLER
    /// <summary>
    /// The texts are set before parsing, so a parse failure still shows the raw values but is
    /// caught before storing them or hiding the loader. Example: distance "-120" and time "60" give
    /// |−120| / 60 = 2, shown as "2 mm/ms". A time of "0" does not throw; float division gives
    /// Infinity, or NaN when distance is also 0.
    /// </summary>
    public static void setClassicResults(string distanceString, string timeString)
    {

        try
        {

            instance.flagRenderValues = false;

            
            print("RESULTS GEN ===============================================================");
            instance.LCDMainText.text = "Generating results. Please wait...";
            instance.StartCoroutine(instance.hideMainPanel(2f));
            instance.distance.text = distanceString + " mm";
            instance.time.text = timeString + " ms";

            //Conversion
            float distanceFloat = float.Parse(distanceString, CultureInfo.InvariantCulture);
            float timeFloat = float.Parse(timeString, CultureInfo.InvariantCulture);
            float speedFloat = Math.Abs(distanceFloat) / timeFloat;
            instance.speed.text = speedFloat.ToString() + " mm/ms";


            // The stored strings include the unit suffixes, so the slot redisplays exactly what
            // was shown.
            instance.setMemoryResults(instance.distance.text, instance.speed.text, instance.time.text);

            instance.onLoadBar_Test_inProgress.SetActive(false);
        }
        catch (Exception)
        {
            // Any failure, including a null instance before onInitLCD, is swallowed silently.
            return;
        }

    }

    IEnumerator hideMainPanel(float delay)
    {
        yield return new WaitForSeconds(delay);
        screenOnLoad.SetActive(false);
        screenLCD.SetActive(true);
    }

    public static void renderCurrentValues(string distanceString, string timeString)
    {

        try
        {


            instance.flagRenderValues = true;

            if (instance.flagRenderValues)
            {
                instance.onLoadBar_Test_inProgress.GetComponent<Animation>().PlayQueued("Test_in_progress");
                // State 2 makes the next Start/Stop send "1004" and return to ready.
                instance.currentState = 2;
                instance.LCDMainText.text = "Test in progress... Please wait for the results";
            }
        }
        catch (Exception)
        {
            return;
        }

    }
    #endregion

    private void portSender(string message)
    {
        // Sends to the first matching port only; when no active port has that Llave, nothing is
        // sent.
        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
        {
            if (ComManager.getActivePorts()[i].Llave.Equals("31202"))
            {
                ComManager.getActivePorts()[i].SendSerialDataAsLine(message);
                break;
            }
        }
    }

    private void portSenderDelayed(string message,float delayer)
    {
        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
        {
            if (ComManager.getActivePorts()[i].Llave.Equals("31202"))
            {
                // The delayed send runs as a coroutine on this component.
                StartCoroutine(ComManager.getActivePorts()[i].SendSerialData(message, delayer));
                break;
            }
        }
    }
}
