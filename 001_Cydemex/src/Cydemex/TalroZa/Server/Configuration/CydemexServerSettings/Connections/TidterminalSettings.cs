/*
 * Keeps the login credentials for the time terminal connection and supplies the static checks run
 * on a connection's time terminal settings. Credentials must be present, and no two connections
 * flagged as time terminal alias may share a host header. Credentials can also be read from
 * separate guest user and password XML elements through the unknown-element hook, which decrypts
 * each one. The duplicate check runs a compiled Entity Framework query against
 * ConfigurationDatabase.
 */
using System;
using Cydemex.TalroZa.Server.Common;
using System.ComponentModel;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using System.Xml.Serialization;
using System.Linq;
using System.Data.Objects;
using Cydemex.TalroZa.Server.Configuration.Data.Model;
using ConnectionEntity = Cydemex.TalroZa.Server.Configuration.Data.Model.Connections;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable]
    [Description("Inloggningsuppgifter.")]
    [TypeConverter(typeof(SettingsConverter<TidterminalSettings>))]    
    public class TidterminalSettings : ConfigurationItemSetting, ICloneable
    {
        public TidterminalSettings()
        {
            // Authentication must exist before XML reading, because SerializerHandleUnknownElement
            // writes straight into it.
            this.Authentication = new AuthenticationSettings();
        }
        
        AuthenticationSettings m_authenticationSettings;

        [DisplayName(@"Användarinställningar")]
        [Description(@"Ange en användare som har tillgång till epostservern.")]
        public AuthenticationSettings Authentication { get { return this.m_authenticationSettings; } set { this.m_authenticationSettings = value; } } 
        /// <summary>
        /// Returns true only for the two guest element names; any other element is left for the
        /// caller, and Authentication stays unchanged.
        /// </summary>
        internal override bool SerializerHandleUnknownElement(System.Xml.XmlElement element)
        {
            bool handled = false;

            if (element.LocalName == "TalroZaGuestUser")
            {
                this.Authentication.User = EncryptionHelper.GetEncryptionHelper().DeCrypt(element.InnerText);
                handled = true;
            }
            else if (element.LocalName == "TalroZaGuestPassword")
            {
                this.Authentication.Password = EncryptionHelper.GetEncryptionHelper().DeCrypt(element.InnerText);
                handled = true;
            }

            return handled;
        }

        #region ICloneable Members

        public object Clone()
        {
            return new TidterminalSettings() { Authentication = this.Authentication.Clone() };
        }

        #endregion

        #region Client settings

        internal static void EnsureUniqueHostHeader(ConnectionSettings connectionSettings)
        {
            // Connections not used as a time terminal alias skip the check and never open the
            // database.
            if (connectionSettings.UseAsTidterminalAlias)
            {
                using (var db = new ConfigurationDatabase())
                {
                    const int DEADLOCK_REPEAT_COUNT = 5;

                    db.RunWithDeadlockRepeat(DEADLOCK_REPEAT_COUNT, () =>
                    {
                        // The query excludes the connection's own ID, so saving an existing
                        // connection does not match itself.
                        var connectionsWithDuplicateDnsName =
                            ConnectionQueries.DuplicateConnectionsQuery.Invoke(db, connectionSettings.ID, connectionSettings.HostHeader).ToArray();

                            if (connectionsWithDuplicateDnsName.Length > 0)
                            {
                                System.Text.StringBuilder connections = new System.Text.StringBuilder();
                                // The connection being checked is listed first, followed by each
                                // conflicting one, each on its own line as "- Name [ID]". For
                                // example, saving A with host header tt when B already uses it
                                // lists A, then B.
                                connections.AppendFormat(@"- {0} [{1}]" + '\n', connectionSettings.Name, connectionSettings.ID);
                                foreach (var connection in connectionsWithDuplicateDnsName)
                                {
                                    connections.AppendFormat(@"- {0} [{1}]" + '\n', connection.Name, connection.ID);
                                }

                                throw new ConfigurationException(string.Format("Det finns flera anslutningar för tidterminalen som har samma DNS Namn, vilket inte är tillåtet: {0}.\n{1}",
                                    connectionSettings.HostHeader,
                                    connections.ToString()
                                ));
                            }
                    });
                }
            }
        }

        public static void ValidateSettings(TidterminalSettings setting)
        {
            // Both the user name and the password must be non-empty; if either is null or empty, a
            // ConfigurationException is thrown.
            bool isMissing = string.IsNullOrEmpty(setting.Authentication.User);
            isMissing = isMissing || string.IsNullOrEmpty(setting.Authentication.Password);

            if (isMissing)
            {
                throw new ConfigurationException("Det finns inte tillräckligt med uppgifter för att CydemexTidterminal ska kunna fungera tillfredställande, vänligen komplettera uppgifterna!");
            }
        }

        #endregion

        #region IConfigurationBase Members

        public override Guid ClassID
        {
            get { return new Guid("38011BC1-577A-4D22-B838-68F4811FEC8F"); }
        }

        #endregion

        private static class ConnectionQueries
        {
            /// <summary>
            /// Compiled once into a static delegate, so each call reuses the translated query with
            /// new parameter values.
            /// </summary>
            internal static readonly Func<ConfigurationDatabase, Guid, string, IQueryable<ConnectionEntity>> DuplicateConnectionsQuery =
                CompiledQuery.Compile<ConfigurationDatabase, Guid, string, IQueryable<ConnectionEntity>>(
                    (db, id, hostHeader) => db.Connections.Where(c =>
                        c.ID != id
                        && c.UseAsTidterminalAlias == true
                        && c.HostHeader == hostHeader));
        }
    }
}
