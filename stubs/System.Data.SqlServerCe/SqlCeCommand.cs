// Stand-in for Microsoft SQL Server Compact 3.5 (System.Data.SqlServerCe), written for this
// project. It hands the work to SQLite through Mono.Data.Sqlite; the .sdf file is a SQLite file.

using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// One SQL statement on a SqlCeConnection. SQL CE's own statements are put into SQLite's
    /// terms on the way: text columns compare without regard to case, as SQL CE's default
    /// collation does, and ALTER TABLE … ADD CONSTRAINT, which SQLite lacks, rebuilds the table
    /// with the constraint. Other statements go to SQLite as they are.
    /// </summary>
    public sealed class SqlCeCommand : DbCommand
    {
        private static readonly Regex AddConstraint = new Regex(
            @"^\s*ALTER\s+TABLE\s+(?<table>\[[^\]]+\]|""[^""]+""|\w+)\s+ADD\s+(?<constraint>CONSTRAINT\s.*?)[\s;]*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex DefinesColumns = new Regex(
            @"^\s*(CREATE\s+TABLE|ALTER\s+TABLE)\s", RegexOptions.IgnoreCase);
        private static readonly Regex TextType = new Regex(
            @"(?<![\[\w""])(nvarchar|varchar|nchar|char|ntext)(\s*\(\s*(\d+|max)\s*\))?(?![\w\]""])", RegexOptions.IgnoreCase);

        private readonly SqliteCommand inner = new SqliteCommand();
        private SqlCeConnection connection;
        private SqlCeTransaction transaction;

        public SqlCeCommand()
        {
        }

        public SqlCeCommand(string commandText)
        {
            CommandText = commandText;
        }

        public override string CommandText { get; set; }

        /// <summary>Kept for callers; statements wait for locks as long as the connection's Default Lock Timeout says.</summary>
        public override int CommandTimeout { get; set; }

        public override CommandType CommandType
        {
            get { return CommandType.Text; }
            set
            {
                if (value != CommandType.Text)
                    throw new NotSupportedException("Only CommandType.Text is supported.");
            }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        /// <summary>Set for SQL that is already SQLite's (the Entity Framework provider's).</summary>
        internal bool IsSqlite { get; set; }

        /// <summary>The CLR types the reader's columns are converted to; null leaves them as SQLite gives them.</summary>
        internal Type[] ColumnTypes { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (SqlCeConnection)value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set { transaction = (SqlCeTransaction)value; }
        }

        protected override DbParameterCollection DbParameterCollection => inner.Parameters;

        protected override DbParameter CreateDbParameter()
        {
            return inner.CreateParameter();
        }

        public override void Cancel()
        {
            inner.Cancel();
        }

        public override void Prepare()
        {
        }

        public override int ExecuteNonQuery()
        {
            return Run(() =>
            {
                Match constraint = IsSqlite ? Match.Empty : AddConstraint.Match(CommandText);
                if (!constraint.Success)
                    return inner.ExecuteNonQuery();
                RebuildWith(Unquote(constraint.Groups["table"].Value), constraint.Groups["constraint"].Value);
                return -1;
            });
        }

        public override object ExecuteScalar()
        {
            return Run(() => inner.ExecuteScalar());
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Run(() => new SqlCeDataReader(inner.ExecuteReader(behavior), ColumnTypes));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hands the statement to the SQLite command on this command's connection and
        /// transaction, and SQLite's errors back as SqlCeExceptions.
        /// </summary>
        private T Run<T>(Func<T> action)
        {
            if (connection == null || connection.Inner == null)
                throw new InvalidOperationException("The command needs an open connection.");
            inner.Connection = connection.Inner;
            inner.Transaction = transaction?.Inner;
            inner.CommandTimeout = connection.Inner.DefaultTimeout;
            string text = CommandText ?? string.Empty;
            inner.CommandText = IsSqlite || !DefinesColumns.IsMatch(text) ? text : TextType.Replace(text, "$0 COLLATE NOCASE");
            try
            {
                return action();
            }
            catch (Exception ex)
            {
                throw SqlCeException.From(ex);
            }
        }

        /// <summary>
        /// Adds a table constraint the way SQLite allows: a copy of the table is made with the
        /// constraint, the rows are copied, the old table is dropped and the copy takes its name;
        /// its indexes are made again. A savepoint makes the steps one.
        /// </summary>
        private void RebuildWith(string table, string constraint)
        {
            using (SqliteCommand work = connection.Inner.CreateCommand())
            {
                work.Transaction = inner.Transaction;
                work.CommandTimeout = inner.CommandTimeout;
                string definition = null;
                List<string> indexes = new List<string>();
                work.CommandText = "SELECT type, sql FROM sqlite_master WHERE tbl_name = @table COLLATE NOCASE AND sql IS NOT NULL";
                work.Parameters.Add(new SqliteParameter("@table", table));
                using (SqliteDataReader reader = work.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (reader.GetString(0) == "table")
                            definition = reader.GetString(1);
                        else if (reader.GetString(0) == "index")
                            indexes.Add(reader.GetString(1));
                    }
                }
                work.Parameters.Clear();
                if (definition == null)
                    throw new SqlCeException(string.Format("The specified table does not exist. [ {0} ]", table), null);

                int open = definition.IndexOf('(');
                string columns = definition.Substring(open + 1, definition.LastIndexOf(')') - open - 1);
                string name = "[" + table + "]", copy = "[" + table + "__rebuild]";
                Action<string> execute = sql =>
                {
                    work.CommandText = sql;
                    work.ExecuteNonQuery();
                };
                execute("SAVEPOINT sqlce_rebuild");
                try
                {
                    execute("CREATE TABLE " + copy + " (" + columns + ", " + constraint + ")");
                    execute("INSERT INTO " + copy + " SELECT * FROM " + name);
                    execute("DROP TABLE " + name);
                    execute("ALTER TABLE " + copy + " RENAME TO " + name);
                    indexes.ForEach(execute);
                    execute("RELEASE sqlce_rebuild");
                }
                catch
                {
                    execute("ROLLBACK TO sqlce_rebuild");
                    execute("RELEASE sqlce_rebuild");
                    throw;
                }
            }
        }

        private static string Unquote(string name)
        {
            return name.Length > 1 && (name[0] == '[' || name[0] == '"') ? name.Substring(1, name.Length - 2) : name;
        }
    }
}
