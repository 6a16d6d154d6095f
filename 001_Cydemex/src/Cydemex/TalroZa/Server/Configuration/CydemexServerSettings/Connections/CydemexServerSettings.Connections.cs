/*
 * Provides a concrete connection manager whose constructors leave all setup to the base class.
 */
namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    public class CydemexServerConnectionManager : CydemexServerConnectionManagerBase
    {
        public CydemexServerConnectionManager() 
		{ }

        /// <summary>
        /// Passes the settings file name and settings object unchanged to the base constructor.
        /// </summary>
        public CydemexServerConnectionManager(string settingsFileName, CydemexServerSettings cydemexServerSettings) : base(settingsFileName, cydemexServerSettings) { }
    }
}
