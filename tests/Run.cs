using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the app as the start example does, in a working folder of its own, and keeps the errors it logs.
public sealed class Run : IDisposable
{
    public static readonly string Root = FindRoot();
    // One folder for the test process: the program's singletons (MediaManager) keep the paths they made in it.
    static readonly string ProcessDir = Path.Combine(Path.GetTempPath(), "kiosk-test-" + Guid.NewGuid().ToString("N"));
    public readonly string WorkDir = ProcessDir;
    public readonly List<string> Errors = new List<string>();
    public BaseApplication App;

    public Run(string appClass = "ValvovoApp")
    {
        EngineLoop.Reset();
        Directory.CreateDirectory(Path.Combine(WorkDir, "Media"));
        Directory.SetCurrentDirectory(WorkDir);
        Application.SetDataPath(Path.Combine(Root, "Assets"));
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
        Application.logMessageReceived -= OnLog;
        EngineLoop.Reset();
        Directory.SetCurrentDirectory(Root);
        Directory.Delete(WorkDir, true);
    }
}
