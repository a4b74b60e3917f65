/*
 * Shows a message panel tinted by one of the static color presets and removes it either on request
 * or after a delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopUp : MonoBehaviour
{
    public Text popText;
    public GameObject thisObject, bodyPanel, buttonOk;
    //Static
    public static Color32 INFORMATION = new Color32(102, 178, 255, 255);
    public static Color32 CAUTION  = new Color32(255, 153, 51, 255);
    public static Color32 NEUTRAL = new Color32(255, 255, 255, 255);

    public void newPopUp(string texto, Color32 tipo)
    {
        popText.text = texto;
        bodyPanel.GetComponent<Image>().color = tipo;
    }
    public IEnumerator newPopUpAutoDestroy(float delay, string texto)
    {
        buttonOk.SetActive(false);
        popText.text = texto;
        // Fallback: if the coroutine is stopped before its wait ends, this Invoke still removes
        // the pop-up one second after the delay; CancelInvoke drops it when the coroutine finishes
        // normally.
        Invoke("secondInstanceDestroy", delay + 1.0f);
        yield return new WaitForSeconds(delay);
        CancelInvoke();
        destroyThis();
    }
    public void secondInstanceDestroy()
    {
        destroyThis();
    }
    public void destroyThis()
    {
        Destroy(thisObject);
    }
}
