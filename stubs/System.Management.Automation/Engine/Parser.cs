// Stand-in for the PowerShell language parser of Windows PowerShell 5 (System.Management.Automation.dll),
// cut down to what the project's script texts use: statements on lines or separated by ';',
// param(...), if/elseif/else, "$name = value" assignments, pipelines of commands with -Name value,
// -Name:value and switch parameters, quoted and expandable strings, numbers, arrays, @(...), $(...),
// (...), {script blocks}, [type] casts, member access, comparison and logical operators. Bare words
// in an Exchange -Filter text are property names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace System.Management.Automation.StandIn
{
    internal abstract class Stmt
    {
    }

    internal sealed class PipelineStmt : Stmt
    {
        public string AssignTo;
        public List<Element> Elements = new List<Element>();
    }

    internal sealed class IfStmt : Stmt
    {
        public List<KeyValuePair<Expr, List<Stmt>>> Clauses = new List<KeyValuePair<Expr, List<Stmt>>>();
        public List<Stmt> Else;
    }

    internal sealed class ParamStmt : Stmt
    {
        public List<string> Names = new List<string>();
        public List<Expr> Defaults = new List<Expr>();
    }

    internal abstract class Element
    {
    }

    internal sealed class CommandElement : Element
    {
        public string Name;
        public List<Arg> Args = new List<Arg>();
    }

    internal sealed class ExprElement : Element
    {
        public Expr Expr;
    }

    internal sealed class Arg
    {
        public string Name; // null for a positional argument
        public Expr Value;  // null for a switch
    }

    internal abstract class Expr
    {
    }

    internal sealed class LiteralExpr : Expr
    {
        public object Value;
    }

    internal sealed class VariableExpr : Expr
    {
        public string Name;
    }

    internal sealed class PropertyExpr : Expr
    {
        public string Name; // a bare property name in a filter text
    }

    internal sealed class MemberExpr : Expr
    {
        public Expr Target;
        public string Name;
    }

    internal sealed class ArrayExpr : Expr
    {
        public List<Expr> Items = new List<Expr>();
    }

    internal sealed class SubExpr : Expr
    {
        public List<Stmt> Body;
        public bool AsArray;
    }

    internal sealed class BinaryExpr : Expr
    {
        public string Op;
        public Expr Left, Right;
    }

    internal sealed class NotExpr : Expr
    {
        public Expr Operand;
    }

    internal sealed class CastExpr : Expr
    {
        public string TypeName;
        public Expr Operand;
    }

    internal sealed class ScriptBlockExpr : Expr
    {
        public List<Stmt> Body;
        public string Text;
    }

    internal sealed class ExpandableStringExpr : Expr
    {
        public string Raw;
    }

    internal sealed class Parser
    {
        private static readonly HashSet<string> ComparisonOps = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "eq", "ne", "gt", "ge", "lt", "le", "like", "notlike", "match", "notmatch", "contains", "notcontains", "in", "notin",
            "ieq", "ine", "igt", "ige", "ilt", "ile", "ilike", "inotlike", "imatch", "inotmatch", "icontains", "inotcontains",
            "ceq", "cne", "clike", "cnotlike", "cmatch", "cnotmatch"
        };

        private readonly string _s;
        private readonly bool _filterMode;
        private int _i;

        private Parser(string text, bool filterMode)
        {
            _s = text ?? string.Empty;
            _filterMode = filterMode;
        }

        public static List<Stmt> ParseScript(string text)
        {
            var parser = new Parser(text, false);
            var statements = parser.ParseStatements('\0');
            if (!parser.AtEnd) throw parser.Error("Unexpected token '" + parser._s[parser._i] + "'");
            return statements;
        }

        /// <summary>An Exchange OPATH filter: bare words are property names, values are quoted.</summary>
        public static Expr ParseFilter(string text)
        {
            var body = (text ?? string.Empty).Trim();
            if (body.StartsWith("{") && body.EndsWith("}")) body = body.Substring(1, body.Length - 2);
            var parser = new Parser(body, true);
            parser.SkipWhite(true);
            var expr = parser.ParseExpression();
            parser.SkipWhite(true);
            if (!parser.AtEnd) throw parser.Error("Unexpected token '" + parser._s[parser._i] + "' in the filter");
            return expr;
        }

        public static Expr ParseEmbedded(string text)
        {
            return new SubExpr { Body = ParseScript(text) };
        }

        private bool AtEnd { get { return _i >= _s.Length; } }

        private char Cur { get { return _i < _s.Length ? _s[_i] : '\0'; } }

        private char Peek(int n) { return _i + n < _s.Length ? _s[_i + n] : '\0'; }

        private ParseException Error(string message)
        {
            return new ParseException(message + " at position " + _i + ".");
        }

        private static bool IsQuote(char c) { return c == '\'' || c == '\u2018' || c == '\u2019' || c == '\u201A' || c == '\u201B'; }

        private static bool IsDoubleQuote(char c) { return c == '"' || c == '\u201C' || c == '\u201D' || c == '\u201E'; }

        private void SkipWhite(bool newLines)
        {
            while (!AtEnd)
            {
                char c = Cur;
                if (c == ' ' || c == '\t' || (newLines && (c == '\r' || c == '\n'))) _i++;
                else if (c == '`' && (Peek(1) == '\r' || Peek(1) == '\n')) _i += 2;
                else if (c == '<' && Peek(1) == '#')
                {
                    int end = _s.IndexOf("#>", _i + 2, StringComparison.Ordinal);
                    _i = end < 0 ? _s.Length : end + 2;
                }
                else if (c == '#')
                {
                    while (!AtEnd && Cur != '\n' && Cur != '\r') _i++;
                }
                else break;
            }
        }

        private bool IsStatementEnd()
        {
            char c = Cur;
            return AtEnd || c == '\n' || c == '\r' || c == ';' || c == ')' || c == '}';
        }

        private bool MatchKeyword(string word)
        {
            if (string.Compare(_s, _i, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
            char after = Peek(word.Length);
            return !(char.IsLetterOrDigit(after) || after == '_' || after == '-');
        }

        private List<Stmt> ParseStatements(char terminator)
        {
            var list = new List<Stmt>();
            while (true)
            {
                SkipWhite(true);
                while (Cur == ';') { _i++; SkipWhite(true); }
                if (AtEnd || (terminator != '\0' && Cur == terminator)) break;
                list.Add(ParseStatement());
                SkipWhite(false);
                if (!AtEnd && Cur != ';' && Cur != '\n' && Cur != '\r' && Cur != terminator)
                    throw Error("Unexpected token '" + Cur + "'");
            }
            return list;
        }

        private Stmt ParseStatement()
        {
            if (MatchKeyword("param"))
            {
                _i += 5;
                SkipWhite(true);
                return ParseParam();
            }
            if (MatchKeyword("if")) return ParseIf();
            if (Cur == '$')
            {
                int save = _i;
                string name = ReadVariableName();
                SkipWhite(false);
                if (Cur == '=' && Peek(1) != '=')
                {
                    _i++;
                    SkipWhite(true);
                    var assignment = ParsePipeline();
                    assignment.AssignTo = name;
                    return assignment;
                }
                _i = save;
            }
            return ParsePipeline();
        }

        private ParamStmt ParseParam()
        {
            Expect('(');
            var stmt = new ParamStmt();
            while (true)
            {
                SkipWhite(true);
                if (Cur == ')') { _i++; break; }
                while (Cur == '[') { SkipBracket(); SkipWhite(true); }
                if (Cur != '$') throw Error("A parameter name was expected");
                stmt.Names.Add(ReadVariableName());
                SkipWhite(true);
                Expr defaultValue = null;
                if (Cur == '=') { _i++; SkipWhite(true); defaultValue = ParseExpression(); SkipWhite(true); }
                stmt.Defaults.Add(defaultValue);
                if (Cur == ',') _i++;
                else if (Cur != ')') throw Error("Missing ')' in the param block");
            }
            return stmt;
        }

        private IfStmt ParseIf()
        {
            var stmt = new IfStmt();
            _i += 2;
            while (true)
            {
                SkipWhite(true);
                Expect('(');
                SkipWhite(true);
                var condition = new SubExpr { Body = new List<Stmt> { ParsePipeline() } };
                SkipWhite(true);
                Expect(')');
                SkipWhite(true);
                stmt.Clauses.Add(new KeyValuePair<Expr, List<Stmt>>(condition, ParseBlock()));
                int save = _i;
                SkipWhite(true);
                if (MatchKeyword("elseif")) { _i += 6; continue; }
                if (MatchKeyword("else"))
                {
                    _i += 4;
                    SkipWhite(true);
                    stmt.Else = ParseBlock();
                    return stmt;
                }
                _i = save;
                return stmt;
            }
        }

        private List<Stmt> ParseBlock()
        {
            Expect('{');
            var body = ParseStatements('}');
            Expect('}');
            return body;
        }

        private void Expect(char c)
        {
            if (Cur != c) throw Error("Missing '" + c + "'");
            _i++;
        }

        private void SkipBracket()
        {
            int depth = 0;
            do
            {
                if (Cur == '[') depth++;
                else if (Cur == ']') depth--;
                _i++;
            } while (!AtEnd && depth > 0);
        }

        private PipelineStmt ParsePipeline()
        {
            var stmt = new PipelineStmt();
            while (true)
            {
                SkipWhite(false);
                stmt.Elements.Add(ParseElement());
                SkipWhite(false);
                if (Cur == '|' && Peek(1) != '|')
                {
                    _i++;
                    SkipWhite(true);
                    continue;
                }
                return stmt;
            }
        }

        private bool StartsExpression()
        {
            char c = Cur;
            return c == '$' || c == '(' || c == '@' || c == '[' || IsQuote(c) || IsDoubleQuote(c) || char.IsDigit(c) ||
                   (c == '-' && char.IsDigit(Peek(1))) || c == '!' || (c == '-' && MatchOperatorWord("not"));
        }

        private bool MatchOperatorWord(string word)
        {
            if (Cur != '-') return false;
            _i++;
            bool match = MatchKeyword(word);
            _i--;
            return match;
        }

        private Element ParseElement()
        {
            if (StartsExpression()) return new ExprElement { Expr = ParseExpression() };
            if (IsStatementEnd() || Cur == '|') throw Error("An empty pipe element is not allowed");
            if (Cur == '&')
            {
                _i++;
                SkipWhite(false);
            }
            var command = new CommandElement { Name = ReadBareWord() };
            while (true)
            {
                SkipWhite(false);
                if (IsStatementEnd() || Cur == '|') break;
                if (Cur == '-' && (char.IsLetter(Peek(1)) || Peek(1) == '_'))
                {
                    _i++;
                    int start = _i;
                    while (char.IsLetterOrDigit(Cur) || Cur == '_') _i++;
                    var arg = new Arg { Name = _s.Substring(start, _i - start) };
                    if (Cur == ':')
                    {
                        _i++;
                        arg.Value = ParseArgumentValue();
                    }
                    else
                    {
                        SkipWhite(false);
                        bool nextIsParameter = Cur == '-' && (char.IsLetter(Peek(1)) || Peek(1) == '_');
                        if (!IsStatementEnd() && Cur != '|' && !nextIsParameter) arg.Value = ParseArgumentValue();
                    }
                    command.Args.Add(arg);
                }
                else
                {
                    command.Args.Add(new Arg { Value = ParseArgumentValue() });
                }
            }
            return command;
        }

        private Expr ParseArgumentValue()
        {
            var first = ParseArgumentPrimary();
            SkipWhite(false);
            if (Cur != ',') return first;
            var array = new ArrayExpr();
            array.Items.Add(first);
            while (Cur == ',')
            {
                _i++;
                SkipWhite(true);
                array.Items.Add(ParseArgumentPrimary());
                SkipWhite(false);
            }
            return array;
        }

        private Expr ParseArgumentPrimary()
        {
            char c = Cur;
            if (c == '$' || c == '(' || c == '@' || c == '{' || c == '[' || IsQuote(c) || IsDoubleQuote(c))
                return ParsePostfix();
            string word = ReadBareWord();
            return new LiteralExpr { Value = ConvertBareWord(word) };
        }

        private static object ConvertBareWord(string word)
        {
            object number;
            return TryParseNumber(word, out number) ? number : word;
        }

        internal static bool TryParseNumber(string text, out object number)
        {
            number = null;
            if (string.IsNullOrEmpty(text)) return false;
            long multiplier = 1;
            string body = text;
            string[] suffixes = { "KB", "MB", "GB", "TB" };
            for (int k = 0; k < suffixes.Length; k++)
                if (body.Length > 2 && body.EndsWith(suffixes[k], StringComparison.OrdinalIgnoreCase))
                {
                    multiplier = 1L << (10 * (k + 1));
                    body = body.Substring(0, body.Length - 2);
                    break;
                }
            int i32;
            long i64;
            double d;
            if (int.TryParse(body, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i32))
            {
                long value = i32 * multiplier;
                number = value >= int.MinValue && value <= int.MaxValue ? (object)(int)value : value;
                return true;
            }
            if (long.TryParse(body, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i64))
            {
                number = i64 * multiplier;
                return true;
            }
            if (body.IndexOf('.') >= 0 && double.TryParse(body, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                number = d * multiplier;
                return true;
            }
            return false;
        }

        private string ReadBareWord()
        {
            int start = _i;
            while (!AtEnd)
            {
                char c = Cur;
                if (c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == ';' || c == '|' || c == ',' || c == ')' || c == '}' || c == '(' || c == '{')
                    break;
                _i++;
            }
            if (_i == start) throw Error("Unexpected token '" + Cur + "'");
            return _s.Substring(start, _i - start);
        }

        private string ReadVariableName()
        {
            _i++; // '$'
            if (Cur == '{')
            {
                int end = _s.IndexOf('}', _i);
                if (end < 0) throw Error("Missing '}' in the variable name");
                string braced = _s.Substring(_i + 1, end - _i - 1);
                _i = end + 1;
                return braced;
            }
            int start = _i;
            if (Cur == '_' && !(char.IsLetterOrDigit(Peek(1)) || Peek(1) == '_')) { _i++; return "_"; }
            while (char.IsLetterOrDigit(Cur) || Cur == '_' || (Cur == ':' && char.IsLetter(Peek(1)) && _i > start)) _i++;
            if (_i == start) throw Error("A variable name was expected");
            string name = _s.Substring(start, _i - start);
            int colon = name.IndexOf(':');
            return colon >= 0 ? name.Substring(colon + 1) : name; // $global:x is $x here
        }

        public Expr ParseExpression()
        {
            var left = ParseComparison();
            while (true)
            {
                SkipWhite(_filterMode);
                string op = PeekOperator(w => w.Equals("and", StringComparison.OrdinalIgnoreCase) || w.Equals("or", StringComparison.OrdinalIgnoreCase) || w.Equals("xor", StringComparison.OrdinalIgnoreCase));
                if (op == null) return left;
                SkipWhite(true);
                left = new BinaryExpr { Op = op.ToLowerInvariant(), Left = left, Right = ParseComparison() };
            }
        }

        private Expr ParseComparison()
        {
            var left = ParseArray();
            while (true)
            {
                SkipWhite(_filterMode);
                string op = PeekOperator(ComparisonOps.Contains);
                if (op == null) return left;
                SkipWhite(true);
                op = op.ToLowerInvariant();
                if (op.Length > 2 && op[0] == 'i' && ComparisonOps.Contains(op.Substring(1))) op = op.Substring(1);
                left = new BinaryExpr { Op = op, Left = left, Right = ParseArray() };
            }
        }

        private string PeekOperator(Func<string, bool> accept)
        {
            if (Cur != '-' || !char.IsLetter(Peek(1))) return null;
            int start = _i + 1, end = start;
            while (end < _s.Length && char.IsLetter(_s[end])) end++;
            string word = _s.Substring(start, end - start);
            if (!accept(word)) return null;
            _i = end;
            return word;
        }

        private Expr ParseArray()
        {
            var first = ParseUnary();
            SkipWhite(false);
            if (Cur != ',') return first;
            var array = new ArrayExpr();
            array.Items.Add(first);
            while (Cur == ',')
            {
                _i++;
                SkipWhite(true);
                array.Items.Add(ParseUnary());
                SkipWhite(false);
            }
            return array;
        }

        private Expr ParseUnary()
        {
            SkipWhite(_filterMode);
            if (Cur == '!')
            {
                _i++;
                return new NotExpr { Operand = ParseUnary() };
            }
            if (PeekOperator(w => w.Equals("not", StringComparison.OrdinalIgnoreCase)) != null)
            {
                SkipWhite(true);
                return new NotExpr { Operand = ParseUnary() };
            }
            return ParsePostfix();
        }

        private Expr ParsePostfix()
        {
            Expr expr;
            if (Cur == '[')
            {
                int start = _i + 1;
                SkipBracket();
                string typeName = _s.Substring(start, _i - start - 1).Trim();
                SkipWhite(false);
                expr = new CastExpr { TypeName = typeName, Operand = IsStatementEnd() || Cur == '|' ? null : ParseUnary() };
                return expr;
            }
            expr = ParsePrimary();
            while (Cur == '.' && (char.IsLetter(Peek(1)) || Peek(1) == '_'))
            {
                _i++;
                int start = _i;
                while (char.IsLetterOrDigit(Cur) || Cur == '_') _i++;
                expr = new MemberExpr { Target = expr, Name = _s.Substring(start, _i - start) };
            }
            return expr;
        }

        private Expr ParsePrimary()
        {
            char c = Cur;
            if (c == '$' && Peek(1) == '(')
            {
                _i += 2;
                var body = ParseStatements(')');
                Expect(')');
                return new SubExpr { Body = body };
            }
            if (c == '@' && Peek(1) == '(')
            {
                _i += 2;
                var body = ParseStatements(')');
                Expect(')');
                return new SubExpr { Body = body, AsArray = true };
            }
            if (c == '$') return new VariableExpr { Name = ReadVariableName() };
            if (c == '(')
            {
                _i++;
                SkipWhite(true);
                Expr inner = _filterMode ? ParseExpression() : new SubExpr { Body = new List<Stmt> { ParsePipeline() } };
                SkipWhite(true);
                Expect(')');
                return inner;
            }
            if (c == '{')
            {
                int start = _i + 1;
                _i++;
                var body = ParseStatements('}');
                string text = _s.Substring(start, _i - start);
                Expect('}');
                return new ScriptBlockExpr { Body = body, Text = text };
            }
            if (IsQuote(c)) return new LiteralExpr { Value = ReadSingleQuoted() };
            if (IsDoubleQuote(c)) return new ExpandableStringExpr { Raw = ReadDoubleQuoted() };
            if (char.IsDigit(c) || (c == '-' && char.IsDigit(Peek(1))) || (c == '.' && char.IsDigit(Peek(1))))
            {
                int start = _i;
                _i++;
                while (char.IsLetterOrDigit(Cur) || Cur == '.') _i++;
                object number;
                if (!TryParseNumber(_s.Substring(start, _i - start), out number)) throw Error("Bad numeric constant");
                return new LiteralExpr { Value = number };
            }
            if (_filterMode && (char.IsLetter(c) || c == '_'))
            {
                int start = _i;
                while (char.IsLetterOrDigit(Cur) || Cur == '_' || Cur == '.') _i++;
                return new PropertyExpr { Name = _s.Substring(start, _i - start) };
            }
            throw Error(AtEnd ? "An expression was expected" : "Unexpected token '" + c + "'");
        }

        private string ReadSingleQuoted()
        {
            _i++;
            var sb = new StringBuilder();
            while (true)
            {
                if (AtEnd) throw Error("The string is missing the terminator: '");
                char c = Cur;
                if (IsQuote(c))
                {
                    if (IsQuote(Peek(1))) { sb.Append(c); _i += 2; continue; }
                    _i++;
                    return sb.ToString();
                }
                sb.Append(c);
                _i++;
            }
        }

        /// <summary>Returns the raw text between the quotes; backticks and variables are expanded when evaluated.</summary>
        private string ReadDoubleQuoted()
        {
            _i++;
            int start = _i;
            int depth = 0;
            while (true)
            {
                if (AtEnd) throw Error("The string is missing the terminator: \"");
                char c = Cur;
                if (c == '`') { _i += 2; continue; }
                if (c == '$' && Peek(1) == '(') { depth++; _i += 2; continue; }
                if (depth > 0 && c == ')') { depth--; _i++; continue; }
                if (depth == 0 && IsDoubleQuote(c))
                {
                    if (IsDoubleQuote(Peek(1))) { _i += 2; continue; }
                    string raw = _s.Substring(start, _i - start);
                    _i++;
                    return raw;
                }
                _i++;
            }
        }
    }
}
