using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Depth Perception (14012) test screen: each depth and time reading from the device is one trial,
/// shown against the calibrated range; stopExperiment hands the trials to the results window.
/// </summary>
public class DepthPerception : MonoBehaviour
{
    public static DepthPerception instance;

    public Text trialLabel, depthLabel, timeLabel;
    public Image depthIndicator;
    public GameObject experimentScores;
    //Lista de experimentos personalizados
    public GameObject optionButton;
    public Transform optionParent;

    private float maxVal, minVal;
    private List<string[]> trials = new List<string[]>();
    private SesionTokenSoftSuite token = new SesionTokenSoftSuite();
    private SQLManager sqlManager = new SQLManager();

    /// <summary>
    /// tipoTest is the dropdown index as text: "0" Automatic, "1" Manual, "2" Custom. Custom lists
    /// the stored experiments as buttons.
    /// </summary>
    public void newDepthPerceptionTest(string tipoTest, SesionTokenSoftSuite token, float maxVal, float minVal)
    {
        instance = this;
        this.token = token;
        this.maxVal = maxVal;
        this.minVal = minVal;
        if (tipoTest.Equals("2"))
        {
            foreach (List<string> experimento in sqlManager.selectFrom("customexpdepth"))
            {
                GameObject boton = Instantiate(optionButton, optionParent);
                boton.GetComponent<OptionButton>().newOptionButton(gameObject, experimento[1], 0);
            }
        }
    }

    public static void renderDepthTime(string depth, string time)
    {
        instance.newTrial(depth, time);
    }

    private void newTrial(string depth, string time)
    {
        string[] trial = { (trials.Count + 1).ToString(), depth, time };
        trials.Add(trial);
        trialLabel.text = trial[0];
        depthLabel.text = depth + " (" + minVal + " - " + maxVal + ")";
        timeLabel.text = time + " ms";
        depthIndicator.fillAmount = (float.Parse(depth, CultureInfo.InvariantCulture) - minVal) / (maxVal - minVal);
    }

    //Envia al equipo los valores de profundidad y tiempo del experimento elegido
    public void loadCustomExperiment(string custName)
    {
        List<List<string>> experimento = sqlManager.selectFromWhere("customexpdepth", "custName", "=", custName, string.Empty);
        foreach (UnitySerialPort puerto in ComManager.getActivePorts())
        {
            if (puerto.Llave.Equals("14012")) { puerto.SendSerialDataAsLine(experimento[0][2] + "," + experimento[0][3]); break; }
        }
    }

    public void stopExperiment()
    {
        SoftSuiteConfig.instance.blockPanelElements(true);
        List<string> headers = new List<string> { "Trial", "Depth", "Time (ms)" };
        GameObject resultados = Instantiate(experimentScores, GameObject.FindWithTag("TestParent").transform);
        StartCoroutine(resultados.GetComponent<ResultsManager>().newExperimentResult(trials, headers, trials.Count, token));
        Destroy(gameObject);
    }
}
