using System;
using Cydemex.TalroZa.Server.Configuration;
using System.Data.Common;
using System.Data.EntityClient;
using System.Data.SqlServerCe;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Cydemex.TalroZa.Server.Diagnostics;

/// <summary>
/// En klass som skapar Entity kopplingar och databas mot en SqlServerCE databas.
/// </summary>
class SqlServerCeDatabaseProvider : ConfigurationDatabaseProvider {

    /// <summary>
    /// En sökväg till databasen.
    /// </summary>
    readonly string databaseFilePath = Path.Combine(
        System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
        @"Cydemex\TalroZa\ConfigurationDatabase.sdf");

    /// <summary>
    /// Skapar en instans av klassen <see cref="SqlServerCeDatabaseProvider"/>.
    /// </summary>
    /// <param name="databaseFilePath">Sökvägen till databasfilen.</param>
    public SqlServerCeDatabaseProvider(string databaseFilePath)
        : this() {
        // this() runs first, so the field initializer sets the default path and this line replaces
        // it.
        this.databaseFilePath = databaseFilePath;
    }
    /// <summary>
    /// Skapar en instans av klassen <see cref="SqlServerCeDatabaseProvider"/>.
    /// </summary>
    public SqlServerCeDatabaseProvider() {
        // SQL Server Compact 3.5 refuses to open databases under ASP.NET unless this flag is set.
        // It applies to the whole AppDomain, not just this instance.
        AppDomain.CurrentDomain.SetData("SQLServerCompactEditionUnderWebHosting", true);
    }

    /// <summary>
    /// Kontrollerar om databasen finns.
    /// </summary>
    /// <returns>Returnerar true om databasfilen finns annars false.</returns>
    public override bool DatabaseExits() {
        // Only checks that the file is present, not that it holds a valid database.
        return File.Exists(databaseFilePath);
    }
    /// <summary>
    /// Databasleverantören.
    /// </summary>
    public override string EntityConnectionProvider {
        get { return "System.Data.SqlServerCe.3.5"; }
    }
    /// <summary>
    /// Entitymodellens namn.
    /// </summary>
    public override string EntityContainerName {
        get { return "SqlServerCE35"; }
    }
    /// <summary>
    /// Skapar en connection.
    /// </summary>
    /// <returns>En ny connection.</returns>
    protected override DbConnection DatabaseConnectionCreate() {
        string connectionString = CreateEntityConnectionString().ProviderConnectionString;
        return new SqlCeConnection(connectionString);
    }
    /// <summary>
    /// Skapar databasen.
    /// </summary>
    public override void DatabaseCreate() {
        // An existing file is never recreated or overwritten.
        if (!DatabaseExits()) {
            SqlCeEngine engine = new SqlCeEngine(EntityConnectionString.ProviderConnectionString);
            engine.CreateDatabase();
            
            // This must come after CreateDatabase, because the file has to exist before its ACL
            // can be read. The current ACL is read first, so existing rules are kept. A failure is
            // only logged, and the database stays created with default permissions.
            try {
                // Ser till så att alla har läsa/skriv rättigheter.
                SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                FileSystemAccessRule rule = new FileSystemAccessRule(everyone, FileSystemRights.Read | FileSystemRights.Write, AccessControlType.Allow);
                FileSecurity fsec = File.GetAccessControl(databaseFilePath);
                fsec.AddAccessRule(rule);
                File.SetAccessControl(databaseFilePath, fsec);
            } catch (Exception ex) {
                CydemexEventLog.EventLogWriteWarning("Försök att sätta Everyone rättigheter på konfigurationsdatabasen misslyckades.", ex);
            }
        }
    }
    /// <summary>
    /// Tar bort databasen.
    /// </summary>
    public override void DatabaseDrop() {
        if (File.Exists(databaseFilePath)) {
            // File.Delete throws an IOException if the file is still open.
            File.Delete(databaseFilePath);
        }
    }

    /// <summary>
    /// Skapar en EntityConnectionStringBuilder.
    /// </summary>
    /// <returns>En EntityConnectionStringBuilder för SqlServerCE.</returns>
    protected override EntityConnectionStringBuilder CreateEntityConnectionString() {
        string factoryMetadataString = @"res://Cydemex.TalroZa.Server.Configuration/" +
            @"Cydemex.TalroZa.Server.Configuration.Data.Model.EdmGen.ConfigurationDatabaseModel." + EntityContainerName;
        string[] s = {factoryMetadataString + ".ssdl",
                        factoryMetadataString + ".csdl",
                        factoryMetadataString + ".msl"};

        // The quotes keep a path containing spaces or semicolons as one DataSource value.
        EntityConnectionStringBuilder entityConnectionStringBuilder = new EntityConnectionStringBuilder() {
            Provider = EntityConnectionProvider,
            Metadata = string.Join("|", s),
            ProviderConnectionString = String.Format("DataSource=\"{0}\"", databaseFilePath),
        };
        return entityConnectionStringBuilder;
    }
}
