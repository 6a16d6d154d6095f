// Stand-in for Microsoft SQL Server Compact 3.5 (System.Data.SqlServerCe), written for this
// project. It hands the work to SQLite through Mono.Data.Sqlite; the .sdf file is a SQLite file.

using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>Creates database files.</summary>
    public sealed class SqlCeEngine
    {
        public SqlCeEngine(string connectionString)
        {
            LocalConnectionString = connectionString;
        }

        public string LocalConnectionString { get; set; }

        /// <summary>
        /// Creates an empty database in the file the connection string names, and its folder if
        /// missing. Fails, as SQL CE does, when the file exists.
        /// </summary>
        public void CreateDatabase()
        {
            string path = new SqlCeConnection(LocalConnectionString).DataSource;
            if (path.Length == 0)
                throw new ArgumentException("The connection string names no Data Source.");
            if (File.Exists(path))
                throw new SqlCeException(string.Format("File already exists. Try using a different database name. [ File name = {0} ]", path), null);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            try
            {
                using (SqliteConnection connection = new SqliteConnection("Data Source=\"" + path + "\""))
                {
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        // Writes the file's header, so the file is a database and not empty.
                        command.CommandText = "PRAGMA user_version = 35;";
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw SqlCeException.From(ex);
            }
        }
    }
}
