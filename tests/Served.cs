using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The server stand-in on port 5443 (the settings' port) serving a content folder that the test writes, with its
// mail sink on port 2525 writing to the folder's mails/, and the app of a template started on it as the start
// example starts it.
public class Served : IDisposable
{
    public readonly Run Run;
    /// <summary>
    /// A fresh folder for each instance, so tests never share content; Dispose deletes it.
    /// </summary>
    public readonly string Content = Path.Combine(Path.GetTempPath(), "kiosk-content-" + Guid.NewGuid().ToString("N"));
    readonly Process mServer;

    // pFiles: path in the content folder → text; pSettings: keys of the template's settings that the test sets (a
    // JSON object); the app waits until it has loaded.
    public Served(Dictionary<string, string> pFiles, string pAppClass = "ValvovoApp", string pSettings = null)
    {
        foreach (KeyValuePair<string, string> lFile in pFiles)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Content, lFile.Key)));
            File.WriteAllText(Path.Combine(Content, lFile.Key), lFile.Value);
        }
        // The first file doubles as the readiness probe, so pFiles must not be empty: First()
        // throws on an empty dictionary.
        string lProbe = pFiles.Keys.First();
        mServer = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(Run.Root, "stubs/Server/bin/Debug/net10.0/Server.dll") + "\" \"" + Content + "\" 5443 2525") { RedirectStandardOutput = true, WorkingDirectory = Content });
        mServer.BeginOutputReadLine();
        // Ready when it serves this content (another server may hold the port).
        using (HttpClient lClient = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (m, c, ch, e) => true }))
        {
            // The body must equal the file, so a leftover server on the port does not pass. Any
            // certificate is accepted. No engine frames run because the app does not exist yet.
            // .Result wraps request failures in AggregateException.
            Assert.True(Wait(() => { try { return lClient.GetStringAsync("https://127.0.0.1:5443/" + lProbe).Result == pFiles[lProbe]; } catch (AggregateException) { return false; } }, false));
        }
        Run = new Run(pAppClass);
        if (pSettings != null)
        {
            // The template is named after the app class, e.g. "ValvovoApp" gives "valvovo.json".
            // Without one, the work dir's config.json is the base.
            string lTemplate = Path.Combine(Run.Root, "Assets/StreamingAssets/config", pAppClass.Replace("App", "").ToLowerInvariant() + ".json");
            JSONNode lSettings = JSON.Parse(File.ReadAllText(File.Exists(lTemplate) ? lTemplate : Path.Combine(Run.WorkDir, "config.json")));
            JSONNode lKeys = JSON.Parse(pSettings);
            foreach (string lKey in lKeys.Keys)
            {
                // Each given key replaces the whole value; keys not given keep the template's.
                lSettings[lKey] = lKeys[lKey];
            }
            File.WriteAllText(Path.Combine(Run.WorkDir, "config.json"), lSettings.ToString());
            // Reloaded so the already started app reads the written settings.
            Config.ChangeConfiguration(Path.Combine(Run.WorkDir, "config.json"));
        }
        // Loaded means the menu manager exists and lastInteractionTime has left float.MaxValue.
        Assert.True(Wait(() => Run.App.MenuMgr != null && Run.App.MenuMgr.lastInteractionTime != float.MaxValue));
    }

    // A flux node in the form the content has.
    public static string Node(string pId, string pName, string pMain, string pItem, string pContent, string pChildren, string pModules = "")
    {
        // The arguments go in raw: pContent, pModules and pChildren are JSON fragments, and the
        // other strings must not contain quotes.
        return "{ \"id\": \"" + pId + "\", \"name\": \"" + pName + "\", \"behaviour\": { \"main\": \"" + pMain + "\", \"menu_item\": \"" + pItem
            + "\", \"style\": \"default\" }, \"content\": { " + pContent + " }, \"modules\": { " + pModules + " }, \"menu\": [" + pChildren + "] }";
    }

    // Frames run until the condition holds, at most 20 s of wall clock (downloads end in later frames).
    public static bool Wait(Func<bool> pCondition, bool pFrames = true)
    {
        // Times out with false rather than throwing, so callers decide with Assert.
        Stopwatch lWatch = Stopwatch.StartNew();
        while (!pCondition())
        {
            if (lWatch.Elapsed.TotalSeconds > 20)
            {
                return false;
            }
            if (pFrames)
            {
                EngineLoop.RunFrame();
            }
            else
            {
                System.Threading.Thread.Sleep(50);
            }
        }
        return true;
    }

    public string Url => Run.App.MenuMgr.CurrentUrl;

    // A click on the active object that shows this text, as the user's touch; then the navigation runs.
    public void Click(string pText)
    {
        // Exact text match on an active Text only; First throws when none shows it.
        Text lText = UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.isActiveAndEnabled && t.text == pText);
        // ExecuteHierarchy hands the click to the nearest parent with a click handler, as a touch
        // on the label would.
        ExecuteEvents.ExecuteHierarchy(lText.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        EngineLoop.RunFrames(60);
    }

    public void Go(string pUrl)
    {
        Run.App.MenuMgr.NavigateTo(pUrl);
        // Then 60 more frames (a second at 60 per second) for the page to settle.
        Assert.True(Wait(() => Url == pUrl));
        EngineLoop.RunFrames(60);
    }

    public string Show => global::Kiosk.Execute("show");

    public void Dispose()
    {
        // The app goes first. The server is killed and awaited so its files are released before
        // the folder is deleted.
        Run.Dispose();
        mServer.Kill();
        mServer.WaitForExit();
        Directory.Delete(Content, true);
    }
}
