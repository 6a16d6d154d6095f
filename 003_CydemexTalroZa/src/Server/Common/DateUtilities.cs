/*
 * Converts dates between DateTime and text, and validates loosely typed date input for the server.
 * CydemexDateToStr and CydemexStrToDate format and parse with the current culture. CheckDate
 * expands short forms such as a bare day, a month-day pair or a two-digit year into a full date,
 * fills missing parts from a reference date or the clock, and throws CydemexServerException when
 * the result is not a valid date. GetYear, GetMonth and GetDay split a date string by running it
 * through CheckDate, which in turn uses them when its input is empty. The rest computes week
 * numbers, SQL range clamping, Swedish weekday names and Swedish holiday dates derived from Easter
 * Sunday, midsummer and All Saints.
 */
using System;

using Cydemex.TalroZa.Server.Common.Exceptions;

namespace Cydemex.TalroZa.Server.Common
{
	public class DateUtilities
	{
		public const string DATE_FORMAT = "yyyy-MM-dd";


		/// <summary>
		/// Both limits are truncated to midnight, so MaxSQLDate is the start of SQL Server's last
		/// representable day, not its final instant.
		/// </summary>
		public static DateTime MaxSQLDate { get { return System.Data.SqlTypes.SqlDateTime.MaxValue.Value.Date; } }
		public static DateTime MinSQLDate { get { return System.Data.SqlTypes.SqlDateTime.MinValue.Value.Date; } }

		public static string CydemexDateToStr(DateTime dtDate)
		{
			return CydemexDateToStr(dtDate, true);
		}

		/// <summary>
		/// Formats with the current culture's short date pattern, so the text varies with the
		/// thread culture, and CheckDate depends on it placing year, month and day at fixed
		/// offsets. With emptyIfZero, DateTime.MinValue gives an empty string instead of a
		/// formatted minimum date.
		/// </summary>
		public static string CydemexDateToStr(DateTime dtDate, bool emptyIfZero)
		{
			string s = "";
			if (dtDate > DateTime.MinValue || !emptyIfZero)
			{
				s = dtDate.ToShortDateString();
			}
			return s;
		}

		/// <summary>
		/// Null, empty or whitespace text yields DateTime.MinValue, the value this class treats as
		/// no date. Any other text goes to Convert.ToDateTime, which throws FormatException if it
		/// cannot be read under the current culture.
		/// </summary>
		public static DateTime CydemexStrToDate(string sDate)
		{
			if (sDate == null)
				sDate = string.Empty;

			DateTime date = DateTime.MinValue;

			if (sDate.Trim() != "")
			{
				date = Convert.ToDateTime(sDate);
			}

			return date;
		}

		/// <summary>
		/// Relies on ToString, so DBNull.Value becomes an empty string and thus DateTime.MinValue,
		/// while a null reference throws NullReferenceException.
		/// </summary>
		public static DateTime CydemexStrToDate(object sObject)
		{
			return CydemexStrToDate(sObject.ToString());
		}

		/// <summary>
		/// Adds a time value to the supplied datetime.
		/// </summary>
		/// <param name="OrigDateTime"></param>
		/// <param name="HourMinutes"></param>
		/// <returns></returns>
		public static DateTime AddHourMinutes(DateTime OrigDateTime, string HourMinutes)
		{
			try
			{
				// MinValue, empty text and exactly "00:00" return the input unchanged, keeping its
				// time of day. Other text, such as "00:00:00", is parsed and replaces the time.
				if (OrigDateTime == DateTime.MinValue) return OrigDateTime;
				if (HourMinutes == "") return OrigDateTime;
				if (HourMinutes == "00:00") return OrigDateTime;

				// TimeSpan.Parse reads "08:30" as eight and a half hours but a bare "8" as eight
				// days. Null or unreadable text throws, and the catch below returns the original
				// value.
				TimeSpan timeSpan = TimeSpan.Parse(HourMinutes);
				// The original time is dropped first: a value at 14:00 with "08:30" returns that
				// day at 08:30, not 22:30.
				return OrigDateTime.Date + timeSpan;
			}
			catch
			{
				return OrigDateTime;
			}
		}

		/// <summary>
		/// Converts datetime to valid range given by sql server.
		/// </summary>
		/// <param name="date"></param>
		/// <returns></returns>
		public static DateTime ConvertToValidSqlDateTimeRange(DateTime date)
		{
			// Clamps into SqlDateTime's range. Because MaxSQLDate is midnight, any time later on
			// the last SQL day is also pulled back to midnight.
			if (date < MinSQLDate)
				date = MinSQLDate;

			if (date > MaxSQLDate)
				date = MaxSQLDate;

			return date;
		}

		/// <summary>
		/// Kontrollerar att datumangivelsen är korrekt och konverterar till datatypen datum.
		/// Om inget referensdatum är angiet nyttjas dagens datum som referens.
		/// Om referensdatum är angivet tillämpas samma beräkningar mot referensdatumet.
		/// Funktionen Checkdate anväds av många Cydemex-system och alla som i nuläget förlitar sig på applikationslogik måste
		/// säkerställa sig på att rutin CheckDate fungerar enligt tidigare funktionalitet. 
		/// </summary>
		/// <param name="sDatum">Datumet som kontrolleras.</param>
		public static DateTime CheckDate(string sDatum)
		{
			// DateTime.MinValue means no reference date, so missing parts come from the current
			// date.
			return CheckDate(sDatum, DateTime.MinValue);
		}

		public static DateTime CheckDate(string sDatum, DateTime Referensdatum)
		{
			return CheckDateInternal(sDatum, Referensdatum, true);
		}

		/// <summary>
		/// Kontrollerar att datumangivelsen är korrekt och konverterar till datatypen datum.
		/// </summary>
		/// <param name="sDatum">Datumet som kontrolleras.</param>
		/// <param name="Referensdatum">Referensdatumet som nyttjas i kontrollen.</param>
		private static DateTime CheckDateInternal(string sDatum, DateTime Referensdatum, bool doThrow)
		{
			// Null is treated like empty input, which resolves to today or to the reference date
			// instead of failing.
			if (sDatum == null)
				sDatum = string.Empty;

			String Datum = sDatum;
			DateTime calcDate = DateTime.MinValue;
			String Year, Month, Day;

			try
			{
				if (!IsDate(Referensdatum))
					Referensdatum = DateTime.MinValue;

				if (Datum != "")
				{
					Year = "";
					Month = "";
					Day = "";

					// The length of the raw text picks the layout. Lengths not handled below leave
					// Year, Month and Day empty, giving "--", which fails the validity check
					// further down and throws. Text of 10 or 19 characters without a dot or dash
					// ends the same way.
					switch (Datum.Length)
					{
						case 0:
							Datum = "";
							break;
						case 1:
						case 2:
							// Day only, e.g. "7" or "07". With no reference date the current year
							// and month are used; with one, both branches below take their year
							// and month from the reference date. Non-digit text ends in the
							// invalid-date exception, either from Convert.ToInt32 or from the
							// final check.
							if (Referensdatum == DateTime.MinValue)
							{
								Year = DateTime.Now.Year.ToString("0000");
								Month = DateTime.Now.Month.ToString("00");
							}
							else
							{
								if (Convert.ToInt32(Datum) < (UInt16)Referensdatum.Day)
								{
									DateTime datum = new DateTime((UInt16)Referensdatum.Year, (UInt16)Referensdatum.Month, (UInt16)Referensdatum.Day);
									Year = datum.Year.ToString("0000");
									Month = datum.Month.ToString("00");
								}
								else
								{
									// These offsets assume the culture's short date text is laid
									// out as yyyy-MM-dd, taking characters 0 to 3 as the year and
									// 5 to 6 as the month.
									Year = CydemexDateToStr(Referensdatum).Substring(0, 4);
									Month = CydemexDateToStr(Referensdatum).Substring(5, 2);
								}
							}

							if (Datum.Length == 1)
								Day = "0" + Datum;
							else
								Day = Datum;
							break;

						// Four characters are either a year beginning with "20" or a month-day
						// pair mmdd.
						case 4:
							String sConv;
							if (Datum.Substring(0, 2) == "20")
							{
								Year = Datum;
								// With no reference date, CydemexDateToStr returns "" and
								// Substring throws, so a bare year needs a reference date.
								Month = CydemexDateToStr(Referensdatum).Substring(5, 2);
								Day = CydemexDateToStr(Referensdatum).Substring(8, 2);
							}
							else
							{
								// For mmdd with a reference date, the input is compared as text
								// with the reference's own mmdd. With reference month 3 and day 15
								// this gives "0315", so "0201" takes the reference date's year and
								// "0401" takes the current year. With no reference date the
								// current year is always used.
								UInt16 iMonth = (UInt16)Referensdatum.Month;
								UInt16 iDay = (UInt16)Referensdatum.Day;
								if (Referensdatum == DateTime.MinValue)
								{
									Year = DateTime.Now.Year.ToString("0000");
								}
								else
								{
									if (iMonth < 10)
										sConv = "0" + iMonth.ToString();
									else
										sConv = iMonth.ToString();

									if (iDay < 10)
										sConv = sConv + "0" + iDay.ToString();
									else
										sConv = sConv + iDay.ToString();

									if (Datum.CompareTo(sConv) < 0)
									{
										UInt16 iYear;
										if (iMonth < 12)
										{
											iYear = (UInt16)Referensdatum.AddMonths(1).Year;
										}
										else
										{
											iYear = (UInt16)Referensdatum.Year;
										}

										Year = iYear.ToString("0000");
									}
									else Year = DateTime.Now.Year.ToString("0000");
								}

								Month = Datum.Substring(0, 2);
								Day = Datum.Substring(2, 2);
							}
							break;

						// yymmdd: the century is the first two digits of the current year, so
						// "991231" becomes "2099-12-31" while the clock is in a 20xx year.
						case 6:
							Year = Datum.Substring(0, 2);
							Month = Datum.Substring(2, 2);
							Day = Datum.Substring(4, 2);
							Year = DateTime.Now.Year.ToString().Substring(0, 2) + Year;
							break;

						// Eight characters with a dot or dash after the first position are read as
						// yy-mm-dd or yy.mm.dd, using the same century rule; otherwise they are
						// read as yyyymmdd. The separator positions are skipped, not checked.
						case 8:
							if (Datum.IndexOf(".") > 0 || Datum.IndexOf("-") > 0)
							{
								Year = Datum.Substring(0, 2);
								Month = Datum.Substring(3, 2);
								Day = Datum.Substring(6, 2);
								Year = DateTime.Now.Year.ToString().Substring(0, 2) + Year;
							}
							else
							{
								Year = Datum.Substring(0, 4);
								Month = Datum.Substring(4, 2);
								Day = Datum.Substring(6, 2);
							}
							break;

						// yyyy-mm-dd or yyyy.mm.dd. Without a dot or dash the parts stay empty and
						// the input is rejected.
						case 10:
							if (Datum.IndexOf(".") > 0 || Datum.IndexOf("-") > 0)
							{
								Year = Datum.Substring(0, 4);
								Month = Datum.Substring(5, 2);
								Day = Datum.Substring(8, 2);
							}
							break;

						// A 19-character date and time such as "yyyy-MM-dd HH:mm:ss". Only the
						// date part is kept, so the time is discarded.
						case 19:
							if (Datum.IndexOf(".") > 0 || Datum.IndexOf("-") > 0)
							{
								Year = Datum.Substring(0, 4);
								Month = Datum.Substring(5, 2);
								Day = Datum.Substring(8, 2);
							}
							break;
					}

					// The rebuilt text, not the raw input, is what gets validated and parsed
					// below.
					Datum = Year + "-" + Month + "-" + Day;
				}
				else
				{
					// Empty input resolves to today or to the reference date. Its parts come from
					// GetYear, GetMonth and GetDay, which call CheckDate again on this non-empty
					// text, so the recursion stops after one level.
					if (Referensdatum == DateTime.MinValue)
						Datum = CydemexDateToStr(DateTime.Today);
					else
						Datum = CydemexDateToStr(Referensdatum);

					Year = GetYear(Datum);
					Month = GetMonth(Datum);
					Day = GetDay(Datum);
				}
			}
			catch
			{
				// Any failure while slicing the text, such as a Substring past the end or a
				// non-numeric day, is reported as the same invalid-date exception.
				throw new CydemexServerException("0¤#¤CheckDate¤#¤Ogiltigt datum angivet.¤#¤Ange datum enligt något av följande format: åå-mm-dd, ååmmdd, åååå-mm-dd eller ååååmmdd. Angivelse kan också göras genom att endast ange dd eller mmdd systemet förutsätter då århundrade, månad respektive århundrade. Som avskiljare kan även punkt användas.¤@¤");
			}

			// IsDate parses with Convert.ToDateTime under the current culture, so a month of 13 or
			// a day 31 in a 30-day month rejects the input here.
			if (IsDate(Year + "-" + Month + "-" + Day))
				calcDate = CydemexStrToDate(Datum);
			else
				throw new CydemexServerException("0¤#¤CheckDate¤#¤Ogiltigt datum angivet.¤#¤Ange datum enligt något av följande format: åå-mm-dd, ååmmdd, åååå-mm-dd eller ååååmmdd. Angivelse kan också göras genom att endast ange dd eller mmdd systemet förutsätter då århundrade, månad respektive århundrade. Som avskiljare kan även punkt användas.¤@¤");

			return calcDate;
		}

		/// <summary>
		/// Sets ok to true first and to false only when parsing fails, and still rethrows, so
		/// callers get both the flag and the exception.
		/// </summary>
		public static DateTime CheckDate(string sDatum, DateTime Referensdatum, ref bool ok)
		{
			if (sDatum == null)
				sDatum = string.Empty;

			DateTime retval = DateTime.MinValue;
			ok = true;

			try
			{
				retval = CheckDate(sDatum, Referensdatum);
			}
			catch (Exception ex)
			{
				ok = false;
				throw ex;
			}

			return retval;
		}

		/// <summary>
		/// Parses with no reference date, so day-only input uses the current month. Any failure
		/// becomes a CydemexServerException with no message. The year is not zero-padded, unlike
		/// the results of GetMonth and GetDay.
		/// </summary>
		public static string GetYear(string sDate)
		{
			if (sDate == null)
				sDate = string.Empty;

			System.DateTime dDate;
			string sRetval = System.String.Empty;
			try
			{
				dDate = CheckDate(sDate);
				sRetval = dDate.Year.ToString();
			}
			catch
			{
				throw new CydemexServerException();
			}
			return sRetval;
		}

		/// <summary>
		/// Returns the month as two digits, so 3 becomes "03".
		/// </summary>
		public static string GetMonth(string sDate)
		{
			if (sDate == null)
				sDate = string.Empty;

			System.DateTime dDate;
			int iMonth;
			string sRetval = System.String.Empty;
			try
			{
				dDate = CheckDate(sDate);
				iMonth = dDate.Month;
				if (iMonth < 10)
					sRetval = "0" + iMonth.ToString();
				else
					sRetval = iMonth.ToString();
			}
			catch
			{
				throw new CydemexServerException();
			}
			return sRetval;
		}

		public static string GetDay(string sDate)
		{
			if (sDate == null)
				sDate = string.Empty;

			System.DateTime dDate;
			int iDay;
			string sRetval = System.String.Empty;
			try
			{
				dDate = CheckDate(sDate);
				iDay = dDate.Day;
				if (iDay < 10)
					sRetval = "0" + iDay.ToString();
				else
					sRetval = iDay.ToString();
			}
			catch
			{
				throw new CydemexServerException();
			}
			return sRetval;
		}

		public static DateTime GetFirstDateOfMonth(DateTime dtDate)
		{
			return new DateTime(dtDate.Year, dtDate.Month, 1);
		}

		public static DateTime GetLastDateOfMonth(DateTime dtDate)
		{
			return new DateTime(dtDate.Year, dtDate.Month, DateTime.DaysInMonth(dtDate.Year, dtDate.Month), 0, 0, 0, 0);
		}

		/// <summary>
		/// Year is both input and output; the incoming Month and Day are ignored. Starting from 1
		/// July, well clear of the year boundary, it finds that date's week under the
		/// first-four-day-week, Monday-first rule. It then moves by the week difference and steps
		/// back to Monday, so week 1 can yield a Monday in the previous December.
		/// </summary>
		public static void GetFirstDateOfWeek(int Week, ref int Year, ref int Month, ref int Day)
		{
			System.Globalization.GregorianCalendar myCalendar = new System.Globalization.GregorianCalendar();
			DateTime TargetDate = new DateTime(Year, 7, 1);
			int startWeek = myCalendar.GetWeekOfYear(TargetDate, System.Globalization.CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday);
			TargetDate = myCalendar.AddWeeks(TargetDate, Week - startWeek);
			while (TargetDate.DayOfWeek != System.DayOfWeek.Monday)
			{
				TargetDate = myCalendar.AddDays(TargetDate, -1);
			}
			Year = TargetDate.Year;
			Month = TargetDate.Month;
			Day = TargetDate.Day;
		}

		/// <summary>
		/// Uses the same week rule as GetFirstDateOfWeek.
		/// </summary>
		public static int WeekOfYear(int Year, int Month, int Day)
		{
			System.Globalization.GregorianCalendar myCalendar = new System.Globalization.GregorianCalendar();
			return myCalendar.GetWeekOfYear(new DateTime(Year, Month, Day), System.Globalization.CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday);
		}

		/// <summary>
		/// Parses the trimmed text with Convert.ToDateTime under the current culture. Null is
		/// treated as empty, which fails and returns false.
		/// </summary>
		public static bool IsDate(string sDate)
		{
			if (sDate == null)
				sDate = string.Empty;

			bool bRetVal = false;
			try
			{
				Convert.ToDateTime(sDate.Trim());
				bRetVal = true;
			}
			catch
			{
				bRetVal = false;
			}
			return bRetVal;
		}

		/// <summary>
		/// Returns true when the value can be formatted with ToString without throwing.
		/// </summary>
		public static bool IsDate(DateTime dtDate)
		{
			bool bRetVal = false;
			try
			{
				DateTime ignored = dtDate;
				string r = ignored.ToString();
				bRetVal = true;
			}
			catch
			{
				bRetVal = false;
			}
			return bRetVal;
		}

		/// <summary>
		/// Numbers the days from Sunday as 1 to Saturday as 7, unlike the DayOfWeek enum, which
		/// starts Sunday at 0.
		/// </summary>
		public static int DayOfWeekIndex(DateTime date)
		{
			switch (date.DayOfWeek)
			{
				case System.DayOfWeek.Sunday: return 1;
				case System.DayOfWeek.Monday: return 2;
				case System.DayOfWeek.Tuesday: return 3;
				case System.DayOfWeek.Wednesday: return 4;
				case System.DayOfWeek.Thursday: return 5;
				case System.DayOfWeek.Friday: return 6;
				case System.DayOfWeek.Saturday: return 7;
				default: throw new ArgumentException();
			}
		}
		/// <summary>
		/// Returns 0 when To is not after From. Otherwise it returns the total days rounded by
		/// Convert.ToInt32, which rounds halves to even, so 1.5 days gives 2 and 2.5 days also
		/// gives 2.
		/// </summary>
		public static int DaysBetween(DateTime From, DateTime To)
		{
			if (From >= To)
				return 0;
			else
				return Convert.ToInt32((To - From).TotalDays);
		}

		/// <summary>
		/// Compares calendar days and ignores the time. DateTime.MinValue on either side means no
		/// date and gives false, even when both are MinValue.
		/// </summary>
		public static bool SameDate(DateTime Date1, DateTime Date2)
		{
			bool bRetVal = false;

			if (Date1 == DateTime.MinValue)
				return false;
			if (Date2 == DateTime.MinValue)
				return false;

			if (Date1.Year == Date2.Year && Date1.Month == Date2.Month && Date1.Day == Date2.Day)
				bRetVal = true;
			else
				bRetVal = false;
			return bRetVal;
		}

		/// <summary>
		/// Returns the Swedish weekday name; the switch covers every DayOfWeek value.
		/// </summary>
		public static string DayOfWeek(DateTime Datum)
		{
			string sRetVal = string.Empty;

			System.Globalization.GregorianCalendar gc = new System.Globalization.GregorianCalendar();
			System.DayOfWeek day = gc.GetDayOfWeek(Datum);

			switch (day)
			{
				case System.DayOfWeek.Sunday:
					sRetVal = "Söndag";
					break;

				case System.DayOfWeek.Monday:
					sRetVal = "Måndag";
					break;

				case System.DayOfWeek.Tuesday:
					sRetVal = "Tisdag";
					break;

				case System.DayOfWeek.Wednesday:
					sRetVal = "Onsdag";
					break;

				case System.DayOfWeek.Thursday:
					sRetVal = "Torsdag";
					break;

				case System.DayOfWeek.Friday:
					sRetVal = "Fredag";
					break;

				case System.DayOfWeek.Saturday:
					sRetVal = "Lördag";
					break;
			}
			return sRetVal;
		}

		/// <summary>
		/// Names, in Swedish, the holiday or the neighbouring day that the given date falls on, or
		/// returns an empty string. The three anchor days are computed for the date's own year. The
		/// time of day is stripped so that a date carrying a time still matches.
		/// </summary>
		public static string EasterComput(DateTime datum)
		{
			DateTime EasterSunday = EasterSundayComput(datum.Year);
			DateTime MidsummerFriday = MidsummerFridayComput(datum.Year);
			DateTime AllSaintsDaySat = AllSaintsDaySatComput(datum.Year);

			datum = datum.Date;

			if (datum.Equals(EasterSunday.AddDays(-3)))
				return "Skärtorsdag";
			else if (datum.Equals(EasterSunday.AddDays(-2)))
				return "Långfredag";
			else if (datum.Equals(EasterSunday.AddDays(-1)))
				return "Påskafton";
			else if (datum.Equals(EasterSunday))
				return "Påskdagen";
			else if (datum.Equals(EasterSunday.AddDays(1)))
				return "Annandag påsk";
			else if (datum.Equals(EasterSunday.AddDays(2)))
				return "Dag efter Annandag påsk";
			else if (datum.Equals(EasterSunday.AddDays(47)))
				return "Dag före Pingstafton";
			else if (datum.Equals(EasterSunday.AddDays(48)))
				return "Pingstafton";
			else if (datum.Equals(EasterSunday.AddDays(49)))
				return "Pingstdagen";
			else if (datum.Equals(EasterSunday.AddDays(50)))
				return "Annandag Pingst";
			else if (datum.Equals(EasterSunday.AddDays(38)))
				return "Dag före Kristi Himmelfärds dag";
			else if (datum.Equals(EasterSunday.AddDays(39)))
				return "Kristi Himmelfärds dag";
			else if (datum.Equals(EasterSunday.AddDays(40)))
				return "Dag efter Kristi Himmelfärds dag";
			else if (datum.Equals(MidsummerFriday.AddDays(-1)))
				return "Dag före Midsommarafton";
			else if (datum.Equals(MidsummerFriday))
				return "Midsommarafton";
			else if (datum.Equals(MidsummerFriday.AddDays(1)))
				return "Midsommardagen";
			else if (datum.Equals(MidsummerFriday.AddDays(2)))
				return "Dag efter Midsommardagen";
			else if (datum.Equals(AllSaintsDaySat.AddDays(-1)))
				return "Dag före Alla helgons dag";
			else if (datum.Equals(AllSaintsDaySat))
				return "Alla helgons dag";
			else if (datum.Equals(AllSaintsDaySat.AddDays(1)))
				return "Dag efter Alla helgons dag";
			else
				return string.Empty;
		}

		/// <summary>
		/// Beräknar datum för givet årtal och namngiven helgdag.
		/// </summary>
		/// <param name="helgdag">Helgdagens namn</param>
		/// <param name="year">Årtal (2012)</param>
		/// <returns>Datum för helgdagen</returns>
		public static DateTime EasterComput(string helgdag, int year)
		{
			DateTime EasterSunday = EasterSundayComput(year);
			DateTime MidsummerFriday = MidsummerFridayComput(year);
			DateTime AllSaintsDaySat = AllSaintsDaySatComput(year);

			// Inverse of the other overload. The name is lowercased with the current culture, so
			// matching ignores case. An unknown name throws ArgumentException, and a null name
			// throws NullReferenceException.
			switch (helgdag.ToLower())
			{
				//easter sunday and related
				case "skärtorsdag": return EasterSunday.AddDays(-3);
				case "långfredag": return EasterSunday.AddDays(-2);
				case "påskafton": return EasterSunday.AddDays(-1);
				case "påskdagen": return EasterSunday;
				case "annandag påsk": return EasterSunday.AddDays(1);
				case "dag efter annandag påsk": return EasterSunday.AddDays(2);
				// Pentecost is Easter Sunday plus 49 days and Ascension Day is Easter Sunday plus
				// 39, with the named neighbour days one step to either side.
				case "dag före pingstafton": return EasterSunday.AddDays(47);
				case "pingstafton": return EasterSunday.AddDays(48);
				case "pingstdagen": return EasterSunday.AddDays(49);
				case "annandag pingst": return EasterSunday.AddDays(50);
				case "dag före kristi himmelfärds dag": return EasterSunday.AddDays(38);
				case "kristi himmelfärds dag": return EasterSunday.AddDays(39);
				case "dag efter kristi himmelfärds dag": return EasterSunday.AddDays(40);
				//midsommar and related
				case "dag före midsommarafton": return MidsummerFriday.AddDays(-1);
				case "midsommarafton": return MidsummerFriday;
				case "midsommardagen": return MidsummerFriday.AddDays(1);
				case "dag efter midsommardagen": return MidsummerFriday.AddDays(2);
				//all saitns and related
				case "dag före alla helgons dag": return AllSaintsDaySat.AddDays(-1);
				case "alla helgons dag": return AllSaintsDaySat;
				case "dag efter alla helgons dag": return AllSaintsDaySat.AddDays(1);
				default: throw new ArgumentException(String.Format("'{0}' är ingen giltig helgdag.", helgdag));
			}
		}

		/// <summary>
		/// Finds the Saturday falling between 31 October and 6 November. Seven consecutive days
		/// always contain one Saturday, so MinValue is never returned.
		/// </summary>
		private static DateTime AllSaintsDaySatComput(int year)
		{
			DateTime result = DateTime.MinValue;
			DateTime tempDate = new DateTime(year, 10, 31);

			for (int i = 0; i < 7; ++i)
			{
				if (tempDate.AddDays(i).DayOfWeek.ToString() == "Saturday")
				{
					result = tempDate.AddDays(i);
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Finds the Saturday between 20 and 26 June and returns the Friday before it, which
		/// therefore falls between 19 and 25 June.
		/// </summary>
		private static DateTime MidsummerFridayComput(int year)
		{
			DateTime result = DateTime.MinValue;
			DateTime tempDate = new DateTime(year, 6, 20);

			for (int i = 0; i < 7; ++i)
			{
				if (tempDate.AddDays(i).DayOfWeek.ToString() == "Saturday")
				{
					result = tempDate.AddDays(i - 1);
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Computes Gregorian Easter Sunday with integer arithmetic only. All divisions are on ints
		/// and already truncate, so Convert.ToInt32 leaves the values unchanged.
		/// </summary>
		private static DateTime EasterSundayComput(int year)
		{
			int a = year % 19;
			int b = Convert.ToInt32(year / 100);
			int c = year % 100;
			int d = Convert.ToInt32(b / 4);
			int e = b % 4;
			int f = Convert.ToInt32((b + 8) / 25);
			int g = Convert.ToInt32((b - f + 1) / 3);
			int h = (19 * a + b - d - g + 15) % 30;
			int i = Convert.ToInt32(c / 4);
			int k = c % 4;
			int l = (32 + 2 * e + 2 * i - h - k) % 7;
			int m = Convert.ToInt32((a + 11 * h + 22 * l) / 451);
			int res;
			// The sum h + l - 7m + 114 encodes month and day together: dividing by 31 gives the
			// month, and the remainder plus one gives the day. For example, 124 gives month 4, day
			// 1.
			int month = Convert.ToInt32((h + l - 7 * m + 114) / 31);
			res = ((h + l - 7 * m + 114) % 31);
			int day = Convert.ToInt32(res + 1);

			DateTime Easter = new DateTime(year, month, day);

			return Easter;
		}
	}
}
