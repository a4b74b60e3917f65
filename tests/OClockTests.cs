/*
 * Opens the kit window on one simulated instrument and checks three things: the command strings
 * written to it, the rejection of out-of-range parallel values, and how the calibration background
 * follows the lines the instrument sends back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OClockTests
{
    [Fact]
    public void KitWindowSendsItsCommandsAndFollowsTheCalibrationStimuli()
    {
        using (var run = new Harness(1))
        {
            run.OpenWindow("O-clock kit RT");
            var kit = Harness.Find<OClockConfig>();
            kit.iniciarCalibracionSensorBrillo();
            // Received holds everything written so far, so each check covers the whole history;
            // the second code appears only after one simulated second has run.
            Assert.Equal("H1002", run.Device.Received);
            run.Run(1f);
            Assert.Equal("H10021004", run.Device.Received);
            kit.setMicAsResponse();
            run.Run(2.5f, 0.25f);
            kit.setELOAsResponse();
            run.Run(2.5f, 0.25f);
            Assert.EndsWith("10081004110041008100421004", run.Device.Received);

            kit.parallel1.text = "007";
            kit.parallel2.text = "255";
            kit.setParallelOutputs();
            run.Run(2.5f, 0.25f);
            Assert.EndsWith("1006100472551004", run.Device.Received);
            // 256 is above 255, -1 is below 0 and an empty field is not a number, so none of the
            // three calls that follow may write anything.
            string before = run.Device.Received;
            kit.parallel2.text = "256";
            kit.setParallelOutputs();
            kit.parallel1.text = "-1";
            kit.parallel2.text = "0";
            kit.setParallelOutputs();
            kit.parallel1.text = "";
            kit.setParallelOutputs();
            run.Run(2.5f, 0.25f);
            Assert.Equal(before, run.Device.Received);

            Image ground = GameObject.FindWithTag("CalibGround").GetComponent<Image>();
            kit.setGrayImageCalib(ground);
            // setGrayImageCalib starts the background at gray 72; the replies ca, bo and do then
            // switch it to white, black and white.
            Assert.Equal(new Color32(72, 72, 72, 255), (Color32)ground.color);
            run.Say("ca");
            Assert.Equal(new Color32(255, 255, 255, 255), (Color32)ground.color);
            run.Say("bo");
            Assert.Equal(new Color32(0, 0, 0, 255), (Color32)ground.color);
            run.Say("do");
            Assert.Equal(new Color32(255, 255, 255, 255), (Color32)ground.color);
            run.Say("co");
            Assert.Null(GameObject.FindWithTag("CalibSensorWindow"));
            Assert.Null(GameObject.FindWithTag("OnTest"));
        }
    }
}
