/*
 * Holds the user name and password used for integration logins. It overrides the inherited
 * properties only to attach display names, descriptions and password masking for the property
 * grid. Writing XML encrypts both values with EncryptionHelper into User and Password elements,
 * while reading is delegated to ReadXmlInternal with the element name IntegrationAuthentication.
 */
using System;
using System.ComponentModel;
using Cydemex.TalroZa.Server.Common;
using System.Xml;


namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable]
    [Description("Inloggningsuppgifter.")]
    [TypeConverter(typeof(AuthenticationSettingsConverter<IntegrationAuthenticationSettings>))]
    public class IntegrationAuthenticationSettings : AuthenticationSettings
    {
        [DisplayName("Användarnamn")]
        [Description("Användarnamn till TalroZa.")]
        public override string User
        {
            get { return base.User; }
            set { base.User = value; }
        }

        [DisplayName("Lösenord")]
        [Description("Lösenord till TalroZa.")]
        [PasswordPropertyText(true)]
        public override string Password
        {
            get { return base.Password; }
            set { base.Password = value; }
        }

        #region ICloneable Members

        public IntegrationAuthenticationSettings Clone()
        {
            // Copies the values through the public properties, so any logic in the base setters
            // also runs for the clone.
            return new IntegrationAuthenticationSettings() { User = this.User, Password = this.Password };
        }

        #endregion

        public override void ReadXml(XmlReader reader)
        { 
            ReadXmlInternal(reader, "IntegrationAuthentication");
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // The stored fields m_User and m_Password are written rather than the properties, each
            // as encrypted text.
            writer.WriteStartElement("User");
            writer.WriteString(EncryptionHelper.GetEncryptionHelper().EnCrypt(m_User));
            writer.WriteEndElement();

            writer.WriteStartElement("Password");
            writer.WriteString(EncryptionHelper.GetEncryptionHelper().EnCrypt(m_Password));
            writer.WriteEndElement();
        }

        #region IConfigurationItemBase Members

        public override Guid ClassID
        {
            get { return new Guid("248EC581-1436-414F-A193-7995E7FE6B47"); }
        }

        #endregion
    }
}
