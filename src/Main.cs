/*
 * Holds application-wide settings: fixed window sizes, the results folder under the user's
 * Documents, and calibration rows gathered through static adders. Awake stores the instance that
 * setDepthFreq writes to.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//Inicializador general de la Soft Suite 2
public class Main : MonoBehaviour
{
    public static Main instance;
    public double depthFreq;

    //Inicializadores
    public SQLManager sqlManager = new SQLManager();

    //Referentes
    public static string globalVersion = "Version 2.1.5";
    /// <summary>
    /// Appended to DocumentsPath by ResultsManager to form the folder for exported files.
    /// </summary>
    public static string pathResultsSoftSuite2 = "/Example Lab/SoftSuite2 Results";
    public static string DocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    public static readonly int softSuiteXGAWidth = 1024;
    public static readonly int softSuiteXGAHeight = 768;
    public static readonly int softSuiteSVGAWidth = 800;
    public static readonly int softSuitSVGAHeight = 600;
    public static readonly int softSuiteSplashStandardWidth = 460;
    public static readonly int softSuiteSplashStandardHeight = 297;
    /// <summary>
    /// Each row is {step, l, r} as passed to addItem; cleanListCalib empties it before a new run.
    /// </summary>
    public static List<string[]> lightCalibValues = new List<string[]>();

    private void Awake()
    {   instance = this;    }
    public static void setNewResolution(int width, int height, bool maximized)
    {   Screen.SetResolution(width, height, maximized);  }

    //OClock calibration adders
    public static void cleanListCalib() { lightCalibValues.Clear(); }
    public static void addItem(string step, string l, string r)
    {
        string[] test = { step, l, r };
        lightCalibValues.Add(test);
    }

    //Depth adder
    public void setDepthFreq(double freq)
    {
        print("Depth p. Freq set = " + freq);
        // Writes to the stored instance rather than to this object.
        instance.depthFreq = freq;
    }
}
