using UnityEngine;

/// <summary>
/// Shows the readings of the Color Mixer (13010) as the Illusionator screen does; its static
/// setter acts on the live mixer screen only.
/// </summary>
public class ColorMixerTest : IllusionatorTest
{
    public static new ColorMixerTest instance;

    public override void newIllusionatorTest(int tipoTest, SesionTokenSoftSuite token)
    {
        instance = this;
        iniciarPantalla(tipoTest, token);
    }

    public static new void setRpmAndLevel(string rpm, string level)
    {
        instance.renderReading(rpm, level);
    }
}
