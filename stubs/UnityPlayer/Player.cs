// Stand-in for the Unity player (the host program): builds the scene, runs the player loop in real
// time, and between frames takes one typed command a line from standard input:
//   show | click N Method [arg] | type N text | pick N i | wait S | quit
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// The scripts prefix long port names with \\.\ (a Windows device path); under Mono that is a
    /// relative path, so the player runs in a folder holding a folder named \\.\ with dev -> /dev.
    /// </summary>
    public static void PrepareWorkingFolder(string folder)
    {
        Directory.CreateDirectory(Path.Combine(folder, @"\\.\"));
        Process.Start("ln", "-sfn /dev '" + Path.Combine(folder, @"\\.\", "dev") + "'").WaitForExit();
        Directory.SetCurrentDirectory(folder);
    }

    public static int Main(string[] args)
    {
        PrepareWorkingFolder(Path.Combine(Path.GetTempPath(), "UnityPlayer"));
        Engine.Reset();
        Scene.Build();
        var commands = new BlockingCollection<string>();
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Add(line); commands.Add("quit"); }) { IsBackground = true }.Start();
        Stopwatch clock = Stopwatch.StartNew();
        float waitUntil = 0;
        string command;
        while (!Engine.quitRequested)
        {
            Engine.Frame((float)clock.Elapsed.TotalSeconds - Engine.time);
            while (!Engine.quitRequested && Engine.time >= waitUntil && commands.TryTake(out command))
            {
                string[] words = command.Trim().Split(new[] { ' ' }, 2);
                if (words[0] == "quit") Engine.quitRequested = true;
                else if (words[0] == "wait") waitUntil = Engine.time + float.Parse(words[1]);
                else Console.Write(Execute(command));
            }
            Thread.Sleep(15);
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>Runs show, click, type or pick, and returns what it prints.</summary>
    public static string Execute(string command)
    {
        string[] words = command.Trim().Split(new[] { ' ' }, 4);
        try
        {
            switch (words[0])
            {
                case "show": return Show();
                case "click": return Click(Numbered(words[1]), words[2], words.Length > 3 ? words[3] : null);
                case "type": Numbered(words[1]).GetComponent<InputField>().text = command.Trim().Split(new[] { ' ' }, 3).ElementAtOrDefault(2) ?? ""; return "";
                case "pick": Numbered(words[1]).GetComponent<Dropdown>().value = int.Parse(words[2]); return "";
                case "": return "";
            }
            return "unknown command: " + words[0] + "\n";
        }
        catch (Exception e)
        {
            Engine.Report(e is TargetInvocationException ? e.InnerException : e);
            return "";
        }
    }

    static GameObject Numbered(string number)
    {
        return Engine.ActiveObjects().ElementAt(int.Parse(number.TrimStart('#')) - 1);
    }

    /// <summary>What a Button's On Click does: calls public Method on the component of N that has it.</summary>
    static string Click(GameObject target, string method, string arg)
    {
        foreach (Component c in target.GetComponents<Component>())
        {
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            object[] values = null;
            if (arg != null)
            {
                Type type = m.GetParameters()[0].ParameterType;
                object value = arg;
                if (arg.StartsWith("#")) value = type == typeof(GameObject) ? (object)Numbered(arg) : Numbered(arg).GetComponent(type);
                else if (type != typeof(string)) value = Convert.ChangeType(arg, type);
                values = new[] { value };
            }
            m.Invoke(c, values);
            return "";
        }
        return "no component of " + target.name + " has " + method + "\n";
    }

    /// <summary>The active objects as a tree, each with its number and what a user sees of it.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        text.AppendFormat("window {0}x{1} {2}\n", Screen.width, Screen.height, BorderlessWindow.framed ? "framed" : "frameless");
        int number = 0;
        foreach (GameObject go in Engine.ActiveObjects())
        {
            int depth = 0;
            for (Transform t = go.transform.parent; t != null; t = t.parent) depth++;
            text.AppendFormat("{0,4} {1}{2}{3}", ++number, new string(' ', depth * 2), go.name, go.tag == "Untagged" ? "" : " [" + go.tag + "]");
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Text) text.AppendFormat(" | \"{0}\" {1}", ((Text)c).text.Replace("\r\n", " ").Replace("\n", " "), ((Text)c).color);
                else if (c is Button) text.Append(((Button)c).interactable ? " | button" : " | button (disabled)");
                else if (c is InputField) text.AppendFormat(" | input \"{0}\"", ((InputField)c).text);
                else if (c is Dropdown)
                {
                    var d = (Dropdown)c;
                    text.AppendFormat(" | dropdown [{0}] {1}", string.Join(", ", d.options.Select(o => o.text)), d.value);
                }
                else if (c is Image)
                {
                    var image = (Image)c;
                    text.AppendFormat(" | image {0}{1}{2}", image.color, image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00") : "", image.sprite != null ? " " + image.sprite.name : "");
                }
                else if (c is MonoBehaviour) text.Append(" (" + c.GetType().Name + ")");
            }
            text.Append('\n');
        }
        return text.ToString();
    }
}
