// Stand-in for the xsp4 web server: the part that lives in the application's domain, taking
// requests from an HttpListener and running them through HttpRuntime.
using System;
using System.Net;
using System.Web;

namespace Xsp4
{
    public sealed class SiteHost : MarshalByRefObject
    {
        private HttpListener _listener;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Start(int port)
        {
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
            HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context));
        }
    }
}
