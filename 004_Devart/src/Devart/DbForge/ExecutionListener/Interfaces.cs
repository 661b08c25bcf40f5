using System.Collections.Generic;
using System.Data;
using Devart.DbForge.Data;

namespace Devart.DbForge.ExecutionListener.Interfaces
{
	/// <summary>
	/// One warning about a statement: the rule that raised it, its line (1-based) and its text.
	/// </summary>
	public class ExecutionWarning
	{
		public string RuleName { get; set; }
		public string RuleDisplayName { get; set; }
		public int Line { get; set; }
		public string Message { get; set; }
	}

	/// <summary>
	/// Checks a script before it runs; the warnings come sorted by line.
	/// </summary>
	public interface IExecutionWarningsParser
	{
		IList<ExecutionWarning> Parse(string sql);
	}

	public interface IExecutionTransactionService
	{
		object GetSessionIdentifier(IDbConnection connection);

		/// <summary>
		/// The session's transactions that changed or locked rows; -1 when it cannot be read.
		/// </summary>
		int GetOpenTransactionCount(IDataConnectionSupport source, object sessionIdentifier);
	}
}
