/*
 * Shows a finished test's headers and rows, exports them to a CSV file and guards against closing
 * without saving. newExperimentResult must run first, because it stores the token, the export
 * folder and the data that descargarResultados writes out. The CSV file is named from the token's
 * FileName and is appended to, never replaced, so every download adds another block. Closing
 * without a download shows a warning first, and the next press closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultsManager : MonoBehaviour
{

    public GameObject headers, aResult;
    public Transform headerParent, aResultParent;
    public Text points;
    public GameObject popUp;
    private int openResults;
    private string directory;
    private bool datosDescargados;

    List<string> headersExport = new List<string>();
    List<string[]> resultadosExport = new List<string[]>();
    SesionTokenSoftSuite token = new SesionTokenSoftSuite();

    //Crear nuevo resultado
    public IEnumerator newExperimentResult(List<string[]> resultados, List<string> headers, int totalLoops, SesionTokenSoftSuite token)
    {
        // Export folder under the user's Documents, created on demand when downloading.
        directory = Main.DocumentsPath + Main.pathResultsSoftSuite2;
        this.token = token;
        headersExport = headers;
        resultadosExport = resultados;
        for (int i = 0; i < headers.Count; i++)
        {
            GameObject tempResult = Instantiate(this.headers, headerParent);
            tempResult.GetComponent<LabelGenerator>().newLabel(headers[i]);
        }

        for (int i = 0; i < resultados.Count; i++)
        {
            GameObject tempResultA = Instantiate(aResult, aResultParent);
            // Counts the rows whose ASetOfResult setup returns true.
            if (tempResultA.GetComponent<ASetOfResult>().newSetOfResult(resultados[i])) { openResults++; }
        }

        points.text = string.Empty;

        yield return 0;
    }

    public void executeDownloadData()
    {
        StartCoroutine(descargarResultados());
    }
    public IEnumerator descargarResultados()
    {
        datosDescargados = true;

        //crear pop up
        GameObject waitPopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
        waitPopUp.GetComponent<PopUp>().newPopUp("Please wait...", PopUp.INFORMATION);

        if (!System.IO.Directory.Exists(directory))
        {
            System.IO.Directory.CreateDirectory(directory);
        }
        // Each block starts with the date in the current culture's short format and then the
        // token's equipment, test, subject and group, one per line.
        System.IO.File.AppendAllText(directory + "/" + token.FileName + ".csv", DateTime.Today.ToShortDateString() + "\r\n");
        System.IO.File.AppendAllText(directory + "/" + token.FileName + ".csv", token.Equipment + "\r\n");
        System.IO.File.AppendAllText(directory + "/" + token.FileName + ".csv", token.Test + "\r\n");
        System.IO.File.AppendAllText(directory + "/" + token.FileName + ".csv", token.Subject + "\r\n");
        System.IO.File.AppendAllText(directory + "/" + token.FileName + ".csv", token.Group + "\r\n");

        //guardar resultado extra
        for (int i = 0; i < headersExport.Count - 1; i++)
        {
            System.IO.File.AppendAllText(directory + "/" + token.FileName + ".csv", headersExport[i] + ",");
        }
        // Joins the headers with commas and ends them with a line holding a single space, e.g.
        // ["A","B"] gives "A,B" then " "; the headers list must not be empty.
        System.IO.File.AppendAllText(directory + "/" + token.FileName + ".csv", headersExport[headersExport.Count - 1] + "\r\n \r\n");


        //Resultados
        for (int i = 0; i < resultadosExport.Count; i++)
        {
            for (int j = 0; j < resultadosExport[i].Length - 1; j++)
            {
                System.IO.File.AppendAllText(directory + "/" + token.FileName + ".csv", resultadosExport[i][j] + ",");
            }
            // Each row is written comma-joined on one line and must have at least one value.
            System.IO.File.AppendAllText(directory + "/" + token.FileName + ".csv", resultadosExport[i][resultadosExport[i].Length - 1] + "\r\n");
        }

        if (waitPopUp != null) { Destroy(waitPopUp); }

        //crear pop up
        GameObject savedPopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
        savedPopUp.GetComponent<PopUp>().newPopUp("Data has been saved succesfully. The location of your experiment is: " + directory + "/", PopUp.INFORMATION);
        yield return 0;
    }

    public void closeResultPublicAccess()
    {
        StartCoroutine(closeResults());
    }
    public IEnumerator closeResults()
    {
        if (datosDescargados)
        {
            GameObject waitPopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
            // The auto-destroy coroutine runs on this manager, which is destroyed 0.5 s later, so
            // the pop-up's own Invoke removes it at 2 s.
            StartCoroutine(waitPopUp.GetComponent<PopUp>().newPopUpAutoDestroy(1.0f, "Please Wait..."));
            yield return new WaitForSeconds(0.5f);
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        else
        {
            GameObject warningPopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
            warningPopUp.GetComponent<PopUp>().newPopUp("The results of this test have not yet been saved." +
                "Press the download button to save results." +
                "If you want to discard the results, press close again.", PopUp.CAUTION);
            // Setting the flag without saving lets the next close press discard the results.
            datosDescargados = true;
        }
        yield return 0;
    }
}
