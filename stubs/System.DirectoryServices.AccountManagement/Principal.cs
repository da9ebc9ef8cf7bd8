// Stand-in for System.DirectoryServices.AccountManagement's Principal, UserPrincipal,
// GroupPrincipal and PrincipalSearchResult, which Mono lacks: a user found by identity and the
// security groups it belongs to, read from the directory of a PrincipalContext.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Nv = Novell.Directory.Ldap;

namespace System.DirectoryServices.AccountManagement
{
    public enum IdentityType
    {
        SamAccountName = 0,
        Name = 1,
        UserPrincipalName = 2,
        DistinguishedName = 3,
        Sid = 4,
        Guid = 5
    }

    public abstract class Principal : IDisposable
    {
        internal static readonly string[] Attributes = { "name", "cn", "displayName", "sAMAccountName", "userPrincipalName", "objectSid", "groupType" };

        internal Principal(PrincipalContext context, Nv.LdapEntry entry)
        {
            Context = context;
            DistinguishedName = entry.DN;
            Name = (entry.getAttribute("name") ?? entry.getAttribute("cn"))?.StringValue;
            DisplayName = entry.getAttribute("displayName")?.StringValue;
            SamAccountName = entry.getAttribute("sAMAccountName")?.StringValue;
            UserPrincipalName = entry.getAttribute("userPrincipalName")?.StringValue;
            var sid = entry.getAttribute("objectSid");
            if (sid != null)
            {
                var bytes = new byte[sid.ByteValue.Length];
                Buffer.BlockCopy(sid.ByteValue, 0, bytes, 0, bytes.Length);
                Sid = new SecurityIdentifier(bytes, 0);
            }
        }

        internal PrincipalContext Context { get; private set; }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public string DistinguishedName { get; private set; }
        public string SamAccountName { get; private set; }
        public string UserPrincipalName { get; private set; }
        public SecurityIdentifier Sid { get; private set; }

        public void Dispose()
        {
        }
    }

    public class GroupPrincipal : Principal
    {
        internal GroupPrincipal(PrincipalContext context, Nv.LdapEntry entry) : base(context, entry)
        {
            var groupType = entry.getAttribute("groupType");
            IsSecurityGroup = groupType != null && (long.Parse(groupType.StringValue) & 0x80000000L) != 0;
        }

        internal bool? IsSecurityGroup { get; private set; }
    }

    public class UserPrincipal : Principal
    {
        internal UserPrincipal(PrincipalContext context, Nv.LdapEntry entry) : base(context, entry)
        {
        }

        /// <summary>
        /// The user whose identity of the given type has the given value, or null when there is
        /// none. A value that is no GUID or SID for those types throws ArgumentException.
        /// </summary>
        public static UserPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (identityValue == null)
                throw new ArgumentNullException(nameof(identityValue));
            var connection = context.Connect();
            if (identityType == IdentityType.DistinguishedName)
            {
                try
                {
                    var entry = connection.Read(identityValue, Attributes.Concat(new[] { "objectClass" }).ToArray(), null);
                    var classes = entry.getAttribute("objectClass");
                    return classes != null && classes.StringValueArray.Contains("user", StringComparer.OrdinalIgnoreCase) ? new UserPrincipal(context, entry) : null;
                }
                catch (Nv.LdapException ex) when (ex.ResultCode == Nv.LdapException.NO_SUCH_OBJECT || ex.ResultCode == Nv.LdapException.INVALID_DN_SYNTAX)
                {
                    return null;
                }
            }

            string filter;
            switch (identityType)
            {
                case IdentityType.SamAccountName:
                    filter = "sAMAccountName=" + PrincipalContext.Escape(identityValue.Substring(identityValue.IndexOf('\\') + 1));
                    break;
                case IdentityType.UserPrincipalName:
                    filter = "userPrincipalName=" + PrincipalContext.Escape(identityValue);
                    break;
                case IdentityType.Name:
                    // cn holds the object's name here; a filter on "name" would also match the
                    // attributes OpenLDAP derives from it (sn, givenName, ...).
                    filter = "cn=" + PrincipalContext.Escape(identityValue);
                    break;
                case IdentityType.Guid:
                    Guid guid;
                    if (!Guid.TryParse(identityValue, out guid))
                        throw new ArgumentException("The identity value is not a valid GUID.", nameof(identityValue));
                    filter = "objectGUID=" + PrincipalContext.Escape(guid.ToByteArray());
                    break;
                case IdentityType.Sid:
                    var sid = new SecurityIdentifier(identityValue);
                    var bytes = new byte[sid.BinaryLength];
                    sid.GetBinaryForm(bytes, 0);
                    filter = "objectSid=" + PrincipalContext.Escape(bytes);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(identityType));
            }

            var results = connection.Search(context.SearchBase, Nv.LdapConnection.SCOPE_SUB,
                "(&(objectClass=user)(" + filter + "))", Attributes, false, new Nv.LdapSearchConstraints { BatchSize = 0 });
            UserPrincipal found = null;
            while (results.hasMore())
            {
                var entry = results.next();
                if (found != null)
                    throw new MultipleMatchesException("Multiple principals contain a matching Identity.");
                found = new UserPrincipal(context, entry);
            }
            return found;
        }

        /// <summary>
        /// The security groups the user belongs to, directly or through other groups. (Windows
        /// adds the primary group and well-known groups from the logon token; a plain directory
        /// has neither.)
        /// </summary>
        public PrincipalSearchResult<Principal> GetAuthorizationGroups()
        {
            var connection = Context.Connect();
            var groups = new Dictionary<string, GroupPrincipal>(StringComparer.OrdinalIgnoreCase);
            var pending = new Queue<string>();
            pending.Enqueue(DistinguishedName);
            while (pending.Count > 0)
            {
                var results = connection.Search(Context.SearchBase, Nv.LdapConnection.SCOPE_SUB,
                    "(&(objectClass=group)(member=" + PrincipalContext.Escape(pending.Dequeue()) + "))", Attributes, false, new Nv.LdapSearchConstraints { BatchSize = 0 });
                while (results.hasMore())
                {
                    var entry = results.next();
                    if (groups.ContainsKey(entry.DN))
                        continue;
                    groups.Add(entry.DN, new GroupPrincipal(Context, entry));
                    pending.Enqueue(entry.DN);
                }
            }
            return new PrincipalSearchResult<Principal>(groups.Values.Where(g => g.IsSecurityGroup == true));
        }
    }

    public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
    {
        private readonly List<T> _items;

        internal PrincipalSearchResult(IEnumerable<T> items)
        {
            _items = items.ToList();
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }
}
