/*
 * Gives a property grid a one-line count for an integration collection. Converting to string casts
 * the value to IntegrationItems and formats its Count, so three items display as "Antal: 3". Any
 * other target type goes to the expandable base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    public class IntegrationItemConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return String.Format("Antal: {0}", ((IntegrationItems)value).Count.ToString());
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
