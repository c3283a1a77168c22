// Part of the UnityWebRequest stand-in (UnityEngine.Networking): carries one request out on a worker thread
// through .NET (HttpWebRequest for http/https, the file system for file:// and local paths) and queues what
// arrives, for the request to hand on to its download handler on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine.Networking
{
    internal sealed class WebTransfer
    {
        internal enum Kind { Headers, Data, Done }

        internal struct Event
        {
            public Kind kind;
            public long responseCode;
            public Dictionary<string, string> headers;
            public long contentLength;
            public byte[] data;
            public string error;
        }

        private readonly Queue<Event> events = new Queue<Event>();
        private readonly string url;
        private readonly string method;
        private volatile bool aborted;
        private HttpWebRequest http;

        internal WebTransfer(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        internal void Start()
        {
            ThreadPool.QueueUserWorkItem(_ => Run());
        }

        internal void Abort()
        {
            aborted = true;
            try
            {
                http?.Abort();
            }
            catch (Exception)
            {
            }
        }

        // Everything that arrived since the last call, in order.
        internal List<Event> Take()
        {
            lock (events)
            {
                List<Event> taken = new List<Event>(events);
                events.Clear();
                return taken;
            }
        }

        private void Post(Event e)
        {
            lock (events)
            {
                events.Enqueue(e);
            }
        }

        private void Run()
        {
            string error = null;
            try
            {
                string file = LocalFile(url);
                if (file != null)
                {
                    ReadFile(file);
                }
                else
                {
                    ReadHttp();
                }
            }
            catch (WebException e)
            {
                error = Describe(e.Status, e.Message);
            }
            catch (IOException)
            {
                error = "Cannot connect to destination host";
            }
            catch (UnauthorizedAccessException)
            {
                error = "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                // Other failures, such as a URL that WebRequest.Create cannot parse, report the
                // .NET exception message rather than one of Unity's own error strings.
                error = aborted ? "Request aborted" : e.Message;
            }
            Post(new Event { kind = Kind.Done, error = error });
        }

        // The file a url names: a file:// url, or a path given without a scheme (taken as it is, so that
        // '#', '%' or '+' in a file name stay part of it). Null for http and https.
        internal static string LocalFile(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                return uri.LocalPath;
            }
            return url;
        }

        private void ReadFile(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                Post(new Event
                {
                    kind = Kind.Headers,
                    responseCode = 200,
                    contentLength = stream.Length,
                });
                if (method != "HEAD")
                {
                    Copy(stream);
                }
            }
        }

        private void ReadHttp()
        {
            http = (HttpWebRequest)WebRequest.Create(url);
            http.Method = method;
            http.AllowAutoRedirect = true;
            http.MaximumAutomaticRedirections = 32;
            http.Timeout = Timeout.Infinite;
            http.ReadWriteTimeout = Timeout.Infinite;
            if (http.RequestUri.IsLoopback)
            {
                // A server on this machine is reached directly, whatever proxy the environment names.
                http.Proxy = null;
            }
            if (aborted)
            {
                throw new WebException("Request aborted", WebExceptionStatus.RequestCanceled);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)http.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                // An HTTP error still has headers and a body, which the handler receives.
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            {
                Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string key in response.Headers.AllKeys)
                {
                    headers[key] = response.Headers[key];
                }
                Post(new Event
                {
                    kind = Kind.Headers,
                    responseCode = (long)response.StatusCode,
                    headers = headers,
                    contentLength = response.ContentLength,
                });
                if (method != "HEAD")
                {
                    using (Stream body = response.GetResponseStream())
                    {
                        Copy(body);
                    }
                }
            }
        }

        private void Copy(Stream source)
        {
            byte[] chunk = new byte[64 * 1024];
            int read;
            while (!aborted && (read = source.Read(chunk, 0, chunk.Length)) > 0)
            {
                byte[] data = new byte[read];
                Buffer.BlockCopy(chunk, 0, data, 0, read);
                Post(new Event { kind = Kind.Data, data = data });
            }
        }

        private string Describe(WebExceptionStatus status, string message)
        {
            if (aborted || status == WebExceptionStatus.RequestCanceled)
            {
                return "Request aborted";
            }
            switch (status)
            {
                case WebExceptionStatus.NameResolutionFailure:
                    return "Cannot resolve destination host";
                case WebExceptionStatus.ConnectFailure:
                case WebExceptionStatus.ConnectionClosed:
                    return "Cannot connect to destination host";
                case WebExceptionStatus.Timeout:
                    return "Request timeout";
                case WebExceptionStatus.TrustFailure:
                case WebExceptionStatus.SecureChannelFailure:
                    return "Unable to complete SSL connection";
                default:
                    // Any other status keeps the .NET exception message, so the error text can
                    // differ from the fixed error strings Unity reports.
                    return message;
            }
        }
    }
}
