using System;
using System.IO;
using Cydemex.TalroZa.Server.CommonClasses;
using Cydemex.TalroZa.Server.Configuration.Management;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    /// <summary>
    /// Loads the customer and connection settings, from the configuration database or from the
    /// settings file under CommonApplicationData, and hands out their CRUD operations.
    /// </summary>
    public abstract class CydemexServerConnectionManagerBase : DiscriminatoryMarshalByRefObject, ICydemexServerConnectionManager
    {
        private const string RootElementName = "AGDASERVERCONNECTION";

        private readonly string settingsFilePath;
        private readonly CydemexServerSettings cydemexServerSettings;
        private CydemexServerConnectionSettings connectionSettings;
        private CydemexServerConnectionCrudOperationManager crudOperationManager;

        protected CydemexServerConnectionManagerBase()
            : this(CydemexServerConnectionSettings.FileName, null)
        {
        }

        protected CydemexServerConnectionManagerBase(string settingsFileName, CydemexServerSettings cydemexServerSettings)
        {
            this.settingsFilePath = ManagerBase.GetSettingsFilename(ManagerBase.CydemexServerConfigPath, settingsFileName);
            this.cydemexServerSettings = cydemexServerSettings;
            Directory.CreateDirectory(Path.GetDirectoryName(settingsFilePath));
            LoadSettings();
        }

        private void LoadSettings()
        {
            CydemexServerConnectionSettings settings = CydemexServerConnectionSettings.LoadOrCreate(settingsFilePath);
            CydemexServerConnectionSettings.ValidateConnections(settings);
            connectionSettings = settings;
            crudOperationManager = new CydemexServerConnectionCrudOperationManager(cydemexServerSettings, settings, settingsFilePath);
        }

        public ICydemexServerConnectionCrudOperations CrudOperationManager
        {
            get { return crudOperationManager; }
        }

        /// <summary>
        /// Settings are created on load where none exist; force adds the initial customer where
        /// the loaded settings hold none, and keeps the customers they hold.
        /// </summary>
        public void CreateInitialConfig(bool force)
        {
            if (!force || connectionSettings.Customers.Count > 0)
                return;
            CydemexServerConnectionSettings settings = CydemexServerConnectionSettings.CreateInitialConfig();
            foreach (CustomerSettings customer in settings.Customers)
                customer.Save();
            settings.SaveToFile(settingsFilePath, RootElementName);
            LoadSettings();
        }

        public void SaveSettingsToFile()
        {
            connectionSettings.SaveToFile(settingsFilePath, RootElementName);
        }

        public byte[] SerializeCydemexServerConnectionSettings()
        {
            return CydemexServerConnectionSettings.SerializeSettings(settingsFilePath);
        }

        /// <summary>
        /// Reads the settings again after they were imported to another store.
        /// </summary>
        public void FinalizeImport()
        {
            LoadSettings();
        }
    }
}
