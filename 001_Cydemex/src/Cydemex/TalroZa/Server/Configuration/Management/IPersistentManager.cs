using System;

namespace Cydemex.TalroZa.Server.Configuration.Management
{
    /// <summary>
    /// The administration database's CONFIG and FILES storage, as PersistentManager offers it.
    /// </summary>
    public interface IPersistentManager
    {
        TimeSpan RefreshTimeOut { get; set; }
        void CreateAdministrationDatabase(string createDatabaseString);
        void CreateAdministrationTables(string createTableString);
        void CreateDefaultTimeStamp(string createTimeStampString);
        bool AdministrationDatabaseExists_DEPRICATED();
        void SaveSettings(byte[] content, string Predicate);
        byte[] LoadSettings(string Predicate);
        bool ConfigFileExists(string Predicate);
        bool ImportSettings(bool ImportCydemexServerConnections, bool ImportCydemexEntreRemotingSettings,
            bool ImportCydemexRekrytWebServicesSettings, bool ImportCydemexRekrytSettings, bool ImportCydemexTidterminalRemotingSettings);
        void ExportSettings();
        string DefaultDatafilePath { get; }
        string DefaultLogfilePath { get; }
        bool HasConfig(string Predicate);
    }
}
