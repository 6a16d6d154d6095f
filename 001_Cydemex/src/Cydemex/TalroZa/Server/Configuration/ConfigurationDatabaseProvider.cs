/*
 * Base class that gives out entity connections to the configuration database and brings the
 * database up to ConfigurationDatabase.ProgramVersion. Subclasses supply the connection string, a
 * plain connection, the existence check, and create and drop. The first read of
 * EntityConnectionString builds the string and runs EvaluateDatabase. EvaluateDatabase creates a
 * missing database and then runs the script classes in one transaction, from the stored version up
 * to the program version. While scripting, the version row's ScripterID holds this instance's
 * ProviderID. The stored version is cached in _DatabaseVersion. When KeepConnectionAlive is set, a
 * single EntityConnection is shared and freed by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using System.Data.Common;
using System.Data.EntityClient;
using System.Data.SqlServerCe;
using System.Data.SqlClient;


using Cydemex.TalroZa.Server.Diagnostics;
using Cydemex.TalroZa.Server.Common.Utilities;
using Cydemex.TalroZa.Server.Configuration.Data.Model;
using Cydemex.TalroZa.Server.Configuration.Data.Scripts;
using Cydemex.TalroZa.Server.Configuration.Management;

namespace Cydemex.TalroZa.Server.Configuration
{
    internal abstract class ConfigurationDatabaseProvider : IDisposable
    {
        /// <summary>
        /// Get entity connection provider id.
        /// </summary>
        public abstract string EntityConnectionProvider { get; }
        public abstract string EntityContainerName { get; }

        /// <summary>
        /// Returns a plain provider connection, not an entity connection; ScriptDatabase runs its
        /// scripts through it inside its own transaction.
        /// </summary>
        protected abstract DbConnection DatabaseConnectionCreate();
        public abstract bool DatabaseExits();
        public abstract void DatabaseCreate();
        public abstract void DatabaseDrop();
        protected abstract EntityConnectionStringBuilder CreateEntityConnectionString();

        /// <summary>
        /// Null until the first version check. After that it is re-read from the database only
        /// while it is below ProgramVersion.
        /// </summary>
        private Version _DatabaseVersion;
        private EntityConnection _EntityConnection;
        private EntityConnectionStringBuilder _EntityConnectionStringBuilder;
        private bool _KeepConnectionAlive;
        /// <summary>
        /// A new GUID per instance, written to the version row's ScripterID while this instance is
        /// scripting.
        /// </summary>
        private Guid _ProviderID;

        public ConfigurationDatabaseProvider()
        {
            this.ProviderID = Guid.NewGuid();
        }

        public bool KeepConnectionAlive
        {
            get { return _KeepConnectionAlive; }
            protected set { _KeepConnectionAlive = value; }
        }

        /// <summary>
        /// Hämtar aktuell databasedition
        /// </summary>
        public Version DatabaseVersion
        {
            // Calls IsDatabaseVersionAtLeast only to refresh the cache as a side effect. If that
            // query fails, the cache may still hold 0.0.0.
            get
            {
                this.IsDatabaseVersionAtLeast(ConfigurationDatabase.ProgramVersion);
                return this._DatabaseVersion;
            }
        }

        /// <summary>
        /// Hämtar entitetsanslutningen för aktuell databas
        /// </summary>
        public EntityConnection EntityConnection
        {
            // With KeepConnectionAlive set, one connection is created on first use and reused.
            // Otherwise every read returns a new connection that the caller must dispose. The
            // first read of EntityConnectionString here can trigger database creation and
            // scripting.
            get
            {
                EntityConnection entityConnection = null;
                try
                {
                    if (this.KeepConnectionAlive)
                    {
                        if (_EntityConnection == null)
                        {
                            _EntityConnection = new EntityConnection(this.EntityConnectionString.ToString());
                        }
                        entityConnection = _EntityConnection;
                    }
                    else
                    {
                        entityConnection = new EntityConnection(this.EntityConnectionString.ToString());
                    }
                }
                catch (SqlCeException ex)
                {
                    // Only SqlCeException is translated; its InnerException, not the exception
                    // itself, becomes the inner exception. Other errors propagate unchanged.
                    throw new ConfigurationException(ex.Message, ex.InnerException);
                }
                return entityConnection;
            }
        }

        public EntityConnectionStringBuilder EntityConnectionString
        {
            get
            {
                if (this._EntityConnectionStringBuilder == null)
                {
                    // The builder is stored before EvaluateDatabase runs. The EntityConnection
                    // reads inside EvaluateDatabase therefore find it set and do not start a
                    // second evaluation. If evaluation throws, the builder stays cached and later
                    // reads skip it.
                    this._EntityConnectionStringBuilder = CreateEntityConnectionString();
                    EvaluateDatabase();
                }
                return this._EntityConnectionStringBuilder;
            }
        }

        public Guid ProviderID
        {
            get { return _ProviderID; }
            private set { this._ProviderID = value; }
        }

        /// <summary>
        /// Opens a ConfigurationDatabase on EntityConnection and runs an empty action through
        /// RunWithDeadlockRepeat. Any exception from that is swallowed here.
        /// </summary>
        public bool TryCheckDatabase(bool checkSelf)
        {
            bool result = false;
            try
            {
                using (ConfigurationDatabase cdb = new ConfigurationDatabase(this.EntityConnection))
                {
                    cdb.RunWithDeadlockRepeat(10, () =>
                    {
                    });
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Kontrollerar att databasversionen är minst den angivna versionen.
        /// </summary>
        /// <param name="t"></param>
        /// <returns>true om databasversionen är minst den angivna</returns>
        public bool IsDatabaseVersionAtLeast(Version t)
        {
            return IsDatabaseVersionAtLeast(t.Major, t.Minor, t.Build);
        }

        /// <summary>
        /// Kontrollerar att databasversionen är minst den angivna versionen.
        /// </summary>
        /// <param name="minmimunMajor">Lägsta majorversionsnummer</param>
        /// <param name="minmimunMinor">Lägsta minorversionsnummer</param>
        /// <param name="minmimunBuild">Lägsta buildnummer</param>
        /// <returns>true om databasversionen är minst den angivna</returns>
        public bool IsDatabaseVersionAtLeast(int minmimunMajor, int minmimunMinor, int minmimunBuild)
        {
            try
            {
                // Starting at 0.0.0 makes the first call always go to the database.
                if (this._DatabaseVersion == null)
                {
                    this._DatabaseVersion = new Version(0, 0, 0);
                }

                // Compares the cache with ProgramVersion, not with the requested version. Once the
                // stored version reaches the program version, later calls are answered from the
                // cache.
                if (this._DatabaseVersion < ConfigurationDatabase.ProgramVersion)
                {
                    using (ConfigurationDatabase empCdb = new ConfigurationDatabase(this.EntityConnection))
                    {
                        DatabaseVersion databaseVersion = null;
                        empCdb.RunWithDeadlockRepeat(10, () =>
                        {
                            databaseVersion = empCdb.DatabaseVersion.FirstOrDefault();
                        });
                        if (databaseVersion == null)
                        {
                            // A database without a version row gets one at 0.0.0, so
                            // DatabasePermissionGain and the version update in ScriptDatabase find
                            // a row to change.
                            databaseVersion = Cydemex.TalroZa.Server.Configuration.Data.Model.DatabaseVersion.CreateDatabaseVersion(Guid.NewGuid(), 0, 0, 0);
                            empCdb.AddToDatabaseVersion(databaseVersion);
                            empCdb.Save();
                        }
                        this._DatabaseVersion = new Version(databaseVersion.Major, databaseVersion.Minor, databaseVersion.Build);
                    }
                }
                // Compares only Major.Minor.Build. For example, a stored 2.1.0 asked about 2.0.5
                // gives true. Any exception while reading gives false, which ScriptDatabase treats
                // as "needs scripting".
                return this._DatabaseVersion >= new Version(minmimunMajor, minmimunMinor, minmimunBuild);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Hanterar scripting och skapande av databaser
        /// </summary>
        private void EvaluateDatabase()
        {
            // kontrollera databasen.
            bool result = TryCheckDatabase(true);
            if (result == true)
            {
                string message = string.Format("Konfigurationsdatabasen håller på att skriptas försök igen senare.");
                CydemexEventLog.EventLogWriteError(message);
                throw new ConfigurationException(message);
            }
            else
            {
                try
                {
                    // The subclass decides whether the database exists. On failure, the exception
                    // chain is searched for an SqlCeException or SqlException, so the log and the
                    // rethrown ConfigurationException carry the most specific cause.
                    if (!DatabaseExits())
                    {
                        CydemexEventLog.EventLogWriteError("Konfigurationsdatabasen verkar inte finnas, försök skapa den.");
                        this.DatabaseCreate();
                        CydemexEventLog.EventLogWriteInformation("Konfigurationsdatabasen skapad.");
                    }
                }
                catch (Exception ex)
                {
                    Exception innerEx = ExceptionUtilities.FindDerivedExceptionType<SqlCeException>(ex, t => 
                        {
                            // Uses exact type equality, so subclasses of these two exception types
                            // do not match.
                            return t.GetType().Equals(typeof(SqlCeException)) || t.GetType().Equals(typeof(SqlException));
                        });
                    innerEx = innerEx ?? ex;

                    string message = "Ett fel har inträffat i metoden ConfigurationDatabaseProvider.EvaluateDatabase():\n";
                    CydemexEventLog.EventLogWriteError(message, innerEx);

                    throw new ConfigurationException(message, innerEx); 
                }

                // Scripting
                // Test if the database is up to date if not gain access to database and script it.
                ScriptDatabase();
            }
        }

        /// <summary>
        /// Writes this ProviderID to ScripterID when takelock is true, and clears it when false.
        /// Any failure, including a missing version row, returns false.
        /// </summary>
        private bool DatabasePermissionGain(bool takelock)
        {
            bool result = false;

            try
            {
                using (ConfigurationDatabase empCdb = new ConfigurationDatabase(this.EntityConnection))
                {
                    empCdb.RunWithDeadlockRepeat(10, () =>
                    {
                        DatabaseVersion databaseVersion = empCdb.DatabaseVersion.FirstOrDefault();
                        if (takelock)
                        {
                            databaseVersion.ScripterID = this.ProviderID;
                        }
                        else
                        {
                            databaseVersion.ScripterID = null;
                        }

                        empCdb.Save();
                    });

                    result = true;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }
            
        /// <summary>
        /// Scriptar konfigurationsdatabasen
        /// </summary>
        private void ScriptDatabase()
        {
            // Scripts only while the stored version is below ProgramVersion.
            if (!IsDatabaseVersionAtLeast(ConfigurationDatabase.ProgramVersion))
            {
                CydemexEventLog.EventLogWriteInformation("Konfigurationsdatabasen skriptas...");
                try
                {
                    // The stored version is the starting point; scripts at or below it are
                    // skipped.
                    Version databasVersion = this.DatabaseVersion;
                    DatabasePermissionGain(true);
                    using (DbConnection entConnection = DatabaseConnectionCreate())
                    {
                        entConnection.Open();
                        // All scripts share one transaction, so either every script in this run
                        // commits or none does.
                        using (DbTransaction trans = entConnection.BeginTransaction())
                        {
                            IEnumerable<Type> scriptingClasses = ReflectionUtilities.FindDerivedTypes(Assembly.GetAssembly(typeof(ConfigurationDatabaseScriptBase)), typeof(ConfigurationDatabaseScriptBase))
                                .OrderBy(t => t.Name).ToList();
                            foreach (Type type in scriptingClasses)
                            {
                                // Each script type needs a public parameterless constructor for
                                // Activator.CreateInstance.
                                ConfigurationDatabaseScriptBase script = (ConfigurationDatabaseScriptBase)Activator.CreateInstance(type);
                                if (script.DatabaseVersion > ConfigurationDatabase.ProgramVersion) // Vi ska inte scripta längre än så.
                                {
                                    break;
                                }
                                if (script.DatabaseVersion > databasVersion)
                                {
                                    CydemexEventLog.EventLogWriteInformation(string.Format("Konfigurationsdatabasen skriptas, kör script {0}", script.GetType().Name));
                                    using (DbCommand dbCommand = entConnection.CreateCommand())
                                    {
                                        dbCommand.Transaction = trans;
                                        script.Run(dbCommand);
                                    }
                                    // Tracks the last script run, so the version written
                                    // afterwards matches what was applied, even if that is below
                                    // ProgramVersion.
                                    databasVersion = new Version(script.DatabaseVersion.Major, script.DatabaseVersion.Minor, script.DatabaseVersion.Build);
                                }
                            }
                            trans.Commit();
                        }
                    }
                    CydemexEventLog.EventLogWriteInformation("Konfigurationsdatabasskriptning färdig.");
                    // We need to set the exact script version!
                    if (!IsDatabaseVersionAtLeast(ConfigurationDatabase.ProgramVersion))
                    {
                        try
                        {
                            using (ConfigurationDatabase empCdb = new ConfigurationDatabase(this.EntityConnection))
                            {
                                empCdb.RunWithDeadlockRepeat(10, () =>
                                {
                                    DatabaseVersion dbVersion = empCdb.DatabaseVersion.FirstOrDefault();
                                    dbVersion.Major = databasVersion.Major;
                                    dbVersion.Minor = databasVersion.Minor;
                                    dbVersion.Build = databasVersion.Build;
                                    empCdb.Save();
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            CydemexEventLog.EventLogWriteError("Ett fel inträffade när databasversion skulle skrivas till databasen.", ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Skips exceptions whose exact type is EntityException, so the log reports the
                    // underlying cause.
                    Exception innerEx = ExceptionUtilities.FindDerivedExceptionType<Exception>(ex, t =>
                        {
                            return !t.GetType().Equals(typeof(System.Data.EntityException));
                        });
                    innerEx = innerEx ?? ex;

                    string message = "Ett fel har inträffat när konfigurationdatabasen skulle skriptas.";
                    CydemexEventLog.EventLogWriteInformation(message, innerEx);

                    throw new ConfigurationException(message, innerEx);
                }
                finally
                {
                    // Clears ScripterID whether scripting succeeded or threw.
                    DatabasePermissionGain(false);
                }
                CydemexEventLog.EventLogWriteInformation("Konfigurationsdatabasskriptning slutförd.");
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Frees only the shared connection kept by KeepConnectionAlive; connections handed out
        /// otherwise belong to their callers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this._EntityConnection != null)
            {
                this._EntityConnection.Dispose();
                // Setting the field to null lets a later EntityConnection read create a new shared
                // connection.
                this._EntityConnection = null;
            }
        }

        #endregion
    }
}
