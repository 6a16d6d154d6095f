/*
 * Reports whether the calling thread's culture is Swedish, judged only by its two-letter ISO
 * language name, so every Swedish region counts.
 */
using System;
using System.Web;
using System.Threading;
using System.Globalization;

namespace Cydemex.TalroZa.Server.LocalizationCheck
{
    public class LocalizationChecker
    {
        public static bool IsLocalizationSwedish
        {
            get
            {
                // Reads the current thread's culture, so threads with different cultures can get
                // different answers.
                CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;

                if (!cultureInfo.TwoLetterISOLanguageName.Equals("sv"))
                {
                    return false;
                }

                return true;
            }
        }
    }
}
