using System;
using System.Text.RegularExpressions;
using Devart.DbForge.LanguageService.Lexer;
using Devart.Shell.LanguageService;


namespace Devart.DbForge.ExecutionWarnings.MySql.Rules
{
    /// <summary>
    /// Raises paired events when a single comment token marks the start or end of a region whose
    /// statements should not be warned about.
    /// </summary>
    class ExecutionWarningsMatchingRuleMarker : StateParserBase
    {
        public event EventHandler<IToken> OnStartConditionalBlock;

        public event EventHandler<IToken> OnEndConditionalBlock;

        public override void CheckToken(IToken token)
        {
            base.CheckToken(token);

            if (Regex.IsMatch(((ICodeToken)token).Text, string.Format(@"((/\*)|(--))\s*{0}\s*(\*/)?$", "nowarn"), RegexOptions.IgnoreCase))
            {
                OnStartConditionalBlock?.Invoke(this, token);
            }
            // Checked independently of the start marker, so listeners must handle each event on
            // its own.
            if (Regex.IsMatch(((ICodeToken)token).Text, string.Format(@"((/\*)|(--))\s*{0}\s*(\*/)?$", "endnowarn"), RegexOptions.IgnoreCase))
            {
                OnEndConditionalBlock?.Invoke(this, token);
            }
        }
    }

    /// <summary>
    /// The rules' view of the marker: a nowarn comment starts marking the next statement, which the
    /// rule then skips. An endnowarn is left to the parser, which drops whole regions.
    /// </summary>
    class ExecutionWarningsMarkingRuleMarker : ExecutionWarningsMatchingRuleMarker
    {
        public event EventHandler<IToken> OnStartMarking;

        public ExecutionWarningsMarkingRuleMarker()
        {
            OnStartConditionalBlock += (sender, token) => OnStartMarking?.Invoke(this, token);
        }
    }
}
