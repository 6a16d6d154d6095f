/*
 * Holds a server name, a database name and credentials, and turns them into a
 * SqlConnectionStringBuilder for opening a connection. Authentication is always created by the
 * constructors, so it is not null unless a caller assigns null. Clone copies the three values and
 * clones the credentials as well.
 */
namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
    #region Usings
    using System;

    using System.Xml.Serialization;
    using System.Data.SqlClient;

    #endregion


    [Serializable()]
    public class AdministrationDatabaseSettings : ConfigurationItemSetting
    {
        /// <summary>
        /// Chains to the four-argument constructor with empty strings, so even a deserialized
        /// instance starts with an AuthenticationSettings object.
        /// </summary>
        public AdministrationDatabaseSettings()
            : this(string.Empty, string.Empty, string.Empty, string.Empty)
		{}

        public AdministrationDatabaseSettings(string server, string database, string user, string password)
		{
			this.Server = server;
            this.Database = database;
            this.Authentication = new AuthenticationSettings(user, password);
		}

        private string serverField;

        public string Server 
        {
            get { return this.serverField; }
            set { this.serverField = value; }
        }

        private string databaseField;

        public string Database 
        {
            get { return this.databaseField; }
            set { this.databaseField = value; }
        }

        private AuthenticationSettings authenticationField;

        public AuthenticationSettings Authentication 
        {
            get { return this.authenticationField; }
            set { this.authenticationField = value; }
        }

        /// <summary>
        /// Only Server, Database and a cloned Authentication are copied; ID, DateChanged and
        /// ConfigurationItem keep their defaults on the copy. Because the credentials are cloned,
        /// changing them on the copy leaves the original unchanged.
        /// </summary>
        public AdministrationDatabaseSettings Clone()
        {
            return new AdministrationDatabaseSettings()
            {
                Server = this.Server,
                Database = this.Database,
                Authentication = this.Authentication.Clone()
            };
        }


        public override Guid ClassID
        {
            // Builds the same constant GUID on every call.
            get { return new Guid("{DB26DA9A-15FD-4421-A255-BD34ECDC7D7D}"); }
        }


        /// <summary>
        /// Returns the builder rather than a string, so callers can still adjust options before
        /// reading ConnectionString.
        /// </summary>
        internal SqlConnectionStringBuilder GetSqlConnectionStringBuilder()
        {
            SqlConnectionStringBuilder sqlSB = new SqlConnectionStringBuilder();

            // The application name is sent to SQL Server with the connection and lets the server
            // identify where these sessions come from.
            sqlSB.ApplicationName = "Cydemex.TalroZa.Server.Configuration";
            sqlSB.DataSource = this.Server;
            sqlSB.InitialCatalog = this.Database;
            sqlSB.UserID = this.Authentication.User;
            sqlSB.Password = this.Authentication.Password;
            // The password is dropped from an opened connection's connection string.
            sqlSB.PersistSecurityInfo = false;
            // Network packet size in bytes for the connection.
            sqlSB.PacketSize = 4096;
            return sqlSB;
        }

    }
}
