using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the program: a fresh Documents folder, the player's scene built anew (after the
/// program's statics are set back as a new process has them), and a clock that the test steps.
/// </summary>
public class Harness : IDisposable
{
    public static readonly string Root = FindRoot();
    public readonly string Documents = Path.Combine(Path.GetTempPath(), "softsuite-tests", Guid.NewGuid().ToString("N"));
    public readonly List<Instrument> instruments = new List<Instrument>();

    static string FindRoot()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public Harness(int instrumentCount = 0)
    {
        Directory.CreateDirectory(Documents);
        Main.DocumentsPath = Documents;
        Player.PrepareWorkingFolder(Path.Combine(Path.GetTempPath(), "softsuite-tests"));
        ComManager.serialPortList.Clear();
        ((List<GameObject>)typeof(SoftSuiteConfig).GetField("staticObjects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        Main.lightCalibValues.Clear();
        LinearMovementApparatus.modeContinuous = 0;
        BorderlessWindow.framed = true;
        for (int i = 0; i < instrumentCount; i++) instruments.Add(new Instrument());
        Engine.Reset();
        Scene.Build();
        // Ports of this machine that no test drives are closed, so that their read timeouts do not
        // slow every frame.
        foreach (UnitySerialPort port in All<UnitySerialPort>())
            if (!instruments.Any(i => i.Path == port.getNameOfThisPort())) port.CloseSerialPort();
    }

    public Instrument Device { get { return instruments[0]; } }

    public void Run(float seconds, float step = 0.1f)
    {
        for (float t = 0; t < seconds; t += step) Engine.Frame(step);
    }

    /// <summary>The instrument sends a line, and the program reads it in the next frames.</summary>
    public void Say(string line, int instrument = 0)
    {
        instruments[instrument].Send(line);
        Run(0.2f);
    }

    /// <summary>Runs frames until the condition holds; fails after maxSeconds of game time.</summary>
    public void Until(Func<bool> condition, float maxSeconds = 5)
    {
        for (float t = 0; !condition(); t += 0.05f)
        {
            Assert.True(t < maxSeconds, "condition not met in " + maxSeconds + " s");
            Engine.Frame(0.05f);
        }
    }

    public static IEnumerable<T> All<T>() { return Engine.ActiveObjects().Select(g => g.GetComponent<T>()).Where(c => c != null); }

    public static T Find<T>() { return All<T>().FirstOrDefault(); }

    public static string PopUpText { get { return All<PopUp>().Last().popText.text; } }

    /// <summary>The port list's entry of the i-th instrument.</summary>
    public ACom Entry(int i = 0) { return All<ACom>().First(a => a.titulo.text == instruments[i].Path); }

    /// <summary>Each instrument identifies itself and is selected; continue opens their windows.</summary>
    public SoftSuiteConfig OpenWindow(params string[] identifications)
    {
        for (int i = 0; i < identifications.Length; i++)
        {
            instruments[i].Send(identifications[i]);
            ACom entry = Entry(i);
            Until(() => entry.toggle.interactable);
            entry.changeState();
        }
        Find<ComManager>().printActivePorts();
        Run(0.2f);
        return Find<SoftSuiteConfig>();
    }

    public static void Subject(SoftSuiteConfig window, string email, string name, string lastName)
    {
        window.correoUser.text = email;
        window.nameUser.text = name;
        window.lastNameUser.text = lastName;
        window.newSubject();
    }

    public static void Group(SoftSuiteConfig window, string id, string name)
    {
        window.groupIdentifier.text = id;
        window.groupName.text = name;
        window.newGroup();
    }

    /// <summary>The text of a saved results file.</summary>
    public static string ResultsCsv(string fileName)
    {
        return File.ReadAllText(Main.DocumentsPath + Main.pathResultsSoftSuite2 + "/" + fileName + ".csv");
    }

    /// <summary>Enrols a subject and a group when there are none, fills the test form and starts
    /// the test of type typeIndex.</summary>
    public static void StartTest(SoftSuiteConfig window, int typeIndex, string fileName = "session")
    {
        Subject(window, "ann@lab.org", "Ann", "Lee");
        Group(window, "G1", "Morning");
        window.actualizarFormularioPrueba();
        window.typeTest.value = typeIndex;
        window.filenamer.text = fileName;
        window.iniciarContextoPrueba();
    }

    public void Dispose()
    {
        foreach (UnitySerialPort port in All<UnitySerialPort>()) port.CloseSerialPort();
        foreach (Instrument instrument in instruments) instrument.Dispose();
    }
}

/// <summary>A virtual instrument: stubs/serial/vport's pty pair, its test end opened here.</summary>
public sealed class Instrument : IDisposable
{
    static int next = 40;
    public readonly string Path;
    readonly Process socat;
    readonly SerialPort peer;
    readonly StringBuilder received = new StringBuilder();

    public Instrument()
    {
        int n = Interlocked.Increment(ref next);
        Path = "/dev/ttyUSB" + n;
        string peerPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "softsuite-tests", "peer" + n);
        socat = Process.Start(new ProcessStartInfo("sh", Harness.Root + "/stubs/serial/vport " + n + " " + peerPath) { UseShellExecute = false });
        for (int i = 0; i < 100 && !(File.Exists(Path) && File.Exists(peerPath)); i++) Thread.Sleep(20);
        peer = new SerialPort(peerPath, 9600) { ReadTimeout = 500 };
        peer.Open();
    }

    public void Send(string line) { peer.Write(line + "\n"); }

    /// <summary>All that the program has written to the instrument so far.</summary>
    public string Received
    {
        get
        {
            Thread.Sleep(50);
            while (peer.BytesToRead > 0) received.Append(peer.ReadExisting());
            return received.ToString();
        }
    }

    public void Dispose()
    {
        peer.Close();
        Process.Start("kill", socat.Id.ToString()).WaitForExit();
        socat.WaitForExit();
    }
}
