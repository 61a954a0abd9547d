/*
 * Logs user actions as semicolon-separated lines, one text file per day, and uploads the recent
 * ones periodically. The Register methods append lines. Setup creates the Stats folder and starts
 * SendStats, which scans the daily files and keeps lines newer than the last successful send
 * stored in the registry. It converts those lines to a compact coded form, posts them, and
 * schedules itself again after three hours. Two line layouts are read back: one with the timestamp
 * first and one with the timestamp in the second field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class StatisticModule : MonoBehaviour, IModule
{
    private const string statUrlBase = "https://api.stats.example/install/{0}/stats";

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        // The folder must exist before SendStats lists it and before any writer appends to it.
        Directory.CreateDirectory(Path.GetDirectoryName(GetFilePath()));
        StartCoroutine(SendStats());
        yield break;
    }

    public void UpdateModule()
    {
    }

    public void Activate()
    {
    }

    public void Deactivate()
    {
    }

    public bool SetMode(int pMode)
    {
        return true;
    }

    public void RegisterConsultation(string url)
    {
        RegisterUserAction(url, "consultation");
    }

    public void RegisterSimulation(string url)
    {
        RegisterUserAction(url, "simulation");
    }

    public void RegisterMail(string url)
    {
        RegisterUserAction(url, "mail");
    }

    public void RegisterEvent(string eventName)
    {
        // Event lines leave the node, URL and content fields empty and store the event name in the
        // name field.
        string lLine = $"{Guid.NewGuid()};{DateTime.Now.ToString("yyyy/MM/dd-HH:mm:ss")};{""};{""};{""};{"event"};{eventName};{""};{""}";
        using (StreamWriter writer = new StreamWriter(GetFilePath(), true))
        {
            writer.WriteLine(lLine);
        }
    }

    /// <summary>
    /// Line layout: id; timestamp; node id; content id; url; action; name; content type; snap id.
    /// An unknown URL is still logged, with empty ids and content type "Menu".
    /// </summary>
    private void RegisterUserAction(string url, string actionTypeIdentifier){
        string lActionName = "";
        DataNode lNode = DataManager.GetInstance().GetNode(url);
        string lNodeId = "";
        string lNewNodeId = "";
        string lSnapId = "";
        string lContentType = "Menu";
        if(lNode != null){
            lActionName = lNode.Name;
            lNodeId = lNode.Id;
            lNewNodeId = (string)lNode.ContentNode["id"];
            lSnapId = lNode.SnapId;

            // Any template containing "Fiche" marks the content as Fiche, which GetMenuTypeV2
            // later maps to "3".
            if(lNode.Behaviour.MainTemplate.Contains("Fiche"))
                lContentType = "Fiche";
        }

        string lLine = $"{Guid.NewGuid()};{DateTime.Now.ToString("yyyy/MM/dd-HH:mm:ss")};{lNodeId};{lNewNodeId};{url};{actionTypeIdentifier};{lActionName};{lContentType};{lSnapId}";
        using (StreamWriter writer = new StreamWriter(GetFilePath(), true))
        {
            writer.WriteLine(lLine);
        }
    }

    public void RegisterSatisfactionClient(string questionId, int note)
    {
        string lActionName = note.ToString();
        string lInstallKey = UtilsProd.GetKey(UtilsProd.RegistryKeys.InstallKey, "Software\\Evlarel\\Kelmis");

        if(String.IsNullOrEmpty(lInstallKey))
            return;

        string lNodeId = "";
        // The part of the install key before the first '/' fills the first field instead of a
        // random id. SendStats reads the timestamp from the second field either way.
        if(lInstallKey.Contains('/'))
            lNodeId = lInstallKey.Split('/')[0];

        string lNewNodeId = "";

        string lLine = $"{lNodeId};{DateTime.Now.ToString("yyyy/MM/dd-HH:mm:ss")};{questionId};{questionId};{""};{"satisfaction"};{lActionName};{""};{lNewNodeId}";
        using (StreamWriter writer = new StreamWriter(GetFilePath(), true))
        {
            writer.WriteLine(lLine);
        }
    }

    private string GetFilePath()
    {
        string lRoot = Directory.GetCurrentDirectory();
        if (UtilsProd.IsProduction())
            lRoot = Directory.GetParent(Directory.GetCurrentDirectory()).FullName;

        // One file per day, named by the current date, under Stats in the working directory, or in
        // its parent in production.
        return Path.Combine(lRoot, "Stats", "stats_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
    }

    public void UpdateLanguage()
    {
    }

    public IEnumerator SendStats()
    {
        string lLastTimeSend = UtilsProd.GetKey(UtilsProd.RegistryKeys.LastStatsSend, "Software\\Evlarel\\Kelmis");
        string lSendTime = DateTime.Now.ToString("yyyy/MM/dd-HH:mm:ss");

        DateTime lLastSendDate;
        // A missing or unreadable send time falls back to one day after DateTime.MinValue, so
        // AddDays(-1) below stays in range and every file qualifies.
        if (String.IsNullOrEmpty(lLastTimeSend))
            lLastSendDate = DateTime.MinValue.AddDays(1);
        else if (!DateTime.TryParseExact(lLastTimeSend, "yyyy/MM/dd-HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out lLastSendDate))
            lLastSendDate = DateTime.MinValue.AddDays(1);

        string[] lFilesPaths = Directory.GetFiles(Path.GetDirectoryName(GetFilePath()));
        List<string> lStats = new List<string>();
        for(int i=0;i < lFilesPaths.Length; i++)
        {
            // Files dated up to a day before the last send are reread. The line-level check lDate
            // > lLastSendDate then drops lines already sent.
            if (DateTime.TryParseExact(Path.GetFileNameWithoutExtension(lFilesPaths[i]).Replace("stats_", ""), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lFileDate) && lFileDate >= lLastSendDate.AddDays(-1))
            { 
                string[] lLines = File.ReadAllLines(lFilesPaths[i]);

                foreach (string lLine in lLines)
                {
                    string[] lValues = lLine.Split(';');
                    // First layout: timestamp in field 0 and more than six fields. The output
                    // keeps field 1, URL field 3, action field 4 and name field 5, and ends with
                    // 0.
                    if (DateTime.TryParseExact(lValues[0], "yyyy/MM/dd-HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lDate) && lValues.Length > 6 && lDate > lLastSendDate)
                    {
                        lStats.Add($"{lValues[0]};{lValues[1]};{GetMenuType(lValues[3], lValues[4])};{GetContentType(lValues[4])};{lValues[3]};{lValues[5]};0");
                    }else if(lValues.Length >= 9 && DateTime.TryParseExact(lValues[1], "yyyy/MM/dd-HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out lDate) && lDate > lLastSendDate)
                    {
                        // Second layout: timestamp in field 1. For example, a simulation on a
                        // Fiche produces menu code "3" and content code "2", followed by the URL,
                        // name and snap id.
                        lStats.Add($"{lValues[1]};{lValues[2]};{GetMenuTypeV2(lValues[4], lValues[5], lValues[7])};{GetContentType(lValues[5])};{lValues[4]};{lValues[6]};{lValues[8]}");
                    }
                }
            }

        }

        if (lStats.Count > 0)
        {
            string lUrl = "";
            if (UtilsProd.IsProduction())
                lUrl = string.Format(statUrlBase, UtilsProd.GetKey(UtilsProd.RegistryKeys.InstallKey, "Software\\Evlarel\\Kelmis"));

            string lEntry = "";
            for (int i = 0; i < lStats.Count; i++)
            {
                if (i != 0)
                    lEntry += "\n";
                lEntry += lStats[i];
            }
            // A copy of the batch is also written to testStats.csv in the working directory before
            // the upload.
            File.WriteAllText("testStats.csv", lEntry);

            WWWForm lForm = new WWWForm();
            lForm.AddField("data", lEntry);

            using UnityWebRequest lRequest = UnityWebRequest.Post(lUrl, lForm);

            Debug.Log("send to : " + lUrl + " -> " + lForm);
            yield return lRequest.SendWebRequest();

            if (lRequest.result == UnityWebRequest.Result.Success)
            {
                Debug.Log("stats send");
                // Saved only on success, and with the time taken before the scan, so lines logged
                // during the upload are picked up in the next round.
                UtilsProd.SetKey(UtilsProd.RegistryKeys.LastStatsSend, lSendTime, "Software\\Evlarel\\Kelmis");
            }
            else
            {
                Debug.LogError("fail : " + lRequest.downloadHandler.text);
            }
        }

        // Waits 10800 seconds, then starts a fresh run of this coroutine.
        yield return new WaitForSeconds(3*60*60);
        StartCoroutine(SendStats());
    }

    private string GetMenuType(string url, string type)
    {
        if (type == "event")
            return "";

        if (url == "/" || url == "" || url == "/home" || url == "/office")
            return "home";

        List<string> lFicheTypes = new List<string>();
        lFicheTypes.Add("FicheRando");
        lFicheTypes.Add("FicheServiceBase");
        lFicheTypes.Add("FicheCircuit");
        lFicheTypes.Add("FicheDirection");
        lFicheTypes.Add("FicheStatique");
        lFicheTypes.Add("AlbFicheRando");
        lFicheTypes.Add("AlbFicheService");
        lFicheTypes.Add("AlbMobGTFSFiche");
        lFicheTypes.Add("DptFicheRando");
        lFicheTypes.Add("DptFicheService");

        DataNode lNode = DataManager.GetInstance().GetNode(url);
        if (lNode != null && lFicheTypes.Contains(lNode.Behaviour.MainTemplate))
            return "fiche";

        // Counts underscores in the last path segment; "/a/b_c_d" has two and counts as fiche.
        var lUnderscoreCount = url.Substring(url.LastIndexOf('/')).Count(c => c == '_');
        if (lUnderscoreCount == 2)
            return "fiche";
        return "item";
    }

    private string GetMenuTypeV2(string path_url, string action, string type)
    {
        if (action == "satisfaction")
            return "4";

        if (action == "event")
            return "";

        if (path_url == "/" || path_url == "" || path_url == "/home" || path_url == "/office")
            return "1";

        if (type == "Fiche")
            return "3";

        return "2";
    }

    private string GetContentType(string value)
    {
        switch (value)
        {
            case "event":
                return "1";
            case "simulation":
                return "2";
            case "consultation":
                return "3";
            case "mail":
                return "4";
            case "satisfaction":
                return "5";
            default:
                // Unknown actions map to "3", the same code as consultation.
                return "3";
        }
    }
}
