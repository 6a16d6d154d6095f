using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Security;

namespace Cydemex.TalroZa.Server.Security
{
    /// <summary>
    /// Solves problems regarding CAS (Code Access Security)
    /// </summary>
    public static class SecurityHelper
    {
        /// <summary>
        /// Tries to get the account name from a "well known SID", e.g. WellKnownSidType.WorldSid is 
        /// on local (swedish) machines are named "Alla" (eng: "Everyone")
        /// </summary>
        /// <param name="sidType">Well know SID</param>
        /// <returns>NTAccount name</returns>
        public static string GetAccountNameForWellKnownSid(WellKnownSidType sidType)
        {
            // The account name is translated rather than hard-coded because the name of a
            // well-known SID depends on the machine's language.
            SecurityIdentifier sid = new SecurityIdentifier(sidType, null);
            NTAccount acc = (NTAccount)sid.Translate(typeof(NTAccount));
            return acc.Value;
        }

        /// <summary>
        /// Checks that the current thread is in the role given by the well known SID, 
        /// e.g. the built in role "administrators"; throws a SecurityException otherwise
        /// </summary>
        /// <param name="sidType">Well know SID</param>
        public static void CheckRole(WellKnownSidType sidType)
        {
            // The role is checked by the translated account name, so this works on localized
            // Windows; the message text always names local administrators, whatever SID is passed.
            if (!Thread.CurrentPrincipal.IsInRole(SecurityHelper.GetAccountNameForWellKnownSid(sidType)))
            {
                throw new SecurityException("Du måste vara lokal administratör för att anropa denna metoden");
            }
        }
    }
}
