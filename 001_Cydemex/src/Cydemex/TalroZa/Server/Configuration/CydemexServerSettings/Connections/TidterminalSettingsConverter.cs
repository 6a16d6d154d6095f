/*
 * Shows a TidterminalSettings as an empty string in the property grid, so its collapsed row
 * carries no summary text, and hands every other conversion to ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    public class TidterminalSettingsConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is TidterminalSettings)
            {
                TidterminalSettings setting = (TidterminalSettings)value;
                
                return string.Empty;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
