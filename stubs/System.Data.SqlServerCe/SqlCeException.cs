// Stand-in for Microsoft SQL Server Compact 3.5 (System.Data.SqlServerCe), written for this
// project. It hands the work to SQLite through Mono.Data.Sqlite; the .sdf file is a SQLite file.

using System.Data.Common;
using System.Runtime.Serialization;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>An error reported by the database engine.</summary>
    [Serializable]
    public class SqlCeException : DbException
    {
        public SqlCeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected SqlCeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Turns SQLite's exceptions into SQL CE's: a busy or locked database becomes a lock
        /// timeout, anything else a SqlCeException. Other exceptions are returned unchanged.
        /// </summary>
        internal static Exception From(Exception ex)
        {
            SqliteException sqlite = ex as SqliteException;
            if (sqlite == null)
                return ex;
            SQLiteErrorCode code = sqlite.ErrorCode;
            if (code == SQLiteErrorCode.Busy || code == SQLiteErrorCode.Locked)
                return new SqlCeLockTimeoutException(sqlite.Message, sqlite);
            return new SqlCeException(sqlite.Message, sqlite);
        }
    }

    /// <summary>The lock on a table or the database could not be had in time.</summary>
    [Serializable]
    public class SqlCeLockTimeoutException : SqlCeException
    {
        public SqlCeLockTimeoutException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected SqlCeLockTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
