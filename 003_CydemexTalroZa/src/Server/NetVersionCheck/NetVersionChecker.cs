/*
 * Looks up the .NET Framework setup key under HKEY_LOCAL_MACHINE named by RequiredVersionKey, then
 * cuts the last dot-separated part off its Version value and compares the rest exactly with
 * RequiredNetVersion.
 */
using System;
using System.Web;
using Microsoft.Win32;

namespace Cydemex.TalroZa.Server.NetVersionCheck
{
    public class NetVersionChecker
    {
        public static string RequiredVersionKey
        {
            get { return "v3.5"; }
        }

        public static string RequiredNetVersion
        {
            get { return "3.5.30729"; }
        }

        public static bool IsNetVersionInstalled
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\" + RequiredVersionKey))
                {
                    if (key != null)
                    {
                        string strVersion = key.GetValue("Version").ToString();

                        if (!strVersion.Equals(string.Empty))
                        {
                            // Example: a Version value of 3.5.30729.1 is cut to 3.5.30729, which
                            // matches.
                            int index = strVersion.LastIndexOf('.');
                            strVersion = strVersion.Substring(0, index);
                            return strVersion.Equals(RequiredNetVersion);
                        }
                    }
                }

                // Reached when the key is missing or the version text is empty.
                return false;
            }
        }
    }
}
