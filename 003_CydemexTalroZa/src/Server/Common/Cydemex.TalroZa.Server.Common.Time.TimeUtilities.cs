/*
 * Parses, validates and formats clock times and durations held as strings, TimeSpan, DateTime,
 * decimal hours or signed minute indexes, and classifies how a point or range lies against a
 * period. The string parsers fail in different ways. CydemexStrToTimeSpan and
 * HourMinutesToTimeSpan fall back to TimeSpan.Zero, while CydemexStrToTime,
 * HourMinutesToTimeSpanWithException, CheckTime and CheckTime24 can throw. CheckTime first turns
 * loose input such as "915" or "9.15" into "h:m", checks it with IsTime and then hands it to
 * CydemexStrToTime; for empty input it reads the current time through Hour and Minute, which call
 * CheckTime again. TimeToIndex, IndexToTime, IndexToDateTime and DateTimeToIndex convert between
 * clock strings, DateTimes and minute counts.
 */
using System;
using Cydemex.TalroZa.Server.Common.Exceptions;

namespace Cydemex.TalroZa.Server.Common
{
    /// <summary>
    /// Summary description for TimeUtilities.
    /// </summary>
    public class TimeUtilities
    {
        public const String DygnStartResa = "06:00:00";

        public const String DygnSlutResa = "23:59:00";

        public const String Frukost = "08:00";
        public const String Lunch = "12:00";
        public const String Middag = "18:00";

        public const String DygnStart = "00:00:00";
        /// <summary>
        /// "24:00:00" has an hour outside the 0–23 range that CheckTime accepts; CheckTime24 is the
        /// routine here that turns an hour of 24 into 23:59.
        /// </summary>
        public const String DygnSlut = "24:00:00";

        #region [ CydemexTimeSpanToStr ] : converts TimeSpan to string

        /// <summary>
        /// Formats with TimeSpan's default constant format, so 1 h 30 min gives "01:30:00" and 1
        /// day 2 h gives "1.02:00:00". A zero span gives "" only when emptyIfZero is true,
        /// otherwise "00:00:00".
        /// </summary>
        public static String CydemexTimeSpanToStr(TimeSpan dtTime, Boolean emptyIfZero)
        {
            if (dtTime != TimeSpan.Zero || !emptyIfZero)
            {
                return dtTime.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Defaults emptyIfZero to true, so TimeSpan.Zero comes back as an empty string.
        /// </summary>
        public static String CydemexTimeSpanToStr(TimeSpan dtTime)
        {
            return CydemexTimeSpanToStr(dtTime, true);
        }

        #endregion

        #region [ CydemexTimeToStr ] : converts DateTime to string

        /// <summary>
        /// Only the time of day is formatted and the date is dropped, so midnight counts as zero
        /// and gives "" when emptyIfZero is true.
        /// </summary>
        public static String CydemexTimeToStr(DateTime dtTime, Boolean emptyIfZero)
        {
            return CydemexTimeSpanToStr(dtTime.TimeOfDay, emptyIfZero);
        }

        public static String CydemexTimeToStr(DateTime dtTime)
        {
            return CydemexTimeToStr(dtTime, true);
        }

        #endregion

        #region CydemexStrToDoubleTimeRemovePrecision

        /// <summary>
        /// Returns the same value as CydemexStrToDoubleTime.
        /// </summary>
        public static Double CydemexStrToDoubleTimeRemovePrecision(String tid)
        {
            return (Double)CydemexStrToDoubleTime(tid);
        }

        #endregion

        #region CydemexStrToDoubleTime

        /// <summary>
        /// Returns the total hours of the parsed span with the fractional part kept: "1:30" gives
        /// 1.5 and "-0:45" gives -0.75. Unparsable input gives 0 because CydemexStrToTimeSpan falls
        /// back to TimeSpan.Zero.
        /// </summary>
        public static Double CydemexStrToDoubleTime(String tid)
        {
            return CydemexStrToTimeSpan(tid).TotalHours;
        }

        #endregion

        #region [ CydemexStrToTimeSpan ] : correct string to TimeSpan conversion

        /// <summary>
        /// Lenient parser that accepts an optional leading minus, an optional day part before a
        /// dot, "h:m" or "h:m:s", and a fraction after the seconds. Seconds over 59 carry into
        /// minutes, minutes over 59 into hours, and hours over 23 into days. Any failed check or
        /// exception gives TimeSpan.Zero instead of throwing. Example: "-1:90:75.123" loses its
        /// sign; 75 s becomes 1 min 15 s and 91 min becomes 1 h 31 min; "0.2:31:15.123" is then
        /// parsed and negated to -02:31:15.1230000.
        /// </summary>
        public static TimeSpan CydemexStrToTimeSpan(string sTime)
        {
            if (sTime == null)
                sTime = string.Empty;

            // Null and whitespace-only input skip parsing and reach the final return of
            // TimeSpan.Zero.
            if (sTime.Trim() != string.Empty)
            {
                try
                {
                    sTime = sTime.Trim();

                    TimeSpan ts, fract;
                    Boolean isNegative = false;
                    ts = TimeSpan.Zero; fract = TimeSpan.Zero;

                    int perIndex, colIndex, minusIndex;

                    int days = 0;
                    int hours = 0;
                    int min = 0;
                    int sec = 0;
                    string fractStr = "0";

                    perIndex = sTime.IndexOf('.'); //formats like "3.2:00"
                    colIndex = sTime.IndexOf(':'); //common time format "HH:mm:ss.fffffff"
                    // Without a colon the whole string goes to TimeSpan.TryParse, where a bare
                    // integer means days, so "5" gives 5 days.
                    if (colIndex == -1) //format is not "xx:xx"
                    {
                        if (TimeSpan.TryParse(sTime, out ts))
                            return ts;
                        else
                            return TimeSpan.Zero;
                    }

                    // A minus anywhere other than the first character, as in "1:-30", makes the
                    // whole input invalid.
                    minusIndex = sTime.LastIndexOf('-'); //TryParse handles only for leading negative sign.
                    if (minusIndex > 0)
                        return TimeSpan.Zero;

                    if (minusIndex == 0)
                    {
                        isNegative = true;
                        // Removing the sign shifts every position by one, so the dot and colon
                        // indexes are read again.
                        sTime = sTime.Substring(1); //remove negative sign

                        perIndex = sTime.IndexOf('.');
                        colIndex = sTime.IndexOf(':');
                    }

                    //part before dot refers to as days
                    string sTsTime, sFractTime;

                    // A dot before the first colon marks a day prefix. In "3.2:00", "3" parses as
                    // 3 days into fract and "2:00" goes on as the clock part. A dot after the
                    // colon is a seconds fraction and is handled below.
                    if (perIndex > -1 && perIndex < colIndex)
                    {
                        sTsTime = sTime.Substring(0, perIndex);
                        sFractTime = sTime.Substring(perIndex + 1);
                        if (!TimeSpan.TryParse(sTsTime, out fract))
                            return TimeSpan.Zero;

                        //now remove day data from sTime
                        sTime = sFractTime;

                        // The positions are read again because the day prefix has been cut off.
                        perIndex = sTime.IndexOf('.');
                        colIndex = sTime.IndexOf(':');
                    }

                    int parsed;

                    //now handle part that represents fractional seconds of form "HH:mm:ss.fffffff"
                    if (perIndex > -1)
                    {
                        fractStr = sTime.Substring(perIndex + 1);
                        if (!int.TryParse(fractStr, out parsed))
                            return TimeSpan.Zero;

                        // TimeSpan parsing accepts at most seven fractional digits (100 ns ticks),
                        // so longer fractions are cut to seven before the rebuilt string is
                        // parsed.
                        if (fractStr.Length > 7) //discard milisecond precision if it is too precise (e.g. > 0.00000001 sec)
                            fractStr = fractStr.Substring(0, 7);

                        sTime = sTime.Substring(0, perIndex); //remove fraction portion
                    }

                    // At least one colon remains here, so candidates has two or more parts. Four
                    // or more parts, as in "1:2:3:4", fall to the else branch and give zero.
                    string[] candidates = sTime.Split(':');

                    if (!int.TryParse(candidates[0], out hours))
                        return TimeSpan.Zero;
                    if (!int.TryParse(candidates[1], out min))
                        return TimeSpan.Zero;

                    int cLen = candidates.Length;

                    if (cLen == 3) //we also have seconds
                    {
                        if (!int.TryParse(candidates[2], out sec))
                            return TimeSpan.Zero;

                        if (sec > 59)
                        {
                            min += sec / 60;
                            sec %= 60;
                        }
                    }

                    if (cLen == 2 || cLen == 3)
                    {
                        if (min > 59)
                        {
                            hours += min / 60;
                            min %= 60;
                        }

                        // Example: "30:15" gives 1 day and 6 h. days starts at 0, so this line is
                        // the only place it gets a value.
                        if (hours > 23)
                        {
                            days = hours / 24;
                            hours %= 24;
                        }
                    }
                    else
                    {
                        return TimeSpan.Zero;
                    }

                    // Rebuilds the value as "d.h:m:s.f" with every field in range so
                    // TimeSpan.TryParse accepts it. The day prefix is added afterwards, and the
                    // sign is applied to the total.
                    sTime = days.ToString() + "." + hours.ToString() + ":" + min.ToString() + ":" + sec.ToString() + "." + fractStr;

                    if (TimeSpan.TryParse(sTime, out ts))
                    {
                        if (isNegative)
                            return -(ts + fract);
                        else
                            return (ts + fract);
                    }
                }
                catch
                {

                }
            }
            //problem return 0
            return TimeSpan.Zero;
        }

        #endregion

        /// <summary>
        /// Keeps only the hour and minute on DateTime.MinValue; days, seconds and fractions are
        /// dropped. Unlike CydemexStrToTimeSpan, this throws on input that cannot be parsed.
        /// </summary>
        public static DateTime CydemexStrToTime(string sTime)
        {
            if (sTime == null)
                sTime = string.Empty;

            DateTime dtTime = DateTime.MinValue;

            // Empty or whitespace-only input returns DateTime.MinValue unchanged, which is
            // midnight on the minimum date.
            if (sTime.Trim() != "")
            {
                #region Steg 2 - Klockslag

                // TimeSpan.Parse throws FormatException or OverflowException on bad input. Only
                // the Hours and Minutes components are used, so "1.02:30:45" gives 02:30.
                TimeSpan TempTime = TimeSpan.Parse(sTime);
                dtTime = dtTime.AddHours(TempTime.Hours);
                dtTime = dtTime.AddMinutes(TempTime.Minutes);

                #endregion
            }

            return dtTime;
        }

        #region CydemexTimeToHourMinute

        /// <summary>
        /// Converts decimal hours to "hh:mm" through TimeSpanToHourMinutes, so 2.5 gives "02:30"
        /// and 26.25 gives "26:15".
        /// </summary>
        public static string CydemexTimeToHourMinute(double tid)
        {
            TimeSpan t = TimeSpan.FromHours(tid);
            return TimeSpanToHourMinutes(t);
        }

        /// <summary>
        /// Formats the time of day with seconds (emptyIfZero is false, so midnight is not empty)
        /// and keeps the first five characters, so 14:30:15 gives "14:30".
        /// </summary>
        public static string CydemexTimeToHourMinute(DateTime dtTime)
        {
            return CydemexTimeToHourMinute(CydemexTimeToStr(dtTime, false));
        }

        /// <summary>
        /// Strings of five or more characters are cut to five ("14:30:00" gives "14:30"). Strings
        /// of two to four characters get ":00" appended ("14" gives "14:00"). Shorter strings are
        /// returned unchanged, and null becomes empty.
        /// </summary>
        public static string CydemexTimeToHourMinute(string sTime)
        {
            if (sTime == null)
                sTime = string.Empty;

            if (sTime.Length >= 5)
                return sTime.Substring(0, 5);
            if (sTime.Length >= 2)
                return sTime + ":00";
            return sTime;
        }

        #endregion CydemexTimeToHourMinute

        /// <summary>
        /// Inverse of TimeToIndex. A non-negative index is minutes from midnight, formatted by
        /// TimeSpan as "hh:mm:ss", or "d.hh:mm:ss" from 1440 on. A negative index counts back from
        /// the end of the day: -1050 gives 1440 - 1050 = 390, which is "06:30:00". The value -1 is
        /// special-cased to "23:59", which has no seconds.
        /// </summary>
        public static string IndexToTime(int Index)
        {
            string time = string.Empty;

            if (Index < 0)
            {
                if (Index == -1)
                {
                    time = "23:59";
                }
                else
                {
                    // Dropping the sign character from the string leaves the absolute value.
                    string str = Index.ToString();
                    Index = 1440 - System.Convert.ToInt32(str.Substring(1));
                }
            }

            if (time != "23:59")
            {
                time = TimeSpan.FromMinutes(Index).ToString();
            }

            return time;
        }

        /// <summary>
        /// Reads the two digits before the first colon as hours and the two after it as minutes.
        /// The input therefore needs at least two characters on each side of a colon; "6:30" or a
        /// missing colon makes Substring throw. "0", empty and null give 0. With DygnsBryt the
        /// result is minutes minus 1440, a negative index counted back from the end of the day:
        /// "06:30" gives 390 - 1440 = -1050, and "23:59" gives -1, which IndexToTime maps back.
        /// </summary>
        public static int TimeToIndex(string Klockslag, bool DygnsBryt)
        {
            if (Klockslag == null)
                Klockslag = string.Empty;

            int rtn = 0;

            if (Klockslag == "0" || Klockslag == "")
            {
                rtn = 0;
            }
            else
            {
                int time1, tid2;
                int indexKolon = Klockslag.IndexOf(":");

                time1 = System.Convert.ToInt32(Klockslag.Substring(indexKolon - 2, 2));
                tid2 = System.Convert.ToInt32(Klockslag.Substring(indexKolon + 1, 2));

                if (DygnsBryt)
                {
                    int space;
                    int ovrigt;

                    // Subtracting twice a value negates it, so these steps compute -(1440 -
                    // minutes), which is minutes - 1440.
                    space = (time1 * 60) + tid2;
                    space = space - (space * 2);
                    ovrigt = space + 1440;
                    rtn = ovrigt - (ovrigt * 2);
                }
                else
                {
                    rtn = (time1 * 60) + tid2;
                }
            }

            return rtn;
        }

        /// <summary>
        /// Adds Index minutes to Referens; a negative index moves the result earlier.
        /// </summary>
        public static DateTime IndexToDateTime(int Index, DateTime Referens)
        {
            DateTime rtn = DateTime.MinValue;
            rtn = Referens.AddMinutes(Index);
            return rtn;
        }

        /// <summary>
        /// Returns the whole minutes from Referens to Tid, rounded down, so a Tid 30 seconds before
        /// Referens gives -1 and one 30 seconds after gives 0. Convert.ToInt32 throws
        /// OverflowException outside the int range.
        /// </summary>
        public static int DateTimeToIndex(DateTime Tid, DateTime Referens)
        {
            int rtn = 0;

            if (Tid < Referens)
            {
                rtn = System.Convert.ToInt32(Math.Floor((-(Referens - Tid)).TotalMinutes));
            }
            else
            {
                rtn = System.Convert.ToInt32(Math.Floor((Tid - Referens).TotalMinutes));
            }

            return rtn;
        }

        #region TimeSpanToHourMinutes

        /// <summary>
        /// The hour part is the absolute whole total hours padded to at least two digits, so spans
        /// of a day or more are not wrapped: 1 day 2 h 5 min gives "26:05". The minute part is the
        /// minutes component. A negative span gets a leading minus, so -90 min gives "-01:30".
        /// </summary>
        public static String TimeSpanToHourMinutes(TimeSpan t)
        {
            double totalHours = t.TotalHours;
            double minutes = t.Minutes;

            String hours, sMinutes;
            hours = String.Empty; sMinutes = String.Empty;

            if (System.Math.Abs(totalHours) < 10)
            {
                int h = (int)System.Math.Abs(totalHours);
                hours = "0" + h.ToString();
            }
            else
            {
                hours = ((int)System.Math.Abs(totalHours)).ToString();
            }

            if (System.Math.Abs(minutes) < 10)
            {
                sMinutes = "0" + System.Math.Abs(minutes).ToString();
            }
            else
            {
                sMinutes = System.Math.Abs(minutes).ToString();
            }

            if (t.TotalMinutes < 0)
                return "-" + hours + ":" + sMinutes;

            return hours + ":" + sMinutes;
        }

        #endregion

        #region HourMinutesToTimeSpan
        /// <summary>
        /// Same parsing as HourMinutesToTimeSpanWithException, but any exception, including one
        /// from null input, gives TimeSpan.Zero.
        /// </summary>
        public static TimeSpan HourMinutesToTimeSpan(string tid)
        {
            try
            {
                return HourMinutesToTimeSpanWithException(tid);
            }
            catch (System.Exception)
            {
                return TimeSpan.Zero;
            }
        }

        public static TimeSpan HourMinutesToTimeSpanWithException(string tid)
        {
            //xx:xx
            TimeSpan Result = new TimeSpan();

            if (tid.IndexOf(":") > 0)
            {
                if (!TimeSpan.TryParse(tid, out Result))
                {
                    string[] tidArr = tid.Split(new char[] { ':' });
                    int hours = System.Convert.ToInt32(tidArr[0]);
                    int minutes = System.Convert.ToInt32(tidArr[1]);

                    // Minutes take the sign of the hours, so "-30:15" gives -30 h 15 min and not
                    // -29 h 45 min.
                    if (hours < 0)
                        minutes = -minutes;

                    Result = Result.Add(TimeSpan.FromHours(hours));
                    Result = Result.Add(TimeSpan.FromMinutes(minutes));
                }
            }
            else
            {
                if (tid.IndexOf(".") > 0)
                    tid = tid.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                Result = TimeSpan.FromHours(System.Convert.ToDouble(tid));
            }

            return Result;

        }

        #endregion

        /// <summary>
        /// Formats a minute count. With DateTime true the result is "hh:mm" with both parts padded
        /// to two digits, so 75 gives "01:15". With false the hours are not padded and a comma
        /// separates the parts, so 75 gives "1,15". Negative counts are formatted from the absolute
        /// value with a leading minus, so -75 gives "-01:15". Hours are not wrapped at 24: 1500
        /// gives "25:00".
        /// </summary>
        public static string ToHourMinutes(int Minutes, bool DateTime)
        {
            string rtn = string.Empty;
            int hours, restMinutes;
            string hoursStr, restMinStr;

            if (DateTime)
            {
                if (Minutes < 0)
                {
                    hours = System.Math.Abs(Minutes);
                    hours = hours / 60;
                    restMinutes = System.Math.Abs(Minutes) % 60;

                    hoursStr = hours.ToString();
                    restMinStr = restMinutes.ToString();

                    if (hoursStr.Length == 1)
                    {
                        hoursStr = "0" + hoursStr;
                    }

                    if (restMinStr.Length == 1)
                    {
                        restMinStr = "0" + restMinStr;
                    }

                    rtn = "-" + hoursStr + ":" + restMinStr;
                }
                else
                {
                    hours = Minutes;
                    hours = hours / 60;
                    restMinutes = Minutes % 60;

                    hoursStr = hours.ToString();
                    restMinStr = restMinutes.ToString();

                    if (hoursStr.Length == 1)
                    {
                        hoursStr = "0" + hoursStr;
                    }

                    if (restMinStr.Length == 1)
                    {
                        restMinStr = "0" + restMinStr;
                    }

                    rtn = hoursStr + ":" + restMinStr;
                }
            }
            else
            {
                if (Minutes < 0)
                {
                    hours = System.Math.Abs(Minutes);
                    hours = hours / 60;
                    restMinutes = System.Math.Abs(Minutes) % 60;

                    hoursStr = hours.ToString();
                    restMinStr = restMinutes.ToString();

                    if (restMinStr.Length == 1)
                    {
                        restMinStr = "0" + restMinStr;
                    }

                    rtn = "-" + hoursStr + "," + restMinStr;
                }
                else
                {
                    hours = Minutes;
                    hours = hours / 60;
                    restMinutes = Minutes % 60;

                    hoursStr = hours.ToString();
                    restMinStr = restMinutes.ToString();

                    if (restMinStr.Length == 1)
                    {
                        restMinStr = "0" + restMinStr;
                    }

                    rtn = hoursStr + "," + restMinStr;
                }
            }

            return rtn;
        }

        public static DateTime AddHourMinutes(DateTime OrigDateTime, string HourMinutes)
        {
            return DateUtilities.AddHourMinutes(OrigDateTime, HourMinutes);
        }

        /// <summary>
        /// Preferred method for validating passed in time string 
        /// </summary>
        /// <param name="sTid"></param>
        /// <returns></returns>
        public static DateTime CheckTime(string sTid)
        {
            if (sTid == null)
                sTid = string.Empty;

            DateTime dtTime = DateTime.MinValue;

            DateTime dtNow = DateTime.Now;
            dtTime = dtNow;

            string New, NewTime;

            try
            {
                if (sTid != "")
                {
                    #region Tidsklassificering

                    int i2 = 0;
                    bool Avskiljare = false;

                    // Scans the leading ASCII digits (codes 48–57 are '0'–'9'). i2 stops at the
                    // first non-digit, which is taken as the separator.
                    while (i2 >= 0 && i2 < sTid.Length && !Avskiljare)
                    {
                        if (!(sTid[i2] >= 48 && sTid[i2] <= 57))
                        {
                            Avskiljare = true;
                        }
                        else
                        {
                            i2++;
                        }
                    }

                    // The digits before the separator are the hour, and everything after its
                    // single character is the minute: "8.15" gives "8" and "15", "8 5" gives "8"
                    // and "5". A leading separator leaves an empty hour, which fails IsTime below.
                    if (Avskiljare)
                    {
                        NewTime = sTid.Substring(0, i2);
                        New = sTid.Substring(i2 + 1, sTid.Length - i2 - 1);
                    }
                    else
                    {
                        // Without a separator the length decides: "7" gives 07:00, "14" gives
                        // 14:00, "915" gives 09:15 and "1430" gives 14:30. Five or more digits
                        // become 00:00.
                        switch (sTid.Length)
                        {
                            case 1:
                                {
                                    if (sTid.Length == 1)
                                    {
                                        NewTime = "0" + sTid;
                                    }
                                    else
                                    {
                                        NewTime = sTid;
                                    }
                                    New = "00";
                                    break;
                                }
                            case 3:
                                {
                                    NewTime = "0" + sTid[0];
                                    New = sTid.Substring(1, 2);
                                    break;
                                }
                            case 2:
                                {
                                    if (sTid.Length == 1)
                                    {
                                        NewTime = "0" + sTid;
                                    }
                                    else
                                    {
                                        NewTime = sTid;
                                    }
                                    New = "00";
                                    break;
                                }
                            case 4:
                                {
                                    NewTime = sTid.Substring(0, 2);
                                    New = sTid.Substring(2, 2);
                                    break;
                                }
                            default:
                                {
                                    NewTime = "00";
                                    New = "00";
                                    break;
                                }
                        }
                    }

                    sTid = NewTime + ":" + New;
                    #endregion
                }
                else
                {
                    // Empty input takes the current time of day. Hour and Minute each run that
                    // string through CheckTime again, and sTid keeps the seconds for
                    // CydemexStrToTime.
                    sTid = CydemexTimeToStr(DateTime.Now, true);
                    NewTime = Hour(sTid);
                    New = Minute(sTid);
                }
            }
            catch
            {
                // Any exception during classification is reported as a CydemexServerException with
                // the same text as the validation failure below.
                throw new CydemexServerException(@"" + 0 + "¤#¤" + "CheckTime" + "¤#¤" + "Ogiltigt klockslag angivet." + "¤#¤" + "Ange tid enligt något av följande format: t, tt, tmm, ttmm, t:m, tt:m, t:mm, tt:mm. Som avskiljare kan även annat tecken som ej är siffra användas. Till exempel punkt, mellanslag etc." + "¤@¤");
            }

            // IsTime checks the normalised "h:m" string with Convert.ToDateTime, so values such as
            // "25:00" or "8:75" are rejected. An accepted string is turned by CydemexStrToTime
            // into a DateTime on DateTime.MinValue's date.
            if (IsTime(NewTime + ":" + New))
                dtTime = CydemexStrToTime(sTid);
            else
            {
                throw new CydemexServerException(@"" + 0 + "¤#¤" + "CheckTime" + "¤#¤" + "Ogiltigt klockslag angivet." + "¤#¤" + "Ange tid enligt något av följande format: t, tt, tmm, ttmm, t:m, tt:m, t:mm, tt:mm. Som avskiljare kan även annat tecken som ej är siffra användas. Till exempel punkt, mellanslag etc." + "¤@¤");
            }
            return dtTime;
        }

        // Ändrad funktion som konverterar all 24:00 -> 23:59
        public static string CheckTime24(string sTid)
        {
            if (sTid == null)
                sTid = string.Empty;

            string time = sTid;

            try
            {
                string NewTime, New;
                if (sTid != "")
                {
                    #region Tidsklassificering

                    int i2 = 0;
                    bool Avskiljare = false;

                    while (i2 >= 0 && i2 < sTid.Length && !Avskiljare)
                    {
                        if (!(sTid[i2] >= '0' && sTid[i2] <= '9'))
                        {
                            Avskiljare = true;
                        }
                        else
                        {
                            i2++;
                        }
                    }

                    if (Avskiljare)
                    {
                        NewTime = sTid.Substring(0, i2);
                        New = sTid.Substring(i2 + 1, sTid.Length - i2 - 1);
                    }
                    else
                    {
                        switch (sTid.Length)
                        {
                            case 1:
                                {
                                    if (sTid.Length == 1)
                                    {
                                        NewTime = "0" + sTid;
                                    }
                                    else
                                    {
                                        NewTime = sTid;
                                    }
                                    New = "00";
                                    break;
                                }
                            case 3:
                                {
                                    NewTime = "0" + sTid[0];
                                    New = sTid.Substring(1, 2);
                                    break;
                                }
                            case 2:
                                {
                                    if (sTid.Length == 1)
                                    {
                                        NewTime = "0" + sTid;
                                    }
                                    else
                                    {
                                        NewTime = sTid;
                                    }
                                    New = "00";
                                    break;
                                }
                            case 4:
                                {
                                    NewTime = sTid.Substring(0, 2);
                                    New = sTid.Substring(2, 2);
                                    break;
                                }
                            default:
                                {
                                    NewTime = "00";
                                    New = "00";
                                    break;
                                }
                        }
                    }

                    // An hour of 24 becomes 23:59 whatever the minutes, so "24", "2400" and
                    // "24:30" all give "23:59".
                    if (NewTime == "24")
                    {
                        NewTime = "23";
                        New = "59";
                    }

                    sTid = NewTime + ":" + New;
                    #endregion
                }
                else
                {
                    // Empty input returns the current time of day as formatted by
                    // CydemexTimeToStr, seconds included.
                    sTid = CydemexTimeToStr(DateTime.Now, true);
                    NewTime = Hour(sTid);
                    New = Minute(sTid);
                }
            }
            catch
            {
                throw new CydemexServerException(@"" + 0 + "¤#¤" + "CheckTime" + "¤#¤" + "Ogiltigt klockslag angivet." + "¤#¤" + "Ange tid enligt något av följande format: t, tt, tmm, ttmm, t:m, tt:m, t:mm, tt:mm. Som avskiljare kan även annat tecken som ej är siffra användas. Till exempel punkt, mellanslag etc." + "¤@¤");
            }

            // The normalised string is returned as it is, without the IsTime check that CheckTime
            // makes, so "25:00" comes back unchanged.
            time = sTid;

            return time;
        }

        /// <summary>
        /// Replaces ',' and '.' with the time separator of the installed UI culture, so "8.15"
        /// gives "8:15" when that separator is ':'. A replacement is skipped when the character
        /// already is the separator.
        /// </summary>
        public static string CheckTimeSeparator(string sTid)
        {
            if (sTid == null)
                sTid = string.Empty;

            string Time = string.Empty;

            Time = sTid;

            if (TimeSeparator != ",")
            {
                Time = Time.Replace(",", TimeSeparator);
            }

            if (TimeSeparator != ".")
            {
                Time = Time.Replace(".", TimeSeparator);
            }

            return Time;
        }

        /// <summary>
        /// Returns true when Convert.ToDateTime, which parses with the current culture, accepts the
        /// trimmed string. Null, empty and out-of-range times such as "25:00" give false instead of
        /// an exception.
        /// </summary>
        public static bool IsTime(String sTime)
        {
            if (sTime == null)
                sTime = string.Empty;

            bool isTime = false;
            try
            {
                System.Convert.ToDateTime(sTime.Trim());
                isTime = true;
            }
            catch
            {
                isTime = false;
            }

            return isTime;
        }

        /// <summary>
        /// Returns how much of interval B lies inside interval A. It takes B's length, subtracts
        /// any part of B that starts before A or ends after A, and floors the result at zero.
        /// Example: A 08:00–12:00 and B 07:00–10:00 give 3 h - 1 h = 2 h; B 05:00–06:00 gives 1 h -
        /// 3 h, which becomes zero.
        /// </summary>
        public static TimeSpan IntersectionTime(DateTime intervallAStartTid, DateTime intervallASlutTid,
                                                DateTime intervallBFranTid, DateTime intervallBTillTid)
        {
            // Räknar ut den totala längden på B
            TimeSpan dtsSum = intervallBTillTid - intervallBFranTid;

            // Är B:s start tidigare än A:s start, då måste A:s och B:s skillnad avdras från summan
            if (intervallBFranTid < intervallAStartTid)
                dtsSum -= (intervallAStartTid - intervallBFranTid);

            // Är B:s slut senare än A:s slut, då måste A:s och B:s skillnad avdras från summan
            if (intervallBTillTid > intervallASlutTid)
                dtsSum -= (intervallBTillTid - intervallASlutTid);

            // Blir summan negativ gäller istället noll
            if (dtsSum < TimeSpan.Zero)
                dtsSum = TimeSpan.Zero;

            return dtsSum;
        }

        /// <summary>
        /// Classifies a point against the half-open period [PeriodStart, PeriodEnd): the start
        /// counts as inside and the end as after. A period whose start is not before its end gives
        /// etiUndefined.
        /// </summary>
        public static EnumTimeIntersection TimeIntersects(DateTime PeriodStart, DateTime PeriodEnd, DateTime Test)
        {
            EnumTimeIntersection eti = EnumTimeIntersection.etiInside;

            if (PeriodStart >= PeriodEnd)
            {
                eti = EnumTimeIntersection.etiUndefined;
                return eti;
            }

            if (Test >= PeriodStart && Test < PeriodEnd)
            {
                eti = EnumTimeIntersection.etiInside;
            }
            else if (Test < PeriodStart)
            {
                eti = EnumTimeIntersection.etiBefore;
            }
            else if (Test >= PeriodEnd)
            {
                eti = EnumTimeIntersection.etiAfter;
            }
            else
            {
                eti = EnumTimeIntersection.etiUndefined;
            }

            return eti;
        }

        /// <summary>
        /// Returns the intersection type: before, inside or after
        /// for the point in time being tested.
        /// </summary>
        /// <param name="test_start">Start of period</param>
        /// <param name="test_end">End of period</param>
        /// <param name="cond">Point in time to test</param>
        /// <param name="checkStart">True if the point is a start, false if it is an end</param>
        /// <returns>An EnumTimeIntersection switch. Condition decides which side of the compared period is being tested.
        /// </returns>
        private static EnumTimeIntersection TimeIntArgSwitch(DateTime test_start, DateTime test_end, DateTime cond, bool checkStart)
        {
            EnumTimeIntersection eti = EnumTimeIntersection.etiInside;

            if (checkStart)
            {
                eti = TimeIntersects(test_start, test_end, cond);
            }
            else
            {
                // An end point is tested one minute earlier so that an end equal to PeriodEnd
                // counts as inside. DateTime.MinValue is not shifted because AddMinutes(-1) on it
                // would throw ArgumentOutOfRangeException.
                if (cond.Equals(DateTime.MinValue))
                    eti = TimeIntersects(test_start, test_end, cond);
                else
                    eti = TimeIntersects(test_start, test_end, cond.AddMinutes(-1));
            }

            return eti;
        }

        /// <summary>
        /// Both ends inside gives etiInside. A start before the period gives etiBefore,
        /// etiBeforeInside or etiOverlapping when the end is before, inside or after. Otherwise an
        /// end after the period gives etiAfter or etiAfterInside when the start is after or inside.
        /// An empty or reversed period gives etiUndefined. Example with period 08:00–12:00: test
        /// 07:00–12:00 is etiBeforeInside because its end is checked at 11:59, and 10:00–13:00 is
        /// etiAfterInside.
        /// </summary>
        public static EnumTimeIntersection TimeIntersects(DateTime PeriodStart, DateTime PeriodEnd, DateTime TestStart, DateTime TestEnd)
        {
            EnumTimeIntersection eti = EnumTimeIntersection.etiInside;

            if (TimeIntArgSwitch(PeriodStart, PeriodEnd, TestStart, true) == EnumTimeIntersection.etiInside &&
                TimeIntArgSwitch(PeriodStart, PeriodEnd, TestEnd, false) == EnumTimeIntersection.etiInside)
            {
                eti = EnumTimeIntersection.etiInside;
            }
            else if (TimeIntArgSwitch(PeriodStart, PeriodEnd, TestStart, true) == EnumTimeIntersection.etiBefore)
            {
                if (TimeIntArgSwitch(PeriodStart, PeriodEnd, TestEnd, false) == EnumTimeIntersection.etiBefore)
                {
                    eti = EnumTimeIntersection.etiBefore;
                }
                else if (TimeIntArgSwitch(PeriodStart, PeriodEnd, TestEnd, false) == EnumTimeIntersection.etiInside)
                {
                    eti = EnumTimeIntersection.etiBeforeInside;
                }
                else if (TimeIntArgSwitch(PeriodStart, PeriodEnd, TestEnd, false) == EnumTimeIntersection.etiAfter)
                {
                    eti = EnumTimeIntersection.etiOverlapping;
                }
                else
                {
                    eti = EnumTimeIntersection.etiUndefined;
                }
            }
            else if (TimeIntArgSwitch(PeriodStart, PeriodEnd, TestEnd, false) == EnumTimeIntersection.etiAfter)
            {
                if (TimeIntArgSwitch(PeriodStart, PeriodEnd, TestStart, true) == EnumTimeIntersection.etiAfter)
                {
                    eti = EnumTimeIntersection.etiAfter;
                }
                else if (TimeIntArgSwitch(PeriodStart, PeriodEnd, TestStart, true) == EnumTimeIntersection.etiInside)
                {
                    eti = EnumTimeIntersection.etiAfterInside;
                }
                else if (TimeIntArgSwitch(PeriodStart, PeriodEnd, TestStart, true) == EnumTimeIntersection.etiBefore)
                {
                    eti = EnumTimeIntersection.etiOverlapping;
                }
                else
                {
                    eti = EnumTimeIntersection.etiUndefined;
                }
            }
            else
            {
                eti = EnumTimeIntersection.etiUndefined;
            }

            return eti;
        }

        /// <summary>
        /// Read from a copy of the installed UI culture's format, not from the current thread
        /// culture that IsTime parses with, so the two separators can differ.
        /// </summary>
        public static string TimeSeparator
        {
            get
            {
                System.Globalization.CultureInfo Culture = System.Globalization.CultureInfo.InstalledUICulture;
                System.Globalization.DateTimeFormatInfo DateTimeInfo = (System.Globalization.DateTimeFormatInfo)Culture.DateTimeFormat.Clone();

                return DateTimeInfo.TimeSeparator;
            }

            set
            {
                System.Globalization.CultureInfo Culture = System.Globalization.CultureInfo.InstalledUICulture;
                System.Globalization.DateTimeFormatInfo DateTimeInfo = (System.Globalization.DateTimeFormatInfo)Culture.DateTimeFormat.Clone();

                DateTimeInfo.TimeSeparator = value;
            }
        }

        /// <summary>
        /// Runs the string through CheckTime and returns its hour as two digits, so "9.05" gives
        /// "09". Any failure becomes a CydemexServerException without the original message.
        /// </summary>
        private static string Hour(string sTime)
        {
            if (sTime == null)
                sTime = string.Empty;

            string hour = string.Empty;
            try
            {
                int h = CheckTime(sTime).Hour;
                if (h < 10)
                {
                    hour = "0" + h.ToString();
                }
                else
                {
                    hour = h.ToString();
                }
            }
            catch
            {
                throw new CydemexServerException();
            }

            return hour;
        }

        /// <summary>
        /// Runs the string through CheckTime and returns its minute as two digits, so "9.5" gives
        /// "05". Any failure becomes a CydemexServerException without the original message.
        /// </summary>
        private static string Minute(string sTime)
        {
            if (sTime == null)
                sTime = string.Empty;

            string minute = string.Empty;
            try
            {
                int m = CheckTime(sTime).Minute;
                if (m < 10)
                {
                    minute = "0" + m.ToString();
                }
                else
                {
                    minute = m.ToString();
                }
            }
            catch
            {
                throw new CydemexServerException();
            }

            return minute;
        }
    }
}
