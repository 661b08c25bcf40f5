using System;
using System.Linq;
using Devart.DbForge.LanguageService.Lexer;
using Devart.Shell.LanguageService;

namespace Devart.DbForge.ExecutionWarnings.MySql.Rules
{
    /// <summary>
    /// Fires on a keyword that starts a statement: first in the text, after a statement end, after
    /// BEGIN/THEN/ELSE/DO/LOOP/REPEAT or a label. So ON DELETE CASCADE or ON DUPLICATE KEY UPDATE do not fire.
    /// </summary>
    abstract class StatementStartMarker : StateParserBase
    {
        static readonly string[] BlockStarts = { "BEGIN", "THEN", "ELSE", "DO", "LOOP", "REPEAT" };
        readonly string _keyword;

        protected StatementStartMarker(string keyword)
        {
            _keyword = keyword;
        }

        protected abstract void Raise(IToken token);

        public override void CheckToken(IToken token)
        {
            base.CheckToken(token);
            if (!IsWord(token, _keyword))
                return;
            var previous = Lookahead.PreviousSignificant();
            if (previous == null || IsStatementEnd(previous) || IsSymbol(previous, ":") || BlockStarts.Any(w => IsWord(previous, w)))
                Raise(token);
        }
    }

    class DeleteMarkingRuleMarker : StatementStartMarker
    {
        public DeleteMarkingRuleMarker() : base("DELETE")
        {
        }

        public event EventHandler<IToken> OnDelete;

        protected override void Raise(IToken token) => OnDelete?.Invoke(this, token);
    }

    class UpdateMarkingRuleMarker : StatementStartMarker
    {
        public UpdateMarkingRuleMarker() : base("UPDATE")
        {
        }

        public event EventHandler<IToken> OnUpdate;

        protected override void Raise(IToken token) => OnUpdate?.Invoke(this, token);
    }

    /// <summary>
    /// Fires on the keyword after which the statement's table is named or its changes begin.
    /// </summary>
    abstract class MarkingStateRecognizer : StateParserBase
    {
        readonly string _keyword;

        protected MarkingStateRecognizer(string keyword)
        {
            _keyword = keyword;
        }

        public event EventHandler<IToken> OnIsMarkingState;

        public override void CheckToken(IToken token)
        {
            base.CheckToken(token);
            if (IsWord(token, _keyword))
                OnIsMarkingState?.Invoke(this, token);
        }
    }

    class DeleteMarkingStateRecognizer : MarkingStateRecognizer
    {
        public DeleteMarkingStateRecognizer() : base("FROM")
        {
        }
    }

    class UpdateMarkingStateRecognizer : MarkingStateRecognizer
    {
        public UpdateMarkingStateRecognizer() : base("SET")
        {
        }
    }
}
