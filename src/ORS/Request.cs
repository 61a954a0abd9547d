/*
 * Shared helpers for the ORS classes. Coordinates turns points into a JSON array of [x, y] pairs.
 * Post sends a JSON body to the configured server, writes the answer to the cache file and hands
 * it to the caller's reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

namespace ORS
{
    // Une requête à openrouteservice (adresse ors_url des réglages) : les points en [longitude, latitude], la réponse
    // gardée dans le fichier de cache puis lue
    static class Request
    {
        public static JSONArray Coordinates(List<Vector2> pPoints)
        {
            JSONArray lCoordinates = new JSONArray();
            foreach (Vector2 lPoint in pPoints)
            {
                JSONArray lCoord = new JSONArray();
                lCoord.Add(lPoint.x);
                lCoord.Add(lPoint.y);
                lCoordinates.Add(lCoord);
            }
            return lCoordinates;
        }

        public static IEnumerator Post(string pService, string pBody, string pCacheFile, string pError, Action<string> pRead)
        {
            // Forces https and removes trailing slashes so the service path, which starts with a
            // slash, joins with exactly one.
            string lUrl = Config.Modules.ORS_Url.Replace("http:", "https:").TrimEnd('/') + pService;
            yield return WebRequestUtils.SendRequest(lUrl, "POST", pBody, (error, text) =>
            {
                if (error)
                {
                    // On error the cache file is left untouched and pRead is never called, so the
                    // caller's results keep their defaults.
                    Debug.LogError(pError + text);
                    return;
                }
                // The file is written before pRead runs.
                File.WriteAllText(pCacheFile, text);
                pRead(text);
            });
        }
    }
}
