/*
 * Exposes the encrypted User and Password of AuthenticationSettings as decrypted, read-only
 * properties for the settings UI and builds a summary from them. The decrypted properties carry
 * XmlIgnore, so only the inherited stored values take part in XML serialization.
 */
using System;
using System.ComponentModel;
using Cydemex.TalroZa.Server.Common;
using Cydemex.TalroZa.Server.Configuration.Utilities;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable]
    [Description("Inloggningsuppgifter.")]
    [TypeConverter(typeof(AuthenticationSettingsConverter<ExternalUserSettings>))]
    public class ExternalUserSettings : AuthenticationSettings
    {
        public ExternalUserSettings() { }
       
        [DisplayName("Användarnamn")]
        [XmlIgnore]
        [Description("Externanvändare i TalroZa.")]
        public string DecryptedUsername  
        {
            // Decrypts again on every read; no decrypted value is cached.
            get { return EncryptionHelper.GetEncryptionHelper().DeCrypt(this.User); } 
        }
        [XmlIgnore]
        [Description("Lösenord till angiven externanvändare i TalroZa.")]
        [DisplayName("Lösenord")]
        public string DecryptedPassword 
        {
            get { return EncryptionHelper.GetEncryptionHelper().DeCrypt(this.Password); }
        }

        public override String ToSummaryText()
        {
            string userString = "Användare:";
            string pwString = "Lösenord:";

            // The password text goes through TextUtilities.PasswordEncode instead of being
            // appended in decrypted form.
            return userString + this.DecryptedUsername + ", " + pwString + TextUtilities.PasswordEncode(DecryptedPassword);
        }

        public override Guid ClassID
        {
            get { return new Guid("AE28ECAB-7394-4141-B030-923127D688D1"); }
        }
    }
}
