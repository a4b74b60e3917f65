/*
 * Covers start-up on a simulated engine: the SQLite file and its seeded tables, splash timing, the
 * port list, device identification, opening a window for the chosen ports, and quitting. Tests
 * move time forward with Run and Until and read what each simulated instrument received.
 * Identification lines also set Main values such as depthFreq.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void SqlManagerCreatesTheDatabaseAndFindsAQuotedEmailAsNewSubjectAsksForIt()
    {
        using (new Harness())
        {
            var sql = new SQLManager();
            sql.insertOn("usuario", new[] { "o'brien@lab.org", "Ann", "O'Brien", "", "0" });
            Assert.True(File.Exists(Path.Combine(Main.DocumentsPath, "TelmeNo Research/data/data.sqlite")));
            foreach (string table in new[] { "grupo", "usuariosxgrupo", "customexpdepth", "setupdepth", "setuplight", "customexplight" })
                Assert.Empty(sql.selectFrom(table));
            // Of the tables checked, only tipo starts with a row.
            Assert.Equal(new[] { "0", "REGULAR" }, Assert.Single(sql.selectFrom("tipo")));
            // selectFromWhere joins its pieces into the condition, so the caller doubles the
            // apostrophe as SQL requires; insertOn took the raw value.
            var found = sql.selectFromWhere("usuario", "correo", "= '", "o'brien@lab.org".Replace("'", "''"), "'");
            Assert.Equal("O'Brien", Assert.Single(found)[2]);
        }
    }

    [Fact]
    public void SplashShowsTheVersionThenTheSecondImageThenGivesWayToTheFramedWindow()
    {
        using (var run = new Harness())
        {
            var splash = Harness.Find<SplashScreen>();
            Assert.Equal(Main.globalVersion, splash.globalVersion.text);
            // Splash2 turns on between 6.9 and 7.1 simulated seconds; by 10.6 the splash is gone
            // and the window is framed at 301 by 517.
            run.Run(6.9f);
            Assert.False(splash.splash2.gameObject.activeSelf);
            Assert.False(BorderlessWindow.framed);
            run.Run(0.2f);
            Assert.True(splash.splash2.gameObject.activeSelf);
            Assert.False(splash.splash1.gameObject.activeSelf);
            run.Run(3.5f);
            Assert.False(splash.gameObject.activeSelf);
            Assert.True(BorderlessWindow.framed);
            Assert.Equal(new[] { 301, 517 }, new[] { Screen.width, Screen.height });
        }
    }

    [Fact]
    public void PortListHasOneEntryAPortThenUnknownDeviceAndRefreshListsThemAgain()
    {
        using (var run = new Harness(1))
        {
            var entries = Harness.All<ACom>().ToList();
            Assert.Equal(System.IO.Ports.SerialPort.GetPortNames(), entries.Select(a => a.titulo.text));
            Assert.All(entries, a => Assert.False(a.toggle.interactable));
            // Titles stay empty through 9.5 s and read Unknown Device by 10.1 s when no
            // identification arrives.
            run.Run(9.5f, 0.5f);
            Assert.All(entries, a => Assert.Equal("", a.specificTitle.text));
            run.Run(0.6f);
            Assert.All(entries, a => Assert.Equal("Unknown Device", a.specificTitle.text));
            entries[0].changeState();
            Harness.Find<ComManager>().refreshComPorts();
            run.Run(0.1f);
            // Refreshing destroys every old entry and builds the same number of fresh ones with
            // empty titles.
            Assert.All(entries, a => Assert.True(a == null));
            Assert.Equal(entries.Count, Harness.All<ACom>().Count(a => a.specificTitle.text == ""));
        }
    }

    [Fact]
    public void IdentificationAnswersOkAndNamesEachModel()
    {
        using (var run = new Harness(3))
        {
            run.Device.Send("Ok");
            run.instruments[1].Send("O-clock kit RT");
            run.instruments[2].Send("50,1,2,14012");
            // After the device sends Ok it is answered with H, but its toggle stays off until a
            // full identification line arrives.
            run.Until(() => run.Device.Received == "H");
            Assert.False(run.Entry().toggle.interactable);
            run.Device.Send("0,0,0,20011");
            run.Until(() => run.Entry().specificTitle.text == "Card Sorting Box" && run.Entry().toggle.interactable);
            run.Until(() => run.Entry(1).specificTitle.text == "O'ClockIt-RT" && run.Entry(2).specificTitle.text == "Depth Perception");
            // The first field of the depth line sets depthFreq.
            Assert.Equal(50, Main.instance.depthFreq);
            // A fractional frequency reads the same on a machine whose decimal separator is a comma.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                run.instruments[2].Send("2.5,1,2,14012");
                // Polls until the value leaves 50 instead of checking straight after Send.
                run.Until(() => Main.instance.depthFreq != 50);
                Assert.Equal(2.5, Main.instance.depthFreq);
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }
    }

    [Fact]
    public void SelectingAPortAndContinuingOpensItsWindow()
    {
        using (var run = new Harness(2))
        {
            SoftSuiteConfig window = run.OpenWindow("0,0,0,20011", "O-clock kit RT");
            Assert.Equal(2, ComManager.getActivePorts().Count);
            // The first device has received 20011 twice and the second only H.
            Assert.Equal("2001120011", run.Device.Received);
            Assert.Equal("H", run.instruments[1].Received);
            Assert.False(Harness.Find<ComManager>().serialProtocol.activeSelf);
            Assert.Equal("Card Sorting Box", window.title.text);
            Assert.Equal(new[] { "Classic", "Random", "Memory", "Stroop-Colors", "Stroop-Numbers & Colors" }, window.typeTest.options.Select(o => o.text));
            // Opening also shows a setup reminder pop-up and creates the kit config object for the
            // O-clock port.
            Assert.StartsWith("Make sure your equipment", Harness.PopUpText);
            Assert.NotNull(Harness.Find<OClockConfig>());
            Assert.Equal(new[] { 301, 517 }, new[] { Screen.width, Screen.height });
        }
    }

    [Fact]
    public void QuitClosesThePortsAndSetsTheWindowBack()
    {
        using (var run = new Harness(1))
        {
            run.OpenWindow("0,0,0,20011");
            // Application.Quit only raises Engine.quitRequested; Engine.Quit then closes every
            // serial port and restores the 445 by 265 window.
            Application.Quit();
            Assert.True(Engine.quitRequested);
            Engine.Quit();
            Assert.All(Harness.All<UnitySerialPort>(), p => Assert.Null(p.SerialPort));
            Assert.Equal(new[] { 445, 265 }, new[] { Screen.width, Screen.height });
        }
    }
}
