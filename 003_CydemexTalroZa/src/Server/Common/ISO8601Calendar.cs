using System;
using System.Threading;
using System.Globalization;

namespace Cydemex.TalroZa.Server.Common
{
	/// <summary>
	/// A calendar class that is compliant with ISO 8601 for calculating the week number
	/// WARNING: Swedish (sv-SE) culture only
	/// </summary>
	public class ISO8601Calendar : GregorianCalendar
	{
		/// <summary>
		/// A new iso 8601 calendar
		/// </summary>		
		public ISO8601Calendar() : base(GregorianCalendarTypes.Localized)
		{
			// Only the exact culture name sv-SE passes; any other current culture throws.
			if (!System.Threading.Thread.CurrentThread.CurrentCulture.Name.Equals("sv-SE"))
				throw new NotSupportedException("Endast kompatibel med svensk (sv-SE) landsinställning");
		}

		/// <summary>
		/// Gets the week number of the year <see cref="http://sv.wikipedia.org/wiki/ISO_8601" />
		/// </summary>
		/// <param name="time">The time</param>
		/// <param name="rule">The week rule</param>
		/// <param name="firstDayOfWeek">The first day of the week</param>
		/// <returns>The week number</returns>
		public override int GetWeekOfYear(DateTime time, CalendarWeekRule rule, DayOfWeek firstDayOfWeek)
		{
			// Only a first four-day week starting Monday is accepted. Other combinations throw
			// rather than return a different numbering.
			if (rule == CalendarWeekRule.FirstFourDayWeek && firstDayOfWeek == DayOfWeek.Monday)
			{
				return GetWeekOfYear(time);
			}
			else
			{
				throw new NotSupportedException("Metoden är inte ISO 8601-kompatibel");
			}
		}

		/// <summary>
		/// Gets the max week of the year as per Iso 8601
		/// </summary>
		/// <param name="year">The year to fetch</param>
		/// <returns>The maximum week of the specified year</returns>
		public int GetMaxWeekOfYear(int year)
		{
			DateTime LastDayOfTheYear = new DateTime(year, 12, 31);

			int retWeekNumber = -1;

			// December 31 can belong to week 1 of the next year, so this steps back until it
			// reaches 52 or 53.
			while ((retWeekNumber = GetWeekOfYear(LastDayOfTheYear)) < 52)
			{
				LastDayOfTheYear = LastDayOfTheYear.AddDays(-1);
			}

			return retWeekNumber;
		}

		/// <summary>
		/// Implementation of the ISO 8601 week number algorithm
		/// </summary>
		/// <param name="date">The date to examine</param>
		/// <returns>The week number of the specified date</returns>
		public int GetWeekOfYear(DateTime date)
		{
			DateTime firstDateOfThisDate = date.AddDays((double)(-date.Day + 1));

			// FirstOfMonthDate holds January 1 of the date's year.
			DateTime FirstOfMonthDate = firstDateOfThisDate.AddMonths(-date.Month + 1);

			DateTime lastDateOfTheYear = FirstOfMonthDate.AddYears(1).AddDays(-1);

			//W-table, "W part" of ISO 8601 week number
			int[] W = new int[]{6,7,8,9,10,4,5};

			// For example, January 1 on a Sunday gives W[0] = 6, so isoDiff is 6 and the week is
			// 0. That date then falls back to the previous year's last week.
			int isoDiff = (date.Subtract(FirstOfMonthDate).Days) + W[(int)FirstOfMonthDate.DayOfWeek];
			int weekNumber = isoDiff / 7;
			
			switch (weekNumber)
			{				
				case 0:
					return GetWeekOfYear(FirstOfMonthDate.AddDays(-1));
				case 53:
					// DayOfWeek counts Sunday as 0, so a year ending Sunday through Wednesday
					// gives week 1 instead of 53.
					if ((int)lastDateOfTheYear.DayOfWeek < 4)
						return 1;
					else
						return weekNumber;
				default:
					return weekNumber;
			}
		}
	}
}
