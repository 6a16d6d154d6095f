/*
 * A generic property-grid converter used by the TypeConverter attributes on the settings classes
 * here. Converting a T to string returns its ToSummaryText. Other values and targets use
 * ExpandableObjectConverter, which also lets the grid expand the object's properties.
 */
using System;
using System.ComponentModel.Design;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using System.ComponentModel;
using System.Globalization;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
    public class SettingsConverter<T> : ExpandableObjectConverter where T : ConfigurationBase, new()
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is T)
            {
                T o = (T)value;
                return o.ToSummaryText();

            }

            return base.ConvertTo(context, culture, value, destinationType);
        }        
    }
}
