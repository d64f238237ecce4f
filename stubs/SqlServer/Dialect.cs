// Part of the SQL Server stand-in (see TdsServer.cs): turns a T-SQL batch into SQLite statements.
// Only what the project's SQL and Entity Framework's SQL need is translated: [dbo]. is dropped,
// TOP n / TOP (n) becomes a LIMIT at the end of that SELECT, N'...' becomes '...', INSERT [t] and
// DELETE [t] gain INTO and FROM, @@ROWCOUNT, scope_identity() and getdate() get their SQLite
// meaning, and statements are split at ';' and at a new line that starts a new statement.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class Dialect
    {
        private enum Kind { Space, Word, Text, Name, Symbol }

        private struct Token
        {
            public Kind Kind;
            public string Value;
            public bool Is(string word) { return Kind == Kind.Word && string.Equals(Value, word, StringComparison.OrdinalIgnoreCase); }
        }

        private static readonly string[] StatementWords = { "SELECT", "INSERT", "UPDATE", "DELETE", "DECLARE" };

        /// <summary>
        /// The schema script's identity columns become auto-numbered INTEGER keys, and real becomes
        /// float4, since SQLite names a declared real REAL, as it names an expression's double.
        /// </summary>
        public static string Schema(string script)
        {
            script = Regex.Replace(script, @"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "integer", RegexOptions.IgnoreCase);
            return Regex.Replace(script, @"\breal\b", "float4", RegexOptions.IgnoreCase);
        }

        public static List<string> Translate(string sql)
        {
            List<Token> tokens = Tokenize(sql);
            List<string> statements = new List<string>();
            StringBuilder current = new StringBuilder();
            Dictionary<int, string> limits = new Dictionary<int, string>();
            int depth = 0;

            for (int i = 0; i < tokens.Count; i++)
            {
                Token t = tokens[i];
                int next = NextWord(tokens, i + 1);
                // Outside parentheses, a new line that begins with SELECT, INSERT, UPDATE, DELETE
                // or DECLARE starts a new statement. So INSERT INTO t (a) with SELECT on the next
                // line, or a UNION whose SELECT starts a line, is cut in two where SQL Server
                // reads one statement.
                bool startsStatement = t.Kind == Kind.Space && t.Value.Contains("\n")
                    && Array.Exists(StatementWords, w => At(tokens, next).Is(w));
                if (depth == 0 && ((t.Kind == Kind.Symbol && t.Value == ";") || (startsStatement && current.ToString().Trim().Length > 0)))
                {
                    End(statements, current, limits);
                    continue;
                }

                if (t.Kind == Kind.Symbol && t.Value == "(") depth++;
                else if (t.Kind == Kind.Symbol && t.Value == ")")
                {
                    if (limits.TryGetValue(depth, out string limit)) current.Append(" LIMIT ").Append(limit).Append(' ');
                    limits.Remove(depth);
                    depth--;
                }
                else if (t.Is("N") && At(tokens, i + 1).Kind == Kind.Text)
                    continue;
                else if ((t.Is("dbo") || (t.Kind == Kind.Name && t.Value.Equals("[dbo]", StringComparison.OrdinalIgnoreCase)))
                    && At(tokens, i + 1).Value == ".")
                {
                    i++;
                    continue;
                }
                else if (t.Is("@@ROWCOUNT")) { current.Append("changes()"); continue; }
                else if (t.Is("scope_identity")) { current.Append("last_insert_rowid"); continue; }
                else if (t.Is("getdate"))
                {
                    // Gives local time as text in whole seconds, where SQL Server's getdate
                    // returns a datetime to 1/300 second.
                    current.Append("datetime('now','localtime')");
                    i = NextWord(tokens, NextWord(tokens, i + 1) + 1); // past "(" and ")"
                    continue;
                }
                else if ((t.Is("INSERT") && !At(tokens, next).Is("INTO")) || (t.Is("DELETE") && !At(tokens, next).Is("FROM")))
                {
                    current.Append(t.Value).Append(t.Is("INSERT") ? " INTO" : " FROM");
                    continue;
                }
                else if (t.Is("SELECT"))
                {
                    current.Append(t.Value);
                    int top = At(tokens, next).Is("DISTINCT") ? NextWord(tokens, next + 1) : next;
                    if (At(tokens, top).Is("TOP"))
                    {
                        if (top != next) current.Append(' ').Append(At(tokens, next).Value);
                        int count = NextWord(tokens, top + 1);
                        bool parenthesized = At(tokens, count).Value == "(";
                        if (parenthesized) count = NextWord(tokens, count + 1);
                        limits[depth] = At(tokens, count).Value;
                        i = parenthesized ? NextWord(tokens, count + 1) : count;
                    }
                    continue;
                }
                current.Append(t.Value);
            }
            End(statements, current, limits);
            return statements;
        }

        private static void End(List<string> statements, StringBuilder current, Dictionary<int, string> limits)
        {
            if (limits.TryGetValue(0, out string limit)) current.Append(" LIMIT ").Append(limit);
            limits.Clear();
            string statement = current.ToString().Trim();
            if (statement.Length > 0) statements.Add(statement);
            current.Clear();
        }

        private static Token At(List<Token> tokens, int i)
        {
            return i < tokens.Count ? tokens[i] : new Token { Kind = Kind.Space, Value = "" };
        }

        /// <summary>Index of the next token that is not white space, or the count at the end.</summary>
        private static int NextWord(List<Token> tokens, int i)
        {
            while (i < tokens.Count && tokens[i].Kind == Kind.Space) i++;
            return i;
        }

        private static List<Token> Tokenize(string sql)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int start = i;
                Kind kind;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    kind = Kind.Space;
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    kind = Kind.Space;
                }
                else if (c == '\'' || c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : c;
                    i++;
                    while (i < sql.Length && !(sql[i] == close && (i + 1 >= sql.Length || sql[i + 1] != close))) i += sql[i] == close ? 2 : 1;
                    i++;
                    kind = c == '\'' ? Kind.Text : Kind.Name;
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                    kind = Kind.Word;
                }
                else
                {
                    i++;
                    kind = Kind.Symbol;
                }
                tokens.Add(new Token { Kind = kind, Value = sql.Substring(start, Math.Min(i, sql.Length) - start) });
            }
            return tokens;
        }
    }
}
