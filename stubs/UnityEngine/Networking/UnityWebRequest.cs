// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): HTTP(S) over one HttpClient and file:// reads, seen in a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        public const string kHttpVerbGET = "GET";

        // The server stand-in makes a self-signed certificate: any certificate is accepted from the loopback address.
        static readonly HttpClient Client = new HttpClient(new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) =>
                errors == SslPolicyErrors.None || request.RequestUri.IsLoopback
        });

        readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly CancellationTokenSource mCancel = new CancellationTokenSource();
        // Written by the background task; Poll publishes them on the main thread.
        Result mResult;
        string mError;
        long mCode;
        byte[] mBody;
        int mSendFrame;
        Task mTask;

        public UnityWebRequest(string url, string method = kHttpVerbGET)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => Poll();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST")
            {
                downloadHandler = new DownloadHandlerBuffer(),
                uploadHandler = new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] }
            };
        }

        public void SetRequestHeader(string name, string value)
        {
            mHeaders[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call starts another background task over the same fields; Unity throws an
            // InvalidOperationException when a request is sent twice.
            mSendFrame = Time.frameCount;
            mTask = Task.Run(Run);
            return new UnityWebRequestAsyncOperation(this);
        }

        public void Dispose()
        {
            // Only cancels a pending send; Unity also aborts the request and by default disposes
            // its download and upload handlers.
            mCancel.Cancel();
        }

        // "file:///a/b" and "file://a/b" give "/a/b" and "a/b"; anything else is returned as is.
        internal static string FilePath(string url)
        {
            return url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
        }

        // A request completes in the frame after it was sent: the loop waits for it there, so that the number of
        // frames (and Time.time) does not depend on the network's speed.
        internal bool Poll()
        {
            if (result == Result.InProgress && mTask != null && Time.frameCount > mSendFrame)
            {
                mTask.Wait();
                responseCode = mCode;
                error = mError;
                downloadHandler?.Publish(mBody);
                result = mResult;
            }
            return result != Result.InProgress;
        }

        async Task Run()
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    using (var file = File.OpenRead(FilePath(url)))
                    {
                        Receive(file);
                    }
                }
                else
                {
                    using (var response = await Client.SendAsync(BuildRequest(), mCancel.Token))
                    {
                        mCode = (long)response.StatusCode;
                        if (mCode >= 400)
                        {
                            mResult = Result.ProtocolError;
                            mError = "HTTP/" + response.Version + " " + mCode + " " + response.ReasonPhrase;
                        }
                        Receive(await response.Content.ReadAsStreamAsync());
                    }
                }
            }
            catch (Exception e)
            {
                mResult = Result.ConnectionError;
                mError = e.Message;
            }
            if (mResult == Result.InProgress)
            {
                mResult = Result.Success;
            }
        }

        HttpRequestMessage BuildRequest()
        {
            var request = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null)
            {
                request.Content = new ByteArrayContent(uploadHandler.data);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
            }
            foreach (var header in mHeaders)
            {
                // Content headers (Content-Type) go on the body and replace the upload handler's.
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                {
                    request.Content.Headers.Remove(header.Key);
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return request;
        }

        void Receive(Stream body)
        {
            try
            {
                mBody = downloadHandler?.Receive(body);
            }
            catch (Exception e)
            {
                mResult = Result.DataProcessingError;
                mError = e.Message;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; }
        public override bool isDone => webRequest.Poll();
    }
}
