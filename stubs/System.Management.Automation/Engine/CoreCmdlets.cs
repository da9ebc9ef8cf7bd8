// Stand-in for the PowerShell cmdlets the project's scripts use (Where-Object, Select-Object, the
// variable cmdlets, Write-*, Get-Content, Get-/Import-Module, the execution policy) and for the
// connection commands of the Exchange management shell: Connect-ExchangeServer and the remote
// session cmdlets, which connect to the servers the recipient store lists, and Connect-ExchangeOnline
// and Connect-MsolService, for which the store's organisation is the online one (no service is contacted).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation.Runspaces;

namespace System.Management.Automation.StandIn
{
    internal static class CoreCmdlets
    {
        private static readonly Dictionary<string, Action<CmdletContext>> Handlers = new Dictionary<string, Action<CmdletContext>>(StringComparer.OrdinalIgnoreCase)
        {
            { "Where-Object", WhereObject }, { "where", WhereObject }, { "?", WhereObject },
            { "Select-Object", SelectObject }, { "select", SelectObject },
            { "Get-Variable", GetVariable }, { "Set-Variable", SetVariable }, { "Remove-Variable", RemoveVariable },
            { "Write-Output", c => c.Output.AddRange(c.Positional.Concat(c.Input).SelectMany(ScriptEngine.Unroll)) },
            { "Write-Host", c => WithHost(c, ui => ui.WriteLine(Message(c))) },
            { "Write-Warning", c => WithHost(c, ui => ui.WriteWarningLine(Message(c))) },
            { "Write-Verbose", WriteVerbose },
            { "Write-Error", c => c.WriteError(Message(c), "Microsoft.PowerShell.Commands.WriteErrorException", ErrorCategory.NotSpecified, null) },
            { "Get-Content", GetContent },
            { "Get-Module", GetModule }, { "Import-Module", ImportModule },
            { "Set-ExecutionPolicy", SetExecutionPolicy },
            { "Get-ExecutionPolicy", c => c.Output.Add(c.Engine.Session.ExecutionPolicy) },
            { "Connect-ExchangeServer", ConnectExchangeServer },
            { "Connect-ExchangeOnline", ConnectExchangeOnline }, { "Connect-MsolService", ConnectMsolService },
            { "New-PSSession", NewPSSession }, { "Import-PSSession", ImportPSSession },
            { "Get-PSSession", GetPSSession }, { "Remove-PSSession", RemovePSSession }
        };

        public static bool TryInvoke(string name, CmdletContext context)
        {
            Action<CmdletContext> handler;
            if (!Handlers.TryGetValue(name, out handler)) return false;
            handler(context);
            return true;
        }

        private static object First(CmdletContext context, string name, int position = 0)
        {
            if (context.Has(name)) return context.Get(name);
            return context.Positional.Count > position ? context.Positional[position] : null;
        }

        private static string Message(CmdletContext context)
        {
            var value = First(context, context.Has("Message") ? "Message" : "Object");
            return ScriptEngine.ToStr(value);
        }

        private static void WithHost(CmdletContext context, Action<Host.PSHostUserInterface> write)
        {
            var host = context.Engine.Runspace.Host;
            if (host != null && host.UI != null) write(host.UI);
        }

        private static void WriteVerbose(CmdletContext context)
        {
            object preference;
            context.Scope.TryGet("VerbosePreference", out preference);
            if (context.Switch("Verbose") || string.Equals(ScriptEngine.ToStr(preference), "Continue", StringComparison.OrdinalIgnoreCase))
                WithHost(context, ui => ui.WriteVerboseLine(Message(context)));
        }

        private static void WhereObject(CmdletContext context)
        {
            var block = First(context, "FilterScript") as ScriptBlock;
            if (block == null) throw new ParameterBindingException("Cannot bind parameter 'FilterScript': a script block is required.");
            foreach (var item in context.Input)
                if (ScriptEngine.IsTrue(ScriptEngine.Collapse(context.Engine.RunBlock(block, context.Scope, item))))
                    context.Output.Add(item);
        }

        private static void SelectObject(CmdletContext context)
        {
            IEnumerable<object> items = context.Input;
            if (context.Has("First")) items = items.Take(Convert.ToInt32(ScriptEngine.Unwrap(context.Get("First"))));
            var expand = context.GetString("ExpandProperty");
            var names = ScriptEngine.Unroll(First(context, "Property")).Select(ScriptEngine.ToStr).ToList();
            foreach (var item in items)
            {
                if (expand != null)
                {
                    context.Output.AddRange(ScriptEngine.Unroll(ScriptEngine.GetMember(item, expand)));
                    continue;
                }
                if (names.Count == 0 || names.Contains("*"))
                {
                    context.Output.Add(item);
                    continue;
                }
                var selected = new PSObject();
                var source = PSObject.AsPSObject(item);
                selected.TypeNames.Insert(0, "Selected." + source.TypeNames.FirstOrDefault());
                foreach (var name in names)
                {
                    var member = source.Properties[name];
                    selected.Members.Add(new PSNoteProperty(member != null ? member.Name : name, ScriptEngine.GetMember(item, name)));
                }
                context.Output.Add(selected);
            }
        }

        private static PSObject Variable(string name, object value)
        {
            var variable = new PSObject();
            variable.TypeNames.Insert(0, "System.Management.Automation.PSVariable");
            variable.Members.Add(new PSNoteProperty("Name", name));
            variable.Members.Add(new PSNoteProperty("Value", value));
            return variable;
        }

        private static List<string> Names(CmdletContext context)
        {
            var names = ScriptEngine.Unroll(First(context, "Name")).Select(ScriptEngine.ToStr).ToList();
            names.AddRange(context.Input.Select(i => ScriptEngine.ToStr(ScriptEngine.GetMember(i, "Name"))));
            return names;
        }

        private static void GetVariable(CmdletContext context)
        {
            var patterns = Names(context);
            if (patterns.Count == 0) patterns.Add("*");
            foreach (var pattern in patterns)
            {
                var found = context.Scope.All().Where(v => ScriptEngine.WildcardMatch(v.Key, pattern, false)).ToList();
                if (found.Count == 0 && !pattern.Contains("*") && !pattern.Contains("?"))
                    context.WriteError(string.Format("Cannot find a variable with the name '{0}'.", pattern), "VariableNotFound", ErrorCategory.ObjectNotFound, pattern);
                context.Output.AddRange(found.Select(v => Variable(v.Key, v.Value)));
            }
        }

        private static void SetVariable(CmdletContext context)
        {
            var name = ScriptEngine.ToStr(First(context, "Name"));
            if (string.IsNullOrEmpty(name)) throw new ParameterBindingException("Cannot process command because of one or more missing mandatory parameters: Name.");
            context.Scope.Set(name, First(context, "Value", 1));
        }

        private static void RemoveVariable(CmdletContext context)
        {
            foreach (var name in Names(context))
                if (!context.Scope.Remove(name))
                    context.WriteError(string.Format("Cannot find a variable with the name '{0}'.", name), "VariableNotFound", ErrorCategory.ObjectNotFound, name);
        }

        private static void GetContent(CmdletContext context)
        {
            var path = ScriptEngine.ToStr(First(context, "Path"));
            if (!File.Exists(path))
            {
                context.WriteError(string.Format("Cannot find path '{0}' because it does not exist.", path), "PathNotFound", ErrorCategory.ObjectNotFound, path);
                return;
            }
            if (string.Equals(context.GetString("Encoding"), "Byte", StringComparison.OrdinalIgnoreCase))
            {
                var bytes = File.ReadAllBytes(path);
                if (string.Equals(context.GetString("ReadCount"), "0")) context.Output.Add(bytes);
                else context.Output.AddRange(bytes.Cast<object>());
                return;
            }
            context.Output.AddRange(File.ReadAllLines(path));
        }

        private static PSObject Module(string name, string type)
        {
            var module = new PSObject();
            module.TypeNames.Insert(0, "System.Management.Automation.PSModuleInfo");
            module.Members.Add(new PSNoteProperty("Name", name));
            module.Members.Add(new PSNoteProperty("ModuleType", type));
            return module;
        }

        private static void GetModule(CmdletContext context)
        {
            var names = Names(context);
            var modules = context.Switch("ListAvailable") ? ExchangeStore.Instance.Modules : context.Engine.Session.ImportedModules;
            foreach (var module in modules)
                if (names.Count == 0 || names.Any(n => ScriptEngine.WildcardMatch(module, n, false)))
                    context.Output.Add(Module(module, "Manifest"));
        }

        private static void ImportModule(CmdletContext context)
        {
            foreach (var name in Names(context))
            {
                var module = ExchangeStore.Instance.Modules.FirstOrDefault(m => m.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (module == null)
                    context.WriteError(string.Format("The specified module '{0}' was not loaded because no valid module file was found in any module directory.", name),
                        "Modules_ModuleNotFound", ErrorCategory.ResourceUnavailable, name);
                else if (!context.Engine.Session.ImportedModules.Contains(module)) context.Engine.Session.ImportedModules.Add(module);
            }
        }

        private static void SetExecutionPolicy(CmdletContext context)
        {
            var policy = ScriptEngine.ToStr(First(context, "ExecutionPolicy"));
            var known = new[] { "Unrestricted", "RemoteSigned", "AllSigned", "Restricted", "Default", "Bypass", "Undefined" };
            var match = known.FirstOrDefault(k => k.Equals(policy, StringComparison.OrdinalIgnoreCase));
            if (match == null)
                throw new ParameterBindingException(string.Format("Cannot bind parameter 'ExecutionPolicy'. Cannot convert value \"{0}\" to type \"Microsoft.PowerShell.ExecutionPolicy\".", policy));
            context.Engine.Session.ExecutionPolicy = match;
        }

        // ---- connections to the servers of the store ----

        private static StoreObject FindServer(string name)
        {
            return ExchangeStore.Instance.OfNoun("ExchangeServer").FirstOrDefault(s =>
                string.Equals(s.Text("Fqdn"), name, StringComparison.OrdinalIgnoreCase) || string.Equals(s.Text("Name"), name, StringComparison.OrdinalIgnoreCase));
        }

        private static void ConnectionFailed(CmdletContext context, string server)
        {
            context.WriteError(string.Format("Connecting to remote server {0} failed with the following error message : The WinRM client cannot process the request because the server name cannot be resolved.", server),
                "PSSessionOpenFailed", ErrorCategory.OpenError, server);
        }

        private static PSObject OpenSession(CmdletContext context, StoreObject server, string configurationName)
        {
            var session = context.Engine.Session;
            var remote = RunspaceFactory.CreateRunspace();
            remote.Open();
            int id = ++session.NextSessionId;
            var ps = new PSObject();
            ps.TypeNames.Insert(0, "System.Management.Automation.Runspaces.PSSession");
            ps.Members.Add(new PSNoteProperty("Id", id));
            ps.Members.Add(new PSNoteProperty("Name", "Session" + id));
            ps.Members.Add(new PSNoteProperty("ComputerName", server.Text("Fqdn") ?? server.Text("Name")));
            ps.Members.Add(new PSNoteProperty("ConfigurationName", configurationName ?? "Microsoft.Exchange"));
            ps.Members.Add(new PSNoteProperty("State", "Opened"));
            ps.Members.Add(new PSNoteProperty("Availability", "Available"));
            ps.Members.Add(new PSNoteProperty("Runspace", remote));
            session.Sessions.Add(ps);
            return ps;
        }

        /// <summary>Connects to the named server, or with -Auto to the first mailbox or client access server of the store.</summary>
        private static void ConnectExchangeServer(CmdletContext context)
        {
            StoreObject server;
            string name = ScriptEngine.ToStr(First(context, "ServerFqdn"));
            lock (ExchangeStore.Instance)
            {
                if (context.Switch("Auto"))
                    server = ExchangeStore.Instance.OfNoun("ExchangeServer").FirstOrDefault(s =>
                        (s.Text("ServerRole") ?? string.Empty).IndexOf("Mailbox", StringComparison.OrdinalIgnoreCase) >= 0 ||
                        (s.Text("ServerRole") ?? string.Empty).IndexOf("ClientAccess", StringComparison.OrdinalIgnoreCase) >= 0);
                else server = FindServer(name);
            }
            if (server == null)
            {
                ConnectionFailed(context, context.Switch("Auto") ? "(auto)" : name);
                return;
            }
            OpenSession(context, server, "Microsoft.Exchange");
            context.Engine.Session.ExchangeImported = true;
            WithHost(context, ui => ui.WriteLine("Connected to " + (server.Text("Fqdn") ?? server.Text("Name")) + "."));
        }

        /// <summary>An online sign-in needs a credential with a user name and a password.</summary>
        private static bool SignsIn(CmdletContext context)
        {
            var credential = ScriptEngine.Unwrap(context.Get("Credential")) as PSCredential;
            return credential != null && !string.IsNullOrEmpty(credential.UserName) && credential.Password.Length > 0;
        }

        /// <summary>Opens a session to the store's organisation as Connect-ExchangeServer -Auto does; a refused sign-in is written as remoting writes it.</summary>
        private static void ConnectExchangeOnline(CmdletContext context)
        {
            if (!SignsIn(context))
            {
                context.WriteError("Connecting to remote server failed with the following error message : Access is denied. For more information, see the about_Remote_Troubleshooting Help topic.",
                    "AccessDenied,PSSessionOpenFailed", ErrorCategory.OpenError, null);
                return;
            }
            context.Named["Auto"] = true;
            ConnectExchangeServer(context);
        }

        /// <summary>Signs in to the store's organisation (nothing else of MSOnline is played); a refused sign-in is a terminating error.</summary>
        private static void ConnectMsolService(CmdletContext context)
        {
            if (!SignsIn(context))
                throw new RuntimeException("Authentication Error: Bad username or password.",
                    "Microsoft.Online.Administration.Automation.MicrosoftOnlineException", ErrorCategory.PermissionDenied, null);
        }

        private static void NewPSSession(CmdletContext context)
        {
            string uri = context.GetString("ConnectionUri");
            string name = uri != null && Uri.IsWellFormedUriString(uri, UriKind.Absolute) ? new Uri(uri).Host : ScriptEngine.ToStr(First(context, "ComputerName"));
            StoreObject server;
            lock (ExchangeStore.Instance) server = FindServer(name);
            if (server == null)
            {
                ConnectionFailed(context, name);
                return;
            }
            context.Output.Add(OpenSession(context, server, context.GetString("ConfigurationName")));
        }

        private static void ImportPSSession(CmdletContext context)
        {
            var session = ScriptEngine.Unroll(First(context, "Session")).Concat(context.Input).OfType<PSObject>()
                .FirstOrDefault(s => context.Engine.Session.Sessions.Contains(s));
            if (session == null)
                throw new ParameterBindingException("Cannot validate argument on parameter 'Session'. The argument is null or not an open session.");
            context.Engine.Session.ExchangeImported = true;
            var module = "tmp_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            context.Engine.Session.ImportedModules.Add(module);
            context.Output.Add(Module(module, "Script"));
        }

        /// <summary>A session whose server is no longer in the store is broken.</summary>
        private static void GetPSSession(CmdletContext context)
        {
            foreach (var session in context.Engine.Session.Sessions)
            {
                var remote = (Runspace)session.Properties["Runspace"].Value;
                StoreObject server;
                lock (ExchangeStore.Instance) server = FindServer(ScriptEngine.ToStr(session.Properties["ComputerName"].Value));
                if (server == null && remote.RunspaceStateInfo.State == RunspaceState.Opened)
                {
                    remote.Break(new RuntimeException("The server is not available."));
                    session.Properties["State"].Value = "Broken";
                }
                context.Output.Add(session);
            }
        }

        private static void RemovePSSession(CmdletContext context)
        {
            var state = context.Engine.Session;
            var given = ScriptEngine.Unroll(First(context, "Session")).Concat(context.Input).ToList();
            var names = ScriptEngine.Unroll(context.Get("Name") ?? context.Get("Id") ?? context.Get("ComputerName")).Select(ScriptEngine.ToStr).ToList();
            var targets = state.Sessions.Where(s => given.Any(g => ReferenceEquals(ScriptEngine.Unwrap(g), s) || ReferenceEquals(g, s) ||
                                                                   (g is string || g is int) && Named(s, ScriptEngine.ToStr(g))) ||
                                                    names.Any(n => Named(s, n))).ToList();
            foreach (var session in targets)
            {
                ((Runspace)session.Properties["Runspace"].Value).Close();
                session.Properties["State"].Value = "Closed";
                state.Sessions.Remove(session);
            }
            if (state.Sessions.Count == 0) state.ExchangeImported = false;
        }

        private static bool Named(PSObject session, string pattern)
        {
            return new[] { "Name", "Id", "ComputerName" }.Any(p => ScriptEngine.WildcardMatch(ScriptEngine.ToStr(session.Properties[p].Value), pattern, false));
        }
    }
}
