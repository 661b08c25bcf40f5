using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using Devart.Shell.LanguageService;

namespace Devart.Shell.LanguageService
{
    public interface ICodeToken : Devart.DbForge.LanguageService.Lexer.IToken
    {
        string Text { get; }
    }
}

namespace Devart.DbForge.LanguageService.Lexer
{
    public enum TokenKind
    {
        Comment,
        Identifier,
        QuotedIdentifier,
        String,
        Number,
        Symbol,
        Delimiter
    }

    public interface IToken
    {
        /// <summary>
        /// X is the 1-based column, Y the 1-based line.
        /// </summary>
        Point Start { get; }

        TokenKind Kind { get; }
    }

    class Token : ICodeToken
    {
        public Token(TokenKind kind, string text, Point start)
        {
            Kind = kind;
            Text = text;
            Start = start;
        }

        public Point Start { get; }

        public TokenKind Kind { get; }

        public string Text { get; }
    }

    /// <summary>
    /// A parser that is fed tokens one by one while its rule keeps it active.
    /// </summary>
    public abstract class StateParserBase
    {
        /// <summary>
        /// Significant tokens (not comments) seen since the last reset.
        /// </summary>
        protected int SignificantCount { get; private set; }

        protected IParsingLookahead Lookahead { get; private set; }

        internal int ActivatedAt;

        public virtual void Reset(IParsingLookahead lookahead)
        {
            Lookahead = lookahead;
            SignificantCount = 0;
        }

        public virtual void CheckToken(IToken token)
        {
            if (IsSignificant(token))
                SignificantCount++;
        }

        public virtual void EndOfText(IToken lastToken)
        {
        }

        protected static bool IsSignificant(IToken token) => token.Kind != TokenKind.Comment;

        protected static bool IsStatementEnd(IToken token) => token?.Kind == TokenKind.Delimiter;

        protected static bool IsWord(IToken token, string word) => token.Kind == TokenKind.Identifier && string.Equals(((ICodeToken)token).Text, word, StringComparison.OrdinalIgnoreCase);

        protected static bool IsSymbol(IToken token, string symbol) => token.Kind == TokenKind.Symbol && ((ICodeToken)token).Text == symbol;
    }

    /// <summary>
    /// The tokens around the one being dispatched.
    /// </summary>
    public interface IParsingLookahead
    {
        IToken NextSignificant();

        IToken PreviousSignificant();
    }

    /// <summary>
    /// Splits MySQL text into tokens (whitespace dropped). The statement delimiter is ';' or the one
    /// set by a DELIMITER line; ';' also ends a statement inside BEGIN...END.
    /// </summary>
    static class MySqlLexer
    {
        static readonly Regex DelimiterLine = new Regex(@"\GDELIMITER[ \t]+(\S+)[^\r\n]*", RegexOptions.IgnoreCase);

        public static List<IToken> Tokenize(string text)
        {
            var tokens = new List<IToken>();
            var delimiter = ";";
            int pos = 0, line = 1, lineStart = 0;
            bool atLineStart = true;
            while (pos < text.Length)
            {
                char c = text[pos];
                if (c == '\n')
                {
                    pos++;
                    line++;
                    lineStart = pos;
                    atLineStart = true;
                    continue;
                }
                if (char.IsWhiteSpace(c))
                {
                    pos++;
                    continue;
                }
                int start = pos;
                var kind = TokenKind.Symbol;
                Match m;
                if (atLineStart && (m = DelimiterLine.Match(text, pos)).Success)
                {
                    delimiter = m.Groups[1].Value;
                    kind = TokenKind.Delimiter;
                    pos += m.Length;
                }
                else if (c == '#' || c == '-' && At(text, pos, "--") && (pos + 2 >= text.Length || char.IsWhiteSpace(text[pos + 2])))
                {
                    kind = TokenKind.Comment;
                    while (pos < text.Length && text[pos] != '\n')
                        pos++;
                    if (pos > start && text[pos - 1] == '\r')
                        pos--;
                }
                else if (At(text, pos, "/*"))
                {
                    kind = TokenKind.Comment;
                    int end = text.IndexOf("*/", pos + 2, StringComparison.Ordinal);
                    pos = end < 0 ? text.Length : end + 2;
                }
                else if (At(text, pos, delimiter) || c == ';')
                {
                    kind = TokenKind.Delimiter;
                    pos += At(text, pos, delimiter) ? delimiter.Length : 1;
                }
                else if (c == '\'' || c == '"' || c == '`')
                {
                    kind = c == '`' ? TokenKind.QuotedIdentifier : TokenKind.String;
                    pos++;
                    while (pos < text.Length)
                    {
                        if (text[pos] == '\\' && c != '`')
                            pos += 2;
                        else if (text[pos] == c && pos + 1 < text.Length && text[pos + 1] == c)
                            pos += 2;
                        else if (text[pos++] == c)
                            break;
                    }
                    pos = Math.Min(pos, text.Length);
                }
                else if (char.IsLetter(c) || c == '_' || c == '$')
                {
                    kind = TokenKind.Identifier;
                    while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '$'))
                        pos++;
                }
                else if (char.IsDigit(c))
                {
                    kind = TokenKind.Number;
                    while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '.'))
                        pos++;
                }
                else
                    pos++;
                tokens.Add(new Token(kind, text.Substring(start, pos - start), new Point(start - lineStart + 1, line)));
                line += CountLines(text, start, pos, ref lineStart);
                atLineStart = false;
            }
            return tokens;
        }

        static bool At(string text, int pos, string value) => string.CompareOrdinal(text, pos, value, 0, value.Length) == 0;

        static int CountLines(string text, int start, int end, ref int lineStart)
        {
            int lines = 0;
            for (int i = start; i < end; i++)
                if (text[i] == '\n')
                {
                    lines++;
                    lineStart = i + 1;
                }
            return lines;
        }
    }
}
