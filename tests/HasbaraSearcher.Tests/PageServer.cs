/*
 * Picks a free loopback port, starts an HttpListener on it, and answers requests from a background
 * loop by looking up each request path in the given dictionary. A found page is sent as UTF-8 HTML
 * with status 200, and any other path gets an empty 404. Dispose closes the listener, which makes
 * the pending GetContextAsync fail and so ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace HasbaraSearcher.Tests
{
    /// <summary>
    /// Serves the given pages, by path, on 127.0.0.1 at a free port for the duration of a test.
    /// </summary>
    class PageServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public string Url { get; } = "http://127.0.0.1:" + FreePort();

        public PageServer(Dictionary<string, string> pages)
        {
            // HttpListener prefixes must end with a slash, so "/" is appended to the bare host and
            // port.
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    // Any failure, including the one raised after Dispose closes the listener,
                    // ends the loop quietly.
                    try { context = await _listener.GetContextAsync(); }
                    catch { return; }
                    // Only the absolute path is the key, so a query string is ignored and
                    // dictionary keys must start with "/" as in "/uno.html".
                    pages.TryGetValue(context.Request.Url.AbsolutePath, out var html);
                    context.Response.StatusCode = html == null ? 404 : 200;
                    context.Response.ContentType = "text/html; charset=utf-8";
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(html ?? string.Empty));
                    context.Response.Close();
                }
            });
        }

        /// <summary>
        /// Binding port 0 lets the OS pick an unused port, and the listener is stopped so the
        /// caller can bind it. ScanTests also uses this port as an address with no listener.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose() => _listener.Close();
    }
}
