/*
 * Interprets each text line received from a serial port and sends it on to the apparatus UI and
 * storage classes. First it identifies the device. "Ok" is answered with "H", and four-field lines
 * carrying a device code set port.Llave and a display name. Later branches test that Llave to
 * decide which apparatus a data line belongs to. Next come fixed words that drive stopping,
 * card-sorting modes and calibration. Any line containing a comma is then split and routed by its
 * field count and by the codes in its fields. These checks are independent ifs, so one line can
 * reach several handlers, except in the card-sorting branches, which return early.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System;
using System.IO.Ports;
using System.Globalization;
public class ComMessager : MonoBehaviour
{
    private string typeTest;
    /// <summary>
    /// Each ComMessager holds its own SQLManager, which it uses for the setuplight and setupdepth
    /// tables.
    /// </summary>
    private SQLManager sqlManager = new SQLManager();
    /// <summary>
    /// Static and written by both the Illusionator (14015) and Color Mixer (13010) lines, so
    /// whichever arrives last sets the values.
    /// </summary>
    public static string ahmesMaxLevel, diskMaxLevel;

    /// <summary>
    /// Most checks compare the whole line with Equals and without trimming, so a trailing space or
    /// newline makes them fail. Only the "Stop" test trims first.
    /// </summary>
    public void receiver(string rData, UnitySerialPort port)
    {
        if (rData.Equals("Ok"))
        {
            port.SendSerialDataAsLine("H");

        }
        string[] resolve = rData.Split(',');
        // Contains looks at the whole line, so a code in any field matches. Example: "0,0,0,14011"
        // has a first field of "0" and contains "14011", so Llave becomes "14011" with the name
        // "Light Discrimination". If several codes match, the last assignment wins.
        if (resolve.Length == 4)
        {

            if (resolve[0].Equals("0"))

            {
                if (rData.Contains("14011"))
                {
                    try
                    {
                        port.Llave = "14011";
                        port.setChooserName("Light Discrimination");

                    }
                    catch (UnityException e)
                    {

                    }
                }
                if (rData.Contains("20011"))
                {
                    port.Llave = "20011";
                    port.setChooserName("Card Sorting Box");

                    
                }
                try {
                    if (rData.Contains("31202"))
                    {
                        port.Llave = "31202";
                        port.setChooserName("Linear Movement");
                       
                    }
                }
                catch (Exception e)
                {

                }
                if (rData.Contains("14015"))
                {
                    port.Llave = "14015";
                    port.setChooserName("Illusionator");
                }
                if (rData.Contains("13010"))
                {
                    port.Llave = "13010";
                    port.setChooserName("Color Mixer");
                }
            }
            else

            if (!resolve[0].Equals("0"))
            {
                if (rData.Contains("14012"))
                {
                    // The first field must parse as an invariant-culture number. For example
                    // "2.5,0,0,14012" sets the depth frequency to 2.5 before the key is set.
                    Main.instance.setDepthFreq(Convert.ToDouble(resolve[0], CultureInfo.InvariantCulture));
                    port.Llave = "14012";
                    port.setChooserName("Depth Perception");
                }
                if (rData.Contains("31202"))
                { 
                        port.Llave = "31202";
                        port.setChooserName("Linear Movement");
                   
                }
            }

        }
        // Matches anywhere in the trimmed line, so "Stop test" also stops Light Discrimination.
        if (rData.Trim().Contains("Stop"))
        {
            LightDiscrimination.instance.stopExperiment();

        }

        //Card sorting
        if (rData.Equals("Classic") || rData.Equals("Random") || rData.Equals("Memory") || rData.Equals("Color") || rData.Equals("Number&Color"))

        {
            CardSortingBox.instace.enablePlayButton();
        }

        if (rData.Contains("O-clock kit RT"))

        {
            // Llave "H" makes ComManager.printActivePorts open the O'Clock window for this port.
            port.Llave = "H";
            port.setChooserName("O'ClockIt-RT");
        }

        if (rData.Equals("ca"))
        {

           OClockConfig.triggerStimuliCalibWhite();

        }

        if (rData.Equals("bo"))
        {
            OClockConfig.triggerStimuliCalibBlack();
        }
        if (rData.Equals("do"))
        {
            OClockConfig.triggerStimuliCalibWhite();
        }
        if (rData.Equals("co"))
        {
            OClockConfig.hideCalibrationWindow();
        }



        // Only "Sensor's calibration" clears the stored light setup and the collected samples, so a
        // later "Calibration Done" writes a fresh set.
        if (rData.Equals("Calibrating") || rData.Equals("Sensor's calibration"))
        {
            GameObject test = GameObject.FindWithTag("DesignerTestButton");
            test.GetComponent<Button>().interactable = false;
            SoftSuiteConfig.calibratingPop();
            //Solo recalibración
            if (rData.Equals("Sensor's calibration"))
            {
                sqlManager.freeQuery("delete from setuplight");
                Main.cleanListCalib();
            }

        }

        // "0,0,0,1" also ends calibration and then goes on through the comma parsing below. The
        // samples are stored only when there are at least 200: with 199, nothing is inserted, and
        // setuplight stays empty if a recalibration cleared it.
        if (rData.Equals("Calibration Done") || rData.Equals("0,0,0,1"))
        {
            GameObject test = GameObject.FindWithTag("DesignerTestButton");
            test.GetComponent<Button>().interactable = true;
            SoftSuiteConfig.endCalibrationProcess();
            if (Main.lightCalibValues.Count >= 200)
            {
                for (int i = 0; i < Main.lightCalibValues.Count; i++)
                {
                    sqlManager.insertOn("setuplight", Main.lightCalibValues[i]);
                }
            }


        }
        

        // && binds tighter than ||, so each end message requires Llave "14011".
        if (rData.Equals("End classic test") && port.Llave.Equals("14011") || rData.Equals("End custom test") && port.Llave.Equals("14011"))
        {

            LightDiscrimination.instance.stopExperiment();

        }

            if (rData.Equals("Classic"))
        {
            typeTest = "Classic";
        }
        
            if (rData.Contains(","))
            {


                string[] resolve2 = rData.Split(',');

            if (resolve2.Length == 4)
             {
                // Card-sorting card event: Llave "20011", fields 2 and 3 not "0", and field 0 not
                // a linear-movement code. For example "5,7,A,3" calls setCard("7", blue, "A"). B
                // maps to red and C to gray.
                if (port.Llave.Equals("20011") && resolve2[2].Trim() != "0" && resolve2[3].Trim() != "0" && resolve2[0].Trim() != "1001" && resolve2[0].Trim() != "1002" && resolve2[0].Trim() != "1003")
                {
                    if (resolve2[2].Trim().Equals("A"))

                    {
                        CardSortingBox.setCard(resolve2[1], Color.blue, resolve2[2]);
                    }
                    if (resolve2[2].Trim().Equals("B"))

                    {
                        CardSortingBox.setCard(resolve2[1], Color.red, resolve2[2]);
                    }

                    if (resolve2[2].Trim().Equals("C"))

                    {
                        CardSortingBox.setCard(resolve2[1], Color.gray, resolve2[2]);
                    }
                    // Returns whether or not field 2 was A, B or C, so no later handler sees this
                    // line.
                    return;
                }
                else

               if (!resolve2[0].Trim().Equals("0") && !resolve2[1].Trim().Equals("1") && resolve2[0].Trim() != "1001" && resolve2[0].Trim() != "1002" && resolve2[0].Trim() != "1003" && port.Llave.Equals("20011"))
                {

                    CardSortingBox.setTrialTime(resolve2[1]);
                    CardSortingBox.setSelectedBox(resolve2[0]);
                    return;


                }

             }
            //20011
            if (resolve2.Length == 6)
            {
                // Six-field and nine-field lines go to card sorting whatever the Llave is, and
                // then return.
                CardSortingBox.setCustomCellStroop(resolve2);
                return;
            }
            if (resolve2.Length == 9)
            {
                CardSortingBox.setCustomCells(resolve2);
                return;
            }
            try
            {
                if (resolve2.Length == 4)
                {
                       // A calibration sample for Light Discrimination. The percentage uses
                       // integer division, so "128" gives 12800/255 = 50, shown as "50%". The
                       // catch below handles only UnityException, so a FormatException from
                       // int.Parse leaves receiver.
                       if (resolve2[3].Trim().Equals("0") && port.Llave.Equals("14011"))
                      {

                         Main.addItem(resolve2[0], resolve2[1], resolve2[2]);
                    int porcentaje = int.Parse(resolve2[0]);
                    CalibratingPopUpHandler.instance.setTextPercentHandler(porcentaje * 100 / 255 + "%");
                      }

                      
                      // Field 4 equal to "100" marks a Light Discrimination result line.
                      if (resolve2[3].Trim().Equals("100") && port.Llave.Equals("14011"))
                      {
                    LightDiscrimination.instance.setTime(resolve2[0]);

                    // Fields 1 and 2 must be integers; they fill the left and right sides.
                    LightDiscrimination.instance.fillRadialAndSlidesLeft(int.Parse(resolve2[1]));
                    LightDiscrimination.instance.fillRadialAndSlidesRight(int.Parse(resolve2[2]));

                }
                  }
            
            }
        
            catch (UnityException e)
            {
                MonoBehaviour.print("Esta entrando a hacer basura en un equipo que no es.");
            }

                if (resolve2.Length == 4)
                {

                    // This check does not test Llave, so lines such as "0,0,0,14011" or "0,0,0,1"
                    // also call renderDepthTime. Any exception from it is swallowed.
                    if (resolve2[0].Trim().Equals("0") && resolve2[1].Trim().Equals("0") && !resolve2[3].Trim().Equals("14012"))
                    {



                        try
                        {
                            DepthPerception.renderDepthTime(resolve2[3].Trim(), resolve2[2].Trim());
                            
                        }
                        catch (Exception e)
                        {
                        }

                    }

                // "0,1004,0,0" stops the Depth Perception experiment.
                if (resolve2[0].Trim().Equals("0") && resolve2[1].Trim().Equals("1004") && resolve2[2].Trim().Equals("0") && resolve2[3].Trim().Equals("0") )
                {
                    DepthPerception.instance.stopExperiment();
                }
            }
            //settings depth perception driver 
            if (resolve2.Length == 13)
            {
                List<List<string>> results = sqlManager.selectFrom("setupdepth");
                // The 13 fields are stored as one setupdepth row with "1" placed in front, 14
                // values in all.
                String[] setUps = { "1", resolve2[0], resolve2[1], resolve2[2], resolve2[3], resolve2[4], resolve2[5], resolve2[6], resolve2[7], resolve2[8], resolve2[9], resolve2[10], resolve2[11], resolve2[12] };
                sqlManager.insertOn("setupdepth", setUps);

            }
           
        if (resolve2.Length == 4)
        {
            // Illusionator identification line: fields 1 and 2 become the stored maximum levels.
            if (resolve2[0].Trim().Equals("0") && resolve2[3].Trim().Equals("14015"))

            {
                try
                {
                    ahmesMaxLevel = resolve2[1];
                    diskMaxLevel = resolve2[2];
                }
                catch (Exception e)
                {

                }
            }

            // Illusionator data line. Note the argument order: field 3 is passed first, then field
            // 2.
            if (!rData.Contains("14015") && resolve2[0].Trim().Equals("0") && !resolve2[1].Trim().Equals("0") && !resolve2[3].Trim().Equals("1004") && port.Llave.Equals("14015"))
            {

                IllusionatorTest.setRpmAndLevel(resolve2[3], resolve2[2]);
            }

        }

            //linear Movement driver1

            if (resolve2[0].Trim().Equals("1001") && resolve2[3].Trim().Equals("0") || rData.Equals("Select test") || resolve2[0].Trim().Equals("1002") && resolve2[2].Trim().Equals("0") || resolve2[0].Trim().Equals("1003") && resolve2[3].Trim().Equals("0"))
            {
                // The LEDs go off when 1001 or 1003 has field 3 "0", or 1002 has field 2 "0".
                // Exceptions are printed and not passed on.
                try
                {

                 LinearMovementApparatus.offLedIndicators();
                    
                }
                catch (Exception e)
                {
                    MonoBehaviour.print("Controlled" + e.StackTrace);
                }
            }
            // Mirrors the off case with "1". The LCD receives field 2 before field 1.
            if (resolve2[0].Trim().Equals("1001") && resolve2[3].Trim().Equals("1") || resolve2[0].Trim().Equals("1002") && resolve2[2].Trim().Equals("1") || resolve2[0].Trim().Equals("1003") && resolve2[3].Trim().Equals("1"))

            {
                LinearMovementApparatus.onLedIndicators();
                Virtual_LCD_Control.renderCurrentValues(resolve2[2], resolve2[1]);

            }
            //Udpate values ref

            if (resolve2.Length == 3)
            {


                if (resolve2[0].Equals("1002") && resolve2[2].Equals("0") && LinearMovementApparatus.modeContinuous == 1)
                {
                    // The index is incremented before use, so when indexContinuous starts at 0 the
                    // first record is labelled "1".
                    LinearMovementApparatus.newItemListRecord("" + ++LinearMovementApparatus.indexContinuous, "Goal: " + resolve2[1].Trim());


                }
                if (resolve2[0].Equals("1002") && resolve2[2].Equals("1") && LinearMovementApparatus.modeContinuous == 2)
                {
                    // Only when modeContinuous is 2 and field 2 is "1".
                    LinearMovementApparatus.printReturnToZero(resolve2[1]);
                }
            }


            if (resolve2.Length == 4)
            {
                //1002

                //Volver a Cero
                if (resolve2[0].Trim().Equals("1002") && resolve2[3].Trim().Equals("1") && LinearMovementApparatus.modeContinuous == 3)
                {

                    // In mode 3, field 3 "1" sets x1/t1 and field 3 "0" sets x2/t2, each given
                    // field 2 and then field 1.
                    LinearMovementApparatus.setx1_t1(resolve2[2], resolve2[1]);
                }
                //Llegar a meta
                if (resolve2[0].Trim().Equals("1002") && resolve2[3].Trim().Equals("0") && LinearMovementApparatus.modeContinuous == 3)
                {

                    LinearMovementApparatus.setx2_t2(resolve2[2], resolve2[1]);
                }
                //1003

                if (resolve2[0].Trim().Equals("1003") && resolve2[3].Trim().Equals("0"))

                {
                    LinearMovementApparatus.saveRandomResults(resolve2[2], resolve2[1]);
                }

                //1001

                if (resolve2[0].Trim().Equals("1001") && resolve2[3].Trim().Equals("0"))

                {
                    // Classic results go to both LinearMovementApparatus and the virtual LCD, in
                    // the same argument order.
                    LinearMovementApparatus.setClassicResults(resolve2[2], resolve2[1]);
                    Virtual_LCD_Control.setClassicResults(resolve2[2], resolve2[1]);  
                }

            }


            //Color mixer

            if (resolve2.Length == 4)
             {
                // Color Mixer has the same shape as the Illusionator branch and writes the same
                // static level fields.
                if (resolve2[0].Trim().Equals("0") && resolve2[3].Trim().Equals("13010"))

                {
                    try
                    {
                        ahmesMaxLevel = resolve2[1];
                        diskMaxLevel = resolve2[2];
                    }
                    catch (Exception e)
                    {

                    }
                }

                if (!rData.Contains("13010") && resolve2[0].Trim().Equals("0") && !resolve2[1].Trim().Equals("0") && !resolve2[3].Trim().Equals("1004") && port.Llave.Equals("13010"))
                {

                    ColorMixerTest.setRpmAndLevel(resolve2[3], resolve2[2]);
                }
            }

            //fin color mixer

        }
    }
}
