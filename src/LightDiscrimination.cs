using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Light Discrimination (14011) test screen: each result line is one trial, its time and the left
/// and right levels shown as fills against maxCalibValue; stopExperiment hands the trials to the
/// results window.
/// </summary>
public class LightDiscrimination : MonoBehaviour
{
    public static LightDiscrimination instance;

    /// <summary>
    /// The number of stored calibration steps; the caller sets it after newLightDiscrimination.
    /// </summary>
    public int maxCalibValue;

    public Text trialLabel, timeLabel;
    public Image radialLeft, radialRight, slideLeft, slideRight;
    public GameObject experimentScores;
    //Lista de experimentos personalizados
    public GameObject optionButton;
    public Transform optionParent;

    private List<string[]> trials = new List<string[]>();
    private SesionTokenSoftSuite token = new SesionTokenSoftSuite();
    private SQLManager sqlManager = new SQLManager();

    /// <summary>
    /// tipoTest 0 is the classic experiment, 1 the custom one, which lists the stored experiments
    /// as buttons.
    /// </summary>
    public void newLightDiscrimination(int tipoTest, List<string[]> calibValues, SesionTokenSoftSuite token)
    {
        instance = this;
        this.token = token;
        maxCalibValue = calibValues.Count;
        if (tipoTest == 1)
        {
            foreach (List<string> experimento in sqlManager.selectFrom("customexplight"))
            {
                GameObject boton = Instantiate(optionButton, optionParent);
                boton.GetComponent<OptionButton>().newOptionButton(gameObject, experimento[1], 1);
            }
        }
    }

    //Cada linea de resultado empieza un ensayo con su tiempo
    public void setTime(string time)
    {
        string[] trial = { (trials.Count + 1).ToString(), time, "0", "0" };
        trials.Add(trial);
        trialLabel.text = trial[0];
        timeLabel.text = time + " ms";
    }

    public void fillRadialAndSlidesLeft(int level)
    {
        trials[trials.Count - 1][2] = level.ToString();
        radialLeft.fillAmount = slideLeft.fillAmount = (float)level / maxCalibValue;
    }

    public void fillRadialAndSlidesRight(int level)
    {
        trials[trials.Count - 1][3] = level.ToString();
        radialRight.fillAmount = slideRight.fillAmount = (float)level / maxCalibValue;
    }

    //Envia al equipo el tiempo y los valores izquierdo y derecho del experimento elegido
    public void loadCustomExperiment(string custName)
    {
        List<List<string>> experimento = sqlManager.selectFromWhere("customexplight", "custName", "=", custName, string.Empty);
        foreach (UnitySerialPort puerto in ComManager.getActivePorts())
        {
            if (puerto.Llave.Equals("14011")) { puerto.SendSerialDataAsLine(experimento[0][2] + "," + experimento[0][3] + "," + experimento[0][4]); break; }
        }
    }

    public void stopExperiment()
    {
        SoftSuiteConfig.instance.blockPanelElements(true);
        List<string> headers = new List<string> { "Trial", "Time (ms)", "Left", "Right" };
        GameObject resultados = Instantiate(experimentScores, GameObject.FindWithTag("TestParent").transform);
        StartCoroutine(resultados.GetComponent<ResultsManager>().newExperimentResult(trials, headers, trials.Count, token));
        Destroy(gameObject);
    }

    public void justDestroyThis()
    {
        Destroy(gameObject);
    }
}
