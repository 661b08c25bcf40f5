/*
 * Watches a MySQL script's token stream and warns about each DELETE that reaches its end without a
 * WHERE clause. Every field is a small state parser. The constructor wires each parser's events to
 * handlers that switch parsers on and off, so the set of active parsers is the rule's only state.
 * After the Delete marker fires, the rule waits for a marking state, then a table name, then lets
 * the WHERE recognizer race the end recognizer, and whichever fires first decides. A nowarn
 * comment switches instead to recognizers that skip the next block unchecked.
 */
using Devart.DbForge.ExecutionListener.ExecutionWarnings;
using Devart.DbForge.ExecutionListener.Interfaces;
using Devart.DbForge.ExecutionWarnings.MySql.Rules;
using Devart.DbForge.LanguageService.Lexer;

namespace Devart.DbForge.ExecutionWarnings.MySql
{
    /// <summary>
    /// The rule allows detecting every occurrence of a Delete statement declared without the WHERE clause
    /// </summary>
    [Rule("59F90733-4D68-4FDF-82A7-F0FCBF5460AA", "MySqlDelete", DisplayNameProperty = "DeleteRuleDisplayName", DisplayNameResource = typeof(ExecutionWarningsSR), DescriptionProperty = "DeleteWithoutWhereRuleDescription", DescriptionResource = typeof(ExecutionWarningsSR))]
    class DeleteWithoutWhereMySqlRule : BaseRule
    {
        readonly DeleteMarkingRuleMarker _deleteMarkingRuleMarker = new DeleteMarkingRuleMarker();
        readonly QuotedIdentifierRecognizer _tableNameRecognizer = new QuotedIdentifierRecognizer();
        readonly WhereClauseRecognizer _whereClauseRecognizer = new WhereClauseRecognizer();
        readonly DeleteMarkingStateRecognizer _deleteMarkingRuleRecognizer = new DeleteMarkingStateRecognizer();
        readonly EndBlockRecognizer _endRecognizer = new EndBlockRecognizer();
        /// <summary>
        /// Same type as _endRecognizer but a different role: an end reached before the table name
        /// only abandons the statement, while _endRecognizer's end, reached after it, triggers the
        /// warning.
        /// </summary>
        readonly EndBlockRecognizer _abortRecognizer = new EndBlockRecognizer();
        readonly ExecutionWarningsMarkingRuleMarker _markingRuleMarker = new ExecutionWarningsMarkingRuleMarker();
        readonly InsignificantTokenRecognizer _insignificantRecognizer = new InsignificantTokenRecognizer();
        readonly StartBlockRecognizer _startRecognizer = new StartBlockRecognizer();
        /// <summary>
        /// Kept apart from _endRecognizer so that the end of a skipped nowarn block resumes
        /// scanning instead of reporting.
        /// </summary>
        readonly EndBlockRecognizer _skippedBlockEndRecognizer = new EndBlockRecognizer();

        public DeleteWithoutWhereMySqlRule(IParsingContext context) : base(context)
        {
            _deleteMarkingRuleMarker.OnDelete += InsertMarkerDelete;
            _deleteMarkingRuleRecognizer.OnIsMarkingState += AwaitTableName;
            _tableNameRecognizer.OnParse += ProcessTableName;
            _whereClauseRecognizer.OnParse += UnmarkWhereState;
            _abortRecognizer.OnParse += AbortStatement;
            // Each OnEndOfText handler mirrors its OnParse handler, so a statement cut off by the
            // end of the script is treated like one ended by a terminator.
            _abortRecognizer.OnEndOfText += AbortStatementAtEnd;
            _endRecognizer.OnParse += VerifyWhereClause;
            _endRecognizer.OnEndOfText += VerifyWhereClauseAtEnd;
            _markingRuleMarker.OnStartMarking += StartStopMarking;
            _insignificantRecognizer.OnParse += CancelMarking;
            _startRecognizer.OnParse += SkipBlock;
            _skippedBlockEndRecognizer.OnParse += EndSkippedBlock;
            _skippedBlockEndRecognizer.OnEndOfText += EndSkippedBlockAtEnd;

            // Only the two markers start active: the Delete marker begins tracking a statement and
            // the nowarn marker begins skipping one.
            ActivateParsers(new StateParserBase[] { _markingRuleMarker, _deleteMarkingRuleMarker });
        }

        void EndSkippedBlockAtEnd(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _skippedBlockEndRecognizer });
            ActivateParsers(new StateParserBase[] { _deleteMarkingRuleMarker, _markingRuleMarker });
        }

        void EndSkippedBlock(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _skippedBlockEndRecognizer });
            // Whether the skipped block ends by a terminator or by end of text, both markers come
            // back and the next statement is checked again.
            ActivateParsers(new StateParserBase[] { _deleteMarkingRuleMarker, _markingRuleMarker });
        }

        void SkipBlock(object sender, IToken token)
        {
            // While the block after a nowarn comment runs, every marker is off, so a DELETE inside
            // it is neither tracked nor reported.
            DeactivateParsers(new StateParserBase[] { _deleteMarkingRuleMarker, _startRecognizer, _markingRuleMarker, _insignificantRecognizer });
            ActivateParsers(new StateParserBase[] { _skippedBlockEndRecognizer });
        }

        void StartStopMarking(object sender, IToken token)
        {
            // Turning the set off before turning parts of it back on leaves only the start and
            // insignificant recognizers listening, whatever was active before the nowarn comment.
            DeactivateParsers(new StateParserBase[] { _startRecognizer, _markingRuleMarker, _deleteMarkingRuleMarker, _insignificantRecognizer });
            ActivateParsers(new StateParserBase[] { _startRecognizer, _insignificantRecognizer });
        }

        void CancelMarking(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _insignificantRecognizer });
            // The insignificant-token recognizer firing first drops the pending skip and brings
            // both markers back.
            ActivateParsers(new StateParserBase[] { _markingRuleMarker, _deleteMarkingRuleMarker });
        }

        void InsertMarkerDelete(object sender, IToken token)
        {
            // The DELETE token's line becomes the start line of any warning this statement
            // produces.
            SetStartLine(token.Start.Y);
            // Clearing every statement recognizer first makes a new DELETE restart tracking and
            // drops any earlier statement still half tracked.
            DeactivateParsers(new StateParserBase[] { _tableNameRecognizer, _deleteMarkingRuleRecognizer, _whereClauseRecognizer, _abortRecognizer, _endRecognizer });
            ActivateParsers(new StateParserBase[] { _deleteMarkingRuleRecognizer, _abortRecognizer });
        }

        void AwaitTableName(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _deleteMarkingRuleRecognizer });
            ActivateParsers(new StateParserBase[] { _tableNameRecognizer });
        }

        /// <summary>
        /// If the statement ends right after the table name there can be no WHERE, so the warning
        /// is issued here and nothing more is followed; otherwise the WHERE and end recognizers
        /// follow the statement.
        /// </summary>
        void ProcessTableName(object sender, IToken token)
        {
            // Dropping the abort recognizer here means that, from now on, an end of statement
            // leads to a report rather than a silent abandon.
            DeactivateParsers(new StateParserBase[] { _tableNameRecognizer, _abortRecognizer });

            if (_tableNameRecognizer.IsEndOfStatement())
            {
                // The last argument is the rule key, the same as the second value of the Rule
                // attribute.
                ReportMessage(ExecutionWarningsSR.DeleteWithoutWhere, _tableNameRecognizer.GetValue(), "MySqlDelete");
                return;
            }

            ActivateParsers(new StateParserBase[] { _whereClauseRecognizer, _endRecognizer });
        }

        void UnmarkWhereState(object sender, IToken token)
        {
            // A WHERE seen first also turns off the end recognizer, so this DELETE produces no
            // warning.
            DeactivateParsers(new StateParserBase[] { _whereClauseRecognizer, _endRecognizer });
        }

        void AbortStatementAtEnd(object sender, IToken token)
        {
            // An end reached before the table name stops tracking without a warning, and the
            // Delete marker stays active for the next statement.
            DeactivateParsers(new StateParserBase[] { _deleteMarkingRuleRecognizer, _tableNameRecognizer, _abortRecognizer });
        }

        void AbortStatement(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _deleteMarkingRuleRecognizer, _tableNameRecognizer, _abortRecognizer });
        }

        void VerifyWhereClauseAtEnd(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _whereClauseRecognizer, _endRecognizer });
            ReportMessage(ExecutionWarningsSR.DeleteWithoutWhere, _tableNameRecognizer.GetValue(), "MySqlDelete");
        }

        void VerifyWhereClause(object sender, IToken token)
        {
            DeactivateParsers(new StateParserBase[] { _whereClauseRecognizer, _endRecognizer });
            // The statement ended while WHERE was still awaited, so the warning names the table
            // the table-name recognizer kept.
            ReportMessage(ExecutionWarningsSR.DeleteWithoutWhere, _tableNameRecognizer.GetValue(), "MySqlDelete");
        }
    }
}
