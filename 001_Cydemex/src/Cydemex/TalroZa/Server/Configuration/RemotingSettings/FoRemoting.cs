/*
 * Exposes the configuration manager across .NET Remoting, since the class is a MarshalByRefObject
 * passed by reference. Access is gated by a connector. SetConnector must be called exactly once
 * before anything else, DoAuthenticate forwards credentials to that connector, and Configuration
 * is served only while the connector reports itself authenticated.
 */
using System;
using Cydemex.TalroZa.Server.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
using Cydemex.TalroZa.Common.Remoting;
using Cydemex.TalroZa.NLB;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;


namespace Cydemex.TalroZa.Server.Configuration.RemotingSettings
{
    public class FoRemoting : MarshalByRefObject, IConnectorCreatable
    {
        #region IConnectorCreatable Members

        IConnector cnctr;

        /// <summary>
        /// Checks the connector's authentication state on every read, so a connector that later
        /// drops authentication cuts off access. If SetConnector has not been called, cnctr is null
        /// and this read fails.
        /// </summary>
        public IConfigurationManager Configuration
        {
            get { if (!cnctr.IsAuthenticated) throw new Exception("Det går inte att accessa information om du inte är autentiserad."); return ConfigurationManager.GetConfigurationManager(); }
        }

        public void SetConnector(IConnector Connector)
        {
            // Write-once. A second call throws even when it passes the same connector, so one
            // instance stays bound to one connector.
            if (cnctr == null)
            {
                cnctr = Connector;
            }
            else
                throw new Exception("Du kan inte sätta Connector flera gånger..");
        }
        #endregion

        public IConnector AuthenticateConnector
        {
            get
            {
                return cnctr;
            }
        }

        /// <summary>
        /// Delegates directly to the connector. Authentication state lives in the connector, not in
        /// this class.
        /// </summary>
        public void DoAuthenticate(string SecretWord, string Password, bool InTalroZaSystemhantering)
        {
            cnctr.DoAuthenticate(SecretWord, Password, InTalroZaSystemhantering);
        }
    }
}
