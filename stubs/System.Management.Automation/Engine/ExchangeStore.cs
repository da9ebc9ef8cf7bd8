// Stand-in for the Exchange organisation behind the Exchange management shell: the recipient store
// (mailboxes, mail users, contacts, groups, databases, servers, permissions, ...) read from
// ExchangeStore.xml. The file is found through the environment variable EXCHANGE_STORE_FILE, the
// appSettings key "ExchangeStoreFile", or next to this assembly. One store per process, shared by all
// runspaces and kept in memory; changes are not written back to the file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace System.Management.Automation.StandIn
{
    /// <summary>One object of the organisation, with its properties in the order the file gives them.</summary>
    internal sealed class StoreObject
    {
        private readonly List<string> _names = new List<string>();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public StoreObject(string objectClass)
        {
            Class = objectClass;
        }

        public string Class { get; set; }

        public IEnumerable<string> Names { get { return _names; } }

        public bool Has(string name)
        {
            return _values.ContainsKey(name);
        }

        public object this[string name]
        {
            get
            {
                object value;
                return _values.TryGetValue(name, out value) ? value : null;
            }
            set
            {
                if (!_values.ContainsKey(name)) _names.Add(name);
                _values[name] = value;
            }
        }

        public string Text(string name)
        {
            var value = this[name];
            return value == null ? null : ScriptEngine.ToStr(value);
        }

        /// <summary>A snapshot as the shell returns it: multi-valued properties come as PSObject-wrapped lists.</summary>
        public PSObject ToPSObject(string typeName)
        {
            var ps = new PSObject(new PSCustomObject(), Text("Identity") ?? Text("Name") ?? string.Empty);
            ps.TypeNames.Clear();
            ps.TypeNames.Add(typeName ?? "Microsoft.Exchange.Data.Directory.Management." + Class);
            ps.TypeNames.Add("System.Object");
            foreach (var name in _names)
            {
                object value = _values[name];
                var list = value as ArrayList;
                var bytes = value as byte[];
                if (list != null) value = new PSObject(new ArrayList(list));
                else if (bytes != null) value = bytes.Clone();
                ps.Members.Add(new PSNoteProperty(name, value));
            }
            return ps;
        }

        /// <summary>Values a cmdlet is given are stored as the shell keeps them: lists as lists, the rest as they are.</summary>
        public static object Normalize(object value)
        {
            value = ScriptEngine.Unwrap(value);
            if (value == null || value is string || value is byte[] || value is PSCredential) return value;
            if (value is IEnumerable && !(value is IDictionary))
            {
                var list = new ArrayList();
                foreach (var item in (IEnumerable)value) list.Add(Normalize(item));
                return list;
            }
            return value;
        }
    }

    internal sealed class NounInfo
    {
        public string Name;
        public List<string> Classes = new List<string>();
        public string TypeName;
        /// <summary>Verb of the cmdlet name to the store action it performs (Get, Set, New, Add, Remove, Enable, Disable).</summary>
        public Dictionary<string, string> Verbs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The noun whose objects an -Identity names, for objects that belong to another (permissions).</summary>
        public string Of;
        public string EnableFrom;
        public string Module;
        public List<KeyValuePair<string, object>> Defaults = new List<KeyValuePair<string, object>>();
        /// <summary>Cmdlet parameter names that filter or set a property of another name.</summary>
        public Dictionary<string, string> ParameterProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string PropertyFor(string parameter)
        {
            string property;
            return ParameterProperties.TryGetValue(parameter, out property) ? property : parameter;
        }
    }

    internal sealed class ExchangeStore
    {
        public const string EnvironmentVariable = "EXCHANGE_STORE_FILE";
        public const string AppSettingsKey = "ExchangeStoreFile";
        private static readonly Lazy<ExchangeStore> Lazy = new Lazy<ExchangeStore>(() => Load(FindFile()));

        private ExchangeStore()
        {
            Objects = new List<StoreObject>();
            IdentityProperties = new List<string>();
            SnapIns = new List<string>();
            Modules = new List<string>();
            Nouns = new Dictionary<string, NounInfo>(StringComparer.OrdinalIgnoreCase);
        }

        public static ExchangeStore Instance { get { return Lazy.Value; } }

        public List<StoreObject> Objects { get; private set; }

        public List<string> IdentityProperties { get; private set; }

        public List<string> SnapIns { get; private set; }

        public List<string> Modules { get; private set; }

        public Dictionary<string, NounInfo> Nouns { get; private set; }

        public bool IsSnapInInstalled(string name)
        {
            return SnapIns.Any(s => s.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerable<StoreObject> OfNoun(NounInfo noun)
        {
            return Objects.Where(o => noun.Classes.Contains(o.Class, StringComparer.OrdinalIgnoreCase));
        }

        public IEnumerable<StoreObject> OfNoun(string noun)
        {
            NounInfo info;
            return Nouns.TryGetValue(noun, out info) ? OfNoun(info) : Enumerable.Empty<StoreObject>();
        }

        /// <summary>
        /// An identity names an object by any of the identity properties (name, alias, distinguished
        /// name, GUID, address, ...); addresses match with or without their "smtp:" prefix and a
        /// DOMAIN\account form by its account. Get- cmdlets also take wildcards.
        /// </summary>
        public bool MatchesIdentity(StoreObject obj, string identity, bool wildcards)
        {
            if (identity == null) return false;
            bool pattern = wildcards && (identity.Contains("*") || identity.Contains("?"));
            int slash = identity.IndexOf('\\');
            string account = slash > 0 ? identity.Substring(slash + 1) : null;
            foreach (var property in IdentityProperties)
                foreach (var item in ScriptEngine.Unroll(obj[property]))
                {
                    string text = ScriptEngine.ToStr(item);
                    int colon = text.IndexOf(':');
                    string address = colon > 0 && colon <= 6 ? text.Substring(colon + 1) : null;
                    if (pattern ? ScriptEngine.WildcardMatch(text, identity, false)
                                : text.Equals(identity, StringComparison.OrdinalIgnoreCase) ||
                                  (address != null && address.Equals(identity, StringComparison.OrdinalIgnoreCase)) ||
                                  (account != null && property.Equals("SamAccountName", StringComparison.OrdinalIgnoreCase) && text.Equals(account, StringComparison.OrdinalIgnoreCase)))
                        return true;
                }
            return false;
        }

        private static string FindFile()
        {
            string path = Environment.GetEnvironmentVariable(EnvironmentVariable);
            if (string.IsNullOrEmpty(path))
            {
                try { path = ConfigurationManager.AppSettings[AppSettingsKey]; }
                catch (ConfigurationErrorsException) { path = null; }
            }
            if (!string.IsNullOrEmpty(path)) return path;
            // The code base is the assembly's own folder even when a test runner shadow-copies it.
            var candidates = new List<string>();
            var codeBase = typeof(ExchangeStore).Assembly.CodeBase;
            if (!string.IsNullOrEmpty(codeBase)) candidates.Add(Path.GetDirectoryName(new Uri(codeBase).LocalPath));
            candidates.Add(Path.GetDirectoryName(typeof(ExchangeStore).Assembly.Location));
            candidates.Add(AppDomain.CurrentDomain.BaseDirectory);
            foreach (var folder in candidates)
            {
                var file = Path.Combine(folder ?? string.Empty, "ExchangeStore.xml");
                if (File.Exists(file)) return file;
            }
            throw new FileNotFoundException("The Exchange recipient store was not found. Set " + EnvironmentVariable +
                                            " or the appSettings key " + AppSettingsKey + ", or put ExchangeStore.xml next to System.Management.Automation.dll.");
        }

        private static ExchangeStore Load(string path)
        {
            var store = new ExchangeStore();
            var root = XDocument.Load(path).Root;
            foreach (var e in root.Elements("SnapIn")) store.SnapIns.Add((string)e.Attribute("Name"));
            foreach (var e in root.Elements("Module")) store.Modules.Add((string)e.Attribute("Name"));
            foreach (var e in root.Elements("IdentityProperty")) store.IdentityProperties.Add(e.Value.Trim());
            foreach (var e in root.Elements("Noun"))
            {
                var noun = new NounInfo
                {
                    Name = (string)e.Attribute("Name"),
                    TypeName = (string)e.Attribute("TypeName"),
                    Of = (string)e.Attribute("Of"),
                    EnableFrom = (string)e.Attribute("EnableFrom"),
                    Module = (string)e.Attribute("Module")
                };
                noun.Classes.AddRange(((string)e.Attribute("Class") ?? noun.Name).Split(',').Select(s => s.Trim()));
                foreach (var verb in ((string)e.Attribute("Verbs") ?? "Get,Set,New,Remove").Split(','))
                {
                    var parts = verb.Split('=');
                    noun.Verbs[parts[0].Trim()] = (parts.Length > 1 ? parts[1] : parts[0]).Trim();
                }
                foreach (var d in e.Elements("Default")) noun.Defaults.Add(new KeyValuePair<string, object>((string)d.Attribute("Name"), ParseValue(d)));
                foreach (var p in e.Elements("Parameter")) noun.ParameterProperties[(string)p.Attribute("Name")] = (string)p.Attribute("Property");
                store.Nouns[noun.Name] = noun;
            }
            foreach (var e in root.Elements("Object"))
            {
                var obj = new StoreObject((string)e.Attribute("Class"));
                foreach (var p in e.Elements("Property")) obj[(string)p.Attribute("Name")] = ParseValue(p);
                store.Objects.Add(obj);
            }
            return store;
        }

        /// <summary>Text, or typed by a Type attribute (Boolean, Int32, Int64, DateTime, Bytes as base64); Value children make a list.</summary>
        private static object ParseValue(XElement e)
        {
            string type = (string)e.Attribute("Type") ?? "String";
            var items = e.Elements("Value").ToList();
            if (items.Count > 0 || type == "List")
            {
                var list = new ArrayList();
                foreach (var item in items) list.Add(ParseScalar(item.Value, (string)item.Attribute("Type") ?? (type == "List" ? "String" : type)));
                return list;
            }
            if (e.Value.Length == 0 && e.Attribute("Type") == null) return null;
            return ParseScalar(e.Value, type);
        }

        private static object ParseScalar(string text, string type)
        {
            switch (type)
            {
                case "Boolean": return bool.Parse(text.Trim());
                case "Int32": return int.Parse(text.Trim(), CultureInfo.InvariantCulture);
                case "Int64": return long.Parse(text.Trim(), CultureInfo.InvariantCulture);
                case "DateTime": return DateTime.Parse(text.Trim(), CultureInfo.InvariantCulture);
                case "Bytes": return Convert.FromBase64String(text.Trim());
                default: return text;
            }
        }
    }
}
