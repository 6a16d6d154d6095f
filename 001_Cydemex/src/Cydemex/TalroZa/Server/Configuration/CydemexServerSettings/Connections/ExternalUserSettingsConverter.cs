/*
 * Converts an ExternalUserSettings to a display string with the decrypted user name and the
 * password replaced by asterisks; other conversions fall to ExpandableObjectConverter.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    public class ExternalUserSettingsConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ExternalUserSettings)
            {
                ExternalUserSettings setting = (ExternalUserSettings)value;

                return "Användare:" + setting.DecryptedUsername + ", Lösenord:" + Filler(setting.DecryptedPassword);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Returns one asterisk per character, so "abc" becomes "***"; a null password gives an
        /// empty string.
        /// </summary>
        string Filler(string password)
        {
            if (password != null)
            {
                // The capacity is the password length, which is the exact size of the result.
                StringBuilder hidden = new StringBuilder(password.Length);
                for (int i = 0; i < password.Length; i++)
                {
                    hidden.Append('*');
                }

                return hidden.ToString();
            }

            return string.Empty;
        }
    }
}
