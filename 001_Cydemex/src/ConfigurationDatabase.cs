using System;
using Cydemex.TalroZa.Server.Configuration;
using Cydemex.TalroZa.Server.Configuration.Management;
using System.Data.Common;
using System.Data.EntityClient;
using Cydemex.TalroZa.Server.Diagnostics;
using Cydemex.TalroZa.Server.Configuration.Data;
using Cydemex.TalroZa.Server.Configuration.Data.Model;
using Cydemex.TalroZa.SqlServerCe;

/// <summary>
/// Contexts share one per-thread provider; a count of the contexts alive on the thread keeps
/// the provider from being replaced under them.
/// </summary>
internal class ConfigurationDatabase : Cydemex.TalroZa.Server.Configuration.Data.Model.ConfigurationDatabaseContext
{
    // bör inte skapa prolem has och det ligger i Thread Lokalt minne, kan lösa fler problem framåt
    [ThreadStatic]
    private static int mScopeDatabaseContext;
    [ThreadStatic]
    private static ConfigurationDatabaseProvider mDatabaseProvider;
    private static Version mProgramVersion;

    static ConfigurationDatabase()
    {
        // The static constructor runs on one thread only; other threads start with the
        // ThreadStatic defaults, which are also 0 and null.
        mScopeDatabaseContext = 0;

        try
        {

            ConfigurationDatabase.ProgramVersion = new Version(1, 0, 0); // hårdkodat
            // Intialize SqlCe Database
            SqlCeRuntime.Initialize();
        }
        catch (Exception e)
        {
            CydemexEventLog.EventLogWriteError("Ett fel har inträffat när konfigurationsdatabasen skulle initieras.", e);
        }


    }

    public ConfigurationDatabase()
        : this(DatabaseProvider.EntityConnection)
    {
    }

    public ConfigurationDatabase(EntityConnection entityConnection)
        : base(entityConnection)
    {
        // Set before any context work so that replacing the provider on this thread throws while
        // the context lives.
        mScopeDatabaseContext++;
    }

    public static Version ProgramVersion
    {
        get { return mProgramVersion; }
        private set { mProgramVersion = value; }
    }

    public static Version DatabasVersion
    {
        get { return DatabaseProvider.DatabaseVersion; }
    }

    public static ConfigurationDatabaseProvider DatabaseProvider
    {
        get
        {
            // Created lazily once per thread, since the field is ThreadStatic.
            if (mDatabaseProvider == null)
                InitializeDatabaseProvider();
            return mDatabaseProvider;
        }
        set
        {
            // The old provider is disposed when replaced, but only when no context is open on this
            // thread.
            if (mDatabaseProvider != null)
            {
                if (mScopeDatabaseContext > 0)
                    throw new ConfigurationException("Det är inte tillåtet att byta DatabaseProvider inuti ett ConfigurationDatabase scope.");
                else
                    mDatabaseProvider.Dispose();
            }
            mDatabaseProvider = value;
        }
    }

    internal static void InitializeDatabaseProvider()
    {
        ManagementDatabaseManager dbManager = ManagementDatabaseManager.Instance();
        if (dbManager.UseAdministrationDatabase)
            ConfigurationDatabase.DatabaseProvider = new SqlServerDatabaseProvider(dbManager.ManagementSettings.AdministrationDatabaseSettings);
        else
            ConfigurationDatabase.DatabaseProvider = new SqlServerCeDatabaseProvider();
    }
    public DbConnection GetStoreConnection()
    {
        return ((EntityConnection)(Connection)).StoreConnection;
    }

    [System.Diagnostics.DebuggerStepThrough]
    public void RunWithDeadlockRepeat(int retries, Action doWork)
    {
        // Zero is allowed and means one attempt with no repeat.
        if (retries < 0)
            throw new DeadlockRepeaterException("Antal försök för ett DeadlockRepeatScope måste vara lika med eller större än 0");
        DeadlockRetry.RunWithRetry(retries, doWork);
    }

    public void Save()
    {
        this.SaveChanges();
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            // When the provider keeps the connection alive, disposing is passed as false so the
            // shared connection stays open for later contexts on the thread.
            base.Dispose(disposing && !ConfigurationDatabase.DatabaseProvider.KeepConnectionAlive);
        }
        finally
        {
            // Counted down even when the base dispose throws, so the provider can be replaced
            // once the last context on the thread is gone.
            mScopeDatabaseContext--;
        }
    }
}
