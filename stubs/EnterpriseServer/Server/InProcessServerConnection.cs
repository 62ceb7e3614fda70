// Stands in for the connection to the enterprise server: its host and URL (the EnterpriseServerUrl setting, by default http://localhost:8080/esd), the signed-in user, and the server's web pages (the reports of jobs), answered by a small HTTP listener in this process.
using System;
using System.Net;
using System.Text;
using log4net;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The connection to the in-process server. The first URL asked for starts the listener
    /// that serves the server's pages at that URL.
    /// </summary>
    public class InProcessServerConnection : IServerConnection
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(InProcessServerConnection));

        /// <summary>
        /// The part of a page's path before a report's ID.
        /// </summary>
        private const string ReportPath = "/jobs/report/";

        private readonly ServerState state;

        private HttpListener listener;

        /// <summary>
        /// Creates the connection to the server of the state.
        /// </summary>
        public InProcessServerConnection(ServerState state)
        {
            this.state = state;
        }

        public string Host
        {
            get { return state.Host; }
        }

        public string UserName
        {
            get { return state.UserName; }
        }

        public string GetUrl(string path)
        {
            StartListening();
            return state.BaseUrl + "/" + (path ?? string.Empty).TrimStart('/');
        }

        private void StartListening()
        {
            lock (state.SyncRoot)
            {
                if (listener != null || !HttpListener.IsSupported || !state.BaseUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                HttpListener started = new HttpListener();
                try
                {
                    started.Prefixes.Add(state.BaseUrl + "/");
                    started.Start();
                    listener = started;
                    listener.BeginGetContext(OnRequest, null);
                    log.InfoFormat("Serving the server's pages at {0}/", state.BaseUrl);
                }
                catch (Exception e)
                {
                    log.Warn("The server's pages can't be served at " + state.BaseUrl, e);
                    started.Close();
                }
            }
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception e)
            {
                log.Debug("The server stopped listening", e);
                return;
            }

            using (HttpListenerResponse response = context.Response)
            {
                string path = context.Request.Url.AbsolutePath;
                int at = path.LastIndexOf(ReportPath, StringComparison.Ordinal);
                string page = null;
                if (at >= 0)
                {
                    string id = Uri.UnescapeDataString(path.Substring(at + ReportPath.Length));
                    lock (state.SyncRoot)
                    {
                        state.Reports.TryGetValue(id, out page);
                    }
                }
                response.StatusCode = page == null ? 404 : 200;
                byte[] body = Encoding.UTF8.GetBytes(page ?? "<html><body>Not found</body></html>");
                response.ContentType = "text/html; charset=utf-8";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
        }
    }
}
