using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LinearTests
{
    static string Leds() { return string.Join(" ", new[] { "LinearLedIndicator1", "LinearLedIndicator2" }.Select(t => GameObject.FindWithTag(t).GetComponent<Image>().color.ToString())); }

    const string On = "RGBA(0, 165, 199, 255) RGBA(0, 165, 199, 255)", Off = "RGBA(175, 175, 175, 255) RGBA(175, 175, 175, 255)";

    [Fact]
    public void MirrorContinuousRecordsGoalsReturnsToZeroAndTurnsEachGoalIntoAResult()
    {
        using (var run = new Harness(1))
        {
            SoftSuiteConfig window = run.OpenWindow("0,0,0,31202");
            Harness.StartTest(window, 1, "mirror");
            var test = Harness.Find<LinearMovementApparatus>();
            Assert.Equal("3120231202", run.Device.Received);
            test.recordForContinuousTest();
            run.Say("1002,300,0");
            run.Say("1002,-200,0");
            Assert.Equal(new[] { "Goal: 300", "Goal: -200" }, Harness.All<ElementPrefabLinear>().Select(e => e.getText()));
            test.recordForContinuousTest();
            Assert.EndsWith("10021004", run.Device.Received);
            Assert.True(test.returnToZero.activeSelf);

            run.Say("1002,120,1");
            Assert.Equal("120", test.currentLocationReturner.text);
            Assert.Equal(On, Leds());
            run.Say("1002,20,1");
            run.Say("1002,20,1");
            Assert.Equal("20", test.currentLocationReturner.text);
            run.Run(3f, 0.5f);
            Assert.True(test.checkContinuous.activeSelf);
            run.Run(2f, 0.5f);
            Assert.True(test.readyToStartContinuos.activeSelf && test.startButton.interactable);
            Assert.False(test.returnToZero.activeSelf);

            test.startButtonPressed();
            run.Say("1002,500,100,1");
            run.Say("1002,1500,600,0");
            Assert.Equal("Goal: 300\r\nSpeed: 0.500 mm/ms\r\nCurrent Subject Location: 600", Harness.All<ElementPrefabLinear>().Last().getText());
            Assert.False(test.endOfContinuous.activeSelf);
            run.Say("1002,2000,600,1");
            run.Say("1002,2250,100,0");
            Assert.True(test.endOfContinuous.activeSelf);
            test.stopButtonPressed();
            Assert.EndsWith("100410041004", run.Device.Received);
            run.Run(0.1f);
            Harness.Find<ResultsManager>().executeDownloadData();
            Assert.EndsWith("Goal Distance (mm),User Distance (mm),Traveled Distance (mm),Time (ms),Speed (mm/ms)\r\n \r\n" +
                "Goal: 300,600,500,1000,0.500\r\nGoal: -200,100,500,250,2.000\r\n------,------,Total T:,1250,------\r\n",
                Harness.ResultsCsv("mirror"));
        }
    }

    [Fact]
    public void ClassicShowsTheReadingAndRandomRunsTenGoalsForOneHand()
    {
        using (var run = new Harness(1))
        {
            SoftSuiteConfig window = run.OpenWindow("0,0,0,31202");
            Assert.True(window.lcdControl.gameObject.activeSelf);
            Harness.StartTest(window, 0);
            var test = Harness.Find<LinearMovementApparatus>();
            Assert.True(test.whatHand.activeSelf);
            test.startButtonPressed();
            Assert.EndsWith("10011004", run.Device.Received);
            run.Say("1001,500,120,1");
            Assert.Equal(On, Leds());
            run.Say("1001,1500,300,0");
            Assert.Equal(Off, Leds());
            Assert.Equal(new[] { "300 mm", "1500 ms", "0.2 mm/ms" }, new[] { test.currentLocation.text, test.time.text, test.speedElement.text });
            test.stopButtonPressed();
            run.Run(0.1f);
            Assert.True(test == null);
            Assert.Null(Harness.Find<ResultsManager>());

            Harness.StartTest(window, 2, "random");
            Assert.EndsWith("1003", run.Device.Received);
            var goals = Harness.All<ElementPrefabLinear>().Select(e => e.getText()).ToList();
            Assert.Equal(10, goals.Count);
            string hand = goals[0].EndsWith("RIGHT HAND") ? "RIGHT HAND" : "LEFT HAND";
            Assert.Equal(new[] { 100, 170, 359, 397, 414, 437, 488, 684, 734, 851 },
                goals.Select(g => { Assert.EndsWith(" | " + hand, g); return int.Parse(g.Split(' ')[1]); }).OrderBy(g => g));
            Harness.Find<LinearMovementApparatus>().startButtonPressed();
            run.Say("1003,874,437,0");
            Assert.Equal("1", Harness.All<ElementPrefabLinear>().Last().getCode());
            Assert.Equal(goals[0] + "\r\nSpeed: 0.500 mm/ms\r\nCurrent Subject Location: 437", Harness.All<ElementPrefabLinear>().Last().getText());
            Harness.Find<LinearMovementApparatus>().stopButtonPressed();
            Assert.EndsWith("10040,1004", run.Device.Received);
            run.Run(0.4f);
            Assert.EndsWith("10040,1004", run.Device.Received);
            run.Run(0.2f);
            Assert.EndsWith("0,10042004", run.Device.Received);
            Harness.Find<ResultsManager>().executeDownloadData();
            Assert.EndsWith("Index,Goal Distance (mm),User Distance (mm),Time (ms),Speed (mm/ms)\r\n \r\n1," + goals[0] + ",437,874,0.500\r\n------,------,Total T:,874,------\r\n",
                Harness.ResultsCsv("random"));
        }
    }

    [Fact]
    public void VirtualLcdRunsAClassicTestAndKeepsItInTheSelectedSlot()
    {
        using (var run = new Harness(1))
        {
            SoftSuiteConfig window = run.OpenWindow("0,0,0,31202");
            window.openVirtualController();
            var lcd = Harness.Find<Virtual_LCD_Control>();
            Assert.False(window.lcdControl.interactable || lcd.start_stop.interactable);
            Assert.Equal("Loading...", lcd.LCDMainText.text);
            run.Run(3f, 0.5f);
            Assert.Equal("TELMENO\r\nRESEARCH (c)2021", lcd.LCDMainText.text);
            run.Run(9f, 0.5f);
            Assert.Equal("Pulse Start to \r\ncontinue...", lcd.LCDMainText.text);
            Assert.True(lcd.start_stop.interactable && lcd.up.interactable);

            lcd.pressStart_Stop();
            Assert.True(lcd.screenLCD.activeSelf);
            Assert.Equal(new[] { "0", "0" }, new[] { lcd.distance.text, lcd.selectedTest.text });
            lcd.pressStart_Stop();
            Assert.EndsWith("1001", run.Device.Received);
            run.Run(12f, 0.5f);
            Assert.EndsWith("10011004", run.Device.Received);
            Assert.True(lcd.onLoadBar_Test_inProgress.activeSelf);
            run.Say("1001,800,200,1");
            Assert.Equal("Test in progress... Please wait for the results", lcd.LCDMainText.text);
            run.Say("1001,1600,400,0");
            Assert.Equal(new[] { "400 mm", "0.25 mm/ms", "1600 ms" }, new[] { lcd.distance.text, lcd.speed.text, lcd.time.text });
            run.Run(2f, 0.5f);
            Assert.True(lcd.screenLCD.activeSelf);
            lcd.pressUp();
            Assert.Equal(new[] { "1", "0" }, new[] { lcd.selectedTest.text, lcd.distance.text });
            lcd.pressDown();
            Assert.Equal(new[] { "0", "400 mm" }, new[] { lcd.selectedTest.text, lcd.distance.text });

            lcd.pressReset();
            run.Run(0.1f);
            Assert.True(lcd == null);
            lcd = Harness.Find<Virtual_LCD_Control>();
            lcd.pressStart_Stop();
            lcd.destroyObj();
            Assert.True(window.lcdControl.interactable);
        }
    }
}
