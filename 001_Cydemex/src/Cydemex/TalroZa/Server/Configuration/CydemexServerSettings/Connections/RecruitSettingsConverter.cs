/*
 * Converts a RecruitSettings value to an empty string for display and leaves other values and
 * target types to ExpandableObjectConverter. It also holds a private helper that masks a password.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    public class RecruitSettingsConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is RecruitSettings)
            {
                RecruitSettings o = ((RecruitSettings)value);
                return string.Empty;

            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Returns one '*' per character of Password, so "abc" gives "***" and an empty string
        /// gives an empty result. A null Password throws when Length is read.
        /// </summary>
        private string EditPassword(string Password)
        {
            StringBuilder sb = new StringBuilder(Password.Length);
            for (int i = 0; i < Password.Length; i++)
            {
                sb.Append('*');
            }

            return sb.ToString();
        }
    }
}
