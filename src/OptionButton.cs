/*
 * Label and click handler for one generated menu button. newOptionButton stores the object that
 * created it and an option code, and optionSelected passes the button's own text to that object's
 * matching experiment loader.
 */
using UnityEngine;
using UnityEngine.UI;

//Es el componente que alojara el testo y funcionalidad de cda boton
public class OptionButton : MonoBehaviour
{
    public Button thisButton;
    public Text thisButtonText;

    private GameObject instancer;
    private int option;

    public void newOptionButton(GameObject optioner, string textButton, int option)
    {
        this.instancer = optioner;
        thisButtonText.text = textButton;
        this.option = option;
    }

    /// <summary>
    /// Codes other than 0 and 1 do nothing.
    /// </summary>
    public void optionSelected()
    {
        switch (option)
        {
            case 0: //Depth
                instancer.GetComponent<DepthPerception>().loadCustomExperiment(thisButtonText.text);
                break;
            case 1: //Light
                instancer.GetComponent<LightDiscrimination>().loadCustomExperiment(thisButtonText.text);
                break;
        }

    }
}
