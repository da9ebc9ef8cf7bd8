// Stand-in for the xsp4 web server: the part that lives in the application's domain, taking
// requests from an HttpListener and running them through HttpRuntime, or serving the files of a
// virtual directory (/PATH=FOLDER) itself.
using System;
using System.IO;
using System.Net;
using System.Web;

namespace Xsp4
{
    public sealed class SiteHost : MarshalByRefObject
    {
        private HttpListener _listener;
        private string[] _virtualDirectories;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Start(int port, string[] virtualDirectories)
        {
            _virtualDirectories = virtualDirectories;
            _listener = new HttpListener();
            _listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
        }

        public void Stop()
        {
            _listener.Close();
            HttpRuntime.Close();
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (HttpListenerException)
            {
                return;
            }
            _listener.BeginGetContext(OnContext, null);
            if (!ServeVirtualDirectory(context))
                HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context));
        }

        private bool ServeVirtualDirectory(HttpListenerContext context)
        {
            var path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            foreach (var virtualDirectory in _virtualDirectories)
            {
                var separator = virtualDirectory.IndexOf('=');
                var prefix = virtualDirectory.Substring(0, separator).TrimEnd('/') + "/";
                if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    continue;
                var folder = Path.GetFullPath(virtualDirectory.Substring(separator + 1)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var file = Path.GetFullPath(Path.Combine(folder, path.Substring(prefix.Length)));
                if (file.StartsWith(folder, StringComparison.Ordinal) && File.Exists(file))
                {
                    var bytes = File.ReadAllBytes(file);
                    context.Response.ContentType = MimeMapping.GetMimeMapping(file);
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
                return true;
            }
            return false;
        }
    }
}
