/*
 * Runs the startup splash. Awake shows the version text, sizes a small window from the current
 * screen resolution and switches window frames through BorderlessWindow. It then schedules two
 * timed steps by name with Invoke: the second splash image at 7 s, and at 10.5 s a framed 301x517
 * window with this object hidden. The Border/NoBorder handlers check BorderlessWindow.framed
 * first, so repeated calls do nothing when the window is already in the requested state.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class SplashScreen : MonoBehaviour {

    public Image splash2;
    public Image splash1;
    public Text globalVersion;
    public GameObject loader;
    public static bool fixedRes = false;

    int fixW = 20, fixH = 5;

    // Use this for initialization
    void Awake () {
        globalVersion.text = Main.globalVersion;

        // Screens shorter than 800 pixels get zero margins and set the static fixedRes flag, which
        // nothing clears.
        if (Screen.currentResolution.height < 800){
            fixW = 0;
            fixH = 0;
            fixedRes = true;
        }



        //Modo ventana
        Main.setNewResolution(Screen.currentResolution.width * 438 / 1280, Screen.currentResolution.height * 265 / 720 - 5, false);
        OnBorderBtnClick2();
        // The frameless switch runs 0.1 s after the framed one, so the splash shows without
        // borders.
        Invoke("OnNoBorderBtnClick", 0.1f);

        Invoke("setSplash2", 7f);
        Invoke("OnBorderBtnClick", 10.5f);

    }

    #region //WINDOW

    #region //BORDER_WINDOW_MODE_ON
    public void OnBorderBtnClick()
    {
        print("Exe");

        if (BorderlessWindow.framed) {
            return;
        }

        BorderlessWindow.SetFramedWindow();

        // Hiding this object does not cancel Invokes already scheduled.
        this.gameObject.SetActive(false);
        Screen.SetResolution(301, 517, false);
    }

    public void setSplash2()
    {
        splash2.gameObject.SetActive(true);
        splash1.gameObject.SetActive(false);
        loader.SetActive(false);
    }

    public void OnBorderBtnClick2()
    {
        if (BorderlessWindow.framed)
        {
            return;
        }

        BorderlessWindow.SetFramedWindow();
    }
    #endregion

    #region //BORDERLESS_WINDOW_MODE_ON
    public void OnNoBorderBtnClick()
    {
        if (BorderlessWindow.framed == false)
        {
            return;
        }

        BorderlessWindow.SetFramelessWindow();
    }
    #endregion

    #endregion
}
