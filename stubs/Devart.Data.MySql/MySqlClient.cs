// Stand-in for the Devart.Data.MySql driver, which no package registry serves: a thin layer over
// MySqlConnector (MIT) with only the members the program's parts call. ConnectionId is the server's
// thread id; parameters written :name in the command text are handed on as MySqlConnector's @name.
using System.Data;
using System.Data.Common;
using System.Text;
using Inner = MySqlConnector;

namespace Devart.Data.MySql
{
	public class MySqlConnection : DbConnection
	{
		private readonly Inner.MySqlConnection inner;

		public MySqlConnection(string connectionString)
		{
			// The driver reads @name in the text as a user variable, never as a parameter.
			inner = new Inner.MySqlConnection(new Inner.MySqlConnectionStringBuilder(connectionString) { AllowUserVariables = true }.ConnectionString);
		}

		internal Inner.MySqlConnection Inner => inner;

		/// <summary>
		/// The server's thread id of this session.
		/// </summary>
		public int ConnectionId => inner.ServerThread;

		public override string ConnectionString { get => inner.ConnectionString; set => inner.ConnectionString = value; }
		public override string Database => inner.Database;
		public override string DataSource => inner.DataSource;
		public override string ServerVersion => inner.ServerVersion;
		public override ConnectionState State => inner.State;

		public override void ChangeDatabase(string databaseName) => inner.ChangeDatabase(databaseName);
		public override void Open() => inner.Open();
		public override void Close() => inner.Close();

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => inner.BeginTransaction(isolationLevel);

		public new MySqlCommand CreateCommand() => new MySqlCommand { Connection = this };

		protected override DbCommand CreateDbCommand() => CreateCommand();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				inner.Dispose();
			base.Dispose(disposing);
		}
	}

	public class MySqlCommand : DbCommand
	{
		private readonly Inner.MySqlCommand inner = new Inner.MySqlCommand();
		private MySqlConnection connection;

		public override string CommandText { get; set; }
		public override int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
		public override CommandType CommandType { get => inner.CommandType; set => inner.CommandType = value; }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get => inner.UpdatedRowSource; set => inner.UpdatedRowSource = value; }

		protected override DbConnection DbConnection
		{
			get => connection;
			set
			{
				connection = (MySqlConnection)value;
				inner.Connection = connection?.Inner;
			}
		}

		protected override DbParameterCollection DbParameterCollection => inner.Parameters;
		protected override DbTransaction DbTransaction { get => inner.Transaction; set => inner.Transaction = (Inner.MySqlTransaction)value; }

		public override void Cancel() => inner.Cancel();
		public override void Prepare() => inner.Prepare();
		protected override DbParameter CreateDbParameter() => inner.CreateParameter();

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			inner.CommandText = Rewrite();
			return inner.ExecuteReader(behavior);
		}

		public override int ExecuteNonQuery()
		{
			inner.CommandText = Rewrite();
			return inner.ExecuteNonQuery();
		}

		public override object ExecuteScalar()
		{
			inner.CommandText = Rewrite();
			return inner.ExecuteScalar();
		}

		/// <summary>
		/// Writes :name as @name where name is one of the parameters, outside quoted text.
		/// </summary>
		private string Rewrite()
		{
			var text = CommandText ?? string.Empty;
			if (inner.Parameters.Count == 0)
				return text;
			var result = new StringBuilder(text.Length);
			for (var i = 0; i < text.Length; i++)
			{
				var c = text[i];
				if (c == '\'' || c == '"' || c == '`')
				{
					var end = i + 1;
					while (end < text.Length && text[end] != c)
						end += text[end] == '\\' && c != '`' ? 2 : 1;
					result.Append(text, i, System.Math.Min(end + 1, text.Length) - i);
					i = end;
					continue;
				}
				if (c == ':' && (i == 0 || !char.IsLetterOrDigit(text[i - 1])))
				{
					var end = i + 1;
					while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_'))
						end++;
					if (end > i + 1 && inner.Parameters.Contains(text.Substring(i + 1, end - i - 1)))
					{
						result.Append('@').Append(text, i + 1, end - i - 1);
						i = end - 1;
						continue;
					}
				}
				result.Append(c);
			}
			return result.ToString();
		}
	}

	/// <summary>
	/// A DATETIME value as the server sent it, zero dates included.
	/// </summary>
	public struct MySqlDateTime
	{
		public MySqlDateTime(Inner.MySqlDateTime value)
		{
			Value = value;
		}

		public Inner.MySqlDateTime Value { get; }

		public override string ToString() => Value.ToString();
	}

	/// <summary>
	/// A DECIMAL value with all 65 digits, beyond System.Decimal's range.
	/// </summary>
	public struct MySqlDecimal
	{
		public MySqlDecimal(Inner.MySqlDecimal value)
		{
			Value = value;
		}

		public Inner.MySqlDecimal Value { get; }

		public override string ToString() => Value.ToString();
	}
}
