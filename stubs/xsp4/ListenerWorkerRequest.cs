// Stand-in for the xsp4 web server: one request of an HttpListener as ASP.NET sees it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace Xsp4
{
    internal sealed class ListenerWorkerRequest : HttpWorkerRequest
    {
        private readonly HttpListenerContext _context;
        private readonly HttpListenerRequest _request;
        private readonly HttpListenerResponse _response;
        private readonly MemoryStream _body = new MemoryStream();
        private bool _headersSent;

        public ListenerWorkerRequest(HttpListenerContext context)
        {
            _context = context;
            _request = context.Request;
            _response = context.Response;
        }

        public override string GetUriPath() { return Uri.UnescapeDataString(_request.Url.AbsolutePath); }
        public override string GetQueryString() { return _request.Url.Query.TrimStart('?'); }
        public override string GetRawUrl() { return _request.RawUrl; }
        public override string GetHttpVerbName() { return _request.HttpMethod; }
        public override string GetHttpVersion() { return "HTTP/" + _request.ProtocolVersion; }
        public override string GetRemoteAddress() { return _request.RemoteEndPoint.Address.ToString(); }
        public override int GetRemotePort() { return _request.RemoteEndPoint.Port; }
        public override string GetLocalAddress() { return _request.LocalEndPoint.Address.ToString(); }
        public override int GetLocalPort() { return _request.LocalEndPoint.Port; }
        public override string GetServerName() { return _request.Url.Host; }
        public override string GetAppPath() { return HttpRuntime.AppDomainAppVirtualPath; }
        public override string GetAppPathTranslated() { return HttpRuntime.AppDomainAppPath; }
        public override string GetFilePath() { return GetUriPath(); }
        public override string GetFilePathTranslated() { return MapPath(GetFilePath()); }
        public override string GetPathInfo() { return string.Empty; }

        public override string MapPath(string virtualPath)
        {
            var appPath = HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/');
            var relative = virtualPath.StartsWith(appPath, StringComparison.OrdinalIgnoreCase) ? virtualPath.Substring(appPath.Length) : virtualPath;
            return Path.Combine(HttpRuntime.AppDomainAppPath, relative.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        public override string GetKnownRequestHeader(int index)
        {
            return _request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return _request.Headers[name];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var headers = new List<string[]>();
            foreach (string name in _request.Headers)
            {
                if (GetKnownRequestHeaderIndex(name) < 0)
                    headers.Add(new[] { name, _request.Headers[name] });
            }
            return headers.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return null; }
        public override bool IsEntireEntityBodyIsPreloaded() { return false; }

        public override int ReadEntityBody(byte[] buffer, int size)
        {
            return _request.HasEntityBody ? _request.InputStream.Read(buffer, 0, size) : 0;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            _response.StatusCode = statusCode;
            _response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (_headersSent)
                return;
            // HttpListener computes these itself from the body it sends.
            if (string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                return;
            if (string.Equals(name, "Set-Cookie", StringComparison.OrdinalIgnoreCase))
                _response.Headers.Add(name, value);
            else
                _response.Headers[name] = value;
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            _body.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[64 * 1024];
                int read;
                while (length > 0 && (read = file.Read(buffer, 0, (int)Math.Min(buffer.Length, length))) > 0)
                {
                    _body.Write(buffer, 0, read);
                    length -= read;
                }
            }
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            throw new NotSupportedException("Sending a file by handle.");
        }

        public override void FlushResponse(bool finalFlush)
        {
            if (!finalFlush)
                return;
            _headersSent = true;
            _response.ContentLength64 = _body.Length;
            _body.Position = 0;
            _body.CopyTo(_response.OutputStream);
        }

        public override void EndOfRequest()
        {
            _response.Close();
        }
    }
}
