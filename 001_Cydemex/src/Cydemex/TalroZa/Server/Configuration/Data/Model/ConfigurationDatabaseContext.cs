/*
 * Entity Framework object context for the configuration model, with one lazily created ObjectQuery
 * per entity set for reading and one AddTo method per set for inserting. Every constructor takes
 * the default entity container name from ConfigurationDatabase.DatabaseProvider. Building a
 * context on a thread that has no provider yet therefore first creates one from the management
 * settings. ConfigurationDatabase derives from this class and passes in the provider's
 * EntityConnection.
 */
namespace Cydemex.TalroZa.Server.Configuration.Data.Model
{
    using System.Data.Objects;
    
    public class ConfigurationDatabaseContext : ObjectContext
    {
        /// <summary>
        /// Reads the connection string named ConfigurationDatabaseContext from the application
        /// configuration file.
        /// </summary>
        public ConfigurationDatabaseContext()
            : base("name=ConfigurationDatabaseContext", ConfigurationDatabase.DatabaseProvider.EntityContainerName)
        {
        }
        public ConfigurationDatabaseContext(string connectionString)
            : base(connectionString, ConfigurationDatabase.DatabaseProvider.EntityContainerName)
        {
        }

        /// <summary>
        /// ConfigurationDatabase calls this constructor. Its Dispose skips the base cleanup of
        /// managed resources while the provider has KeepConnectionAlive set.
        /// </summary>
        public ConfigurationDatabaseContext(System.Data.EntityClient.EntityConnection connection)
            : base(connection, ConfigurationDatabase.DatabaseProvider.EntityContainerName)
        {
        }

        #region ObjectQuery<XXX> contextname - Properties
        /// <summary>
        /// Created on first access and then reused for the life of this context instance. The
        /// bracketed name is an Entity SQL reference to the entity set in the default container.
        /// </summary>
        private ObjectQuery<Configurations> _Configurations;
        public ObjectQuery<Configurations> Configurations
        {
            get
            {
                if ((this._Configurations == null))
                {
                    // The empty parameter array means the query selects the whole set, and callers
                    // compose their filters on top of it.
                    this._Configurations = CreateQuery<Configurations>("[Configurations]", new ObjectParameter[0]);
                }
                return this._Configurations;
            }
        }
 
        private ObjectQuery<ConfigurationsSettings> _ConfigurationsSettings;
        public ObjectQuery<ConfigurationsSettings> ConfigurationsSettings
        {
            get
            {
                if ((this._ConfigurationsSettings == null))
                {
                    this._ConfigurationsSettings = CreateQuery<ConfigurationsSettings>("[ConfigurationsSettings]", new ObjectParameter[0]);
                }
                return this._ConfigurationsSettings;
            }
        }
 
        private ObjectQuery<Connections> _Connections;
        public ObjectQuery<Connections> Connections
        {
            get
            {
                if ((this._Connections == null))
                {
                    this._Connections = CreateQuery<Connections>("[Connections]", new ObjectParameter[0]);
                }
                return this._Connections;
            }
        }
 
        private ObjectQuery<CustomConfigurations> _CustomConfigurations;
        public ObjectQuery<CustomConfigurations> CustomConfigurations
        {
            get
            {
                if ((this._CustomConfigurations == null))
                {
                    this._CustomConfigurations = CreateQuery<CustomConfigurations>("[CustomConfigurations]", new ObjectParameter[0]);
                }
                return this._CustomConfigurations;
            }
        }
 
        private ObjectQuery<Customers> _Customers;
        public ObjectQuery<Customers> Customers
        {
            get
            {
                if ((this._Customers == null))
                {
                    this._Customers = CreateQuery<Customers>("[Customers]", new ObjectParameter[0]);
                }
                return this._Customers;
            }
        }
 
        private ObjectQuery<DatabaseVersion> _DatabaseVersion;
        public ObjectQuery<DatabaseVersion> DatabaseVersion
        {
            get
            {
                if ((this._DatabaseVersion == null))
                {
                    this._DatabaseVersion = CreateQuery<DatabaseVersion>("[DatabaseVersion]", new ObjectParameter[0]);
                }
                return this._DatabaseVersion;
            }
        }
 
        private ObjectQuery<RekrytFiles> _RekrytFiles;
        public ObjectQuery<RekrytFiles> RekrytFiles
        {
            get
            {
                if ((this._RekrytFiles == null))
                {
                    this._RekrytFiles = CreateQuery<RekrytFiles>("[RekrytFiles]", new ObjectParameter[0]);
                }
                return this._RekrytFiles;
            }
        }
        #endregion
 
        #region AddTo functions
        /// <summary>
        /// The string must match an entity set name in the container. The object is tracked as
        /// Added and is inserted on the next SaveChanges.
        /// </summary>
        public void AddToConfigurations(Configurations configurations)
        {
            base.AddObject("Configurations", configurations);
        }
 
        public void AddToConfigurationsSettings(ConfigurationsSettings configurationsSettings)
        {
            base.AddObject("ConfigurationsSettings", configurationsSettings);
        }
 
        public void AddToConnections(Connections connections)
        {
            base.AddObject("Connections", connections);
        }
 
        public void AddToCustomConfigurations(CustomConfigurations customConfigurations)
        {
            base.AddObject("CustomConfigurations", customConfigurations);
        }
 
        public void AddToCustomers(Customers customers)
        {
            base.AddObject("Customers", customers);
        }
 
        public void AddToDatabaseVersion(DatabaseVersion databaseVersion)
        {
            base.AddObject("DatabaseVersion", databaseVersion);
        }
 
        public void AddToRekrytFiles(RekrytFiles rekrytFiles)
        {
            base.AddObject("RekrytFiles", rekrytFiles);
        }
        #endregion
    }
}
