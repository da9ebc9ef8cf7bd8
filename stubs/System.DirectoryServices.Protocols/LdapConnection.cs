// Stand-in for System.DirectoryServices.Protocols (LdapConnection, its session options and the
// exceptions it raises). Mono's own build of this assembly throws NotImplementedException, so the
// requests go through Novell.Directory.Ldap, the LDAP client that ships with Mono.
// Windows-integrated binds (Negotiate, Ntlm, Kerberos) have no counterpart on a plain LDAP server:
// the account name (sAMAccountName, userPrincipalName, DOMAIN\name or a DN) is looked up and a
// simple bind is made with its DN and the password. Signing and sealing are not applied.
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Nv = Novell.Directory.Ldap;

namespace System.DirectoryServices.Protocols
{
    public enum AuthType
    {
        Anonymous = 0,
        Basic = 1,
        Negotiate = 2,
        Ntlm = 3,
        Digest = 4,
        Sicily = 5,
        Dpa = 6,
        Msn = 7,
        External = 8,
        Kerberos = 9
    }

    public delegate bool VerifyServerCertificateCallback(LdapConnection connection, X509Certificate certificate);

    public sealed class LdapSessionOptions
    {
        public int ProtocolVersion { get; set; } = 3;
        public bool SecureSocketLayer { get; set; }
        public bool Signing { get; set; }
        public bool Sealing { get; set; }
        public VerifyServerCertificateCallback VerifyServerCertificate { get; set; }
    }

    public class LdapConnection : IDisposable
    {
        private readonly string _host;
        private readonly int _port;
        private NetworkCredential _credential;
        private Nv.LdapConnection _connection;
        private bool _bound;

        /// <param name="server">"host" or "host:port".</param>
        public LdapConnection(string server)
        {
            if (string.IsNullOrEmpty(server))
                throw new ArgumentNullException(nameof(server));
            var colon = server.LastIndexOf(':');
            _host = colon > 0 ? server.Substring(0, colon) : server;
            _port = colon > 0 ? int.Parse(server.Substring(colon + 1)) : 0;
            SessionOptions = new LdapSessionOptions();
            AuthType = AuthType.Negotiate;
            AutoBind = true;
        }

        public bool AutoBind { get; set; }

        public AuthType AuthType { get; set; }

        public NetworkCredential Credential
        {
            set { _credential = value; }
        }

        public LdapSessionOptions SessionOptions { get; private set; }

        private void Bind()
        {
            Connect();
            if (AuthType != AuthType.Anonymous && _credential != null && !string.IsNullOrEmpty(_credential.UserName))
            {
                if (string.IsNullOrEmpty(_credential.Password))
                    throw new LdapException(49, "The supplied credential is invalid.");
                var dn = FindAccountDn(_connection, _credential.UserName);
                if (dn == null)
                    throw new LdapException(49, "The supplied credential is invalid.");
                try
                {
                    _connection.Bind(3, dn, _credential.Password);
                }
                catch (Nv.LdapException ex)
                {
                    throw Translate(ex);
                }
            }
            _bound = true;
        }

        public DirectoryResponse SendRequest(DirectoryRequest request)
        {
            var searchRequest = request as SearchRequest;
            if (searchRequest == null)
                throw new NotSupportedException("Only search requests are supported.");
            if (!_bound && AutoBind)
                Bind();
            else
                Connect();

            var attributes = searchRequest.Attributes.Count == 0 ? null : new string[searchRequest.Attributes.Count];
            if (attributes != null)
                searchRequest.Attributes.CopyTo(attributes, 0);
            var constraints = new Nv.LdapSearchConstraints { MaxResults = searchRequest.SizeLimit, BatchSize = 0 };
            if (searchRequest.Controls.Count > 0)
                constraints.setControls(searchRequest.Controls.ConvertAll(control => new Nv.LdapControl(control.Type, control.IsCritical, (sbyte[])(Array)control.GetValue())).ToArray());
            var scope = searchRequest.Scope == SearchScope.Base ? Nv.LdapConnection.SCOPE_BASE
                : searchRequest.Scope == SearchScope.OneLevel ? Nv.LdapConnection.SCOPE_ONE
                : Nv.LdapConnection.SCOPE_SUB;
            var response = new SearchResponse();
            try
            {
                var results = _connection.Search(searchRequest.DistinguishedName, scope,
                    searchRequest.Filter as string ?? "(objectClass=*)", attributes, false, constraints);
                while (results.hasMore())
                {
                    var entry = results.next();
                    var resultEntry = new SearchResultEntry(entry.DN);
                    foreach (Nv.LdapAttribute attribute in entry.getAttributeSet())
                    {
                        var values = new DirectoryAttribute(attribute.Name);
                        foreach (var value in attribute.ByteValueArray)
                        {
                            var bytes = new byte[value.Length];
                            Buffer.BlockCopy(value, 0, bytes, 0, value.Length);
                            values.AddRaw(bytes);
                        }
                        resultEntry.Attributes.Add(values);
                    }
                    response.Entries.Add(resultEntry);
                }
                var controls = results.ResponseControls ?? new Nv.LdapControl[0];
                response.Controls = Array.ConvertAll(controls, control => control.ID == PageResultRequestControl.Oid
                    ? new PageResultResponseControl((byte[])(Array)control.getValue(), control.Critical)
                    : new DirectoryControl(control.ID, (byte[])(Array)control.getValue(), control.Critical, true));
            }
            catch (Nv.LdapException ex)
            {
                throw Translate(ex);
            }
            finally
            {
                // One connection per request, or per paged search (the server keeps its paging state
                // per connection): a Novell connection left open when the server goes away can crash
                // the process from its reader thread under Mono. The next request binds again.
                var page = Array.Find(response.Controls, control => control is PageResultResponseControl) as PageResultResponseControl;
                if (page == null || page.Cookie.Length == 0)
                    Dispose();
            }
            return response;
        }

        public void Dispose()
        {
            if (_connection != null)
                NovellConnectionCloser.Close(_connection);
            _connection = null;
            _bound = false;
        }

        private void Connect()
        {
            if (_connection != null)
                return;
            var connection = new Nv.LdapConnection { SecureSocketLayer = SessionOptions.SecureSocketLayer };
            if (SessionOptions.SecureSocketLayer && SessionOptions.VerifyServerCertificate != null)
                connection.UserDefinedServerCertValidationDelegate += (certificate, errors) => SessionOptions.VerifyServerCertificate(this, certificate);
            try
            {
                connection.Connect(_host, _port > 0 ? _port : (SessionOptions.SecureSocketLayer ? 636 : 389));
            }
            catch (Nv.LdapException ex)
            {
                throw Translate(ex);
            }
            _connection = connection;
        }

        /// <summary>
        /// Finds the DN of an account by sAMAccountName or userPrincipalName under the server's
        /// default naming context; a DOMAIN\ prefix is dropped and a DN is returned as given.
        /// </summary>
        internal static string FindAccountDn(Nv.LdapConnection connection, string userName)
        {
            if (userName.Contains("="))
                return userName;
            var name = userName.Substring(userName.IndexOf('\\') + 1);
            var rootDse = connection.Read("", new[] { "defaultNamingContext", "namingContexts" }, null);
            var baseDn = (rootDse.getAttribute("defaultNamingContext") ?? rootDse.getAttribute("namingContexts"))?.StringValue;
            var escaped = Escape(name);
            var results = connection.Search(baseDn ?? "", Nv.LdapConnection.SCOPE_SUB,
                string.Format("(|(sAMAccountName={0})(userPrincipalName={0}))", escaped), new[] { "1.1" }, false, new Nv.LdapSearchConstraints { BatchSize = 0 });
            return results.hasMore() ? results.next().DN : null;
        }

        private static string Escape(string value)
        {
            return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        private static DirectoryException Translate(Nv.LdapException ex)
        {
            switch (ex.ResultCode)
            {
                case Nv.LdapException.INVALID_CREDENTIALS:
                    return new LdapException(ex.ResultCode, "The supplied credential is invalid.");
                case Nv.LdapException.CONNECT_ERROR:
                case Nv.LdapException.SERVER_DOWN:
                    return new LdapException(81, "The LDAP server is unavailable.");
                default:
                    return new DirectoryOperationException(ex.LdapErrorMessage ?? ex.Message, ex.ResultCode);
            }
        }
    }

    public class DirectoryException : Exception
    {
        public DirectoryException(string message) : base(message)
        {
        }
    }

    /// <summary>Raised when the server cannot be reached or refuses the bind.</summary>
    public class LdapException : DirectoryException
    {
        public LdapException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }

    /// <summary>Raised when the server answers a request with an error result.</summary>
    public class DirectoryOperationException : DirectoryException
    {
        public DirectoryOperationException(string message, int resultCode) : base(message)
        {
            ResultCode = resultCode;
        }

        public int ResultCode { get; private set; }
    }
}
