/*
 * Shows an EmailSettings as "Server: host, Port: number" when a string is requested, and hands any
 * other value or target type to ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    public class EmailSettingsConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(String) && value is EmailSettings)
            {
                var setting = (EmailSettings)value;

                // Only the server and port appear in the text; no credential fields are read here.
                return string.Format("Server: {0}, Port: {1}", setting.ServerAddress, setting.Port);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
