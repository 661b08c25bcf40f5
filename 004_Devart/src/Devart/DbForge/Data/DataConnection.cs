namespace Devart.DbForge.Data
{
	/// <summary>
	/// What a session is locked for: the database it must be switched to.
	/// </summary>
	public class LockConnectionContext
	{
		public LockConnectionContext(string database)
		{
			Database = database;
		}

		public string Database { get; }
	}

	/// <summary>
	/// A connection that lends an open session, which nobody else uses until it is handed back.
	/// </summary>
	public interface IDataConnectionSupport
	{
		/// <summary>
		/// Returns the open session (an IDbConnection) switched to the context's database.
		/// </summary>
		object LockConnection(LockConnectionContext context);

		void UnlockConnection(object connection);
	}
}
