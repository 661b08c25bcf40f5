/*
 * Watches a MySQL script's token stream and warns about each UPDATE that ends without a WHERE
 * clause. The constructor wires each parser field's events to handlers that switch parsers on and
 * off, so the active set alone holds the rule's progress. After the Update marker fires, the rule
 * expects the table name, then a marking state handled by ProcessSetClause, and then lets the
 * WHERE recognizer race the end recognizer. A nowarn comment instead arms recognizers that skip
 * the following block unchecked.
 */
using Devart.DbForge.ExecutionListener.ExecutionWarnings;
using Devart.DbForge.ExecutionListener.Interfaces;
using Devart.DbForge.ExecutionWarnings.MySql.Rules;
using Devart.DbForge.LanguageService.Lexer;

namespace Devart.DbForge.ExecutionWarnings.MySql
{
    /// <summary>
    /// The rule allows detecting every occurrence of an Update statement declared without the WHERE clause
    /// </summary>
    [Rule("59F90733-4D68-4FDF-82A7-F0FCBF5460AA", "MySqlUpdate", DisplayNameProperty = "UpdateRuleDisplayName", DisplayNameResource = typeof(ExecutionWarningsSR), DescriptionProperty = "UpdateWithoutWhereRuleDescription", DescriptionResource = typeof(ExecutionWarningsSR))]
    class UpdateWithoutWhereMySqlRule : BaseRule
    {
        readonly QuotedIdentifierRecognizer _tableNameRecognizer = new QuotedIdentifierRecognizer();
        readonly EndBlockRecognizer _endRecognizer = new EndBlockRecognizer();
        /// <summary>
        /// Shares its type with _endRecognizer, but it is active only until ProcessSetClause, so an
        /// end reached before that point abandons the UPDATE without reporting.
        /// </summary>
        readonly EndBlockRecognizer _abortRecognizer = new EndBlockRecognizer();
        readonly UpdateMarkingStateRecognizer _updateMarkRuleRecognizer = new UpdateMarkingStateRecognizer();
        readonly WhereClauseRecognizer _whereClauseRecognizer = new WhereClauseRecognizer();
        readonly UpdateMarkingRuleMarker _updateMarkRuleMarker = new UpdateMarkingRuleMarker();
        readonly InsignificantTokenRecognizer _insignificantRecognizer = new InsignificantTokenRecognizer();
        readonly ExecutionWarningsMarkingRuleMarker _markingRuleMarker = new ExecutionWarningsMarkingRuleMarker();
        readonly StartBlockRecognizer _startRecognizer = new StartBlockRecognizer();
        /// <summary>
        /// Separate from _endRecognizer so that closing a skipped nowarn block restores scanning
        /// instead of producing a warning.
        /// </summary>
        readonly EndBlockRecognizer _skippedBlockEndRecognizer = new EndBlockRecognizer();

        public UpdateWithoutWhereMySqlRule(IParsingContext context) : base(context)
        {
            _updateMarkRuleMarker.OnUpdate += InsertMarkerUpdate;
            _tableNameRecognizer.OnParse += ProcessTableName;
            _whereClauseRecognizer.OnParse += UnmarkWhereState;
            _updateMarkRuleRecognizer.OnIsMarkingState += ProcessSetClause;
            _endRecognizer.OnEndOfText += VerifyWhereClauseAtEnd;
            _endRecognizer.OnParse += VerifyWhereClause;
            _abortRecognizer.OnEndOfText += AbortStatementAtEnd;
            _abortRecognizer.OnParse += AbortStatement;
            _insignificantRecognizer.OnParse += CancelMarking;
            _markingRuleMarker.OnStartMarking += StartStopMarking;
            _startRecognizer.OnParse += SkipBlock;
            _skippedBlockEndRecognizer.OnParse += EndSkippedBlock;
            // OnEndOfText handlers mirror the OnParse ones, so a statement cut off by the end of
            // the script behaves like one ended by a terminator.
            _skippedBlockEndRecognizer.OnEndOfText += EndSkippedBlockAtEnd;

            // Only the Update marker and the nowarn marker start active, and both stay on while a
            // statement is tracked.
            ActivateParsers(new StateParserBase[] { _updateMarkRuleMarker, _markingRuleMarker });
        }

        void EndSkippedBlockAtEnd(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _skippedBlockEndRecognizer });
            ActivateParsers(new StateParserBase[] { _updateMarkRuleMarker, _markingRuleMarker });
        }

        void EndSkippedBlock(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _skippedBlockEndRecognizer });
            // Ending the skipped block brings both markers back, so the statement after it is
            // checked normally.
            ActivateParsers(new StateParserBase[] { _updateMarkRuleMarker, _markingRuleMarker });
        }

        void SkipBlock(object sender, IToken token)
        {
            // Every marker is off for the duration of the block after a nowarn comment, so an
            // UPDATE inside it goes unreported.
            DeactivateParsers(new StateParserBase[] { _updateMarkRuleMarker, _startRecognizer, _markingRuleMarker, _insignificantRecognizer });
            ActivateParsers(new StateParserBase[] { _skippedBlockEndRecognizer });
        }

        void StartStopMarking(object sender, IToken token)
        {
            // Deactivating first leaves only the start and insignificant recognizers on, with the
            // Update marker silent, whatever was active when the nowarn comment arrived.
            DeactivateParsers(new StateParserBase[] { _startRecognizer, _updateMarkRuleMarker, _markingRuleMarker, _insignificantRecognizer });
            ActivateParsers(new StateParserBase[] { _startRecognizer, _insignificantRecognizer });
        }

        void CancelMarking(object sender, IToken token)
        {
            // Unlike the skip path, cancelling turns off both pending recognizers and restores the
            // markers, so no skip remains armed.
            DeactivateParsers(new StateParserBase[] { _startRecognizer, _insignificantRecognizer });
            ActivateParsers(new StateParserBase[] { _updateMarkRuleMarker, _markingRuleMarker });
        }

        /// <summary>
        /// Tracks the Update statement signal
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="token"></param>
        void InsertMarkerUpdate(object sender, IToken token)
        {
            // The UPDATE token's line becomes the start line of any warning for this statement.
            SetStartLine(token.Start.Y);
            // Resetting every statement recognizer first means a new UPDATE restarts tracking and
            // discards an earlier statement still in progress.
            DeactivateParsers(new StateParserBase[] { _tableNameRecognizer, _updateMarkRuleRecognizer, _whereClauseRecognizer, _abortRecognizer, _endRecognizer });
            ActivateParsers(new StateParserBase[] { _tableNameRecognizer, _abortRecognizer });
        }

        /// <summary>
        /// Tracks the Update table name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="token"></param>
        void ProcessTableName(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _tableNameRecognizer });
            // The table name comes straight after UPDATE here, so its value is already held when
            // the marking state is awaited.
            ActivateParsers(new StateParserBase[] { _updateMarkRuleRecognizer });
        }

        void ProcessSetClause(object sender, IToken token)
        {
            // From here the abort recognizer is off, so reaching the end of the statement produces
            // a warning rather than a silent abandon.
            DeactivateParsers(new StateParserBase[] { _updateMarkRuleRecognizer, _abortRecognizer });
            ActivateParsers(new StateParserBase[] { _endRecognizer, _whereClauseRecognizer });
        }

        /// <summary>
        /// Tracks the WHERE state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="token"></param>
        void UnmarkWhereState(object sender, IToken token)
        {
            // A WHERE seen first turns the end recognizer off too, so the statement produces no
            // warning.
            DeactivateParsers(new StateParserBase[] { _whereClauseRecognizer, _endRecognizer });
        }

        void AbortStatement(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _abortRecognizer, _tableNameRecognizer, _updateMarkRuleRecognizer });
        }

        void AbortStatementAtEnd(object sender, IToken token)
        {
            // The end of text arrived before the marking state, so tracking stops without a
            // warning and the Update marker waits for the next statement.
            DeactivateParsers(new StateParserBase[] { _abortRecognizer, _tableNameRecognizer, _updateMarkRuleRecognizer });
        }

        void VerifyWhereClauseAtEnd(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _endRecognizer, _whereClauseRecognizer });
            ReportMessage(ExecutionWarningsSR.UpdateWithoutWhere, _tableNameRecognizer.GetValue(), "MySqlUpdate");
        }

        void VerifyWhereClause(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _endRecognizer, _whereClauseRecognizer });
            // The statement ended while WHERE was still awaited; the warning names the table kept
            // by the table-name recognizer, with the rule key matching the Rule attribute.
            ReportMessage(ExecutionWarningsSR.UpdateWithoutWhere, _tableNameRecognizer.GetValue(), "MySqlUpdate");
        }
    }
}
