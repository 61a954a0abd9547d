using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the app as the start example does, in a working folder of its own, and keeps the errors it logs.
public sealed class Run : IDisposable
{
    public static readonly string Root = FindRoot();
    /// <summary>
    /// A GUID gives each run a folder of its own.
    /// </summary>
    public readonly string WorkDir = Path.Combine(Path.GetTempPath(), "kiosk-test-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Errors = new List<string>();
    public BaseApplication App;

    public Run(string appClass = "ValvovoApp")
    {
        EngineLoop.Reset();
        // The program's own statics, as a fresh process has them, with the settings of config.json.
        Directory.CreateDirectory(WorkDir);
        // The tests' contents have no compass image: the rotator that the Valvovo settings turn on stays off.
        JSONNode lSettings = JSON.Parse(File.ReadAllText(Path.Combine(Root, "Assets/StreamingAssets/config/config.json")));
        lSettings["RotatorModule"] = false;
        File.WriteAllText(Path.Combine(WorkDir, "config.json"), lSettings.ToString());
        // The copy is read, not the program's own config.json.
        Config.ChangeConfiguration(Path.Combine(WorkDir, "config.json"));
        Style.Reset();
        DataManager.GetInstance().Reset();
        // These singletons are found by the private field name "mInstance". If that field is
        // renamed, GetField gives null and SetValue throws.
        typeof(MediaManager).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(LanguageManager).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // The GTFS tables, static lists that each start fills.
        foreach (Type lTable in typeof(GTFSModule).GetNestedTypes())
        {
            foreach (FieldInfo lField in lTable.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
            {
                (lField.GetValue(null) as System.Collections.IList)?.Clear();
                (lField.GetValue(null) as System.Collections.IDictionary)?.Clear();
            }
        }
        // Relative paths the app writes land in the working folder.
        Directory.SetCurrentDirectory(WorkDir);
        Application.SetDataPath(Path.Combine(Root, "Assets"));
        // Subscribed before the launch, so exceptions during the start are kept too.
        Application.logMessageReceived += OnLog;
        App = Kiosk.Launch(appClass);
    }

    void OnLog(string message, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            Errors.Add(message + "\n" + stackTrace);
        }
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Program.slnx")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    public void Dispose()
    {
        // The event is static: left subscribed, it would keep filling this run's list.
        Application.logMessageReceived -= OnLog;
        EngineLoop.Reset();
        // The folder is left before it is deleted, since on Windows a current directory cannot be
        // deleted.
        Directory.SetCurrentDirectory(Root);
        Directory.Delete(WorkDir, true);
    }
}
