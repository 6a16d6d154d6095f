using System;
using System.ComponentModel;
using Cydemex.TalroZa.Server.Configuration.RekrytSettings;

/// <summary>
/// Converter class for the list of TopMenuItem.
/// </summary>
internal class TopMenuItemsConverter : ExpandableObjectConverter
{
    /// <summary>
    /// Override - Converts the menu item list to a descriptive string.
    /// </summary>
    /// <param name="context">Context</param>
    /// <param name="culture">Culture</param>
    /// <param name="value">Value to convert</param>
    /// <param name="destinationType">Destination type</param>
    /// <returns></returns>
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
        if (value is TopMenuItem[])
        {
            // Only a summary label; the items themselves are edited by expanding the node.
            return "Rubriker i menyn...";
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
