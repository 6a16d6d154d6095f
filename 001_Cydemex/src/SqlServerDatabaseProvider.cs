using System;
using Cydemex.TalroZa.Server.Configuration;
using System.Data.SqlClient;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using System.Data.EntityClient;
using System.Data.Common;

/// <summary>
/// En klass som skapar Entity kopplingar och databas mot en SqlServer databas.
/// </summary>
class SqlServerDatabaseProvider : ConfigurationDatabaseProvider {

    /// <summary>
    /// Skapar en instans av klassen <see cref="SqlServerDatabaseProvider"/>..
    /// </summary>
    /// <param name="administrationDatabaseSettings">Innehåller information om administrationsdatabasen.</param>
    public SqlServerDatabaseProvider(AdministrationDatabaseSettings administrationDatabaseSettings) 
        : base() {
        // The settings are not checked here. A null value only fails later, when a connection
        // string is built or the database is checked.
        AdministrationDatabaseSetting = administrationDatabaseSettings;
    }

    /// <summary>
    /// Innehåller information om administrationsdatabasen.
    /// </summary>
    AdministrationDatabaseSettings administrationDatabaseSettings;
    /// <summary>
    /// Innehåller information om administrationsdatabasen.
    /// </summary>
    public AdministrationDatabaseSettings AdministrationDatabaseSetting {
        get { return administrationDatabaseSettings; }
        private set { administrationDatabaseSettings = value; }
    }
    /// <summary>
    /// Databasleverantören.
    /// </summary>
    public override string EntityConnectionProvider {
        get { return "System.Data.SqlClient"; }
    }
    /// <summary>
    /// Entitymodellens namn.
    /// </summary>
    public override string EntityContainerName {
        get { return "SqlServer2005"; }
    }
    /// <summary>
    /// Skapar en connection.
    /// </summary>
    /// <returns>En ny connection.</returns>
    protected override DbConnection DatabaseConnectionCreate() {
        string connectionString = CreateEntityConnectionString().ProviderConnectionString;
        return new SqlConnection(connectionString);
    }
    /// <summary>
    /// Skapar en EntityConnectionStringBuilder.
    /// </summary>
    /// <returns>En EntityConnectionStringBuilder för SqlServer.</returns>
    protected override EntityConnectionStringBuilder CreateEntityConnectionString() {
        // dbInfo and dbInfo.Authentication must be non-null. The string always uses SQL
        // authentication, never integrated security.
        AdministrationDatabaseSettings dbInfo = AdministrationDatabaseSetting;
        string factoryMetadataString = @"res://Cydemex.TalroZa.Server.Configuration/" +
        @"Cydemex.TalroZa.Server.Configuration.Data.Model.EdmGen.ConfigurationDatabaseModel." + EntityContainerName;
        // EntityConnectionProvider and the metadata are joined with "|". For example, the last
        // entry ends in "ConfigurationDatabaseModel.SqlServer2005.msl".
        string[] s = {factoryMetadataString + ".ssdl",
                        factoryMetadataString + ".csdl",
                        factoryMetadataString + ".msl"};

        EntityConnectionStringBuilder entityConnectionStringBuilder = new EntityConnectionStringBuilder() {
            Provider = EntityConnectionProvider,
            Metadata = string.Join("|", s),
            ProviderConnectionString = String.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};MultipleActiveResultSets=True", dbInfo.Server, dbInfo.Database, dbInfo.Authentication.User, dbInfo.Authentication.Password),
        };
        return entityConnectionStringBuilder;
    }

    /// <summary>
    /// Kontrollerar om databasen finns.
    /// </summary>
    /// <returns>Returnerar true om databasen finns annars false.</returns>
    public override bool DatabaseExits() {
        bool dbExists = false;
        try {
            // This uses the connection string from the settings, not the entity connection string
            // built above.
            using (SqlConnection dbConnection = new SqlConnection(AdministrationDatabaseSetting.GetSqlConnectionStringBuilder().ToString())) {
                dbConnection.Open();
                using (DbCommand dbCommand = dbConnection.CreateCommand()) {
                    // ExecuteNonQuery runs the SELECT without reading rows. Only success matters:
                    // a readable DatabaseVersion table counts as an existing database.
                    dbCommand.CommandText = "SELECT * FROM DatabaseVersion";
                    dbCommand.ExecuteNonQuery();
                    dbExists = true;
                }
            }
        } catch {
            dbExists = false;
        }
        return dbExists;
    }
    /// <summary>
    /// Skapar databasen.
    /// </summary>
    public override void DatabaseCreate() {
        AdministrationDatabaseInstaller dbCreator = new AdministrationDatabaseInstaller(AdministrationDatabaseSetting);
        dbCreator.CreateDatabaseWithDefaultPaths();
    }
    /// <summary>
    /// Tar bort databasen.
    /// </summary>
    public override void DatabaseDrop() {
        AdministrationDatabaseInstaller dbCreator = new AdministrationDatabaseInstaller(AdministrationDatabaseSetting);
        dbCreator.DropAdministrationDatabase();
    }
}
