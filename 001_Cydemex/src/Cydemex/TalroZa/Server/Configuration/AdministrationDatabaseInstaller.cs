/*
 * Creates, fills and removes a SQL Server administration database. CreateDatabaseWithDefaultPaths
 * asks the server for its default data and log folders, builds full file names from them, and
 * passes them to CreateAdministrationDatabase. CreateAdministrationDatabase creates the database
 * only when TestConnection fails, waits until it can connect, and then runs the legacy conversion.
 * That conversion creates the legacy tables, backs up the data folder, and writes configuration
 * files from the CONFIG table. DropAdministrationDatabase ends other sessions on the database and
 * drops it, with retries. Database names and file paths from the settings pass through
 * QuoteIdentifier or QuoteLiteral before they go into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data.Common;
using System.IO;

using Cydemex.TalroZa.Server.Diagnostics;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.Data.Scripts;
using Cydemex.TalroZa.Server.Configuration.Data.Model;
using Cydemex.TalroZa.Server.Configuration.Management;
using Cydemex.TalroZa.Server.Common.Utilities;

namespace Cydemex.TalroZa.Server.Configuration
{
    internal class AdministrationDatabaseInstaller
    {
        private bool _generateLegacyTablesWhenCreatatingDatabase = false;
        private AdministrationDatabaseSettings _administrationDatabaseSettings;

        public AdministrationDatabaseInstaller(AdministrationDatabaseSettings administrationDatabaseSettings)
        {
            this.AdministrationDatabaseSettings = administrationDatabaseSettings;
        }

        public bool GenerateLegacyTablesWhenCreatatingDatabase
        {
            get { return _generateLegacyTablesWhenCreatatingDatabase; }
            private set { _generateLegacyTablesWhenCreatatingDatabase = value; }
        }

        public AdministrationDatabaseSettings AdministrationDatabaseSettings
        {
            get { return _administrationDatabaseSettings; }
            set { _administrationDatabaseSettings = value; }

        }

        /// <summary>
        /// Connects with the full settings connection string, including the configured catalog, and
        /// runs a probe query. It returns true only if both the open and the query succeed. Any
        /// exception gives false, so a missing database, wrong credentials and an unreachable
        /// server all look the same. CreateAdministrationDatabase treats false as "database does
        /// not exist yet".
        /// </summary>
        public bool TestConnection()
        {
            bool retVal = false;
            try
            {
                using (SqlConnection sqlConn = new SqlConnection(this.AdministrationDatabaseSettings.GetSqlConnectionStringBuilder().ConnectionString))
                {
                    sqlConn.Open();
                    using (DbCommand cmd = sqlConn.CreateCommand())
                    {
                        // Only proves the session can run a statement; the result rows are never
                        // read.
                        cmd.CommandText = "SELECT GETDATE() AS DATUM";
                        cmd.ExecuteReader();
                    }
                    retVal = true;
                }
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Hämtar information om databasfilernas placering i filsystemet
        /// </summary>
        /// <returns>En instans av klassen <b>AdministrationDatabaseFilesSettings</b></returns>
        public static AdministrationDatabaseFilesSettings GetDefaultDatabaseFilePaths(AdministrationDatabaseSettings administrationDatabaseSettings)
        {
            AdministrationDatabaseFilesSettings administrationDatabaseFilesSettings = new AdministrationDatabaseFilesSettings();

            // The GUID makes the throwaway database name unique between calls. The brackets are
            // needed because the GUID text contains hyphens.
            string tempDatabaseName = "[CydemexTempDatabase" + Guid.NewGuid().ToString() + "]";

            StringBuilder commandText = new StringBuilder();
            commandText.AppendLine("create database " + tempDatabaseName);
            // Cuts the file name off the physical path and keeps the trailing backslash. For
            // 'C:\Data\x.mdf', the length is 13 and the reversed text has its first backslash at
            // position 6. LEFT(…, 13 - 6) gives 'C:\Data', and appending a backslash gives
            // 'C:\Data\'.
            commandText.AppendLine("select left([FileName], len([FileName]) - charindex('\\',reverse([FileName])) ) + '\\' as [Path]");
            // In sysfiles, groupid 1 is the primary data filegroup and 0 is the log. Any other
            // group yields NULL, which makes GetString throw below.
            commandText.AppendLine(",case GroupID");
            commandText.AppendLine("when 1 then 'DATA'");
            commandText.AppendLine("when 0 then 'LOG'");
            commandText.AppendLine("end as DataType");
            // The temporary database is created without an ON clause, so its files sit in the
            // server's default locations, which is what this query reports.
            commandText.AppendLine("from " + tempDatabaseName + ".dbo.sysfiles");
            // Dropping in the same batch removes the probe database once its file list has been
            // read.
            commandText.AppendLine("drop database " + tempDatabaseName);


            SqlConnectionStringBuilder sqlConnectionStringBuilder = administrationDatabaseSettings.GetSqlConnectionStringBuilder();
            sqlConnectionStringBuilder.ConnectTimeout = 10;
            // Uses master because the configured catalog may not exist yet; the 10-second timeout
            // keeps an unreachable server from blocking for long.
            sqlConnectionStringBuilder.InitialCatalog = "master";
            using (SqlConnection conn = new SqlConnection(sqlConnectionStringBuilder.ConnectionString))
            {
                try
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(commandText.ToString(), conn))
                    {
                        SqlDataReader dr = cmd.ExecuteReader();
                        while (dr.Read())
                        {
                            string dataType = dr.GetString(dr.GetOrdinal("DataType"));
                            string dataLocation = dr.GetString(dr.GetOrdinal("Path"));
                            // Every row that is not "DATA" is treated as a log. If the server
                            // reports several files of one kind, the last row read wins.
                            if (dataType == "DATA")
                            {
                                administrationDatabaseFilesSettings.Data = dataLocation;
                            }
                            else
                            {
                                administrationDatabaseFilesSettings.Log = dataLocation;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Every failure, including SQL and NULL-value errors, is rethrown as a
                    // ManagementException that carries only the original message text.
                    throw new ManagementException("Fel vid hämtning av standardsökvägar. " + ex.Message);
                }
            }
            // If no rows were read, Data and Log keep the defaults of a new
            // AdministrationDatabaseFilesSettings.
            return administrationDatabaseFilesSettings;
        }

        public void CreateDatabaseWithDefaultPaths()
        {
            AdministrationDatabaseFilesSettings administrationDatabaseFilesSettings = AdministrationDatabaseInstaller.GetDefaultDatabaseFilePaths(this.AdministrationDatabaseSettings);
            // The folder from the server already ends in a backslash. For example, "C:\Data\" and
            // the database "Admin" give "C:\Data\Admin_Data.mdf".
            administrationDatabaseFilesSettings.Data = System.IO.Path.Combine(administrationDatabaseFilesSettings.Data, this.AdministrationDatabaseSettings.Database + "_Data.mdf");
            administrationDatabaseFilesSettings.Log = System.IO.Path.Combine(administrationDatabaseFilesSettings.Log, this.AdministrationDatabaseSettings.Database + "_Log.ldf");

            CreateAdministrationDatabase(administrationDatabaseFilesSettings);
        }
        
        /// <summary>
        /// Expects full physical paths for the data and log files. Every exception is logged to the
        /// event log and not rethrown, so callers cannot see a failure from the return. The legacy
        /// conversion runs even when the database already existed.
        /// </summary>
        public void CreateAdministrationDatabase(AdministrationDatabaseFilesSettings administrationDatabaseFilesSettings)
        {
            try
            {
                if (!TestConnection())
                {
                    SqlConnectionStringBuilder sqlConnectionStringBuilder = this.AdministrationDatabaseSettings.GetSqlConnectionStringBuilder();
                    // An empty catalog lets the login connect while the target database does not
                    // exist yet.
                    sqlConnectionStringBuilder.InitialCatalog = "";
                    using (DbConnection conn = new SqlConnection(sqlConnectionStringBuilder.ConnectionString))
                    {
                        conn.Open();
                        using (DbCommand cmd = conn.CreateCommand())
                        {
                            // {0} is the bracketed database name. {1} is the escaped name used
                            // inside the quoted logical file names. {2} and {3} are the escaped
                            // data and log paths. The files start at 50 MB and 10 MB and grow by
                            // 10 %.
                            string commandText = @"
								CREATE DATABASE {0} ON 
								PRIMARY (NAME = '{1}_Data',	FILENAME = '{2}',	SIZE = 50 MB, FILEGROWTH = 10%)
								LOG ON (NAME = '{1}_Log', FILENAME = '{3}', SIZE = 10 MB, FILEGROWTH = 10%)
							";
                            cmd.CommandText = string.Format(commandText, QuoteIdentifier(this.AdministrationDatabaseSettings.Database), QuoteLiteral(this.AdministrationDatabaseSettings.Database), QuoteLiteral(administrationDatabaseFilesSettings.Data), QuoteLiteral(administrationDatabaseFilesSettings.Log));
                            cmd.ExecuteNonQuery();
                         }
                    }

                    // Polls at most ten times, one second apart, so the new database gets about
                    // ten seconds to accept connections.
                    int seconds = 10;
                    bool connected = false;
                    while (seconds > 0)
                    {
                        try
                        {
                            System.Threading.Thread.Sleep(1000);
                            connected = this.TestConnection();
                            if(connected)
                                break;
                        }
                        finally
                        {
                            // The decrement and the timeout check sit in finally so they also run
                            // when TestConnection is true and the loop breaks. The timeout only
                            // trips when the last attempt has failed, not when it connected.
                            seconds--;
                            if (seconds <= 0 && !connected)
                                throw new ConfigurationException("Det gick inte att ansluta till administrationsdatabasen. Kontrollera att du angivit korrekta inloggningsuppgifter till databasen.");
                        }
                    }
                }

                // Reached both after a fresh create and when TestConnection already succeeded, so
                // an existing database still has its configuration files written out.
                ConvertLegacyDatabaseToSqlServerExpress();
            }
            catch (Exception ex)
            {
                string message = string.Format("Ett fel har inträffat när administrationsdatabasen skulle skapas: {0}", ex.Message);
                CydemexEventLog.EventLogWriteError(message, ex);
            }
        }

        /// <summary>
        /// Does nothing unless the database is reachable. It makes up to five attempts, and each
        /// attempt ends other sessions and then drops the database. A failed attempt is printed to
        /// the console and retried. After five failures the method returns without an exception.
        /// </summary>
        public void DropAdministrationDatabase()
        {
            if (TestConnection())
            {
                int retry = 5;
                // The post-decrement runs the body with retry at 4, 3, 2, 1 and 0, which is five
                // attempts.
                while(retry-- > 0)
                {
                    try
                    {
                        // Connects inside the target database so that DB_NAME() in the batch names
                        // it.
                        SqlConnectionStringBuilder sqlConnectionStringBuilder = this.AdministrationDatabaseSettings.GetSqlConnectionStringBuilder();
                        sqlConnectionStringBuilder.ConnectTimeout = 10;
                        using (DbConnection conn = new SqlConnection(sqlConnectionStringBuilder.ConnectionString))
                        {
                            conn.Open();
                            using (DbCommand cmd = conn.CreateCommand())
                            {
                                // Walks every session attached to this database except its own
                                // @@SPID and issues KILL for each one, because DROP DATABASE fails
                                // while other connections use it.
                                string commandText = @"
									DECLARE @SPIDVALUE int
									DECLARE @CMD varchar(20)

									SET @SPIDVALUE = @@SPID
									PRINT 'Aktiv SPID ' + CONVERT(varchar(5),@SPIDVALUE)

									DECLARE SPID_CURSOR CURSOR FOR 
										select spid 
										from master.dbo.sysprocesses 
										where dbid = DB_ID(DB_NAME()) AND spid <> @@SPID
									OPEN SPID_CURSOR
									FETCH NEXT FROM SPID_CURSOR INTO @SPIDVALUE

									WHILE @@FETCH_STATUS = 0 BEGIN   
														 SET @CMD = 'KILL ' + CONVERT(varchar(20),@SPIDVALUE)
														 PRINT 'Avslutar anslutningen ' + CONVERT(varchar(5),@SPIDVALUE) + '(' + @CMD + ')'           
														 exec ( @CMD )
														 FETCH NEXT FROM SPID_CURSOR INTO @SPIDVALUE
									END

									CLOSE SPID_CURSOR
									DEALLOCATE SPID_CURSOR
								";
                                cmd.CommandTimeout = 10;
                                cmd.CommandText = commandText;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        sqlConnectionStringBuilder = this.AdministrationDatabaseSettings.GetSqlConnectionStringBuilder();
                        // A fresh connection with no catalog is used, so this session does not
                        // itself open the target database it is about to drop.
                        sqlConnectionStringBuilder.InitialCatalog = "";
                        sqlConnectionStringBuilder.ConnectTimeout = 10;
                        using (DbConnection conn = new SqlConnection(sqlConnectionStringBuilder.ConnectionString))
                        {
                            conn.Open();
                            using (DbCommand cmd = conn.CreateCommand())
                            {
                                cmd.CommandTimeout = 10;
                                cmd.CommandText = string.Format("DROP DATABASE {0}", QuoteIdentifier(this.AdministrationDatabaseSettings.Database));
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        Console.WriteLine("Ett fel har inträffat vid borttagning av databasen " + this.AdministrationDatabaseSettings.Database + "\n\n" + ex.ToString());
                        // Goes to the next attempt; the break below is reached only when both
                        // batches succeeded.
                        continue;
                    }
                    break;
                }
            }

        }

        /// <summary>
        /// Restores the legacy configuration files on disk from the CONFIG table. Before that, it
        /// backs up the whole TalroZa data folder once per program version. All errors go to the
        /// event log.
        /// </summary>
        private void ConvertLegacyDatabaseToSqlServerExpress()
        {
            // The whole conversion runs only when ConfigHelper.UseLegacy returns true for the
            // given text. All errors inside it are logged and not rethrown.
            if (ConfigHelper.UseLegacy("När vi fått igång konfigurationsdatabasen på riktigt, och inte har persitancemanager, ska inte denna metod behövas längre."))
            {
                // Declared outside the try so the catch can put the failing query in the log
                // message. It is still empty if the failure happens before the CONFIG query is
                // set.
                string sql = "";
                try
                {
                    try
                    {
                        // Errors are ignored so that later runs, where the tables already exist
                        // and CreateDatabaseEntities throws, still go on to write the files.
                        CreateDatabaseEntities();
                    }
                    catch
                    {
                    }
                    SqlConnectionStringBuilder sqlConnectionStringBuilder = this.AdministrationDatabaseSettings.GetSqlConnectionStringBuilder();

                    using (DbConnection conn = new SqlConnection(sqlConnectionStringBuilder.ConnectionString))
                    {
                        conn.Open();
                        string appdata = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        // The folder name includes ConfigurationDatabase.ProgramVersion, and the
                        // Exists check below means the data folder is copied at most once per
                        // version.
                        string backupFolder = Path.Combine(appdata, "Cydemex\\TalroZa_Backup_" + ConfigurationDatabase.ProgramVersion); 

                        if (!Directory.Exists(backupFolder))
                        {
                            IOUtilities.CopyDirectory(Path.Combine(appdata, "Cydemex\\TalroZa"), backupFolder, false);
                        }

                        // create remoting for WebbApplikationer
                        Dictionary<string, string> fileCollection = new Dictionary<string, string>(5);
                        fileCollection.Add("AGDASERVERCONNECTION", Path.Combine(appdata, @"Cydemex\TalroZa\CydemexServer\" + "CydemexServerConnection.config"));
                        fileCollection.Add("ENTREREMOTINGCONFIG", Path.Combine(appdata, @"Cydemex\TalroZa\CydemexEntre\Remoting.config"));
                        fileCollection.Add("ARWSREMOTINGCONFIG", Path.Combine(appdata, @"Cydemex\TalroZa\CydemexRekrytWebServices\Remoting.config"));
                        fileCollection.Add("ARCONFIG", Path.Combine(appdata, @"Cydemex\TalroZa\CydemexRekryt\CydemexRekryt.config"));
                        fileCollection.Add("ATDTERMINALREMOTINGCONFIG", Path.Combine(appdata, @"Cydemex\TalroZa\CydemexTidterminalWebServices\Remoting.config"));

                        sql = "SELECT FILE_REPLACE, CONTENT FROM CONFIG";

                        using (DbCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = sql;
                            using (System.Data.IDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // Rows with empty CONTENT are skipped, which includes the rows
                                    // seeded by CreateDatabaseEntities, since those insert '' as
                                    // content.
                                    string filecontent = dr.GetString(1);
                                    if (!string.IsNullOrEmpty(filecontent))
                                    {
                                        FileInfo fi = new FileInfo(fileCollection[dr.GetString(0)]);
                                        if (!fi.Directory.Exists)
                                        {
                                            fi.Directory.Create();
                                        }
                                        // Overwrites any existing file and writes it in ISO-8859-1
                                        // (Latin-1).
                                        File.WriteAllText(fi.FullName, filecontent, Encoding.GetEncoding("iso-8859-1"));
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string msg = string.Format("Ett sql fel har inträffat: {0}\n\n SQL:\n {1}.", ex.Message, sql);
                    CydemexEventLog.EventLogWriteError(msg, ex);
                }
            }
        }

        /// <summary>
        /// Runs only when both legacy switches allow it. It creates the CONFIG, FILES and VERSION
        /// tables, then seeds CONFIG with one row per PersistentManager.ConfigPredicates entry and
        /// writes a VERSION row.
        /// </summary>
        private void CreateDatabaseEntities()
        {
            if (ConfigHelper.GenerateAdministrationDatabaseLegacyTables && ConfigHelper.UseLegacy("PersistentManager legacy, PersistentManager kräver föjlande tabeller."))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("CREATE TABLE {0} (", "CONFIG"));
                sb.AppendLine("[ID]           \tint NOT NULL,");
                sb.AppendLine("[MACHINENAME]\tnvarchar(50) NOT NULL,");
                sb.AppendLine("CONTENT\t\t\tntext NOT NULL,");
                sb.AppendLine("[TIMESTAMP]\t\tdatetime NOT NULL DEFAULT GETDATE(),");
                sb.AppendLine("FILE_REPLACE\t\tnvarchar(255),");
                sb.AppendLine("SEQUENCE_NUMBER BIGINT DEFAULT 0 NOT NULL");
                sb.AppendLine(");");
                sb.AppendLine("CREATE TABLE [FILES](");
                sb.AppendLine("\t[ID] [int] IDENTITY(1,1) NOT NULL,");
                sb.AppendLine("\t[PATH] [varchar](255) NOT NULL,");
                sb.AppendLine("\t[DATA] [varbinary](max) NULL,");
                sb.AppendLine("\t[CREATIONTIME] [datetime] NOT NULL,");
                sb.AppendLine("\t[LASTWRITETIME] [datetime] NOT NULL,");
                sb.AppendLine(" CONSTRAINT [PK_FILES] PRIMARY KEY CLUSTERED ");
                sb.AppendLine("(");
                sb.AppendLine("\t[ID] ASC");
                sb.AppendLine(")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]");
                sb.AppendLine(") ON [PRIMARY]");
                sb.AppendLine(";");
                sb.AppendLine("CREATE TABLE [VERSION](");
                sb.AppendLine("\t[Version] [varchar](255) NOT NULL");
                sb.AppendLine(")");
                sb.AppendLine(";");

                StringBuilder errors = new StringBuilder();

                SqlConnectionStringBuilder sqlConnectionStringBuilder = this.AdministrationDatabaseSettings.GetSqlConnectionStringBuilder();
                using (DbConnection conn = new SqlConnection(sqlConnectionStringBuilder.ConnectionString))
                {
                    conn.Open();
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        // Splits the script at semicolons so that each table is created by its own
                        // command, and a failure on one table does not stop the others.
                        string[] statements = sb.ToString().Split(';');
                        foreach (string statement in statements)
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(statement))
                                {
                                    cmd.CommandText = statement.ToString();
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            catch (Exception ex)
                            {
                                errors.AppendLine("- " + ex.Message);
                            }
                        }
                    }

                    // Any failed CREATE aborts before the inserts. Reruns against existing tables
                    // therefore throw here and add no duplicate CONFIG or VERSION rows.
                    if (errors.Length > 0)
                    {
                        errors.Insert(0, "Fel i AdministrationDatabaseSetup.LegacyCreateDatabaseEntities:\n");
                        throw new ConfigurationException(errors.ToString());
                    }

                    // set version to 2009.2
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        StringBuilder commandText = new StringBuilder();
                        int configID = 1;
                        foreach (string configPredicate in PersistentManager.ConfigPredicates)
                        {
                            // IDs run 1, 2, 3 … in the order of ConfigPredicates. The predicate is
                            // escaped and stored in FILE_REPLACE, and MACHINENAME and CONTENT are
                            // empty.
                            commandText.AppendLine(string.Format("INSERT INTO {0} VALUES({1}, '', '', GETDATE(), '{2}', 0);", "CONFIG", configID++, QuoteLiteral(configPredicate)));
                        }
                        commandText.AppendLine(string.Format("INSERT INTO VERSION (VERSION) VALUES('{0}');", "2009.2"));
                        cmd.CommandText = commandText.ToString();
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket: "a]b" becomes "[a]]b]", and
        /// null becomes "[]".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Doubles single quotes but adds no surrounding quotes, which the SQL templates supply:
        /// "it's" becomes "it''s", and null becomes an empty string.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return (value ?? "").Replace("'", "''");
        }
    }

}
