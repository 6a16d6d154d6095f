/*
 * Converts between strings and DateTime for time-of-day properties, with culture-independent
 * parsing and formatting.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Cydemex.TalroZa.Server.Configuration.UI.TypeConverters
{
    /// <summary>
    /// A DateTime shown and typed as a time of day, such as "07:30"; the date is today's.
    /// </summary>
    public class TimeTypeConverter : DateTimeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The trimmed text is parsed as a TimeSpan and added to today's midnight: "07:30"
            // becomes today at 07:30, and "1.02:00" becomes tomorrow at 02:00.
            if (value is string)
                return DateTime.Today.Add(TimeSpan.Parse(((string)value).Trim(), CultureInfo.InvariantCulture));
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Uses a 24-hour clock, so 19:05 shows as "19:05". The date and the seconds are
            // dropped.
            if (destinationType == typeof(string) && value is DateTime)
                return ((DateTime)value).ToString("HH:mm", CultureInfo.InvariantCulture);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
