using System;
using System.ComponentModel;
using System.Globalization;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    /// <summary>
    /// Turns a DriftRapporteringsSettings into the same one-line text as its ToSummaryText for
    /// display in a property grid. Every other conversion, including conversion from other types,
    /// is left to ExpandableObjectConverter.
    /// </summary>
    public class DriftRapporteringsSettingsConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is DriftRapporteringsSettings)
            {
                DriftRapporteringsSettings setting = (DriftRapporteringsSettings)value;

                // string.Join needs a non-null CompaniesToIgnore; an empty array leaves nothing
                // after the last colon, as in "Rapportera: False, Undantagna företag: ".
                return string.Concat("Rapportera: ", setting.UseInDriftsRapportering, ", Undantagna företag: ", string.Join(",", setting.CompaniesToIgnore));
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }
    }
}
