using System;
using System.ComponentModel;
using Cydemex.TalroZa.Server.Configuration.RekrytSettings;

/// <summary>
/// Converter class for CydemexRektry directoryaccess settings of TopMenuItem.
/// </summary>
internal class TopMenuItemConverter : ExpandableObjectConverter
{

    /// <summary>
    /// Override - Determines whether can convert from checks if the conversion is allowed.
    /// </summary>
    /// <param name="context">Context.</param>
    /// <param name="sourceType">Source type.</param>
    /// <returns></returns>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return true;
        }
        return base.CanConvertFrom(context, sourceType);
    }

    /// <summary>
    /// Override - Determines if convertion is possible.
    /// </summary>
    /// <param name="context">Context</param>
    /// <param name="destinationType">Destination type</param>
    /// <returns></returns>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(TopMenuItem))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Override - Converts object from string to TopMenuItem
    /// </summary>
    /// <param name="context">Context</param>
    /// <param name="culture">Culture</param>
    /// <param name="value">Value to convert</param>
    /// <returns>TopMenuItem object.</returns>
    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
        if (value is string)
        {
            string v = value.ToString();
            // Expects "Rubrik=<name>, Länk=<link>", as written by ConvertTo; each part needs an
            // '='.
            string[] temp = v.Split(",".ToCharArray());

            TopMenuItem retVal = new TopMenuItem();
            // Everything after a part's first '=' is kept, so a link containing '=' stays whole.
            retVal.DisplayName = temp[0].Split("=".ToCharArray(), 2)[1].Trim();
            retVal.Link = temp[1].Split("=".ToCharArray(), 2)[1].Trim();

            return retVal;
        }
        return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Override - Converts object from object to string.
    /// </summary>
    /// <param name="context">Context</param>
    /// <param name="culture">Culture</param>
    /// <param name="value">Value to convert</param>
    /// <param name="destinationType">Destination type</param>
    /// <returns></returns>
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
        if (value is TopMenuItem)
        {
            // This format is the one ConvertFrom parses back; changing one requires changing the
            // other.
            return "Rubrik=" + ((TopMenuItem)value).DisplayName + ", Länk=" + ((TopMenuItem)value).Link;
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
