/*
 * Converts a ManagementSettings value to an empty string, so a property grid shows no summary text
 * beside the expandable entry. Other values and target types fall through to
 * ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    public class ManagementSettingsConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ManagementSettings)
            {
                ManagementSettings o = ((ManagementSettings)value);
                return string.Empty;

            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
