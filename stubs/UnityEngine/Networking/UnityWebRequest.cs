// Stand-in for UnityEngine.Networking.UnityWebRequest (UnityEngine.UnityWebRequestModule). A real request
// through .NET (see WebTransfer): the transfer runs on a worker thread, and the frame loop hands what arrived
// to the download handler and finishes the request and its UnityWebRequestAsyncOperation, on the main thread.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// This enum and the result property are internal here; Unity makes both public, as
        /// UnityWebRequest.Result and UnityWebRequest.result, with these same member values.
        /// </summary>
        internal enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            DataProcessingError = 4,
        }

        /// <summary>
        /// These verb constants are internal in this stub, while Unity declares kHttpVerbGET,
        /// kHttpVerbHEAD and its other verbs as public constants.
        /// </summary>
        internal const string kHttpVerbGET = "GET";
        internal const string kHttpVerbHEAD = "HEAD";

        // The requests sent and not yet finished, which the frame loop advances.
        private static readonly List<UnityWebRequest> inFlight = new List<UnityWebRequest>();

        private string m_Url;
        private WebTransfer transfer;
        private UnityWebRequestAsyncOperation operation;
        private Dictionary<string, string> responseHeaders;
        private bool sent;

        public UnityWebRequest()
        {
            method = kHttpVerbGET;
        }

        public UnityWebRequest(string url) : this()
        {
            this.url = url;
        }

        public UnityWebRequest(string url, string method) : this(url)
        {
            this.method = method;
        }

        public string url
        {
            get { return m_Url; }
            set
            {
                CheckNotSent();
                m_Url = value;
            }
        }

        /// <summary>
        /// Here the verb is fixed by the constructor and can be read only inside the assembly,
        /// whereas Unity's method is a public property that can be set until the request is sent.
        /// </summary>
        internal string method { get; private set; }

        public DownloadHandler downloadHandler { get; set; }

        public bool isDone { get; private set; }

        internal Result result { get; private set; }

        public string error { get; private set; }

        public bool isNetworkError
        {
            get { return result == Result.ConnectionError; }
        }

        public bool isHttpError
        {
            get { return result == Result.ProtocolError; }
        }

        // -1 until a response has arrived.
        internal long responseCode { get; private set; } = -1;

        public ulong downloadedBytes { get; private set; }

        // The body length the response announced; -1 while unknown.
        internal long contentLength { get; private set; } = -1;

        public float downloadProgress
        {
            get
            {
                if (isDone)
                {
                    return 1f;
                }
                if (!sent)
                {
                    return 0f;
                }
                if (downloadHandler != null)
                {
                    return downloadHandler.GetProgress();
                }
                return contentLength > 0 ? Mathf.Clamp01((float)((double)downloadedBytes / contentLength)) : 0f;
            }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Head(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbHEAD);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            CheckNotSent();
            if (string.IsNullOrEmpty(m_Url))
            {
                throw new InvalidOperationException("UnityWebRequest has no URL set");
            }
            sent = true;
            operation = new UnityWebRequestAsyncOperation(this);
            if (downloadHandler != null)
            {
                downloadHandler.owner = this;
            }
            transfer = new WebTransfer(m_Url, method);
            lock (inFlight)
            {
                inFlight.Add(this);
            }
            transfer.Start();
            FrameDriver.Ensure();
            return operation;
        }

        public string GetResponseHeader(string name)
        {
            if (responseHeaders == null || name == null)
            {
                return null;
            }
            return responseHeaders.TryGetValue(name, out string value) ? value : null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return responseHeaders == null ? null : new Dictionary<string, string>(responseHeaders, StringComparer.OrdinalIgnoreCase);
        }

        // Stops a request in progress: it ends at once as a connection error "Request aborted"; its
        // operation completes in the next frame.
        public void Abort()
        {
            if (!sent || isDone)
            {
                return;
            }
            transfer.Abort();
            Finish(Result.ConnectionError, "Request aborted");
        }

        public void Dispose()
        {
            Abort();
            // The download handler is disposed every time here, whereas Unity disposes it only
            // while disposeDownloadHandlerOnDispose is true, which is its default.
            downloadHandler?.Dispose();
        }

        private void CheckNotSent()
        {
            if (sent)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its state cannot be changed");
            }
        }

        // Hands on what the transfer received; returns false once the request is finished.
        private bool Advance()
        {
            foreach (WebTransfer.Event e in transfer.Take())
            {
                if (isDone)
                {
                    break;
                }
                switch (e.kind)
                {
                    case WebTransfer.Kind.Headers:
                        responseCode = e.responseCode;
                        responseHeaders = e.headers;
                        contentLength = e.contentLength;
                        if (contentLength >= 0)
                        {
                            downloadHandler?.ReceiveContentLengthHeader((ulong)contentLength);
                        }
                        break;
                    case WebTransfer.Kind.Data:
                        downloadedBytes += (ulong)e.data.Length;
                        if (downloadHandler != null && !downloadHandler.ReceiveData(e.data, e.data.Length))
                        {
                            Abort();
                        }
                        break;
                    case WebTransfer.Kind.Done:
                        if (e.error != null)
                        {
                            Finish(Result.ConnectionError, e.error);
                        }
                        else
                        {
                            if (downloadHandler != null)
                            {
                                downloadHandler.CompleteContent();
                                downloadHandler.isDone = true;
                            }
                            if (responseCode >= 400)
                            {
                                Finish(Result.ProtocolError, "HTTP/1.1 " + responseCode + " " + ReasonPhrase(responseCode));
                            }
                            else
                            {
                                Finish(Result.Success, null);
                            }
                        }
                        break;
                }
            }
            return !isDone;
        }

        private void Finish(Result result, string error)
        {
            this.result = result;
            this.error = error;
            isDone = true;
            downloadHandler?.Close();
        }

        private static string ReasonPhrase(long code)
        {
            string phrase = ((System.Net.HttpStatusCode)(int)code).ToString();
            if (phrase == code.ToString())
            {
                return "Error";
            }
            // "NotFound" -> "Not Found"
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < phrase.Length; i++)
            {
                if (i > 0 && char.IsUpper(phrase[i]))
                {
                    sb.Append(' ');
                }
                sb.Append(phrase[i]);
            }
            return sb.ToString();
        }

        // Run once a frame by the frame loop: advances every request in flight.
        internal static void AdvanceAll()
        {
            UnityWebRequest[] requests;
            lock (inFlight)
            {
                requests = inFlight.ToArray();
            }
            foreach (UnityWebRequest request in requests)
            {
                bool going;
                try
                {
                    going = request.Advance();
                }
                catch (Exception e)
                {
                    // A handler that throws ends its request, as Unity logs it and goes on.
                    Debug.LogException(e);
                    if (!request.isDone)
                    {
                        request.transfer.Abort();
                        request.Finish(Result.DataProcessingError, e.Message);
                    }
                    going = false;
                }
                if (!going)
                {
                    lock (inFlight)
                    {
                        inFlight.Remove(request);
                    }
                    request.operation.Complete();
                }
            }
        }
    }
}
