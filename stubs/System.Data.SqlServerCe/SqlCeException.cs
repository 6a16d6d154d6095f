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
        public SqlCeException(string message, int nativeError, Exception innerException)
            : base(message, innerException)
        {
            NativeError = nativeError;
        }

        protected SqlCeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            NativeError = info.GetInt32("NativeError");
        }

        /// <summary>The SQL CE error number, or SQLite's result code for errors SQLite raised.</summary>
        public int NativeError { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NativeError", NativeError);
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
            return new SqlCeException(sqlite.Message, (int)code, sqlite);
        }
    }

    /// <summary>The lock on a table or the database could not be had in time.</summary>
    [Serializable]
    public class SqlCeLockTimeoutException : SqlCeException
    {
        // 25090: SQL CE's "SQL Server Compact timed out waiting for a lock".
        public SqlCeLockTimeoutException(string message, Exception innerException)
            : base(message, 25090, innerException)
        {
        }

        protected SqlCeLockTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
