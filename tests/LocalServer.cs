/*
 * Runs an HttpListener on a free loopback port and serves it from one background thread, one
 * request at a time. Each request's path and query is recorded first, then the handler gets the
 * request and the response. A non-null byte array that the handler returns is written as the body,
 * with its length. Dispose closes the listener, and that ends the serving loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace AlwaysOnline.Tests
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1 for the tests: answers each request through the handler
    /// and records the requests it saw.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<HttpListenerRequest, HttpListenerResponse, byte[]> handler;
        /// <summary>
        /// Appended from the serving thread under a lock on the list itself.
        /// </summary>
        public readonly List<string> Requests = new List<string>();
        public string BaseUrl { get; private set; }

        public LocalServer(Func<HttpListenerRequest, HttpListenerResponse, byte[]> handler)
        {
            this.handler = handler;
            // Binding port 0 makes the OS choose a free port; the probe is stopped so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose has closed the listener, and returning here ends
                // the thread.
                try { context = listener.GetContext(); }
                catch { return; }
                lock (Requests) Requests.Add(context.Request.Url.PathAndQuery);
                try
                {
                    byte[] body = handler(context.Request, context.Response);
                    // A null body means the handler wrote the response itself, as the
                    // chunked-reply test does, so nothing more is written.
                    if (body != null)
                    {
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                }
                catch { }
                // The response is closed even when the handler threw, so the client always gets an
                // end to its reply and the loop goes on to the next request.
                try { context.Response.Close(); } catch { }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
