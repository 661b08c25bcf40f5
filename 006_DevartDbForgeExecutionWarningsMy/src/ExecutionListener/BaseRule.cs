using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Devart.DbForge.LanguageService.Lexer;
using Devart.Shell.LanguageService;

namespace Devart.DbForge.ExecutionListener.ExecutionWarnings
{
    /// <summary>
    /// What the rules of one parse share: the lookahead and the warnings found so far.
    /// </summary>
    public interface IParsingContext : IParsingLookahead
    {
        /// <summary>
        /// Index of the token being dispatched.
        /// </summary>
        int Position { get; }

        /// <param name="statementIndex">Index of the token that starts the reported statement.</param>
        void AddWarning(string ruleName, string ruleDisplayName, int line, string message, int statementIndex);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RuleAttribute : Attribute
    {
        public RuleAttribute(string id, string name)
        {
            Id = new Guid(id);
            Name = name;
        }

        public Guid Id { get; }

        public string Name { get; }

        public string DisplayNameProperty { get; set; }

        public Type DisplayNameResource { get; set; }

        public string DescriptionProperty { get; set; }

        public Type DescriptionResource { get; set; }

        public string DisplayName => DisplayNameResource?.GetProperty(DisplayNameProperty, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null) as string ?? Name;
    }

    /// <summary>
    /// A rule is a set of state parsers switched on and off by their events; every token goes to
    /// the parsers that were active before it arrived.
    /// </summary>
    public abstract class BaseRule
    {
        readonly List<StateParserBase> _activeParsers = new List<StateParserBase>();
        int _tokenNumber;
        int _startLine;
        int _startIndex;

        protected BaseRule(IParsingContext context)
        {
            Context = context;
        }

        protected IParsingContext Context { get; }

        protected void ActivateParsers(StateParserBase[] parsers)
        {
            foreach (var parser in parsers.Where(p => !_activeParsers.Contains(p)))
            {
                parser.Reset(Context);
                parser.ActivatedAt = _tokenNumber;
                _activeParsers.Add(parser);
            }
        }

        /// <summary>
        /// Removes the parsers but keeps their state, which handlers still read.
        /// </summary>
        protected void DeactivateParsers(StateParserBase[] parsers)
        {
            _activeParsers.RemoveAll(parsers.Contains);
        }

        protected void SetStartLine(int line)
        {
            _startLine = line;
            _startIndex = Context.Position;
        }

        protected void ReportMessage(string format, string value, string ruleName)
        {
            var rule = GetType().GetCustomAttribute<RuleAttribute>();
            Context.AddWarning(ruleName, rule?.DisplayName ?? ruleName, _startLine, string.Format(format, value), _startIndex);
        }

        public void ProcessToken(IToken token)
        {
            _tokenNumber++;
            foreach (var parser in Current())
                parser.CheckToken(token);
        }

        public void ProcessEndOfText(IToken lastToken)
        {
            _tokenNumber++;
            foreach (var parser in Current())
                parser.EndOfText(lastToken);
        }

        /// <summary>
        /// The parsers active before this token, skipping those deactivated while it is handled.
        /// </summary>
        IEnumerable<StateParserBase> Current()
        {
            return _activeParsers.ToArray().Where(p => _activeParsers.Contains(p) && p.ActivatedAt < _tokenNumber);
        }
    }

    /// <summary>
    /// Reads a possibly qualified name after optional modifiers and fires on its last part.
    /// </summary>
    public class QuotedIdentifierRecognizer : StateParserBase
    {
        static readonly string[] Modifiers = { "LOW_PRIORITY", "IGNORE", "QUICK", "ONLY" };
        string _value = "";

        public event EventHandler<IToken> OnParse;

        public override void Reset(IParsingLookahead lookahead)
        {
            base.Reset(lookahead);
            _value = "";
        }

        public override void CheckToken(IToken token)
        {
            base.CheckToken(token);
            if (token.Kind == TokenKind.Identifier && _value.Length == 0 && Modifiers.Any(m => IsWord(token, m)))
                return;
            if (token.Kind == TokenKind.Identifier || token.Kind == TokenKind.QuotedIdentifier || IsSymbol(token, "."))
            {
                _value += ((ICodeToken)token).Text;
                var next = Lookahead.NextSignificant();
                if (token.Kind != TokenKind.Symbol && (next == null || !IsSymbol(next, ".")))
                    OnParse?.Invoke(this, token);
            }
        }

        public string GetValue() => _value;

        /// <summary>
        /// True when nothing significant follows in the text.
        /// </summary>
        public bool IsEndOfStatement() => Lookahead.NextSignificant() == null;
    }

    /// <summary>
    /// Fires on WHERE at bracket depth 0 since activation, so a WHERE of a subquery does not count.
    /// </summary>
    public class WhereClauseRecognizer : StateParserBase
    {
        int _depth;

        public event EventHandler<IToken> OnParse;

        public override void Reset(IParsingLookahead lookahead)
        {
            base.Reset(lookahead);
            _depth = 0;
        }

        public override void CheckToken(IToken token)
        {
            base.CheckToken(token);
            if (IsSymbol(token, "("))
                _depth++;
            else if (IsSymbol(token, ")"))
                _depth--;
            else if (_depth <= 0 && IsWord(token, "WHERE"))
                OnParse?.Invoke(this, token);
        }
    }

    /// <summary>
    /// Fires on a statement end, or at the end of text after some content since activation.
    /// </summary>
    public class EndBlockRecognizer : StateParserBase
    {
        public event EventHandler<IToken> OnParse;

        public event EventHandler<IToken> OnEndOfText;

        public override void CheckToken(IToken token)
        {
            base.CheckToken(token);
            if (IsStatementEnd(token))
                OnParse?.Invoke(this, token);
        }

        public override void EndOfText(IToken lastToken)
        {
            if (SignificantCount > 0)
                OnEndOfText?.Invoke(this, lastToken);
        }
    }

    /// <summary>
    /// Fires on the first significant token that is not a statement end.
    /// </summary>
    public class StartBlockRecognizer : StateParserBase
    {
        public event EventHandler<IToken> OnParse;

        public override void CheckToken(IToken token)
        {
            base.CheckToken(token);
            if (IsSignificant(token) && !IsStatementEnd(token))
                OnParse?.Invoke(this, token);
        }
    }

    /// <summary>
    /// Fires on a statement end: an empty statement where one was awaited.
    /// </summary>
    public class InsignificantTokenRecognizer : StateParserBase
    {
        public event EventHandler<IToken> OnParse;

        public override void CheckToken(IToken token)
        {
            base.CheckToken(token);
            if (IsStatementEnd(token))
                OnParse?.Invoke(this, token);
        }
    }
}
