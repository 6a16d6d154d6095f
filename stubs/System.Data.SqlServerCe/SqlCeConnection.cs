// Stand-in for Microsoft SQL Server Compact 3.5 (System.Data.SqlServerCe), written for this
// project. It hands the work to SQLite through Mono.Data.Sqlite; the .sdf file is a SQLite file.

using System.Data.Common;
using System.Globalization;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A connection to the database file named by the connection string's Data Source (or
    /// DataSource). Only that key and Default Lock Timeout (milliseconds) are read; SQL CE's
    /// other keys are accepted and ignored.
    /// </summary>
    public sealed class SqlCeConnection : DbConnection
    {
        private string connectionString = string.Empty;
        private string path = string.Empty;
        private int lockTimeout = 2000;
        private SqliteConnection inner;

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                if (State != ConnectionState.Closed)
                    throw new InvalidOperationException("The connection string cannot be changed while the connection is open.");
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = value ?? string.Empty };
                object source, timeout;
                if (!builder.TryGetValue("Data Source", out source))
                    builder.TryGetValue("DataSource", out source);
                path = FilePath(Convert.ToString(source, CultureInfo.InvariantCulture));
                lockTimeout = builder.TryGetValue("Default Lock Timeout", out timeout)
                    ? Convert.ToInt32(timeout, CultureInfo.InvariantCulture) : 2000;
                connectionString = value ?? string.Empty;
            }
        }

        public override string Database => string.Empty;

        public override string DataSource => path;

        public override string ServerVersion => "3.5.1.0";

        public override ConnectionState State => inner == null ? ConnectionState.Closed : inner.State;

        /// <summary>The SQLite connection doing the work while this one is open.</summary>
        internal SqliteConnection Inner => inner;

        protected override DbProviderFactory DbProviderFactory => SqlCeProviderFactory.Instance;

        /// <summary>
        /// Opens the file, which must exist (SqlCeEngine.CreateDatabase makes it), and switches
        /// on SQLite's foreign keys so that the declared cascades run.
        /// </summary>
        public override void Open()
        {
            if (State != ConnectionState.Closed)
                throw new InvalidOperationException("The connection is already open.");
            if (!File.Exists(path))
                throw new SqlCeException(string.Format("The database file cannot be found. Check the path to the database. [ Data Source = {0} ]", path), null);
            int seconds = Math.Max(1, (lockTimeout + 999) / 1000);
            SqliteConnection connection = new SqliteConnection(string.Format(CultureInfo.InvariantCulture,
                "Data Source=\"{0}\";FailIfMissing=True;Default Timeout={1}", path, seconds));
            try
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = string.Format(CultureInfo.InvariantCulture, "PRAGMA foreign_keys = ON; PRAGMA busy_timeout = {0};", lockTimeout);
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                connection.Dispose();
                throw SqlCeException.From(ex);
            }
            inner = connection;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        public override void Close()
        {
            if (inner == null)
                return;
            inner.Dispose();
            inner = null;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public new SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand { Connection = this };
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (inner == null)
                throw new InvalidOperationException("The connection is not open.");
            try
            {
                return new SqlCeTransaction(this, inner.BeginTransaction(isolationLevel));
            }
            catch (Exception ex)
            {
                throw SqlCeException.From(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The file's full path. The project builds paths with backslashes, which Mono's own file
        /// calls accept under MONO_IOMAP but SQLite does not, so they become slashes off Windows.
        /// </summary>
        internal static string FilePath(string source)
        {
            if (string.IsNullOrEmpty(source))
                return string.Empty;
            if (Path.DirectorySeparatorChar == '/')
                source = source.Replace('\\', '/');
            return Path.GetFullPath(source);
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection connection;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        internal SqliteTransaction Inner { get; }

        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;

        protected override DbConnection DbConnection => connection;

        /// <summary>
        /// Only the parameterless Commit exists here, and commit timing is left to SQLite. SQL
        /// Server Compact's SqlCeTransaction also offers Commit(CommitMode) to choose deferred or
        /// immediate flushing.
        /// </summary>
        public override void Commit()
        {
            try
            {
                Inner.Commit();
            }
            catch (Exception ex)
            {
                throw SqlCeException.From(ex);
            }
        }

        public override void Rollback()
        {
            try
            {
                Inner.Rollback();
            }
            catch (Exception ex)
            {
                throw SqlCeException.From(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
