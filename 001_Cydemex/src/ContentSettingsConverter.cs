using System;
using System.ComponentModel;
using Cydemex.TalroZa.Server.Configuration.RekrytSettings;

/// <summary>
/// Converter class for CydemexRekryt directoryaccess settings of ContentSettings. 
/// </summary>
internal class ContentSettingsConverter : ExpandableObjectConverter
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
        if (destinationType == typeof(ContentSettings))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Override - Converts object from string to ContentSettings
    /// </summary>
    /// <param name="context">Context</param>
    /// <param name="culture">Culture</param>
    /// <param name="value">Value to convert</param>
    /// <returns>ContentSettings object.</returns>
    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
        if (value is string)
        {
            string v = value.ToString();
            // Expects "Title,ComboBoxEmptyText"; a string without a comma throws IndexOutOfRange
            // on temp[1], and text after a second comma is ignored.
            string[] temp = v.Split(",".ToCharArray());

            ContentSettings retVal = new ContentSettings();
            retVal.Title = temp[0];
            retVal.ComboBoxEmptyText = temp[1];
            // Menu items cannot be typed as text, so they are kept from the instance being edited;
            // context must hold a RekrytSettings.
            retVal.MenuItems = ((RekrytSettings)context.Instance).ContentSettings.MenuItems;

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
        if (value is ContentSettings)
        {
            ContentSettings settings = value as ContentSettings;
            // Titles containing a comma would not survive a round trip through ConvertFrom.
            return settings.Title + "," + settings.ComboBoxEmptyText;
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
