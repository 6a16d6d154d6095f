using System;
using System.ComponentModel;
using System.Globalization;

namespace Cydemex.TalroZa.Server.Configuration.UI.TypeConverters
{
    /// <summary>
    /// Shows the object's summary and its properties below it; the summary cannot be typed into.
    /// </summary>
    public class ReadonlyExpandableTypeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ConfigurationBase)
                return ((ConfigurationBase)value).ToSummaryText();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
