using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Devart.DbForge.ExecutionListener.ExecutionWarnings;
using Devart.DbForge.ExecutionListener.Interfaces;
using Devart.DbForge.ExecutionWarnings.MySql.Rules;
using Devart.DbForge.LanguageService.Lexer;

namespace Devart.DbForge.ExecutionWarnings.MySql
{
    /// <summary>
    /// Runs every [Rule] of this assembly over the script's tokens, drops what lies in a
    /// nowarn...endnowarn region and returns the warnings sorted by line.
    /// </summary>
    class MySqlExecutionWarningsParser : IExecutionWarningsParser
    {
        static readonly Type[] RuleTypes = typeof(MySqlExecutionWarningsParser).Assembly.GetTypes()
            .Where(t => typeof(BaseRule).IsAssignableFrom(t) && !t.IsAbstract && t.IsDefined(typeof(RuleAttribute), false)).ToArray();

        public IList<ExecutionWarning> Parse(string sql)
        {
            var context = new ParsingContext(MySqlLexer.Tokenize(sql ?? ""));
            var rules = RuleTypes.Select(t => (BaseRule)Activator.CreateInstance(t, context)).ToList();
            var regions = new List<Tuple<int, int>>();
            int? regionStart = null;
            var marker = new ExecutionWarningsMatchingRuleMarker();
            marker.OnStartConditionalBlock += (sender, token) => regionStart = context.Position;
            marker.OnEndConditionalBlock += (sender, token) =>
            {
                if (regionStart != null)
                    regions.Add(Tuple.Create(regionStart.Value, context.Position));
                regionStart = null;
            };
            for (; context.Position < context.Tokens.Count; context.Position++)
            {
                marker.CheckToken(context.Tokens[context.Position]);
                foreach (var rule in rules)
                    rule.ProcessToken(context.Tokens[context.Position]);
            }
            foreach (var rule in rules)
                rule.ProcessEndOfText(context.Tokens.LastOrDefault());
            return context.Warnings.Where(w => !regions.Any(r => w.Item2 > r.Item1 && w.Item2 < r.Item2))
                .Select(w => w.Item1).OrderBy(w => w.Line).ToList();
        }

        class ParsingContext : IParsingContext
        {
            public ParsingContext(List<IToken> tokens)
            {
                Tokens = tokens;
            }

            public List<IToken> Tokens { get; }

            public int Position { get; set; }

            public List<Tuple<ExecutionWarning, int>> Warnings { get; } = new List<Tuple<ExecutionWarning, int>>();

            public void AddWarning(string ruleName, string ruleDisplayName, int line, string message, int statementIndex)
            {
                Warnings.Add(Tuple.Create(new ExecutionWarning { RuleName = ruleName, RuleDisplayName = ruleDisplayName, Line = line, Message = message }, statementIndex));
            }

            public IToken NextSignificant() => Find(Position + 1, 1);

            public IToken PreviousSignificant() => Find(Position - 1, -1);

            IToken Find(int index, int step)
            {
                for (; index >= 0 && index < Tokens.Count; index += step)
                    if (Tokens[index].Kind != TokenKind.Comment)
                        return Tokens[index];
                return null;
            }
        }
    }
}
