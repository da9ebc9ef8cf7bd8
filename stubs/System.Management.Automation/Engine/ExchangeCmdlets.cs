// Stand-in for the Exchange management shell's cmdlets: every Verb-Noun whose noun ExchangeStore.xml
// lists acts on the recipient store by its verb (Get returns the matching objects, Set/Enable/Disable
// change one, New/Add create, Remove deletes), with -Identity, -Filter, -ResultSize and property
// parameters as the shell takes them. Connect-Mailbox, Clean-MailboxDatabase and the removal of a
// disconnected mailbox act on the mailbox statistics of a database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Management.Automation.StandIn
{
    internal static class ExchangeCmdlets
    {
        /// <summary>Parameters that steer a cmdlet and are never a property of the object.</summary>
        private static readonly HashSet<string> CommonParameters = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Identity", "Confirm", "Force", "WhatIf", "Verbose", "Debug", "ErrorAction", "WarningAction", "ErrorVariable",
            "WarningVariable", "OutVariable", "OutBuffer", "DomainController", "Credential", "IgnoreDefaultScope", "ForceUpgrade",
            "ReadFromDomainController", "ResultSize", "Filter", "RecipientPreviewFilter", "All", "PassThru", "SortBy"
        };

        public static bool TryInvoke(string name, CmdletContext context)
        {
            int dash = name.IndexOf('-');
            if (dash <= 0) return false;
            string verb = name.Substring(0, dash), nounName = name.Substring(dash + 1);
            var store = ExchangeStore.Instance;
            NounInfo noun;
            string action;
            bool special = IsSpecial(verb, nounName, context);
            if (!special && (!store.Nouns.TryGetValue(nounName, out noun) || !noun.Verbs.TryGetValue(verb, out action))) return false;
            store.Nouns.TryGetValue(nounName, out noun);
            if (!IsAvailable(noun, context)) return false;
            lock (store)
            {
                if (special)
                {
                    RunSpecial(verb, context, store);
                    return true;
                }
                switch (noun.Verbs[verb].ToLowerInvariant())
                {
                    case "get": Get(noun, context, store); break;
                    case "set": Set(noun, context, store); break;
                    case "new": New(noun, context, store, null); break;
                    case "add": Add(noun, context, store); break;
                    case "remove": Remove(noun, context, store); break;
                    case "enable": Enable(noun, context, store, true); break;
                    case "disable": Enable(noun, context, store, false); break;
                    default: return false;
                }
            }
            return true;
        }

        /// <summary>The shell's cmdlets exist once a snap-in is loaded or a server session imported; a module's once it is installed.</summary>
        private static bool IsAvailable(NounInfo noun, CmdletContext context)
        {
            if (noun != null && !string.IsNullOrEmpty(noun.Module))
                return ExchangeStore.Instance.Modules.Contains(noun.Module, StringComparer.OrdinalIgnoreCase);
            return context.Engine.Session.ExchangeImported || context.Engine.Runspace.RunspaceConfiguration.SnapIns.Any();
        }

        private static bool IsSpecial(string verb, string noun, CmdletContext context)
        {
            return (verb.Equals("Connect", StringComparison.OrdinalIgnoreCase) && noun.Equals("Mailbox", StringComparison.OrdinalIgnoreCase)) ||
                   (verb.Equals("Clean", StringComparison.OrdinalIgnoreCase) && noun.Equals("MailboxDatabase", StringComparison.OrdinalIgnoreCase)) ||
                   (verb.Equals("Remove", StringComparison.OrdinalIgnoreCase) && noun.Equals("Mailbox", StringComparison.OrdinalIgnoreCase) && context.Has("StoreMailboxIdentity"));
        }

        private static string IdentityText(object identity)
        {
            var raw = ScriptEngine.Unwrap(identity);
            var stored = raw as StoreObject;
            if (stored != null) return stored.Text("Identity");
            var ps = identity as PSObject;
            if (ps != null && ps.Properties["Identity"] != null) return ScriptEngine.ToStr(ps.Properties["Identity"].Value);
            return raw == null ? null : ScriptEngine.ToStr(raw);
        }

        /// <summary>The identities a cmdlet acts on: -Identity (or the first positional value), else each piped object.</summary>
        private static List<string> Identities(CmdletContext context, NounInfo noun)
        {
            var identity = context.Identity;
            if (identity == null && noun != null)
                identity = context.Named.Where(p => noun.PropertyFor(p.Key).Equals("Identity", StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).FirstOrDefault();
            if (identity != null) return new List<string> { IdentityText(identity) };
            return context.Input.Select(IdentityText).Where(i => i != null).ToList();
        }

        private static List<StoreObject> Resolve(NounInfo noun, ExchangeStore store, string identity, bool wildcards)
        {
            var candidates = store.OfNoun(noun).ToList();
            if (noun.Of != null)
            {
                var owners = store.OfNoun(noun.Of).Where(o => store.MatchesIdentity(o, identity, wildcards)).ToList();
                if (owners.Count > 0)
                    return candidates.Where(c => owners.Any(o => string.Equals(c.Text("Identity"), o.Text("Identity"), StringComparison.OrdinalIgnoreCase))).ToList();
            }
            return candidates.Where(c => store.MatchesIdentity(c, identity, wildcards)).ToList();
        }

        private static void NotFound(CmdletContext context, string identity)
        {
            context.WriteError(string.Format("The operation couldn't be performed because object '{0}' couldn't be found.", identity),
                "ManagementObjectNotFoundException", ErrorCategory.ObjectNotFound, identity);
        }

        private static StoreObject ResolveOne(NounInfo noun, ExchangeStore store, CmdletContext context, string identity)
        {
            var matches = Resolve(noun, store, identity, false);
            if (matches.Count == 0) NotFound(context, identity);
            else if (matches.Count > 1)
                context.WriteError(string.Format("The operation couldn't be performed because '{0}' matches multiple entries.", identity),
                    "ManagementObjectAmbiguousException", ErrorCategory.InvalidArgument, identity);
            return matches.Count == 1 ? matches[0] : null;
        }

        private static List<string> RequireIdentities(CmdletContext context, NounInfo noun)
        {
            var identities = Identities(context, noun);
            if (identities.Count == 0)
                throw new ParameterBindingException("Cannot process command because of one or more missing mandatory parameters: Identity.");
            return identities;
        }

        private static IEnumerable<KeyValuePair<string, object>> PropertyParameters(CmdletContext context, NounInfo noun)
        {
            return context.Named.Where(p => !CommonParameters.Contains(p.Key) && !noun.PropertyFor(p.Key).Equals("Identity", StringComparison.OrdinalIgnoreCase));
        }

        private static void Get(NounInfo noun, CmdletContext context, ExchangeStore store)
        {
            var identities = Identities(context, noun);
            var results = new List<StoreObject>();
            if (identities.Count == 0) results.AddRange(store.OfNoun(noun));
            foreach (var identity in identities)
            {
                var matches = Resolve(noun, store, identity, true);
                if (matches.Count == 0) NotFound(context, identity);
                results.AddRange(matches.Where(m => !results.Contains(m)));
            }
            foreach (var filterName in new[] { "Filter", "RecipientPreviewFilter" })
                if (context.Get(filterName) != null)
                {
                    var filter = Parser.ParseFilter(ScriptEngine.ToStr(context.Get(filterName)));
                    results = results.Where(o => ScriptEngine.IsTrue(context.Engine.Eval(filter, context.Scope, o))).ToList();
                }
            foreach (var parameter in PropertyParameters(context, noun))
            {
                string property = noun.PropertyFor(parameter.Key);
                if (results.Any(o => o.Has(property)))
                    results = results.Where(o => Matches(o[property], parameter.Value, property)).ToList();
            }
            var resultSize = context.GetString("ResultSize");
            int limit;
            if (resultSize != null && int.TryParse(resultSize, out limit)) results = results.Take(limit).ToList();
            context.Output.AddRange(results.Select(o => o.ToPSObject(noun.TypeName)));
        }

        /// <summary>A parameter given to Get- keeps the objects whose property matches it (wildcards allowed; an OU takes its subtree).</summary>
        private static bool Matches(object propertyValue, object wanted, string property)
        {
            var wantedRaw = ScriptEngine.Unwrap(wanted);
            foreach (var item in ScriptEngine.Unroll(propertyValue))
            {
                if (wantedRaw is bool || ScriptEngine.Unwrap(item) is bool)
                {
                    if (ScriptEngine.AreEqual(item, wantedRaw, false)) return true;
                    continue;
                }
                string text = ScriptEngine.ToStr(item), pattern = ScriptEngine.ToStr(wantedRaw);
                if (ScriptEngine.WildcardMatch(text, pattern, false)) return true;
                if (property.Equals("OrganizationalUnit", StringComparison.OrdinalIgnoreCase) &&
                    text.StartsWith(pattern.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        private static void Set(NounInfo noun, CmdletContext context, ExchangeStore store)
        {
            foreach (var identity in RequireIdentities(context, noun))
            {
                var target = ResolveOne(noun, store, context, identity);
                if (target == null) continue;
                foreach (var parameter in PropertyParameters(context, noun))
                    target[noun.PropertyFor(parameter.Key)] = StoreObject.Normalize(parameter.Value);
            }
        }

        private static StoreObject New(NounInfo noun, CmdletContext context, ExchangeStore store, StoreObject owner)
        {
            string name = context.GetString("Name") ?? (owner == null ? IdentityText(context.Identity) : null);
            if (owner == null && string.IsNullOrEmpty(name))
                throw new ParameterBindingException("Cannot process command because of one or more missing mandatory parameters: Name.");
            if (owner == null && store.OfNoun(noun).Any(o => store.MatchesIdentity(o, name, false)))
            {
                context.WriteError(string.Format("The name \"{0}\" is already being used. Please try another name.", name),
                    "ADObjectAlreadyExistsException", ErrorCategory.ResourceExists, name);
                return null;
            }
            var created = new StoreObject(noun.Classes[0]);
            created["Identity"] = owner != null ? owner["Identity"] : name;
            if (name != null) created["Name"] = name;
            if (owner == null) created["Guid"] = Guid.NewGuid().ToString();
            foreach (var pair in noun.Defaults) created[pair.Key] = StoreObject.Normalize(pair.Value);
            foreach (var parameter in PropertyParameters(context, noun))
                created[noun.PropertyFor(parameter.Key)] = StoreObject.Normalize(parameter.Value);
            store.Objects.Add(created);
            context.Output.Add(created.ToPSObject(noun.TypeName));
            return created;
        }

        /// <summary>Add- makes an object that belongs to the one -Identity names (a permission of a mailbox).</summary>
        private static void Add(NounInfo noun, CmdletContext context, ExchangeStore store)
        {
            if (noun.Of == null)
            {
                New(noun, context, store, null);
                return;
            }
            NounInfo ownerNoun;
            if (!store.Nouns.TryGetValue(noun.Of, out ownerNoun)) throw new RuntimeException("The store has no noun " + noun.Of + ".");
            foreach (var identity in RequireIdentities(context, noun))
            {
                var owner = ResolveOne(ownerNoun, store, context, identity);
                if (owner != null) New(noun, context, store, owner);
            }
        }

        private static void Remove(NounInfo noun, CmdletContext context, ExchangeStore store)
        {
            foreach (var identity in RequireIdentities(context, noun))
            {
                if (noun.Of == null)
                {
                    var target = ResolveOne(noun, store, context, identity);
                    if (target != null) store.Objects.Remove(target);
                    continue;
                }
                // An object that belongs to another is named by its owner and the values it holds.
                var matches = Resolve(noun, store, identity, false)
                    .Where(o => PropertyParameters(context, noun).All(p => ScriptEngine.Unroll(p.Value).All(v => ScriptEngine.Unroll(o[noun.PropertyFor(p.Key)]).Any(x => ScriptEngine.AreEqual(x, v, false)))))
                    .ToList();
                if (matches.Count == 0)
                    context.WriteError(string.Format("Can't remove the access control entry on the object \"{0}\" because the ACE doesn't exist on the object.", identity),
                        "InvalidOperationException", ErrorCategory.InvalidArgument, identity);
                foreach (var match in matches) store.Objects.Remove(match);
            }
        }

        /// <summary>Enable- turns an object of the EnableFrom class into the noun's class; Disable- turns it back.</summary>
        private static void Enable(NounInfo noun, CmdletContext context, ExchangeStore store, bool enable)
        {
            if (noun.EnableFrom == null) throw new RuntimeException("The store does not say what " + noun.Name + " is enabled from.");
            var fromNoun = store.Nouns.Values.FirstOrDefault(n => n.Classes[0].Equals(noun.EnableFrom, StringComparison.OrdinalIgnoreCase));
            foreach (var identity in RequireIdentities(context, noun))
            {
                var source = enable ? (fromNoun ?? new NounInfo { Classes = { noun.EnableFrom } }) : noun;
                var target = ResolveOne(source, store, context, identity);
                if (target == null) continue;
                target.Class = enable ? noun.Classes[0] : noun.EnableFrom;
                var defaults = enable ? noun.Defaults : fromNoun != null ? fromNoun.Defaults : new List<KeyValuePair<string, object>>();
                foreach (var pair in defaults) target[pair.Key] = StoreObject.Normalize(pair.Value);
                foreach (var parameter in PropertyParameters(context, noun))
                    target[noun.PropertyFor(parameter.Key)] = StoreObject.Normalize(parameter.Value);
                if (enable) context.Output.Add(target.ToPSObject(noun.TypeName));
            }
        }

        // ---- mailbox statistics of a database ----

        private static bool InDatabase(StoreObject statistics, string database)
        {
            if (database == null) return true;
            string name = database.Substring(database.LastIndexOf('\\') + 1);
            return string.Equals(statistics.Text("DatabaseName"), name, StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(statistics.Text("Database"), database, StringComparison.OrdinalIgnoreCase);
        }

        private static void RunSpecial(string verb, CmdletContext context, ExchangeStore store)
        {
            var statistics = store.OfNoun("MailboxStatistics").ToList();
            string database = context.GetString("Database");
            if (verb.Equals("Remove", StringComparison.OrdinalIgnoreCase))
            {
                string guid = context.GetString("StoreMailboxIdentity");
                var disconnected = statistics.Where(s => InDatabase(s, database) && s["DisconnectDate"] != null &&
                                                         string.Equals(s.Text("MailboxGuid"), guid, StringComparison.OrdinalIgnoreCase)).ToList();
                if (disconnected.Count == 0) NotFound(context, guid);
                foreach (var s in disconnected) store.Objects.Remove(s);
                return;
            }
            if (verb.Equals("Clean", StringComparison.OrdinalIgnoreCase))
            {
                // Mailboxes whose owner is gone from the directory are marked as disconnected.
                NounInfo databases;
                store.Nouns.TryGetValue("MailboxDatabase", out databases);
                var names = Identities(context, databases);
                var targets = names.Count == 0 ? store.OfNoun("MailboxDatabase").ToList()
                    : names.Select(n => databases == null ? null : ResolveOne(databases, store, context, n)).Where(d => d != null).ToList();
                var mailboxes = store.OfNoun("Mailbox").ToList();
                foreach (var db in targets)
                    foreach (var s in statistics.Where(s => InDatabase(s, db.Text("Name")) && s["DisconnectDate"] == null))
                        if (!mailboxes.Any(m => string.Equals(m.Text("ExchangeGuid"), s.Text("MailboxGuid"), StringComparison.OrdinalIgnoreCase)))
                        {
                            s["DisconnectDate"] = DateTime.Now;
                            s["DisconnectReason"] = "Disabled";
                        }
                return;
            }
            // Connect-Mailbox: the disconnected mailbox becomes the mailbox of a user account.
            string identity = IdentityText(context.Identity);
            var found = statistics.Where(s => s["DisconnectDate"] != null && InDatabase(s, database) &&
                                              (string.Equals(s.Text("MailboxGuid"), identity, StringComparison.OrdinalIgnoreCase) ||
                                               string.Equals(s.Text("DisplayName"), identity, StringComparison.OrdinalIgnoreCase))).ToList();
            if (found.Count != 1)
            {
                NotFound(context, identity);
                return;
            }
            var mailboxNoun = store.Nouns["Mailbox"];
            string userName = IdentityText(context.Get("User")) ?? found[0].Text("DisplayName");
            var user = store.Objects.Where(o => o.Class.Equals(mailboxNoun.EnableFrom, StringComparison.OrdinalIgnoreCase) && store.MatchesIdentity(o, userName, false)).ToList();
            if (user.Count != 1)
            {
                NotFound(context, userName);
                return;
            }
            var mailbox = user[0];
            mailbox.Class = mailboxNoun.Classes[0];
            foreach (var pair in mailboxNoun.Defaults) mailbox[pair.Key] = StoreObject.Normalize(pair.Value);
            if (context.Switch("Equipment")) mailbox["RecipientTypeDetails"] = "EquipmentMailbox";
            if (context.Switch("Room")) mailbox["RecipientTypeDetails"] = "RoomMailbox";
            if (context.Switch("Shared")) mailbox["RecipientTypeDetails"] = "SharedMailbox";
            if (context.Has("Alias")) mailbox["Alias"] = context.GetString("Alias");
            mailbox["Database"] = found[0]["DatabaseName"];
            mailbox["ExchangeGuid"] = found[0]["MailboxGuid"];
            found[0]["DisconnectDate"] = null;
            found[0]["DisconnectReason"] = null;
            found[0]["Identity"] = mailbox["Identity"];
            found[0]["DisplayName"] = mailbox["DisplayName"] ?? mailbox["Name"];
        }
    }
}
