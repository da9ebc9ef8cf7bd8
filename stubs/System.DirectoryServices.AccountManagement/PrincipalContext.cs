// Stand-in for System.DirectoryServices.AccountManagement's PrincipalContext, which Mono lacks: a
// domain context on an LDAP directory named "host" or "host:port". It talks to the directory
// through Novell.Directory.Ldap, the client under Mono's System.DirectoryServices, because Mono's
// System.DirectoryServices hands binary attributes such as objectSid back as text.
// A Windows-integrated (Negotiate) bind has no counterpart on a plain LDAP server: the account
// name (sAMAccountName, userPrincipalName, DOMAIN\name or a DN) is looked up and a simple bind is
// made with its DN and the password; without a user name the context reads anonymously.
// Signing and sealing are not applied.
using Nv = Novell.Directory.Ldap;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Machine = 0,
        Domain = 1,
        ApplicationDirectory = 2
    }

    [Flags]
    public enum ContextOptions
    {
        Negotiate = 1,
        SimpleBind = 2,
        SecureSocketLayer = 4,
        Signing = 8,
        Sealing = 16,
        ServerBind = 32
    }

    public class PrincipalContext : IDisposable
    {
        private readonly string _host;
        private readonly int _port;
        private readonly ContextOptions _options;
        private readonly string _userName;
        private readonly string _password;
        private Nv.LdapConnection _connection;
        private string _baseDn;

        /// <summary>
        /// A domain context without a name needs the domain this machine belongs to; this machine
        /// belongs to none, so no server can be contacted.
        /// </summary>
        public PrincipalContext(ContextType contextType)
            : this(contextType, null, null, ContextOptions.Negotiate)
        {
        }

        public PrincipalContext(ContextType contextType, string name, string container, ContextOptions options)
            : this(contextType, name, container, options, null, null)
        {
        }

        public PrincipalContext(ContextType contextType, string name, string container, ContextOptions options, string userName, string password)
        {
            if (contextType != ContextType.Domain)
                throw new NotSupportedException("Only domain contexts are available here.");
            if (string.IsNullOrEmpty(name))
                throw new PrincipalServerDownException("The server could not be contacted.");
            var colon = name.LastIndexOf(':');
            _host = colon > 0 ? name.Substring(0, colon) : name;
            _port = colon > 0 ? int.Parse(name.Substring(colon + 1)) : ((options & ContextOptions.SecureSocketLayer) != 0 ? 636 : 389);
            Container = container;
            _options = options;
            _userName = userName;
            _password = password;
        }

        public string Container { get; private set; }

        public string ConnectedServer
        {
            get
            {
                Connect();
                return _host;
            }
        }

        public void Dispose()
        {
            if (_connection != null)
                NovellConnectionCloser.Close(_connection);
            _connection = null;
        }

        /// <summary>The bound connection, opened on first use.</summary>
        internal Nv.LdapConnection Connect()
        {
            if (_connection != null)
                return _connection;
            var connection = new Nv.LdapConnection { SecureSocketLayer = (_options & ContextOptions.SecureSocketLayer) != 0 };
            try
            {
                connection.Connect(_host, _port);
                var rootDse = connection.Read("", new[] { "defaultNamingContext", "namingContexts" }, null);
                _baseDn = (rootDse.getAttribute("defaultNamingContext") ?? rootDse.getAttribute("namingContexts"))?.StringValue;
                if (!string.IsNullOrEmpty(_userName))
                {
                    var dn = _userName.Contains("=") ? _userName : FindAccountDn(connection, _userName);
                    if (dn == null || string.IsNullOrEmpty(_password))
                        throw new DirectoryServicesCOMException("The user name or password is incorrect.");
                    connection.Bind(3, dn, _password);
                }
            }
            catch (Nv.LdapException ex)
            {
                if (ex.ResultCode == Nv.LdapException.INVALID_CREDENTIALS)
                    throw new DirectoryServicesCOMException("The user name or password is incorrect.", ex);
                throw new PrincipalServerDownException("The server could not be contacted.", ex);
            }
            _connection = connection;
            return connection;
        }

        /// <summary>Where searches start: the container, or else the domain's naming context.</summary>
        internal string SearchBase
        {
            get
            {
                Connect();
                return !string.IsNullOrEmpty(Container) ? Container : _baseDn;
            }
        }

        private string FindAccountDn(Nv.LdapConnection connection, string userName)
        {
            var name = Escape(userName.Substring(userName.IndexOf('\\') + 1));
            var results = connection.Search(_baseDn ?? "", Nv.LdapConnection.SCOPE_SUB,
                string.Format("(|(sAMAccountName={0})(userPrincipalName={0}))", name), new[] { "1.1" }, false, new Nv.LdapSearchConstraints { BatchSize = 0 });
            return results.hasMore() ? results.next().DN : null;
        }

        /// <summary>Escapes a value for use inside an LDAP filter.</summary>
        internal static string Escape(string value)
        {
            return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        /// <summary>Writes bytes as an LDAP filter value, each byte as \xx.</summary>
        internal static string Escape(byte[] value)
        {
            var text = new Text.StringBuilder();
            foreach (var b in value)
                text.AppendFormat("\\{0:x2}", b);
            return text.ToString();
        }
    }

    public class PrincipalException : Exception
    {
        public PrincipalException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    public class PrincipalServerDownException : PrincipalException
    {
        public PrincipalServerDownException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    public class MultipleMatchesException : PrincipalException
    {
        public MultipleMatchesException(string message) : base(message)
        {
        }
    }
}
