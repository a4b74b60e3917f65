using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the readings of the Illusionator (14015): the test type, and each reading's rpm and level
/// against the maximum level the device reported for that test.
/// </summary>
public class IllusionatorTest : MonoBehaviour
{
    public static IllusionatorTest instance;

    public Text testTypeLabel, rpmLabel, levelLabel;
    public Image levelIndicator;

    private int tipoTest;
    private SesionTokenSoftSuite token = new SesionTokenSoftSuite();

    public virtual void newIllusionatorTest(int tipoTest, SesionTokenSoftSuite token)
    {
        instance = this;
        iniciarPantalla(tipoTest, token);
    }

    protected void iniciarPantalla(int tipoTest, SesionTokenSoftSuite token)
    {
        this.tipoTest = tipoTest;
        this.token = token;
        testTypeLabel.text = token.Test;
        rpmLabel.text = "-";
        levelLabel.text = "-";
    }

    public static void setRpmAndLevel(string rpm, string level)
    {
        instance.renderReading(rpm, level);
    }

    /// <summary>
    /// The first test type (Ames's window, or the mixer's classic) is measured against
    /// ahmesMaxLevel, the second against diskMaxLevel.
    /// </summary>
    protected void renderReading(string rpm, string level)
    {
        string maxLevel = tipoTest == 0 ? ComMessager.ahmesMaxLevel : ComMessager.diskMaxLevel;
        rpmLabel.text = rpm.Trim() + " rpm";
        levelLabel.text = level.Trim() + " / " + maxLevel;
        levelIndicator.fillAmount = float.Parse(level, CultureInfo.InvariantCulture) / float.Parse(maxLevel, CultureInfo.InvariantCulture);
    }
}
