/*
 * Flips the given GameObject's own active flag, showing it if hidden and hiding it if shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralControlUI : MonoBehaviour
{

    public void showHide(GameObject obj)
    {
        if (obj.activeSelf)
        {
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(true);
        }
    }
}
