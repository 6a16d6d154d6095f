using System;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    /// <summary>
    /// Create, read, update and delete of customers, connections, users and management settings.
    /// </summary>
    public interface ICydemexServerConnectionCrudOperations
    {
        CustomerSettings CreateCustomer();
        void AddCustomer(CustomerSettings settings);
        CustomerSettings ReadCustomer(Guid guid);
        void UpdateCustomer(CustomerSettings settings);
        void DeleteCustomer(Guid guid);
        ManagementSettings ReadManagement();
        void UpdateManagement(ManagementSettings settings);
        ConnectionSettings CreateConnection(Guid customerGuid);
        void AddConnection(ConnectionSettings settings, Guid customerGuid);
        ConnectionSettings ReadConnection(Guid guid);
        ConnectionSettings ReadConnection(string serverName, string databaseName, string username, string password);
        void UpdateConnection(ConnectionSettings settings);
        void DeleteConnection(Guid guid);
        UserSettings CreateUser(Guid connectionGuid);
        void AddUser(UserSettings settings, Guid connectionGuid);
        UserSettings ReadUser(Guid guid);
        void UpdateUser(UserSettings settings);
        void DeleteUser(Guid guid);
        void Save();
        bool IsAlive();
    }

    /// <summary>
    /// Keeps the customer and connection settings and hands out their CRUD operations.
    /// </summary>
    public interface ICydemexServerConnectionManager
    {
        ICydemexServerConnectionCrudOperations CrudOperationManager { get; }
        void CreateInitialConfig(bool force);
        void SaveSettingsToFile();
        byte[] SerializeCydemexServerConnectionSettings();
        void FinalizeImport();
    }

    /// <summary>
    /// Settings that decide whether the scheduler runs for a connection.
    /// </summary>
    public interface IConnectionSchedulerSettings
    {
    }

    /// <summary>
    /// Something batch jobs can run against.
    /// </summary>
    public interface IBatchInfo
    {
    }
}
