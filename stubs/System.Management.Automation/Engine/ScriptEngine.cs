// Stand-in for the PowerShell script engine of Windows PowerShell 5 (System.Management.Automation.dll):
// runs a pipeline's commands (cmdlets with bound parameters, or script texts statement by statement)
// with PowerShell's rules for variables, unrolling of collections, comparison and conversion.
// Errors a command writes go to the error stream; a terminating error ends the statement in a script
// and fails the pipeline for a plain command, as PowerShell does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management.Automation.StandIn
{
    internal sealed class Scope
    {
        private readonly Dictionary<string, object> _vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public Scope(Scope parent)
        {
            Parent = parent;
        }

        public Scope Parent { get; private set; }

        public bool TryGet(string name, out object value)
        {
            for (var s = this; s != null; s = s.Parent)
                if (s._vars.TryGetValue(name, out value)) return true;
            value = null;
            return false;
        }

        public void Set(string name, object value)
        {
            _vars[name] = value;
        }

        public bool Remove(string name)
        {
            for (var s = this; s != null; s = s.Parent)
                if (s._vars.Remove(name)) return true;
            return false;
        }

        public IEnumerable<KeyValuePair<string, object>> All()
        {
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (var s = this; s != null; s = s.Parent)
                foreach (var pair in s._vars)
                    if (seen.Add(pair.Key)) yield return pair;
        }
    }

    /// <summary>What lives as long as a runspace: its variables, its remote sessions and its execution policy.</summary>
    internal sealed class SessionState
    {
        public SessionState(Runspace runspace)
        {
            Runspace = runspace;
            Global = new Scope(null);
            Sessions = new List<PSObject>();
            ImportedModules = new List<string>();
            ExecutionPolicy = "Restricted";
        }

        public Runspace Runspace { get; private set; }

        public Scope Global { get; private set; }

        public List<PSObject> Sessions { get; private set; }

        public List<string> ImportedModules { get; private set; }

        public int NextSessionId { get; set; }

        public string ExecutionPolicy { get; set; }

        /// <summary>The Exchange cmdlets exist once a snap-in is loaded or a session to a server is imported.</summary>
        public bool ExchangeImported { get; set; }
    }

    /// <summary>A script block value, as Where-Object receives it.</summary>
    internal sealed class ScriptBlock
    {
        public ScriptBlock(List<Stmt> body, string text)
        {
            Body = body;
            Text = text;
        }

        public List<Stmt> Body { get; private set; }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>The bound arguments and the input of one command invocation.</summary>
    internal sealed class CmdletContext
    {
        public CmdletContext(ScriptEngine engine, Scope scope, string name)
        {
            Engine = engine;
            Scope = scope;
            Name = name;
            Named = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            Positional = new List<object>();
            Input = new List<object>();
            Output = new List<object>();
        }

        public ScriptEngine Engine { get; private set; }

        public Scope Scope { get; private set; }

        public string Name { get; private set; }

        public Dictionary<string, object> Named { get; private set; }

        public List<object> Positional { get; private set; }

        public List<object> Input { get; private set; }

        public List<object> Output { get; private set; }

        public bool Has(string name)
        {
            return Named.ContainsKey(name);
        }

        public object Get(string name)
        {
            object value;
            return Named.TryGetValue(name, out value) ? value : null;
        }

        public string GetString(string name)
        {
            var value = Get(name);
            return value == null ? null : ScriptEngine.ToStr(value);
        }

        public bool Switch(string name)
        {
            return Has(name) && ScriptEngine.IsTrue(Get(name));
        }

        /// <summary>-Identity, or else the first positional argument, as Exchange cmdlets bind it.</summary>
        public object Identity
        {
            get
            {
                if (Has("Identity")) return Get("Identity");
                return Positional.Count > 0 ? Positional[0] : null;
            }
        }

        public void WriteError(string message, string errorId, ErrorCategory category, object target)
        {
            if (Silent) return;
            Engine.WriteError(new ErrorRecord(new RuntimeException(message), errorId, category, target));
        }

        public bool Silent
        {
            get
            {
                var action = GetString("ErrorAction");
                return action != null && (action.Equals("SilentlyContinue", StringComparison.OrdinalIgnoreCase) ||
                                          action.Equals("Ignore", StringComparison.OrdinalIgnoreCase));
            }
        }
    }

    internal sealed class ScriptEngine
    {
        private readonly Runspace _runspace;
        private readonly Pipeline _pipeline;

        public ScriptEngine(Runspace runspace, Pipeline pipeline)
        {
            _runspace = runspace;
            _pipeline = pipeline;
        }

        public Runspace Runspace { get { return _runspace; } }

        public SessionState Session { get { return _runspace.Session; } }

        /// <summary>Runs the pipeline's commands, each one's output being the next one's input.</summary>
        public void Run(IList<Command> commands, List<object> input)
        {
            var current = input;
            for (int k = 0; k < commands.Count; k++)
            {
                var command = commands[k];
                bool last = k == commands.Count - 1;
                var results = new List<object>();
                Action<List<object>> sink = last ? (Action<List<object>>)WriteOutput : results.AddRange;
                if (command.IsScript)
                {
                    RunScript(command, current, sink);
                }
                else
                {
                    var context = new CmdletContext(this, Session.Global, command.CommandText);
                    foreach (var parameter in command.Parameters)
                    {
                        if (parameter.Name == null) context.Positional.Add(parameter.Value);
                        else context.Named[parameter.Name] = parameter.Value;
                    }
                    context.Input.AddRange(current);
                    Invoke(context);
                    sink(context.Output);
                }
                current = results;
            }
        }

        private void WriteOutput(List<object> items)
        {
            _pipeline.Output.Write(items.Select(o => o == null ? null : PSObject.AsPSObject(o)).ToList());
        }

        public void WriteError(ErrorRecord record)
        {
            _pipeline.Error.Write(new List<object> { new PSObject(record) });
        }

        private void RunScript(Command command, List<object> input, Action<List<object>> sink)
        {
            var statements = Parser.ParseScript(command.CommandText);
            var param = statements.FirstOrDefault() as ParamStmt;
            var scope = param != null || command.UseLocalScope ? new Scope(Session.Global) : Session.Global;
            foreach (var parameter in command.Parameters)
                if (param == null || !param.Names.Any(n => n.Equals(parameter.Name, StringComparison.OrdinalIgnoreCase)))
                    throw new ParameterBindingException(string.Format("A parameter cannot be found that matches parameter name '{0}'.", parameter.Name));
            if (param != null)
                for (int k = 0; k < param.Names.Count; k++)
                {
                    var bound = command.Parameters.FirstOrDefault(p => p.Name.Equals(param.Names[k], StringComparison.OrdinalIgnoreCase));
                    scope.Set(param.Names[k], bound != null ? bound.Value : param.Defaults[k] == null ? null : Eval(param.Defaults[k], scope, null));
                }
            scope.Set("input", input.ToArray());
            Execute(statements, scope, sink);
        }

        /// <summary>Runs statements; an error that ends one statement is written and the next one runs.</summary>
        public void Execute(List<Stmt> statements, Scope scope, Action<List<object>> sink)
        {
            foreach (var statement in statements)
            {
                if (_pipeline.StopRequested) throw new PipelineStoppedException();
                try
                {
                    ExecuteStatement(statement, scope, sink);
                }
                catch (PipelineStoppedException)
                {
                    throw;
                }
                catch (RuntimeException ex)
                {
                    WriteError(ex.ErrorRecord);
                }
                catch (Exception ex)
                {
                    WriteError(new ErrorRecord(ex, ex.GetType().Name, ErrorCategory.NotSpecified, null));
                }
            }
        }

        private void ExecuteStatement(Stmt statement, Scope scope, Action<List<object>> sink)
        {
            var ifStmt = statement as IfStmt;
            if (ifStmt != null)
            {
                foreach (var clause in ifStmt.Clauses)
                    if (IsTrue(Eval(clause.Key, scope, null)))
                    {
                        Execute(clause.Value, scope, sink);
                        return;
                    }
                if (ifStmt.Else != null) Execute(ifStmt.Else, scope, sink);
                return;
            }
            var pipeline = statement as PipelineStmt;
            if (pipeline == null) return; // a param block only binds
            var results = RunPipeline(pipeline, scope);
            if (pipeline.AssignTo != null) scope.Set(pipeline.AssignTo, Collapse(results));
            else sink(results);
        }

        private List<object> RunPipeline(PipelineStmt pipeline, Scope scope)
        {
            List<object> current = null;
            foreach (var element in pipeline.Elements)
            {
                var exprElement = element as ExprElement;
                if (exprElement != null)
                {
                    if (current != null) throw new ParseException("Expressions are only allowed as the first element of a pipeline.");
                    current = Unroll(Eval(exprElement.Expr, scope, null));
                    continue;
                }
                var commandElement = (CommandElement)element;
                var context = new CmdletContext(this, scope, commandElement.Name);
                foreach (var arg in commandElement.Args)
                {
                    if (arg.Name == null) context.Positional.Add(Eval(arg.Value, scope, null));
                    else context.Named[arg.Name] = arg.Value == null ? true : Eval(arg.Value, scope, null);
                }
                if (current != null) context.Input.AddRange(current);
                Invoke(context);
                current = context.Output;
            }
            return current ?? new List<object>();
        }

        /// <summary>Finds the command by name: PowerShell's own cmdlets, then the Exchange store's.</summary>
        private void Invoke(CmdletContext context)
        {
            string name = context.Name;
            int slash = name.IndexOf('\\');
            if (slash > 0)
            {
                string snapIn = name.Substring(0, slash);
                if (!Runspace.RunspaceConfiguration.SnapIns.Any(s => s.Name.Equals(snapIn, StringComparison.OrdinalIgnoreCase)))
                    throw new CommandNotFoundException(name, true);
                name = name.Substring(slash + 1);
            }
            if (CoreCmdlets.TryInvoke(name, context)) return;
            if (ExchangeCmdlets.TryInvoke(name, context)) return;
            throw new CommandNotFoundException(name, true);
        }

        public List<object> RunBlock(ScriptBlock block, Scope parent, object item)
        {
            var scope = new Scope(parent);
            scope.Set("_", item);
            var results = new List<object>();
            Execute(block.Body, scope, results.AddRange);
            return results;
        }

        public object Eval(Expr expr, Scope scope, object current)
        {
            var literal = expr as LiteralExpr;
            if (literal != null) return literal.Value;
            var variable = expr as VariableExpr;
            if (variable != null) return GetVariable(variable.Name, scope);
            var property = expr as PropertyExpr;
            if (property != null) return GetMember(current, property.Name);
            var member = expr as MemberExpr;
            if (member != null) return GetMember(Eval(member.Target, scope, current), member.Name);
            var array = expr as ArrayExpr;
            if (array != null) return array.Items.Select(i => Eval(i, scope, current)).ToArray();
            var sub = expr as SubExpr;
            if (sub != null)
            {
                var results = new List<object>();
                Execute(sub.Body, scope, results.AddRange);
                return sub.AsArray ? results.ToArray() : Collapse(results);
            }
            var binary = expr as BinaryExpr;
            if (binary != null) return EvalBinary(binary, scope, current);
            var not = expr as NotExpr;
            if (not != null) return !IsTrue(Eval(not.Operand, scope, current));
            var cast = expr as CastExpr;
            if (cast != null) return ConvertTo(cast.Operand == null ? null : Eval(cast.Operand, scope, current), cast.TypeName);
            var block = expr as ScriptBlockExpr;
            if (block != null) return new ScriptBlock(block.Body, block.Text);
            var expandable = expr as ExpandableStringExpr;
            if (expandable != null) return Expand(expandable.Raw, scope);
            throw new ParseException("Unsupported expression.");
        }

        private static object GetVariable(string name, Scope scope)
        {
            if (name.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
            if (name.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
            if (name.Equals("null", StringComparison.OrdinalIgnoreCase)) return null;
            object value;
            return scope.TryGet(name, out value) ? value : null;
        }

        private object EvalBinary(BinaryExpr binary, Scope scope, object current)
        {
            switch (binary.Op)
            {
                case "and":
                    return IsTrue(Eval(binary.Left, scope, current)) && IsTrue(Eval(binary.Right, scope, current));
                case "or":
                    return IsTrue(Eval(binary.Left, scope, current)) || IsTrue(Eval(binary.Right, scope, current));
                case "xor":
                    return IsTrue(Eval(binary.Left, scope, current)) ^ IsTrue(Eval(binary.Right, scope, current));
            }
            return Compare(binary.Op, Eval(binary.Left, scope, current), Eval(binary.Right, scope, current));
        }

        private string Expand(string raw, Scope scope)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < raw.Length; i++)
            {
                char c = raw[i];
                if (c == '`' && i + 1 < raw.Length)
                {
                    char e = raw[++i];
                    sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e == '0' ? '\0' : e == 'a' ? '\a' : e == 'b' ? '\b' : e == 'f' ? '\f' : e == 'v' ? '\v' : e);
                }
                else if ((c == '"' || c == '\u201C' || c == '\u201D' || c == '\u201E') && i + 1 < raw.Length && raw[i + 1] == c)
                {
                    sb.Append(c);
                    i++;
                }
                else if (c == '$' && i + 1 < raw.Length && raw[i + 1] == '(')
                {
                    int depth = 0, end = i + 1;
                    for (; end < raw.Length; end++)
                    {
                        if (raw[end] == '(') depth++;
                        else if (raw[end] == ')' && --depth == 0) break;
                    }
                    var value = Eval(Parser.ParseEmbedded(raw.Substring(i + 2, end - i - 2)), scope, null);
                    sb.Append(ToStr(value));
                    i = end;
                }
                else if (c == '$' && i + 1 < raw.Length && (char.IsLetter(raw[i + 1]) || raw[i + 1] == '_' || raw[i + 1] == '{'))
                {
                    int start = i + 1, end = start;
                    string name;
                    if (raw[start] == '{')
                    {
                        end = raw.IndexOf('}', start);
                        if (end < 0) end = raw.Length - 1;
                        name = raw.Substring(start + 1, end - start - 1);
                        i = end;
                    }
                    else
                    {
                        while (end < raw.Length && (char.IsLetterOrDigit(raw[end]) || raw[end] == '_')) end++;
                        name = raw.Substring(start, end - start);
                        i = end - 1;
                    }
                    sb.Append(ToStr(GetVariable(name, scope)));
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        // ---- PowerShell value rules ----

        public static object Unwrap(object value)
        {
            var ps = value as PSObject;
            return ps != null && !(ps.BaseObject is PSCustomObject) ? ps.BaseObject : value;
        }

        /// <summary>Collections are written to the pipeline one item at a time.</summary>
        public static List<object> Unroll(object value)
        {
            var list = new List<object>();
            var raw = Unwrap(value);
            if (raw == null) return list;
            if (raw is IEnumerable && !(raw is string) && !(raw is IDictionary))
            {
                foreach (var item in (IEnumerable)raw) list.Add(item);
                return list;
            }
            list.Add(value);
            return list;
        }

        public static object Collapse(List<object> results)
        {
            if (results.Count == 0) return null;
            return results.Count == 1 ? results[0] : results.ToArray();
        }

        public static object GetMember(object target, string name)
        {
            var value = FindMember(target, name);
            // As in PowerShell 3 and later, every value has a count: a single value one, nothing none.
            if (value == null && (name.Equals("Count", StringComparison.OrdinalIgnoreCase) || name.Equals("Length", StringComparison.OrdinalIgnoreCase)))
                return target == null ? 0 : Unroll(target).Count;
            return value;
        }

        private static object FindMember(object target, string name)
        {
            if (target == null) return null;
            var ps = target as PSObject;
            if (ps != null)
            {
                var member = ps.Properties[name];
                if (member != null) return member.Value;
                if (!(ps.BaseObject is PSCustomObject) && ps.BaseObject is IEnumerable && !(ps.BaseObject is string))
                    return GetMember(ps.BaseObject, name);
                return null;
            }
            var stored = target as StoreObject;
            if (stored != null) return stored[name];
            var dictionary = target as IDictionary;
            if (dictionary != null) return dictionary.Contains(name) ? dictionary[name] : null;
            if (target is IEnumerable && !(target is string))
            {
                var values = new List<object>();
                foreach (var item in (IEnumerable)target) values.AddRange(Unroll(GetMember(item, name)));
                return Collapse(values);
            }
            var property = target.GetType().GetProperties().FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0);
            return property == null ? null : property.GetValue(target, null);
        }

        public static bool IsTrue(object value)
        {
            value = Unwrap(value);
            if (value == null) return false;
            if (value is bool) return (bool)value;
            var s = value as string;
            if (s != null) return s.Length > 0;
            if (value is IConvertible && !(value is DateTime) && !(value is char))
                try { return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0; } catch (FormatException) { }
            var enumerable = value as IEnumerable;
            if (enumerable != null && !(value is IDictionary))
            {
                var items = enumerable.Cast<object>().Take(2).ToList();
                return items.Count > 1 || (items.Count == 1 && IsTrue(items[0]));
            }
            return true;
        }

        public static string ToStr(object value)
        {
            value = Unwrap(value);
            if (value == null) return string.Empty;
            var s = value as string;
            if (s != null) return s;
            if (value is IEnumerable && !(value is IDictionary))
                return string.Join(" ", ((IEnumerable)value).Cast<object>().Select(ToStr));
            if (value is DateTime) return ((DateTime)value).ToString(CultureInfo.InvariantCulture);
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        private static bool IsNumber(object value)
        {
            return value is int || value is long || value is double || value is byte || value is short || value is decimal || value is float || value is uint || value is ulong;
        }

        public static object Compare(string op, object left, object right)
        {
            left = Unwrap(left);
            right = Unwrap(right);
            if (op == "in" || op == "notin")
            {
                bool found = Unroll(right).Any(r => AreEqual(r, left, false));
                return op == "in" ? found : !found;
            }
            if (left is IEnumerable && !(left is string) && !(left is IDictionary))
            {
                var items = Unroll(left);
                if (op == "contains" || op == "notcontains")
                {
                    bool found = items.Any(i => AreEqual(i, right, false));
                    return op == "contains" ? found : !found;
                }
                return items.Where(i => (bool)Compare(op, i, right)).ToArray();
            }
            bool caseSensitive = op.StartsWith("c");
            if (caseSensitive) op = op.Substring(1);
            switch (op)
            {
                case "eq": return AreEqual(left, right, caseSensitive);
                case "ne": return !AreEqual(left, right, caseSensitive);
                case "contains": return AreEqual(left, right, caseSensitive);
                case "notcontains": return !AreEqual(left, right, caseSensitive);
                case "gt": return Order(left, right) > 0;
                case "ge": return Order(left, right) >= 0;
                case "lt": return Order(left, right) < 0;
                case "le": return Order(left, right) <= 0;
                case "like": return left != null && WildcardMatch(ToStr(left), ToStr(right), caseSensitive);
                case "notlike": return left == null || !WildcardMatch(ToStr(left), ToStr(right), caseSensitive);
                case "match": return Regex.IsMatch(ToStr(left), ToStr(right), caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
                case "notmatch": return !Regex.IsMatch(ToStr(left), ToStr(right), caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
            }
            throw new ParseException("Unknown operator -" + op + ".");
        }

        /// <summary>The right side is converted to the left side's type, as PowerShell compares.</summary>
        public static bool AreEqual(object left, object right, bool caseSensitive)
        {
            left = Unwrap(left);
            right = Unwrap(right);
            if (left == null) return right == null;
            if (right == null) return false;
            if (left is bool) return (bool)left == IsTrue(right);
            if (IsNumber(left))
            {
                double r;
                return TryDouble(right, out r) && System.Convert.ToDouble(left, CultureInfo.InvariantCulture) == r;
            }
            if (left is DateTime)
            {
                DateTime r;
                return TryDate(right, out r) && (DateTime)left == r;
            }
            return string.Equals(ToStr(left), ToStr(right), caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }

        private static int Order(object left, object right)
        {
            if (left == null) return right == null ? 0 : -1;
            if (right == null) return 1;
            double r;
            DateTime d;
            if (IsNumber(left) && TryDouble(right, out r)) return System.Convert.ToDouble(left, CultureInfo.InvariantCulture).CompareTo(r);
            if (left is DateTime && TryDate(right, out d)) return ((DateTime)left).CompareTo(d);
            return string.Compare(ToStr(left), ToStr(right), StringComparison.OrdinalIgnoreCase);
        }

        private static bool TryDouble(object value, out double result)
        {
            if (IsNumber(value))
            {
                result = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return true;
            }
            object number;
            if (value is string && Parser.TryParseNumber(((string)value).Trim(), out number))
            {
                result = System.Convert.ToDouble(number, CultureInfo.InvariantCulture);
                return true;
            }
            result = 0;
            return false;
        }

        private static bool TryDate(object value, out DateTime result)
        {
            if (value is DateTime)
            {
                result = (DateTime)value;
                return true;
            }
            return DateTime.TryParse(ToStr(value), CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
        }

        public static bool WildcardMatch(string text, string pattern, bool caseSensitive)
        {
            var regex = new StringBuilder("^");
            foreach (char c in pattern)
            {
                if (c == '*') regex.Append(".*");
                else if (c == '?') regex.Append('.');
                else regex.Append(Regex.Escape(c.ToString()));
            }
            regex.Append('$');
            return Regex.IsMatch(text ?? string.Empty, regex.ToString(), (caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase) | RegexOptions.Singleline);
        }

        public static object ConvertTo(object value, string typeName)
        {
            var raw = Unwrap(value);
            string type = typeName.Trim().ToLowerInvariant();
            if (type.StartsWith("system.")) type = type.Substring(7);
            switch (type)
            {
                case "datetime":
                    if (raw == null) throw new RuntimeException("Cannot convert null to type \"System.DateTime\".");
                    if (IsNumber(raw)) return new DateTime(System.Convert.ToInt64(raw, CultureInfo.InvariantCulture));
                    DateTime date;
                    if (TryDate(raw, out date)) return date;
                    throw new RuntimeException(string.Format("Cannot convert value \"{0}\" to type \"System.DateTime\".", ToStr(raw)));
                case "int":
                case "int32":
                    return System.Convert.ToInt32(raw ?? 0, CultureInfo.InvariantCulture);
                case "long":
                case "int64":
                    return System.Convert.ToInt64(raw ?? 0, CultureInfo.InvariantCulture);
                case "double":
                    return System.Convert.ToDouble(raw ?? 0, CultureInfo.InvariantCulture);
                case "string":
                    return raw == null ? string.Empty : ToStr(raw);
                case "bool":
                case "boolean":
                case "switch":
                    return IsTrue(raw);
                case "guid":
                    return raw is Guid ? raw : Guid.Parse(ToStr(raw));
                case "byte[]":
                    if (raw == null) return null;
                    if (raw is byte[]) return raw;
                    return Unroll(raw).Select(b => System.Convert.ToByte(Unwrap(b), CultureInfo.InvariantCulture)).ToArray();
                case "array":
                case "object[]":
                    return Unroll(raw).ToArray();
                case "string[]":
                    return Unroll(raw).Select(ToStr).ToArray();
            }
            throw new RuntimeException(string.Format("Unable to find type [{0}].", typeName));
        }
    }
}
