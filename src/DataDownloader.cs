/*
 * Downloads run one at a time. Each file name carries the language and the url's position in the
 * configured list, and GetFluxFiles rebuilds the same names from the configuration to find what
 * Setup wrote. Progress goes to LoadingManager: each language gets an equal share and the styles
 * get the last one.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

// Télécharge les flux de chaque langue et les styles de la configuration dans le dossier Data, à côté du dossier Media.
// Un fichier qui n'a pas pu être téléchargé garde sa dernière version.
public static class DataDownloader
{
    static string DataFolder
    {
        // This is the parent of the Media folder plus "Data": a media folder /x/Media gives
        // /x/Data.
        get { return Path.Combine(Path.GetDirectoryName(MediaManager.GetInstance().MediaFolder), "Data"); }
    }

    public static IEnumerator Setup()
    {
        Directory.CreateDirectory(DataFolder);
        List<string> lLanguages = Config.Flux.GetLanguages();
        for (int i = 0; i < lLanguages.Count; i++)
        {
            List<string> lUrls = Config.Flux.GetDataUrl(lLanguages[i]);
            for (int j = 0; j < lUrls.Count; j++)
            {
                yield return Download(lUrls[j], Path.Combine(DataFolder, "flux_" + lLanguages[i] + "_" + j + ".json"));
            }
            // With two languages the bar reads 1/3, then 2/3, and 1 once the styles are done.
            LoadingManager.SetSecondCompletion((i + 1f) / (lLanguages.Count + 1));
        }

        List<string> lStyles = Config.Styles();
        for (int i = 0; i < lStyles.Count; i++)
        {
            string lPath = Path.Combine(DataFolder, "styles_" + i + ".json");
            yield return Download(lStyles[i], lPath);
            // Each style is loaded right after its download attempt, from whatever file is then at
            // that path.
            Style.LoadStyleFromModule(lPath);
        }
        LoadingManager.SetSecondCompletion(1);
    }

    public static List<string> GetFluxFiles(string pLanguage)
    {
        List<string> lFiles = new List<string>();
        int lCount = Config.Flux.GetDataUrl(pLanguage).Count;
        for (int i = 0; i < lCount; i++)
        {
            string lPath = Path.Combine(DataFolder, "flux_" + pLanguage + "_" + i + ".json");
            // Only existing files are returned, so a url never downloaded leaves a gap rather than
            // an error.
            if (File.Exists(lPath))
            {
                lFiles.Add(lPath);
            }
        }
        return lFiles;
    }

    static IEnumerator Download(string pUrl, string pPath)
    {
        using (UnityWebRequest lRequest = UnityWebRequest.Get(pUrl))
        {
            yield return lRequest.SendWebRequest();
            if (lRequest.result == UnityWebRequest.Result.Success)
            {
                // Only a successful response overwrites the file; the using block disposes the
                // request in both cases.
                File.WriteAllText(pPath, lRequest.downloadHandler.text);
                Debug.Log("Téléchargé : " + pUrl);
            }
            else
            {
                Debug.LogError("Échec du téléchargement de " + pUrl + " : " + lRequest.error);
            }
        }
    }
}
