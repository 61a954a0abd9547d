/*
 * Coroutine that sends an HTTP request with the configured key in two headers, polls every half
 * second until it is done, then reports to the callback.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;


    public class WebRequestUtils
    {
        public static IEnumerator SendRequest(string pUrl, string pRequestType = UnityWebRequest.kHttpVerbGET, string pData = "",
            System.Action<bool, string> pCallBack = null)
        {
            using (UnityWebRequest request = new UnityWebRequest(pUrl, pRequestType))
            {
                request.downloadHandler = new DownloadHandlerBuffer();
                // Body and JSON content type are added only for a non-empty pData, so default GET
                // calls send neither.
                if (pData != "")
                {
                    Debug.Log(pData);
                    byte[] data = Encoding.UTF8.GetBytes(pData);
                    request.uploadHandler = new UploadHandlerRaw(data);
                    request.SetRequestHeader("Content-Type", "application/json");
                }
                request.SetRequestHeader("apiKey", Config.Modules.Mobility.Mobility_IS_Key);
                request.SetRequestHeader("key", Config.Modules.Mobility.Mobility_IS_Key);

                UnityWebRequestAsyncOperation lOp = request.SendWebRequest();

                // One WaitForSeconds instance is reused for every poll.
                var lWaitHalf = new WaitForSeconds(.5f);
                while (!lOp.isDone)
                {
                    Debug.Log("Requesting : " + pUrl);
                    yield return lWaitHalf;
                }

                // First argument is true on failure, not success; the response text is passed
                // either way.
                pCallBack?.Invoke(request.result != UnityWebRequest.Result.Success, request.downloadHandler.text);

            }
        }
    }
