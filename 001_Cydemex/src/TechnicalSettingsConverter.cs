/*
 * Lets a property grid show and edit TechnicalSettings as one comma-separated line: the cache
 * timeout first, then each web service URL. ConvertTo builds that line and ConvertFrom splits it
 * back on commas and trims each part, so an edited line round-trips into a new object.
 */
using System;
using System.ComponentModel;
using Cydemex.TalroZa.Server.Configuration.RekrytSettings;
using System.Text;
using System.Collections.Generic;

internal class TechnicalSettingsConverter : ExpandableObjectConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return true;
        }
        return base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(TechnicalSettings))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
        if (value is string)
        {
            string v = value.ToString();
            string[] temp = v.Split(",".ToCharArray());

            TechnicalSettings retVal = new TechnicalSettings();
            // The first part must parse as an integer, or int.Parse throws.
            retVal.CacheTimeout = int.Parse(temp[0].Trim());

            // Split always returns at least one part, so the capacity is never negative; "30"
            // alone gives an empty URL array.
            List<string> urls = new List<string>(temp.Length - 1);

            for (int i = 1; i < temp.Length; i++)
            {
                urls.Add(temp[i].Trim());
            }

            retVal.WebservicesURLs = urls.ToArray();



            return retVal;
        }
        return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
        if (value is TechnicalSettings)
        {
            TechnicalSettings setting = value as TechnicalSettings;
            StringBuilder sb = new StringBuilder();
            sb.Append(setting.CacheTimeout.ToString());

            // Each URL is preceded by ", ", matching the parser's comma split and trim.
            foreach (string s in setting.WebservicesURLs)
            {
                sb.Append(", ");
                sb.Append(s);
            }
            return sb.ToString();
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
