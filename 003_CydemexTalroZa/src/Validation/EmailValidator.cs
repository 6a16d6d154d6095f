using System;
using System.Net.Mail;

namespace Cydemex.TalroZa.Validation
{
    public static class EmailValidator
    {
        /// <summary>
        /// True for a single address such as "namn@example.se"; an empty address passes only when
        /// allowEmpty is set.
        /// </summary>
        public static bool IsEmailValid(string emailAddress, bool allowEmpty)
        {
            if (String.IsNullOrEmpty(emailAddress))
                return allowEmpty;
            try
            {
                MailAddress address = new MailAddress(emailAddress);
                return address.Address == emailAddress && address.Host.Contains(".");
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }

    public static class HostValidator
    {
        public static bool IsValidPort(int port)
        {
            return port > 0 && port <= 65535;
        }
    }
}
