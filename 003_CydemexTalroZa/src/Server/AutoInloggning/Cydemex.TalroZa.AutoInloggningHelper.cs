/*
 * Translates Windows security identifiers between binary form and an uppercase hex string with two
 * characters per byte. This lets the current user, the current user's groups and every user found
 * in the directory be compared by the same string key. CurrentUserGroupSids and GetDirectoryUsers
 * both run each binary SID through ConvertSidToHex. ConvertHexToSid turns such a string back into
 * bytes using the HexDigits table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.DirectoryServices;
using System.Security.Principal;

namespace Cydemex.TalroZa.Server.AutoInloggning
{
    /// <summary>
    /// Description: Verktyg för hantering av automatisk inloggning på central server
    /// </summary>
    public class AutoInloggningHelper
    {
        /// <summary>
        /// Private constructor keeps the class from being instantiated, so its members are used
        /// statically.
        /// </summary>
        private AutoInloggningHelper()
        {
        }

        public static byte[] CurrentUserSid()
        {
            // Resolves the SID through the user-name overload, passing the name of the process's
            // current Windows identity.
            return CurrentUserSid(WindowsIdentity.GetCurrent().Name);
        }

        public static byte[] CurrentUserSid(string UserName)
        {
            Win32.Security.Sid sid = new Win32.Security.Sid(UserName);

            return sid.SidArray;
        }

        public static List<string> CurrentUserGroupSids()
        {
            List<string> retur = new List<string>();

            IdentityReferenceCollection irc = WindowsIdentity.GetCurrent().Groups;

            SecurityIdentifier si;
            byte[] b;
            string groupSidHex;

            foreach (IdentityReference ir in irc)
            {
                si = (SecurityIdentifier)ir;
                b = new byte[si.BinaryLength];
                si.GetBinaryForm(b, 0);
                groupSidHex = ConvertSidToHex(b);
                retur.Add(groupSidHex);
            }

            return retur;
        }

        public static string ConvertSidToHex(byte[] SidArray)
        {
            StringBuilder strHexSid = new StringBuilder();

            // A null array is treated as empty and yields an empty string. Each byte becomes two
            // digits: 26 gives 26/16=1 and 26%16=10, so "1A".
            for (int i = 0, length = SidArray == null ? 0 : SidArray.Length; i < length; i++)
            {
                strHexSid.Append(((byte)(SidArray[i] / 16)).ToString("X"));
                strHexSid.Append(((byte)(SidArray[i] % 16)).ToString("X"));
            }

            return strHexSid.ToString();
        }

        private static string HexDigits = "0123456789ABCDEF";

        public static Dictionary<string, string> GetDirectoryUsers()
        {
            Dictionary<string, string> users = new Dictionary<string, string>();

            try
            {
                using (DirectorySearcher ds = new DirectorySearcher())
                {
                    // An empty path binds to the default directory root, and the filter matches
                    // every object of category user with any cn.
                    ds.SearchRoot = new DirectoryEntry("");
                    ds.Filter = getUserFilter();
                    ds.PropertyNamesOnly = true;
                    ds.PropertiesToLoad.Add("name");

                    using (SearchResultCollection res = ds.FindAll())
                    {
                        DirectoryEntry de;
                        byte[] srcUserSID;
                        string srcUserSIDHex;
                        string name;

                        foreach (SearchResult result in res)
                        {
                            de = result.GetDirectoryEntry();
                            // The SID is read from the bound entry rather than from the search
                            // result, because the search is set to load property names only.
                            srcUserSID = (byte[])de.Properties["objectSid"].Value;
                            srcUserSIDHex = ConvertSidToHex(srcUserSID);

                            name = de.Name.Replace("CN=", "");
                            de.Dispose();

                            // The key is the SID hex string. A repeated SID would make Add throw,
                            // and the catch below wraps that like any other failure.
                            users.Add(srcUserSIDHex, name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with a Swedish message prefix, keeping the original as
                // the inner exception.
                throw new Exception("Kunde inte hämta användare via katalogtjänst. " + ex.Message, ex);
            }

            return users;
        }

        private static string getUserFilter()
        {
            return string.Format("(&(objectCategory={0})(cn={1}))", "user", "*");
        }

        public static byte[] ConvertHexToSid(string SidHex)
        {
            int strLength = SidHex == null ? 0 : SidHex.Length;
            // Integer division drops a trailing unpaired character, and a null string gives an
            // empty array.
            int length = strLength / 2;
            byte[] retur = new byte[length];

            for (int i = 0; i < length; i++)
            {
                // Reverses ConvertSidToHex: "1A" gives 1*16 + 10 = 26.
                retur[i] = (byte)(HexDigits.IndexOf(SidHex[i * 2]) * 16 + HexDigits.IndexOf(SidHex[i * 2 + 1]));
            }

            return retur;
        }
    }
}
