using System;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
    /// <summary>
    /// The server's configuration as remote administration clients use it.
    /// </summary>
    public interface IConfigurationManager
    {
        CommunicationSettingsInfo GetCommunicationSettings();
        ICydemexServerConnectionManager CydemexServerConnectionManager { get; }
        ICydemexServerConnectionCrudOperations CydemexServerConnectionCrudOperator { get; }
        void CreateInitialConfig(bool force);
        void ReloadSettings();
        bool IsAlive();
    }

    /// <summary>
    /// A fault in the server's management settings.
    /// </summary>
    [Serializable]
    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }

        protected ManagementException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
