/*
 * Fixes the date and time parsing rules of DateUtilities and TimeUtilities, the ISO 8601 week
 * calendar and the Swedish holiday lookup. CheckDate reads short forms against a reference date
 * that fills in the missing parts, and throws CydemexServerException with a delimited message on
 * bad input. The time parsers carry extra minutes into hours, keep signs and reject values out of
 * range. The interval checks treat a range as half open. Two tests switch the thread culture to
 * en-US and restore it in finally, because culture affects the calendar constructor and decimal
 * parsing.
 */
using System;
using System.Globalization;
using System.Threading;
using Cydemex.TalroZa.Server.Common;
using Cydemex.TalroZa.Server.Common.Exceptions;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class DateTimeTests
    {
        /// <summary>
        /// The reference date, 15 June 2020, supplies whatever year, month or day a short input
        /// leaves out.
        /// </summary>
        private static readonly DateTime Referens = new DateTime(2020, 6, 15);

        [Fact]
        public void CheckDateReadsSwedishShortFormsAgainstAReferenceDate()
        {
            // A day alone takes its year and month from the reference, so "5" gives 5 June 2020.
            Assert.Equal(new DateTime(2020, 6, 5), DateUtilities.CheckDate("5", Referens));
            Assert.Equal(new DateTime(2020, 3, 1), DateUtilities.CheckDate("0301", Referens));
            // With the reference 31 Jan 2024, "0115" is read as month 01, day 15, in the reference
            // year.
            Assert.Equal(new DateTime(2024, 1, 15), DateUtilities.CheckDate("0115", new DateTime(2024, 1, 31)));
            // Four digits that make a year keep the reference month and day, so "2024" gives 15
            // June 2024.
            Assert.Equal(new DateTime(2024, 6, 15), DateUtilities.CheckDate("2024", Referens));
            // Six digits are read as yy mm dd, so 200229 is the leap day of 2020. The '-' and '.'
            // separators, the eight-digit form and the ISO form all give the same date.
            Assert.Equal(new DateTime(2020, 2, 29), DateUtilities.CheckDate("200229", Referens));
            Assert.Equal(new DateTime(2020, 2, 29), DateUtilities.CheckDate("20-02-29", Referens));
            Assert.Equal(new DateTime(2020, 2, 29), DateUtilities.CheckDate("20.02.29", Referens));
            Assert.Equal(new DateTime(2020, 2, 29), DateUtilities.CheckDate("20200229", Referens));
            Assert.Equal(new DateTime(2020, 2, 29), DateUtilities.CheckDate("2020-02-29", Referens));
            Assert.Equal(Referens, DateUtilities.CheckDate("", Referens));

            // 2021 is not a leap year, so 29 February is refused. The message is a set of fields
            // joined by ¤#¤ and ending in ¤@¤.
            var e = Assert.Throws<CydemexServerException>(() => DateUtilities.CheckDate("20210229", Referens));
            Assert.StartsWith("0¤#¤CheckDate¤#¤Ogiltigt datum angivet.¤#¤", e.Message);
            Assert.EndsWith("¤@¤", e.Message);
        }

        [Fact]
        public void CheckDateRejectsMalformedTextAndReportsItThroughOk()
        {
            // Letters, month 13, three digits, and text after a valid date each throw.
            foreach (string bad in new[] { "ab", "2020-13-01", "123", "2020/02/29x" })
                Assert.Throws<CydemexServerException>(() => DateUtilities.CheckDate(bad, Referens));

            // The ref overload sets ok to false when it throws and back to true when it succeeds,
            // so the flag reflects only the latest call.
            bool ok = true;
            Assert.Throws<CydemexServerException>(() => DateUtilities.CheckDate("32", Referens, ref ok));
            Assert.False(ok);
            Assert.Equal(new DateTime(2020, 6, 1), DateUtilities.CheckDate("1", Referens, ref ok));
            Assert.True(ok);
            // Without a reference date a day alone is taken in the current month.
            Assert.Equal(new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1), DateUtilities.CheckDate("01"));
        }

        [Fact]
        public void WeeksAndSwedishHolidays()
        {
            var calendar = new ISO8601Calendar();
            // 31 Dec 2020 is a Thursday, so it falls in week 53, and Sunday 3 Jan 2021 is still in
            // that week. Week 1 of 2021 starts on Monday 4 Jan, while Monday 30 Dec 2019 already
            // belongs to week 1 of 2020.
            Assert.Equal(53, calendar.GetWeekOfYear(new DateTime(2020, 12, 31)));
            Assert.Equal(53, calendar.GetWeekOfYear(new DateTime(2021, 1, 3), CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday));
            Assert.Equal(1, calendar.GetWeekOfYear(new DateTime(2021, 1, 4)));
            Assert.Equal(1, calendar.GetWeekOfYear(new DateTime(2019, 12, 30)));
            Assert.Equal(53, calendar.GetMaxWeekOfYear(2020));
            Assert.Equal(52, calendar.GetMaxWeekOfYear(2021));
            // A week rule other than first-four-day, such as FirstDay, throws
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => calendar.GetWeekOfYear(new DateTime(2020, 1, 1), CalendarWeekRule.FirstDay, DayOfWeek.Monday));

            int year = 2020, month = 0, day = 0;
            // GetFirstDateOfWeek reads the year and writes back the year, month and day of that
            // week's Monday, so week 53 of 2020 starts on 28 Dec 2020.
            DateUtilities.GetFirstDateOfWeek(53, ref year, ref month, ref day);
            Assert.Equal(new DateTime(2020, 12, 28), new DateTime(year, month, day));

            // Given a date, EasterComput returns the holiday's name, ignores the time of day, and
            // returns an empty string for an ordinary day. Easter Sunday 2024 was 31 March, so 29
            // March is Good Friday. Given a name and a year, it returns the date and accepts a
            // lower-case name. Julafton throws ArgumentException.
            Assert.Equal("Långfredag", DateUtilities.EasterComput(new DateTime(2024, 3, 29, 14, 0, 0)));
            Assert.Equal("Midsommarafton", DateUtilities.EasterComput(new DateTime(2024, 6, 21)));
            Assert.Equal(string.Empty, DateUtilities.EasterComput(new DateTime(2024, 6, 18)));
            Assert.Equal(new DateTime(2024, 11, 2), DateUtilities.EasterComput("Alla helgons dag", 2024));
            Assert.Equal(new DateTime(2024, 5, 9), DateUtilities.EasterComput("kristi himmelfärds dag", 2024));
            Assert.Throws<ArgumentException>(() => DateUtilities.EasterComput("Julafton", 2024));
        }

        [Fact]
        public void Iso8601CalendarRefusesOtherCultures()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                // Under en-US the constructor refuses the culture instead of building a calendar.
                Assert.Throws<NotSupportedException>(() => new ISO8601Calendar());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void TimesAreParsedConvertedAndIntervalsClassified()
        {
            // Three digits are read as h mm, and a dot separates hours from minutes. CheckTime24
            // shows 24 as 23:59.
            Assert.Equal(new TimeSpan(8, 30, 0), TimeUtilities.CheckTime("830").TimeOfDay);
            Assert.Equal(new TimeSpan(8, 30, 0), TimeUtilities.CheckTime("8.30").TimeOfDay);
            Assert.Equal("23:59", TimeUtilities.CheckTime24("24"));
            // "1:30" is 1.5 hours, and TimeSpanToHourMinutes lets hours go past 24. ToHourMinutes
            // takes minutes: 65 gives 01:05 with a colon and padding when true, and -65 gives
            // -1,05 with a comma and no padding when false.
            Assert.Equal(1.5, TimeUtilities.CydemexStrToDoubleTime("1:30"));
            Assert.Equal("26:05", TimeUtilities.TimeSpanToHourMinutes(new TimeSpan(26, 5, 0)));
            Assert.Equal("01:05", TimeUtilities.ToHourMinutes(65, true));
            Assert.Equal("-1,05", TimeUtilities.ToHourMinutes(-65, false));

            DateTime d = new DateTime(2020, 6, 15);
            // Against 8 to 17, the span 7 to 9 shares one hour and is classed as starting before
            // the range and ending inside it.
            Assert.Equal(TimeSpan.FromHours(1), TimeUtilities.IntersectionTime(d.AddHours(8), d.AddHours(17), d.AddHours(7), d.AddHours(9)));
            Assert.Equal(EnumTimeIntersection.etiBeforeInside,
                TimeUtilities.TimeIntersects(d.AddHours(8), d.AddHours(17), d.AddHours(7), d.AddHours(9)));
        }

        [Fact]
        public void TimeRulesCarryFieldsKeepSignsAndRejectOutOfRange()
        {
            // "2560" is out of range, and "8:" has no minutes.
            Assert.Throws<CydemexServerException>(() => TimeUtilities.CheckTime("2560"));
            Assert.Throws<CydemexServerException>(() => TimeUtilities.CheckTime("8:"));
            // Minutes over 59 carry into hours, so 1:75 is 2:15, and hours over 23 carry into
            // days, so 30:00 is one day and six hours. A leading minus makes the whole value
            // negative, while a negative minute part gives zero.
            Assert.Equal(new TimeSpan(2, 15, 0), TimeUtilities.CydemexStrToTimeSpan("1:75"));
            Assert.Equal(new TimeSpan(1, 6, 0, 0), TimeUtilities.CydemexStrToTimeSpan("30:00"));
            Assert.Equal(TimeSpan.FromMinutes(-90), TimeUtilities.CydemexStrToTimeSpan("-1:30"));
            Assert.Equal(TimeSpan.Zero, TimeUtilities.CydemexStrToTimeSpan("1:-30"));
            // HourMinutesToTimeSpan also accepts decimal hours with a comma or a dot, so 1,5 and
            // 1.5 are both 90 minutes.
            Assert.Equal(TimeSpan.FromMinutes(-90), TimeUtilities.HourMinutesToTimeSpan("-1:30"));
            Assert.Equal(TimeSpan.FromMinutes(90), TimeUtilities.HourMinutesToTimeSpan("1,5"));
            Assert.Equal(TimeSpan.FromMinutes(90), TimeUtilities.HourMinutesToTimeSpan("1.5"));
            Assert.Equal("-01:30", TimeUtilities.CydemexTimeToHourMinute(-1.5));
            // A negative index counts minutes back from midnight, so -90 is 22:30, and -1 comes
            // out as 23:59 without seconds. DateTimeToIndex measures from its second argument, and
            // 30 seconds before it already gives -1.
            Assert.Equal(-90, TimeUtilities.TimeToIndex("22:30", true));
            Assert.Equal("22:30:00", TimeUtilities.IndexToTime(-90));
            Assert.Equal("23:59", TimeUtilities.IndexToTime(-1));
            DateTime r = new DateTime(2020, 6, 15, 12, 0, 0);
            Assert.Equal(-1, TimeUtilities.DateTimeToIndex(r.AddSeconds(-30), r));
        }

        [Fact]
        public void DecimalHoursWithADotAreReadInACultureWithADecimalPoint()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                // This is the same "1.5" input as before, but under en-US, where the dot is the
                // decimal separator. It must still give 90 minutes.
                Assert.Equal(TimeSpan.FromMinutes(90), TimeUtilities.HourMinutesToTimeSpan("1.5"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void IntervalsAreHalfOpenAndEveryOverlapKindIsTold()
        {
            DateTime d = new DateTime(2020, 6, 15);
            // The helper compares a span given in whole hours of one day with the fixed range 8 to
            // 17.
            Func<int, int, EnumTimeIntersection> against8to17 =
                (from, to) => TimeUtilities.TimeIntersects(d.AddHours(8), d.AddHours(17), d.AddHours(from), d.AddHours(to));

            // The end points are exclusive: a span ending at 8 is before the range and one
            // starting at 17 is after it, while 8 to 17 itself counts as inside.
            Assert.Equal(EnumTimeIntersection.etiBefore, against8to17(6, 8));
            Assert.Equal(EnumTimeIntersection.etiInside, against8to17(8, 17));
            Assert.Equal(EnumTimeIntersection.etiAfterInside, against8to17(9, 18));
            Assert.Equal(EnumTimeIntersection.etiOverlapping, against8to17(7, 18));
            Assert.Equal(EnumTimeIntersection.etiAfter, against8to17(17, 18));
            // The three-argument form classes a single instant, and 17 lies after the half-open
            // range. A range whose start comes after its end gives etiUndefined.
            Assert.Equal(EnumTimeIntersection.etiAfter, TimeUtilities.TimeIntersects(d.AddHours(8), d.AddHours(17), d.AddHours(17)));
            Assert.Equal(EnumTimeIntersection.etiUndefined, TimeUtilities.TimeIntersects(d.AddHours(17), d.AddHours(8), d.AddHours(9)));
            Assert.Equal(TimeSpan.Zero, TimeUtilities.IntersectionTime(d.AddHours(8), d.AddHours(17), d.AddHours(18), d.AddHours(19)));
        }
    }
}
