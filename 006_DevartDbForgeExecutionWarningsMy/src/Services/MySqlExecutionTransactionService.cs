/*
 * Answers two session questions for MySQL connections: the server connection id, and how many
 * InnoDB transactions for that id have modified or locked rows. A result of -1 means the count
 * could not be read.
 */
using Devart.Data.MySql;
using Devart.DbForge.ExecutionListener.Interfaces;
using Devart.DbForge.Data;
using System.Data.Common;
using Devart.DbForge.ExecutionWarnings;
using System;
using System.Data;

namespace Devart.DbForge.ExecutionWarnings.MySql.Services
{
    internal class MySqlExecutionTransactionService : IExecutionTransactionService
    {
        public object GetSessionIdentifier(IDbConnection connection)
        {
            // The cast throws InvalidCastException for any connection that is not a
            // MySqlConnection.
            return ((MySqlConnection)connection).ConnectionId;
        }

        public int GetOpenTransactionCount(IDataConnectionSupport source, object sessionIdentifier)
        {
            var lockedConnection = source.LockConnection(new LockConnectionContext(@"INFORMATION_SCHEMA"));
            try
            {
                var cmd = (MySqlCommand)((IDbConnection)lockedConnection).CreateCommand();
                cmd.CommandText = "SELECT Count(*) FROM INFORMATION_SCHEMA.INNODB_TRX WHERE trx_mysql_thread_id = :threadId AND (TRX_ROWS_MODIFIED > 0 OR TRX_ROWS_LOCKED > 0)";
                var threadIdParameter = cmd.CreateParameter();
                threadIdParameter.ParameterName = "threadId";
                // A null session id is bound as DBNull, and equality with NULL matches no rows in
                // SQL, so the count comes back 0.
                threadIdParameter.Value = sessionIdentifier ?? DBNull.Value;
                cmd.Parameters.Add(threadIdParameter);
                var result = cmd.ExecuteScalar();
                if (result == null || Convert.IsDBNull(result))
                {
                    return -1;
                }
                return Convert.ToInt32(result);
            }
            catch (DbException)
            {
                return -1;
            }
            finally
            {
                source.UnlockConnection(lockedConnection);
            }
        }
    }
}
