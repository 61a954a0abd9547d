/*
 * Keeps an OPEN, CLOSE or SOON state per identifier, built from text fetched at the URLs that
 * Config.Flux supplies. Setup starts a download loop: it requests each URL in turn, parses each
 * successful response into the shared dictionary, waits ten minutes and then restarts itself.
 * Callers read states through GetInfoIfExists; the other interface methods do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Serialization;

public class OpenCloseModule : MonoBehaviour, IModule
{
    public enum OpenState { OPEN, CLOSE, SOON };
    /// <summary>
    /// Later downloads overwrite an identifier's state; entries are never removed.
    /// </summary>
    Dictionary<string, OpenState> mInfosDic = new Dictionary<string, OpenState>();

    //Setup
    [FormerlySerializedAs("AreDataAlaivable")]
    public bool AreDataAvailable = true;

    /// <summary>
    /// Accepts any mode and always reports success.
    /// </summary>
    public bool SetMode(int i)
    {
        return true;
    }

    public void UpdateModule()
    {
    }

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        StartCoroutine(DownloadInfo());
        yield break;
    }

    /// <summary>
    /// A null, empty or unknown id returns false with result left at CLOSE.
    /// </summary>
    public bool GetInfoIfExists(string id, out OpenState result)
    {
        result = OpenState.CLOSE;
        if(string.IsNullOrEmpty(id))
            return false;

        if (mInfosDic.ContainsKey(id))
        {
            result = this.mInfosDic[id];
            return true; 
        }
        else
        {
            return false;
        }

    }

    IEnumerator DownloadInfo()
    {
        List<string> lList = Config.Flux.GetOpenCloseUrl();

        // Set once per pass from the URL count alone, not from whether any request succeeds.
        AreDataAvailable = lList.Count > 0;
            
        for (int i =0; i < lList.Count; ++i)
        {
            var lWWW = UnityEngine.Networking.UnityWebRequest.Get(lList[i]);
            yield return lWWW.SendWebRequest();

            if (lWWW.error == null)
            {

                UpdateOpen(lWWW.downloadHandler.text);
            }
            else
            {
                Debug.LogError($"Error with url : {lList[i]} (Error : {lWWW.error})");
            }
        }

        // Waits 600 seconds (ten minutes) and then starts a fresh pass as a new coroutine.
        yield return new WaitForSeconds(600);
        StartCoroutine(DownloadInfo());
    }

    public void Activate()
    {
    }

    public void Deactivate()
    {
    }

    /// <summary>
    /// A flat split rather than a JSON parse: braces are removed, the text is split on commas, and
    /// each part is split on colons after quotes and line breaks are dropped. Only parts with
    /// exactly two pieces are kept. Example: {"a":"open","b":"x"} gives a = OPEN and b = CLOSE; a
    /// value that contains a colon is skipped.
    /// </summary>
    void UpdateOpen(string text)
    {
        text = DecodeEncodedNonAsciiCharacters(text);
        try
        {
            string lText = DecodeEncodedNonAsciiCharacters(text);
            lText = lText.Replace("{", "");
            lText = lText.Replace("}", "");

            string[] lList = lText.Split(',');
            foreach(string l in lList)
            {
                string[] lValues = Array.ConvertAll(l.Replace("\"", "").Replace("\n","").Replace("\r","").Split(':'), v => v.Trim());

                if (lValues.Length != 2)
                    continue;

                if(!mInfosDic.ContainsKey(lValues[0]))
                    mInfosDic.Add(lValues[0], OpenState.CLOSE);

                // Matching ignores case; any value not listed sets CLOSE.
                switch (lValues[1].ToLowerInvariant())
                {
                    case "true":
                    case "ouverte":
                    case "ouvert":
                    case "open":
                        mInfosDic[lValues[0]] = OpenState.OPEN;
                        break;
                    case "enprevision":
                    case "en prevision":
                    case "soon":
                    case "en cours":
                        mInfosDic[lValues[0]] = OpenState.SOON;
                        break;
                    default:
                        mInfosDic[lValues[0]] = OpenState.CLOSE;
                        break;
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    static string DecodeEncodedNonAsciiCharacters(string value)
    {
        return Regex.Replace(
            value,
            @"\\u(?<Value>[a-zA-Z0-9]{4})",
            m => ((char)int.Parse(m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString());
    }

    public void UpdateLanguage()
    {
    }
}
