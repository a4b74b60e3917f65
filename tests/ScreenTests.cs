/*
 * Each test opens a window for one identification line, feeds instrument readings through Say, and
 * checks labels, fill amounts, database tables and the saved CSV. Calibrations land in setupdepth
 * or setuplight, and custom experiments land in the customexp tables. Starting a test without a
 * stored calibration only raises a pop-up. Calibrate and Csv are shared steps for the depth and
 * light tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The depth perception, light discrimination, illusionator and color mixer screens.</summary>
public class ScreenTests
{
    static string Csv(string name)
    {
        Harness.Find<ResultsManager>().executeDownloadData();
        string csv = Harness.ResultsCsv(name);
        // The skip of 9 is the length of "Morning" plus CR and LF, which leaves the header line
        // and the rows; without that line IndexOf returns -1 and the text would start at index 8.
        return csv.Substring(csv.IndexOf("Morning\r\n") + 9);
    }

    [Fact]
    public void DepthPerceptionCalibratesThenRecordsEachReadingAsATrial()
    {
        using (var run = new Harness(1))
        {
            SoftSuiteConfig window = run.OpenWindow("50,1,2,14012");
            Assert.Equal("Depth Perception", window.title.text);
            window.iniciarCalibracion();
            Assert.EndsWith("1007", run.Device.Received);
            run.Say("50,10,90,1,2,3,4,5,6,7,8,9,10");
            // The 13 calibration values are stored as one row with 1 put in front.
            Assert.Equal("1,50,10,90,1,2,3,4,5,6,7,8,9,10", string.Join(",", Assert.Single(new SQLManager().selectFrom("setupdepth"))));
            Harness.StartTest(window, 1, "depth");
            Assert.EndsWith("1004", run.Device.Received);
            var test = Harness.Find<DepthPerception>();
            run.Say("0,0,1200,30");
            Assert.Equal(new[] { "1", "30 (10 - 90)", "1200 ms" }, new[] { test.trialLabel.text, test.depthLabel.text, test.timeLabel.text });
            // The fill is the reading's place in the calibrated range: (30 - 10) / (90 - 10) =
            // 0.25.
            Assert.Equal(0.25f, test.depthIndicator.fillAmount);
            run.Say("0,0,900,70");
            // A line carrying 1004 in its second field ends the test; one frame later the screen
            // is gone and help is enabled again.
            run.Say("0,1004,0,0");
            run.Run(0.1f);
            Assert.True(test == null);
            Assert.True(window.help.interactable);
            // Rows follow arrival order, after the header and a line holding a single space.
            Assert.Equal("Trial,Depth,Time (ms)\r\n \r\n1,30,1200\r\n2,70,900\r\n", Csv("depth"));
        }
    }

    [Fact]
    public void DepthPerceptionNeedsACalibrationAndTakesTerminalLinesAndCustomExperiments()
    {
        using (var run = new Harness(1))
        {
            SoftSuiteConfig window = run.OpenWindow("50,1,2,14012");
            Harness.StartTest(window, 0);
            Assert.Equal("No calibration found. Please go to settings and press Calibrate.", Harness.PopUpText);
            Assert.Null(Harness.Find<DepthPerception>());
            Assert.True(window.help.interactable);
            window.terminalInput.text = "1003";
            // terminalInApp writes the field's text as typed and then empties the field.
            window.terminalInApp();
            Assert.EndsWith("1003", run.Device.Received);
            Assert.Equal("", window.terminalInput.text);

            var sql = new SQLManager();
            sql.insertOn("setupdepth", "1,50,10,90,1,2,3,4,5,6,7,8,9,10".Split(','));
            // The quote in the name checks that the name survives storage and shows unchanged on
            // the option button.
            sql.insertOn("customexpdepth", new[] { "1", "Ramp 'A'", "45", "2000" });
            Harness.StartTest(window, 2);
            Assert.EndsWith("1008", run.Device.Received);
            OptionButton option = Assert.Single(Harness.All<OptionButton>());
            Assert.Equal("Ramp 'A'", option.thisButtonText.text);
            option.optionSelected();
            // Choosing the option writes its two values, comma-joined, right after the 1008 sent
            // on start.
            Assert.EndsWith("100845,2000", run.Device.Received);
        }
    }

    /// <summary>
    /// Announces calibration, then sends the given number of readings, whose first two fields count
    /// up and whose third counts down from 255. It waits, with a limit of 60, until
    /// Main.lightCalibValues holds them all, then ends calibration.
    /// </summary>
    static void Calibrate(Harness run, SoftSuiteConfig window, int samples)
    {
        window.iniciarCalibracion();
        run.Say("Sensor's calibration");
        for (int step = 0; step < samples; step++) run.Device.Send(step + "," + step + "," + (255 - step) + ",0");
        run.Until(() => Main.lightCalibValues.Count == samples, 60);
        run.Say("Calibration Done");
    }

    [Fact]
    public void LightDiscriminationCalibratesThenShowsEachResultLineAsATrial()
    {
        using (var run = new Harness(1))
        {
            SoftSuiteConfig window = run.OpenWindow("0,0,0,14011");
            Calibrate(run, window, 256);
            Assert.EndsWith("1007", run.Device.Received);
            Assert.Equal(256, new SQLManager().selectFrom("setuplight").Count);
            Harness.StartTest(window, 0, "light");
            var test = Harness.Find<LightDiscrimination>();
            Assert.Equal(256, test.maxCalibValue);
            run.Say("1500,128,64,100");
            // With 256 calibration values, 128 fills the left side to 128 / 256 = 0.5 and 64 fills
            // the right side to 0.25.
            Assert.Equal(new[] { 0.5f, 0.5f, 0.25f, 0.25f }, new[] { test.radialLeft, test.slideLeft, test.radialRight, test.slideRight }.Select(i => i.fillAmount));
            Assert.Equal("1500 ms", test.timeLabel.text);
            run.Say("1700,200,100,100");
            run.Say("End classic test");
            run.Run(0.1f);
            Assert.True(test == null);
            Assert.Equal("Trial,Time (ms),Left,Right\r\n \r\n1,1500,128,64\r\n2,1700,200,100\r\n", Csv("light"));

            Calibrate(run, window, 199);
            // With 199 samples instead of 256, nothing is kept in setuplight, so the next start is
            // refused.
            Assert.Empty(new SQLManager().selectFrom("setuplight"));
            Harness.StartTest(window, 0);
            Assert.Equal("No calibration detected. Please go to settings and select calibration.", Harness.PopUpText);
            Assert.Null(Harness.Find<LightDiscrimination>());
        }
    }

    [Fact]
    public void LightDiscriminationCalibrationShowsItsProgressAndCustomExperimentsAreSent()
    {
        using (var run = new Harness(1))
        {
            SoftSuiteConfig window = run.OpenWindow("0,0,0,14011");
            run.Say("Sensor's calibration");
            run.Say("128,128,127,0");
            Assert.Equal("50%", Harness.Find<CalibratingPopUpHandler>().percentHandler.text);
            var sql = new SQLManager();
            // One calibration row is enough for the custom experiment list to appear on start.
            sql.insertOn("setuplight", new[] { "0", "0", "255" });
            sql.insertOn("customexplight", new[] { "1", "Dim", "900", "20", "40" });
            Harness.StartTest(window, 1);
            OptionButton option = Assert.Single(Harness.All<OptionButton>());
            option.optionSelected();
            Assert.EndsWith("900,20,40", run.Device.Received);
            window.destroyLightDiscrimination();
            run.Run(0.1f);
            Assert.Null(Harness.Find<LightDiscrimination>());
        }
    }

    [Theory]
    [InlineData("0,0,0,14015", "The Illusionator", 0, "1003", "Ames's Window", "60 / 80", 0.75f, "0,0,1004")]
    [InlineData("0,0,0,13010", "Color Mixer", 1, "1002", "Custom", "60 / 120", 0.5f, "1002")]
    public void IllusionatorAndColorMixerShowTheLastReadingAgainstTheirMaximumAndClose(string identification, string title, int type,
        string startCode, string typeName, string level, float fill, string lastWritten)
    {
        using (var run = new Harness(1))
        {
            SoftSuiteConfig window = run.OpenWindow(identification);
            Assert.Equal(title, window.title.text);
            Harness.StartTest(window, type);
            Assert.EndsWith(startCode, run.Device.Received);
            var test = Harness.Find<IllusionatorTest>();
            Assert.Equal(typeName, test.testTypeLabel.text);
            // Substring(6) skips the six characters of "0,0,0,", so this line ends with the
            // window's own code. Against its fields 80 and 120, level 60 reads 60 / 80 with fill
            // 0.75 on the illusionator, and 60 / 120 with fill 0.5 on the color mixer.
            run.Say("0,80,120," + identification.Substring(6));
            Assert.False(window.help.interactable);
            run.Say("0,1,20,100");
            Assert.Equal("100 rpm", test.rpmLabel.text);
            run.Say("0,1,60,450");
            Assert.Equal(new[] { "450 rpm", level }, new[] { test.rpmLabel.text, test.levelLabel.text });
            Assert.Equal(fill, test.levelIndicator.fillAmount);
            window.destroyIllusionatorExp();
            run.Run(0.1f);
            Assert.True(test == null && window.help.interactable);
            // Closing writes a final string that differs between the two screens.
            Assert.EndsWith(lastWritten, run.Device.Received);
        }
    }
}
