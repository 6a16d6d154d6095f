/*
 * Stores configuration blobs and a file tree in a SQL Server administration database, through a
 * singleton built by the Instance overloads. The four-argument Instance call builds the static
 * connection string that every query here uses, and Instance() without arguments throws until that
 * call has happened. CONFIG rows are keyed by a FILE_REPLACE predicate: SaveSettings upserts them
 * and bumps SEQUENCE_NUMBER, and LoadSettings reads them and records that number for NeedReload to
 * compare. The internal file methods work on a FILES table keyed by PATH, with LikePrefix turning
 * a path into a LIKE pattern for subtree queries. ImportSettings and ExportSettings set static
 * flags while they drive other configuration managers between files and the database.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Runtime.Remoting.Lifetime;
using System.Diagnostics.CodeAnalysis;
using Cydemex.TalroZa.Server.CommonClasses;

namespace Cydemex.TalroZa.Server.Configuration.Management
{
    /// <summary>
    /// Most state is static, so a later Instance call replaces the connection string used by
    /// earlier instances too, while each instance keeps its own server, database and login fields.
    /// </summary>
    public class PersistentManager: ReleasableMarshalByRefObject, IPersistentManager
    {
        /// <summary>
        /// Only UpdateSchema's column check, AdministrationDatabaseExists_DEPRICATED and
        /// ClearConfigContent read this constant; the other queries write CONFIG literally, so
        /// changing the value here does not move them.
        /// </summary>
        public const string ConfigTableName = "CONFIG";
        /// <summary>
        /// The five FILE_REPLACE keys declared below; they are compile-time constants, so declaring
        /// them further down does not affect this initializer.
        /// </summary>
        public static string[] ConfigPredicates = { CydemexServerConfig, CydemexEntreNLBConfig, CydemexRekrytWebServicesNLBConfig, CydemexRekrytConfig, CydemexTidterminalConfig };

        #region public class RekrytFileInfo
        /// <summary>
        /// Filled by GetFileInfo from the CREATIONTIME and LASTWRITETIME columns of FILES.
        /// </summary>
        public class RekrytFileInfo
        {
            public DateTime LastWriteTime;
            public DateTime CreationTime;
        }
        #endregion

        #region private members
        /// <summary>
        /// Becomes true only in the four-argument constructor, and nothing in this class sets it
        /// back.
        /// </summary>
        private static bool useAdministrationDatabase = false;             // If the administration database is used or not.
        /// <summary>
        /// Set for the duration of ImportSettings and read through IsImporting.
        /// </summary>
        private static bool importing = false;             // If we're currently importing to the administration database or not.
        private static bool exporting = false;             // If we're currently exporting from the administration database or not.
        /// <summary>
        /// Static, although the RefreshTimeOut property is an instance member, so setting it
        /// through any instance changes it for all of them.
        /// </summary>
        private static TimeSpan refreshTimeOut = ManagementDatabaseSettings.DefaultRefreshTimeOut;          // Time span for refreshing settings from te file.
        /// <summary>
        /// Written by GetTimeStamp after each SaveSettings and LoadSettings, from the row's
        /// TIMESTAMP, which is set by the server's GETDATE() and not the local clock.
        /// </summary>
        private static DateTime lastTimeStamp = DateTime.MinValue;             // The timestamp of the settings last read or written
        /// <summary>
        /// Built in the constructor; every query except the first step of
        /// CreateAdministrationDatabase and GetDefaultPaths opens its connection with this string.
        /// </summary>
        private static string connectionString;
        /// <summary>
        /// Server, database and login are kept so CreateConnectionString can rebuild strings for
        /// other catalogs and ImportSettings can copy them into the management settings.
        /// </summary>
        private string dbServer;                  // Database server
        private string dbName;                  // Database name
        private string dbUser;                  // Login user
        private string dbPassword;                  // Login password
        /// <summary>
        /// Replaced on every four-argument Instance call; the argument-less Instance returns
        /// whatever was stored last.
        /// </summary>
        private static PersistentManager instance = null;           // The singleton instance for this class
        private string defaultDatafilePath = String.Empty;         // DefaultDatafilePath
        private string defaultLogfilePath = String.Empty;         // DefaultLogfilePath
        /// <summary>
        /// Set only at the end of a successful GetDefaultPaths, so a failed lookup is attempted
        /// again on the next property read.
        /// </summary>
        private bool defaultPathsFound = false;            // Has Default(Data/Log)FilePath been found yet?
        #endregion

        #region public contstants
        /// <summary>
        /// These strings are the FILE_REPLACE values in CONFIG; the server-connection row is also
        /// the one whose SEQUENCE_NUMBER NeedReload and CurrentSequenceNumber read.
        /// </summary>
        public const string CydemexServerConfig = "AGDASERVERCONNECTION";
        public const string CydemexEntreNLBConfig = "ENTREREMOTINGCONFIG";
        public const string CydemexRekrytWebServicesNLBConfig = "ARWSREMOTINGCONFIG";
        public const string CydemexRekrytConfig = "ARCONFIG";
        public const string CydemexTidterminalConfig = "ATDTERMINALREMOTINGCONFIG";
        #endregion

        #region public static variables
        /// <summary>
        /// Static read-only views of the flags, for callers that hold no instance.
        /// </summary>
        public static bool UseAdministrationDatabase
        {
            get { return useAdministrationDatabase; }
        }
        public static bool IsImporting
        {
            get { return importing; }
        }
        public static bool IsExporting
        {
            get { return exporting; }
        }
        /// <summary>
        /// Instance property over the static refreshTimeOut field.
        /// </summary>
        public TimeSpan RefreshTimeOut
        {
            get { return refreshTimeOut; }
            set { refreshTimeOut = value; }
        }
        #endregion

        /// <summary>
        /// Both constructors are private, so outside code can only obtain an instance through the
        /// Instance overloads.
        /// </summary>
        private PersistentManager() { }

        private PersistentManager(string server, string database, string user, string password)
        {
            // Assigns the static field, which affects every instance and every static query from
            // now on.
            connectionString = GetConnectionString(server, database, user, password);
            dbServer = server;
            dbName = database;
            dbUser = user;
            dbPassword = password;

            useAdministrationDatabase = true;
        }

        /// <summary>
        /// Determines if the last settings we used differs from the actual stored.
        /// </summary>
        private static long lastSequenceNumber = long.MinValue;
        /// <summary>
        /// Cleared in NeedReload's finally block, so the schema update is attempted once per
        /// process whether or not it succeeded.
        /// </summary>
        private static bool schemaNotChecked = true;
        /// <summary>
        /// Returns true when the server-connection row's SEQUENCE_NUMBER differs from the one
        /// LoadSettings last read. Before any LoadSettings call lastSequenceNumber is
        /// long.MinValue, so the answer is true. Example: LoadSettings read 4, another process
        /// saves and the column becomes 5, so this returns true until LoadSettings runs again.
        /// Connection and SQL errors propagate, because there is no catch.
        /// </summary>
        public static bool NeedReload()
        {
            try
            {
                // The query below selects SEQUENCE_NUMBER, so the column must exist first on
                // databases created without it.
                if (schemaNotChecked) UpdateSchema();

                string sql = "SELECT SEQUENCE_NUMBER FROM CONFIG where FILE_REPLACE=@file_replace";
                using (SqlConnection sqlCon = new SqlConnection(connectionString))
                {
                    using (SqlCommand sqlCmd = new SqlCommand(sql, sqlCon))
                    {
                        sqlCon.Open();
                        SqlParameter parameter = new SqlParameter("@file_replace", CydemexServerConfig);
                        sqlCmd.Parameters.Add(parameter);
                        // With no matching row ExecuteScalar returns null, which Convert.ToInt32
                        // turns into 0; the int result is widened to long for the comparison.
                        object result = sqlCmd.ExecuteScalar();
                        return lastSequenceNumber != Convert.ToInt32(result);
                    }
                }
            }
            finally
            {
                // Runs even when UpdateSchema or the query throws, so the schema check is not
                // repeated.
                schemaNotChecked = false;
            }

        }

        /// <summary>
        /// Idempotent: it adds SEQUENCE_NUMBER only when INFORMATION_SCHEMA lacks it. The DEFAULT 0
        /// NOT NULL gives existing rows 0, and also rows inserted by SaveSettings, which doesn't
        /// list the column. The check takes the table name as a parameter, but the ALTER names
        /// CONFIG literally. The returned SQL text is ignored by NeedReload.
        /// </summary>
        private static string UpdateSchema()
        {
            string sql = 
                @"IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS
									WHERE TABLE_NAME=@table AND COLUMN_NAME=@column)
									BEGIN
										ALTER TABLE CONFIG ADD SEQUENCE_NUMBER BIGINT DEFAULT 0 NOT NULL;
									END;
								";


            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                using (SqlCommand sqlCmd = new SqlCommand(sql, sqlCon))
                {
                    sqlCon.Open();
                    SqlParameter p1 = new SqlParameter("@table", ConfigTableName);
                    SqlParameter p2 = new SqlParameter("@column", "SEQUENCE_NUMBER");
                    sqlCmd.Parameters.Add(p1);
                    sqlCmd.Parameters.Add(p2);
                    sqlCmd.ExecuteNonQuery();
                }
            }

            return sql;
        }

        #region public static functions

        public static PersistentManager Instance()
        {
            // Until one of the argument-taking overloads has run, only this exception comes back.
            if (instance == null) throw new CydemexServerSettings.ManagementException("Använd metoden Instance(server, database, user, password) för att skapa instans!");

            return instance;
        }

        /// <summary>
        /// Each call builds a new instance and replaces both the singleton and the static
        /// connection string; there is no locking around the swap.
        /// </summary>
        public static PersistentManager Instance(string server, string database, string user, string password)
        {
            instance = new PersistentManager(server, database, user, password);
            return instance;
        }

        public static PersistentManager Instance(ManagementDatabaseSettings settings)
        {
            // Reads the nested AdministrationDatabaseSettings and Authentication objects, so
            // settings and both of them must be non-null.
            return Instance(settings.AdministrationDatabaseSettings.Server,
                                settings.AdministrationDatabaseSettings.Database,
                                settings.AdministrationDatabaseSettings.Authentication.User,
                                settings.AdministrationDatabaseSettings.Authentication.Password);
        }

        #endregion

        /// <summary>
        /// Runs the caller's CREATE script on a connection with an empty catalog, so it doesn't
        /// need the database it is about to create. It then tries to open connectionString, which
        /// names the new database, up to five times, one second apart. If none of the opens
        /// succeeds, the method returns without an error after about five seconds.
        /// </summary>
        public void CreateAdministrationDatabase(string createDatabaseString)
        {
            // The empty catalog leaves the choice of database to the login's default on the
            // server.
            using (SqlConnection tempSqlCon = new SqlConnection(CreateConnectionString()))
            {
                try
                {
                    tempSqlCon.Open();
                    SqlCommand cmd = new SqlCommand(createDatabaseString, tempSqlCon);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    // Only the original message is kept, appended to the new text; the first
                    // failure ends the method before the polling loop.
                    throw new CydemexServerSettings.ManagementException("Fel vid skapande av administrationsdatabasen. " + e.Message);
                }
            }

            // Five attempts with a one-second sleep before each, so even a first-try success costs
            // one second.
            for (int i = 0; i < 5; i++)
            {
                System.Threading.Thread.Sleep(1000);

                // Hack. Hittills har man fått en felmeddelande om att objektet inte inte först gång man vid
                // skapande av ny databas i switch-case:t lägger tid värjden direkt i metoden CreateDefaultTimeStamp() nedan
                bool succesfullOpen = false;
                using (SqlConnection sqlCon = new SqlConnection(connectionString))
                {
                    try
                    {
                        sqlCon.Open();
                        succesfullOpen = true;
                    }
                    catch
                    {
                        // Unsuccesfull open
                        continue;
                    }
                }
                // succesfullOpen is true only when Open returned; on failure the catch has already
                // moved to the next attempt.
                if (succesfullOpen) break;
            }

        }

        /// <summary>
        /// Runs the caller's script against the administration database named in connectionString,
        /// so CreateAdministrationDatabase must have produced that database first.
        /// </summary>
        public void CreateAdministrationTables(string createTableString)
        {
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                try
                {
                    sqlCon.Open();
                    SqlCommand cmd = new SqlCommand(createTableString, sqlCon);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    throw new CydemexServerSettings.ManagementException("Fel vid skapande av tabeller i administrationsdatabasen. " + e.Message);
                }
            }
        }

        /// <summary>
        /// Same pattern as CreateAdministrationTables; any SQL error becomes a ManagementException
        /// carrying the original message.
        /// </summary>
        public void CreateDefaultTimeStamp(string createTimeStampString)
        {
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                try
                {
                    sqlCon.Open();
                    SqlCommand cmd = new SqlCommand(createTimeStampString, sqlCon);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    throw new CydemexServerSettings.ManagementException("Fel vid skrivning av data till administrationsdatabasen. " + e.Message);
                }
            }
        }

        // Returns wether an administration database with necessary tables exists already or not.
        public bool AdministrationDatabaseExists_DEPRICATED()
        {
            // Stays false on any exception at all, whether from a failed connection, a missing
            // login or a missing table.
            bool result = false;
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                try
                {
                    sqlCon.Open();

                    // SELECT 1 succeeds on an empty CONFIG table too (ExecuteScalar then returns
                    // null), so this tests whether the table exists, not whether it has rows.
                    using (SqlCommand cmd = new SqlCommand(String.Format("SELECT 1 FROM {0}", ConfigTableName), sqlCon))
                    {
                        cmd.ExecuteScalar();
                    }
                    result = true;
                }
                catch
                {
                    // Return false
                }
            }
            return result;
        }

        // Save the contents to the administration database.
        public void SaveSettings(byte[] content, string Predicate)
        {
            // Upsert keyed by predicate: it counts the matching rows, then updates or inserts, and
            // afterwards refreshes lastTimeStamp through GetTimeStamp.
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                try
                {
                    bool insert = false;
                    // ISO-8859-1 maps each byte to exactly one character, so LoadSettings, which
                    // uses GetBytes with the same encoding, gets the same bytes back; for example
                    // byte 0xE5 becomes 'å' and then 0xE5 again.
                    string sContent = Encoding.GetEncoding("iso-8859-1").GetString(content);

                    sqlCon.Open();
                    string strQueryForRecordCount = "select count(*) from  CONFIG where FILE_REPLACE=@PREDICATE";
                    SqlCommand cmdSelectRecordCount = new SqlCommand(strQueryForRecordCount, sqlCon);
                    cmdSelectRecordCount.Parameters.AddWithValue("@PREDICATE", Predicate);
                    object resultingValue = cmdSelectRecordCount.ExecuteScalar();

                    // count(*) always returns a row; a positive count selects the UPDATE branch
                    // and zero selects the INSERT.
                    if (resultingValue != null && Convert.ToInt32(resultingValue) > 0)
                        insert = false;
                    else
                        insert = true;

                    if (!insert)
                    {
                        // Incrementing SEQUENCE_NUMBER is what makes NeedReload in other processes
                        // report a change; TIMESTAMP takes the server clock.
                        string update = "UPDATE CONFIG SET CONTENT = (@settings), TIMESTAMP = GETDATE(), SEQUENCE_NUMBER = SEQUENCE_NUMBER + 1 WHERE FILE_REPLACE=@PREDICATE";
                        SqlCommand command = new SqlCommand(update, sqlCon);
                        SqlParameter parameter = command.Parameters.Add("@settings", SqlDbType.Text);
                        command.Parameters.AddWithValue("@PREDICATE", Predicate);
                        parameter.Value = sContent;
                        // Size is the character count of the decoded text, which equals the byte
                        // count of content under this encoding.
                        parameter.Size = sContent.Length;
                        command.ExecuteNonQuery();
                    }
                    else
                    {
                        // The new ID is MAX(ID)+1 computed in the same statement, or 1 on an empty
                        // table; for IDs 1, 2 and 5 it is 6. SEQUENCE_NUMBER is left to its column
                        // default and MACHINENAME is stored empty.
                        string sqladd = "INSERT INTO CONFIG(ID, TIMESTAMP, MACHINENAME, FILE_REPLACE, CONTENT) select ISNULL(MAX(ID), 0) + 1, GETDATE(), '', @PREDICATE, @settings from CONFIG";
                        SqlCommand command = new SqlCommand(sqladd, sqlCon);
                        SqlParameter parameter = command.Parameters.Add("@settings", SqlDbType.Text);
                        command.Parameters.AddWithValue("@PREDICATE", Predicate);
                        parameter.Value = sContent;
                        parameter.Size = sContent.Length;
                        command.ExecuteNonQuery();
                    }
                }
                catch (Exception e)
                {
                    // Wraps any failure from the count, the update or the insert.
                    throw new CydemexServerSettings.ManagementException("Fel vid skrivning av data till administrationsdatabasen. " + e.Message);
                }
            }
            // Runs after the connection is disposed; if the row can't be read back, this also
            // throws a ManagementException.
            GetTimeStamp(Predicate);
        }

        /// <summary>
        /// Stores the row's TIMESTAMP in the static lastTimeStamp. With no row ExecuteScalar
        /// returns null and unboxing it to DateTime throws. The inner catch wraps that exception,
        /// and the outer catch wraps it again, so the final message holds both texts.
        /// </summary>
        private void GetTimeStamp(string Predicate)
        {
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                try
                {
                    sqlCon.Open();
                    SqlCommand command = new SqlCommand("SELECT TIMESTAMP FROM CONFIG WHERE FILE_REPLACE=@PREDICATE", sqlCon);
                    try
                    {
                        command.Parameters.AddWithValue("@PREDICATE", Predicate);
                        lastTimeStamp = (DateTime)command.ExecuteScalar();
                    }
                    catch (Exception e)
                    {
                        throw new CydemexServerSettings.ManagementException("Kunde inte läsa timestamp från administrationsdatabasen. " + e.Message);
                    }
                }
                catch (Exception e)
                {
                    throw new CydemexServerSettings.ManagementException("Fel vid läsning av data från administrationsdatabasen. " + e.Message);
                }
            }
        }

        /// <summary>
        /// Returns the server's GETDATE(); errors get the same two-level wrapping as in
        /// GetTimeStamp.
        /// </summary>
        private static DateTime SqlServerNow()
        {
            DateTime result = DateTime.MinValue;

            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                try
                {
                    sqlCon.Open();
                    SqlCommand command = new SqlCommand("SELECT GETDATE()", sqlCon);
                    try
                    {
                        result = (DateTime)command.ExecuteScalar();
                    }
                    catch (Exception e)
                    {
                        throw new CydemexServerSettings.ManagementException("Kunde inte läsa nuvarande tid från administrationsdatabasen. " + e.Message);
                    }
                }
                catch (Exception e)
                {
                    throw new CydemexServerSettings.ManagementException("Fel vid läsning av data från administrationsdatabasen. " + e.Message);
                }
            }

            return result;
        }

        // Load the contents from the administration database.
        // Predicate is the file to be replaced. For example "AGDASERVERCONNECTION"
        public byte[] LoadSettings(string Predicate)
        {
            // Reads the first row whose FILE_REPLACE matches the predicate as a LIKE pattern, so %
            // or _ in the predicate can match several rows, and only the first one read is used.
            // It records that row's SEQUENCE_NUMBER for NeedReload, then touches TIMESTAMP on
            // every matching row, then refreshes lastTimeStamp.
            byte[] settings = null;

            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                try
                {
                    sqlCon.Open();
                    SqlCommand command = new SqlCommand("SELECT CONTENT, SEQUENCE_NUMBER FROM CONFIG WHERE FILE_REPLACE like @FileReplace", sqlCon);
                    command.Parameters.AddWithValue("FileReplace", Predicate);
                    try
                    {
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // GetString throws on a NULL CONTENT; the catch below turns that
                                // into a ManagementException.
                                string readValue = reader.GetString(0);
                                Encoding sv = Encoding.GetEncoding("iso-8859-1");
                                settings = sv.GetBytes(readValue);
                                // GetInt64 matches the BIGINT type that UpdateSchema gives the
                                // column; this is the only place lastSequenceNumber is set.
                                lastSequenceNumber = reader.GetInt64(1);
                            }
                            else
                            {
                                // With no row the method returns null here, before the timestamp
                                // update and GetTimeStamp run.
                                return null;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw new CydemexServerSettings.ManagementException("Kunde inte läsa innehåll från administrationsdatabasen. " + e.Message);
                    }

                    // Uppdatera timestamp.
                    try
                    {
                        // Touches TIMESTAMP with the same LIKE match as the read, so one call may
                        // update several rows.
                        string sqlUpdateTimestamp = "UPDATE CONFIG SET TIMESTAMP = GETDATE() WHERE FILE_REPLACE like @FileReplace";
                        command = new SqlCommand(sqlUpdateTimestamp, sqlCon);
                        command.Parameters.AddWithValue("FileReplace", Predicate);
                        command.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        throw new CydemexServerSettings.ManagementException("Kunde inte uppdatera timestamp i administrationsdatabasen. " + e.Message);
                    }
                }
                catch (Exception e)
                {
                    // This also catches the ManagementExceptions thrown above, so their messages
                    // end up nested inside this one.
                    throw new CydemexServerSettings.ManagementException("Fel vid läsning av data från administrationsdatabasen. " + e.Message);
                }
            }

            // Reads the timestamp just written back into lastTimeStamp.
            GetTimeStamp(Predicate);
            return settings;
        }

        /// <summary>
        /// Only three predicates map to a file location; any other predicate, including the
        /// remaining two keys, returns false.
        /// </summary>
        public bool ConfigFileExists(string Predicate)
        {
            if (Predicate == PersistentManager.CydemexServerConfig)
            {
                // Fixed path under the machine-wide application-data folder.
                return File.Exists(
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Cydemex\TalroZa\CydemexServer\CydemexServerConnection.config"));
            }
            if (Predicate == PersistentManager.CydemexEntreNLBConfig)
            {
                return File.Exists(Configuration.RemotingSettings.RemotingSettings.GetConfigFilename(Configuration.RemotingSettings.RemotingSettings.System.Remoting));
            }
            if (Predicate == PersistentManager.CydemexRekrytConfig)
            {
                return File.Exists(Configuration.RekrytSettings.RekrytConfigurationManager.GetConfigFilePath());
            }
            return false;
        }

        public bool ImportSettings(bool ImportCydemexServerConnections, bool ImportCydemexEntreRemotingSettings,
            bool ImportCydemexRekrytWebServicesSettings, bool ImportCydemexRekrytSettings, bool ImportCydemexTidterminalRemotingSettings)
        {
            // Becomes true when at least one of the server, Entre or Rekryt imports runs; the
            // management settings are saved regardless.
            bool result = false;
            try
            {
                importing = true;

                if (ImportCydemexServerConnections)
                {
                    // Server connections are serialized here and stored directly through
                    // SaveSettings, while Entre and Rekryt delegate to their own managers below.
                    byte[] settings = CydemexServerSettings.ConfigurationManager.GetConfigurationManager().CydemexServerConnectionManager.SerializeCydemexServerConnectionSettings();
                    SaveSettings(settings, PersistentManager.CydemexServerConfig);
                    result = true;
                }
                if (ImportCydemexEntreRemotingSettings)
                {
                    Configuration.RemotingSettings.RemotingSettings.Instance(
                            Configuration.RemotingSettings.RemotingSettings.System.Remoting,
                            Configuration.RemotingSettings.RemotingSettings.DelSystem.CydemexEntre).ImportSettingToDatabaseFromFile(true);
                    result = true;
                }
                if (ImportCydemexRekrytSettings)
                {
                    Configuration.RekrytSettings.RekrytConfigurationManager configurationManager = new Configuration.RekrytSettings.RekrytConfigurationManager();
                    configurationManager.ImportSettingToDatabaseFromFile(true);
                    result = true;
                }

                // Copies this instance's server, database and login into the management settings
                // and saves them. File watching is off during the save so that writing the file
                // isn't picked up as an external change, and the finally turns it back on even
                // when the save throws.
                ManagementDatabaseManager manager = ManagementDatabaseManager.Instance();
                manager.FileWatchingEnabled = false;
                try
                {
                    ManagementDatabaseSettings settings = manager.ManagementSettings;
                    settings.AdministrationDatabaseSettings.Server = dbServer;
                    settings.AdministrationDatabaseSettings.Database = dbName;
                    settings.AdministrationDatabaseSettings.Authentication.User = dbUser;
                    settings.AdministrationDatabaseSettings.Authentication.Password = dbPassword;
                    manager.ManagementSettings = settings;
                    manager.SaveSettings();
                }
                finally
                {
                    manager.FileWatchingEnabled = true;
                }

                // FinalizeImport runs only after the management settings now point at this
                // database.
                if (ImportCydemexServerConnections)
                {
                    CydemexServerSettings.ConfigurationManager.GetConfigurationManager().CydemexServerConnectionManager.FinalizeImport();
                }


                // Reached only on the success path; an exception goes straight to the catch.
                importing = false;
            }
            catch (Exception e)
            {
                // Every failure in the import, including the nested managers' own exceptions, is
                // rethrown with only its message appended.
                throw new CydemexServerSettings.ManagementException("Import av konfiguration till administrationsdatabas misslyckades! " + e.Message);
            }

            return result;
        }

        /// <summary>
        /// Writes the database-held settings back to files in a fixed order: server connections,
        /// then remoting for all subsystems (DelSystem.Alla), then Rekryt. There is no try block,
        /// so the first failure propagates to the caller.
        /// </summary>
        public void ExportSettings()
        {
            exporting = true;

            // Cydemex server connection manager
            CydemexServerSettings.ConfigurationManager configurationManager = (CydemexServerSettings.ConfigurationManager)CydemexServerSettings.ConfigurationManager.GetConfigurationManager();
            configurationManager.CydemexServerConnectionManager.SaveSettingsToFile();

            // Cydemex application remoting manager
            Configuration.RemotingSettings.RemotingSettings.Instance(
                Configuration.RemotingSettings.RemotingSettings.System.Remoting,
                Configuration.RemotingSettings.RemotingSettings.DelSystem.Alla)
                .SaveToFile();

            Configuration.RekrytSettings.RekrytConfigurationManager rekrytConfigurationManager = new Configuration.RekrytSettings.RekrytConfigurationManager();
            rekrytConfigurationManager.ExportSettingToFileFromDatabase();

            exporting = false;
        }

        #region Private functions

        /// <summary>
        /// Create a new Connection String with Application Name is added to the connection string
        /// </summary>
        /// <param name="server">Database server</param>
        /// <param name="database">Database</param>
        /// <param name="user">Database user</param>
        /// <param name="password">Password for database user</param>
        private string GetConnectionString(string server, string database, string user, string password)
        {
            // The builder escapes each value, so server names or passwords containing ';' or '='
            // can't break the string; ApplicationName labels these sessions on the server.
            var MyConnection = new SqlConnectionStringBuilder();
            MyConnection.ApplicationName = "TalroZa\\CydemexServer";
            MyConnection.PacketSize = 4096;

            MyConnection.UserID = user;
            MyConnection.DataSource = server;
            // The password is dropped from an opened connection's ConnectionString;
            // CreateConnectionString builds each string from the stored fields.
            MyConnection.PersistSecurityInfo = false;
            MyConnection.InitialCatalog = database;
            MyConnection.Password = password;

            return MyConnection.ConnectionString;
        }

        /// <summary>
        /// A LIKE pattern matching every path that starts with path; its [ % _ are matched as
        /// themselves.
        /// </summary>
        private static string LikePrefix(string path)
        {
            // Each [ % _ is wrapped in brackets so LIKE matches it literally, and then % is
            // appended. [ must be replaced first; otherwise the brackets added for % and _ would
            // themselves be escaped. Example: "C:\a_b" becomes "C:\a[_]b%". Backslash needs no
            // escaping, since these queries have no ESCAPE clause.
            return path.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + '%';
        }

        private string CreateConnectionString()
        {
            // Empty catalog, used by CreateAdministrationDatabase while the target database
            // doesn't exist yet.
            return GetConnectionString(dbServer, "", dbUser, dbPassword);
        }

        private string CreateConnectionString(string database)
        {
            // Used by GetDefaultPaths with "master".
            return GetConnectionString(dbServer, database, dbUser, dbPassword);
        }
        #endregion

        #region Cydemex-Server File Service Compatible methods

        public string DefaultDatafilePath
        {
            get
            {
                // Cached per instance after the first successful lookup.
                if (!defaultPathsFound)
                    GetDefaultPaths();
                return defaultDatafilePath;
            }
        }

        public string DefaultLogfilePath
        {
            get
            {
                if (!defaultPathsFound)
                    GetDefaultPaths();
                return defaultLogfilePath;
            }
        }

        private void GetDefaultPaths()
        {
            // A GUID-named temporary database is created only to see where the server places new
            // data and log files by default.
            string randomDatabaseName = "[CydemexTempDatabase" + Guid.NewGuid().ToString() + "]";
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("create database " + randomDatabaseName);
            // The folder is the text before the last backslash in sysfiles.FileName, plus a
            // trailing backslash. Example: "D:\SQL\Data\x.mdf" has length 17; in the reversed
            // string the first backslash is at position 6, so LEFT(…, 11) gives "D:\SQL\Data",
            // which becomes "D:\SQL\Data\".
            sb.AppendLine("select left([FileName], len([FileName]) - charindex('\\',reverse([FileName])) ) + '\\' as [Path]");
            // In sysfiles, groupid 1 is the primary data file and 0 is the log.
            sb.AppendLine(",case GroupID");
            sb.AppendLine("when 1 then 'DATA'");
            sb.AppendLine("when 0 then 'LOG'");
            sb.AppendLine("end as DataType");
            sb.AppendLine("from " + randomDatabaseName + ".dbo.sysfiles");
            // Dropped in the same batch after the select, so the temporary database is gone once
            // the batch completes without error.
            sb.AppendLine("drop database " + randomDatabaseName);

            // Runs in master, because the batch creates and drops a database that no connection
            // string can name in advance.
            using (SqlConnection sqlCon = new SqlConnection(CreateConnectionString("master")))
            {
                try
                {
                    sqlCon.Open();
                    using (SqlCommand sqlcmd = new SqlCommand(sb.ToString(), sqlCon))
                    {
                        using (SqlDataReader reader = sqlcmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string type = reader.GetString(reader.GetOrdinal("DataType"));
                                string path = reader.GetString(reader.GetOrdinal("Path"));

                                // Any row that isn't DATA is taken as the log path.
                                if (type == "DATA")
                                    defaultDatafilePath = path;
                                else
                                    defaultLogfilePath = path;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new CydemexServerSettings.ManagementException("Fel vid hämtning av standardsökvägar. " + e.Message);
                }
            }

            // Reached only if the batch and the reader completed without error.
            defaultPathsFound = true;
        }

        internal void SaveFile(string p, Stream s)
        {
            // Any existing row for the path is deleted first, so each path holds at most one row
            // written by this method.
            if (FileExists(p))
            {
                DeleteFile(p);
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("insert into FILES(PATH, DATA, CREATIONTIME, LASTWRITETIME)");
            sb.AppendLine("values(@PATH, @DATA, @NOW, @NOW)");

            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlcmd = new SqlCommand(sb.ToString(), sqlCon))
                {
                    // Both times come from the local client clock, so a rewrite resets
                    // CREATIONTIME; RenameFileTree instead stamps LASTWRITETIME with the server's
                    // getdate().
                    sqlcmd.Parameters.AddWithValue("@NOW", DateTime.Now);
                    sqlcmd.Parameters.AddWithValue("@PATH", p);
                    // The stream must support Length; the buffer is sized from it and filled by a
                    // single Read starting at the stream's current position.
                    byte[] data = new byte[s.Length];
                    s.Read(data, 0, (int)s.Length);
                    sqlcmd.Parameters.AddWithValue("@DATA", data);
                    sqlcmd.ExecuteNonQuery();
                }
            }
        }

        internal bool FileExists(string p)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select count(*) from FILES where PATH=@PATH");
            bool result = false;
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlcmd = new SqlCommand(sb.ToString(), sqlCon))
                {
                    sqlcmd.Parameters.AddWithValue("@PATH", p);
                    using (SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd))
                    {
                        DataTable table = new DataTable();
                        adapter.Fill(table);
                        // count(*) always returns exactly one row, so Rows[0] exists even when
                        // there is no match.
                        result = Convert.ToInt32(table.Rows[0][0]) > 0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes every row with exactly this path; no row means no change and no error.
        /// </summary>
        internal void DeleteFile(string p)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("delete from FILES where PATH=@PATH");
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlcmd = new SqlCommand(sb.ToString(), sqlCon))
                {
                    sqlcmd.Parameters.AddWithValue("@PATH", p);
                    sqlcmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Loads every path with its full contents into memory at once.
        /// </summary>
        internal DataTable GetAllFiles()
        {
            string sqlS = "select PATH, DATA from FILES";
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlcmd = new SqlCommand(sqlS, sqlCon))
                {
                    using (SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd))
                    {
                        DataTable result = new DataTable();
                        adapter.Fill(result);
                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the paths under prefix p, with serverDataFolder and one separator character
        /// stripped. Example: serverDataFolder "C:\Srv" (length 6) and path "C:\Srv\a\b.xml" give
        /// Substring(7) = "a\b.xml". Each returned path must begin with serverDataFolder plus one
        /// character; a shorter path makes Substring throw.
        /// </summary>
        internal System.Collections.Generic.List<string> ListFilePaths(string p, string serverDataFolder)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select PATH from FILES where PATH like @PATH");
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlcmd = new SqlCommand(sb.ToString(), sqlCon))
                {
                    // LikePrefix keeps wildcard characters inside p literal while still matching
                    // everything beneath it.
                    sqlcmd.Parameters.AddWithValue("@PATH", LikePrefix(p));
                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        adapter.SelectCommand = sqlcmd;
                        DataTable result = new DataTable();
                        adapter.Fill(result);
                        System.Collections.Generic.List<string> returnList = new System.Collections.Generic.List<string>(result.Rows.Count);
                        foreach (DataRow row in result.Rows)
                        {
                            string path = row[0].ToString();
                            returnList.Add(path.Substring(serverDataFolder.Length + 1));
                        }
                        return returnList;
                    }
                }
            }
        }

        internal byte[] GetFileData(string p)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select DATA from FILES where PATH=@PATH");
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlcmd = new SqlCommand(sb.ToString(), sqlCon))
                {
                    sqlcmd.Parameters.AddWithValue("@PATH", p);
                    using (SqlDataAdapter adapter = new SqlDataAdapter(sqlcmd))
                    {
                        DataTable result = new DataTable();
                        adapter.Fill(result);
                        // Anything other than exactly one match, including none, throws.
                        if (result.Rows.Count != 1)
                            throw new Exception(string.Format("Felaktigt antal poster med PATH={0}", p));
                        // DATA comes back from the reader as a byte array.
                        return (byte[])result.Rows[0][0];
                    }
                }
            }
        }

        /// <summary>
        /// Blanks CONTENT without changing SEQUENCE_NUMBER, so NeedReload sees no change, while
        /// HasConfig then reports false unless the Rekryt FILES check applies.
        /// </summary>
        internal void ClearConfigContent(string Predicate)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("update {0} set CONTENT='' where FILE_REPLACE=@PREDICATE", ConfigTableName));

            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlcmd = new SqlCommand(sb.ToString(), sqlCon))
                {
                    sqlcmd.Parameters.AddWithValue("@PREDICATE", Predicate);
                    sqlcmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Moves every FILES row under sourcePath to the same relative place under targetPath,
        /// inside one transaction. Rows already under targetPath are deleted first, so moved rows
        /// can't sit alongside stale ones. If anything throws before Commit, disposing the
        /// transaction rolls both steps back. Both prefixes are plain string prefixes, so "A\xy"
        /// also matches a source of "A\x".
        /// </summary>
        internal void RenameFileTree(string sourcePath, string targetPath)
        {
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                sqlCon.Open();
                using (SqlTransaction transaction = sqlCon.BeginTransaction())
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("delete from FILES where PATH like @TARGETPATH");
                    using (SqlCommand sqlcmd = new SqlCommand(sb.ToString(), sqlCon, transaction))
                    {
                        sqlcmd.Parameters.AddWithValue("@TARGETPATH", LikePrefix(targetPath));
                        sqlcmd.ExecuteNonQuery();
                    }
                    StringBuilder sb2 = new StringBuilder();
                    // Example: source "A\x" (LEN 3) and target "B\y" turn "A\x\f.txt" (LEN 9) into
                    // "B\y" + SUBSTRING(PATH, 4, 6) = "B\y\f.txt".
                    sb2.AppendLine("update FILES set PATH=@TARGETPATH + SUBSTRING(PATH, LEN(@SOURCEPATH)+1, LEN(PATH)-LEN(@SOURCEPATH)), LASTWRITETIME=getdate()");
                    sb2.AppendLine("from");
                    sb2.AppendLine("FILES");
                    sb2.AppendLine("where PATH like @SOURCEPATHTHENWILDCARD");
                    using (SqlCommand sqlcmd = new SqlCommand(sb2.ToString(), sqlCon, transaction))
                    {
                        sqlcmd.Parameters.AddWithValue("@SOURCEPATH", sourcePath);
                        sqlcmd.Parameters.AddWithValue("@SOURCEPATHTHENWILDCARD", LikePrefix(sourcePath));
                        sqlcmd.Parameters.AddWithValue("@TARGETPATH", targetPath);
                        sqlcmd.ExecuteNonQuery();
                    }
                    // Commit is reached only if both statements succeeded.
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Throws when no row has exactly this path; if there are several, the first one read is
        /// used.
        /// </summary>
        internal RekrytFileInfo GetFileInfo(string p)
        {
            RekrytFileInfo info = new RekrytFileInfo();
            StringBuilder sb = new StringBuilder();
            // Uses an exact match, like the other FILES queries on a single path.
            sb.AppendLine("select CREATIONTIME, LASTWRITETIME from FILES where PATH=@PATH");
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlcmd = new SqlCommand(sb.ToString(), sqlCon))
                {
                    sqlcmd.Parameters.AddWithValue("@PATH", p);
                    using (SqlDataReader dr = sqlcmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();
                            info.CreationTime = dr.GetDateTime(0);
                            info.LastWriteTime = dr.GetDateTime(1);
                        }
                        else
                            throw new Exception(string.Format("Kan inte hitta filinformation för {0}", p));
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// True when the predicate's CONFIG row has non-blank CONTENT. For the Rekryt predicate, it
        /// is also true when FILES holds any row at all, because Rekryt data can live in that
        /// table.
        /// </summary>
        public bool HasConfig(string Predicate)
        {
            string sql = "select CONTENT from CONFIG where FILE_REPLACE=@PREDICATE";
            using (SqlConnection sqlCon = new SqlConnection(connectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlcmd = new SqlCommand(sql, sqlCon))
                {
                    sqlcmd.Parameters.AddWithValue("@PREDICATE", Predicate);
                    using (SqlDataReader reader = sqlcmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Trim makes whitespace-only content count as absent; GetString throws
                            // on a NULL CONTENT.
                            string content = reader.GetString(0).Trim();
                            if (content != String.Empty)
                                return true;
                        }
                    }
                }

                // The first reader has already been disposed, which lets the same open connection
                // run a second command.
                if (Predicate == PersistentManager.CydemexRekrytConfig)
                {
                    sql = "select count(*) from FILES";
                    using (SqlCommand sqlcmd = new SqlCommand(sql, sqlCon))
                    {
                        using (SqlDataReader dr = sqlcmd.ExecuteReader())
                        {
                            if (dr.HasRows)
                            {
                                if (dr.Read() && dr.GetInt32(0) > 0)
                                    return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        #region CurrentSequenceNumber
        /// <summary>
        /// Same query as NeedReload, but it doesn't call UpdateSchema and it turns any error,
        /// including a missing SEQUENCE_NUMBER column, into -1. A missing row gives 0, because
        /// Convert.ToInt32 maps null to 0.
        /// </summary>
        public static int CurrentSequenceNumber
        {
            get
            {
                string sql = "SELECT SEQUENCE_NUMBER FROM CONFIG where FILE_REPLACE=@file_replace";
                using (SqlConnection sqlCon = new SqlConnection(connectionString))
                {
                    using (SqlCommand sqlCmd = new SqlCommand(sql, sqlCon))
                    {
                        try
                        {
                            sqlCon.Open();
                            SqlParameter parameter = new SqlParameter("@file_replace", CydemexServerConfig);
                            sqlCmd.Parameters.Add(parameter);
                            object result = sqlCmd.ExecuteScalar();
                            return Convert.ToInt32(result);
                        }
                        catch
                        {
                            return -1;
                        }
                    }
                }
            }
        }
        #endregion // CurrentSequenceNumber

        #endregion
    }
}
