using System;
using System.Text;
using Cydemex.TalroZa.Server.Common.Exceptions;

namespace Cydemex.TalroZa.Server.Common
{
    /// <summary>
    /// Shared helpers: the salt and the stored-password encryption that EncryptionHelper hands to,
    /// and the error trace that clients read as "nr¤#¤location¤#¤message¤#¤hint¤@¤", one entry per
    /// step the error passed through.
    /// </summary>
    public static class uCommonFunctions
    {
        /// <summary>
        /// Salt that CryptoSecurity hands to PasswordDeriveBytes
        /// </summary>
        public static readonly byte[] DefLink = Encoding.UTF8.GetBytes("Cydemex.TalroZa.Server.Common");

        private const string StoredPasswordKey = "Cydemex.TalroZa.Server.Common.uCommonFunctions";

        public static string EncryptPassword(string value)
        {
            return new CryptoSecurity(EnumCryptoAlgorithm.caRijndael).Encrypt(value, StoredPasswordKey);
        }

        public static string DecryptPassword(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            return new CryptoSecurity(EnumCryptoAlgorithm.caRijndael).Decrypt(value, StoredPasswordKey);
        }

        private static string ErrorTraceEntry(string location, string message, string hint)
        {
            return "0¤#¤" + location + "¤#¤" + message + "¤#¤" + hint + "¤@¤";
        }

        /// <summary>
        /// Starts an error trace: always throws.
        /// </summary>
        public static void ErrorTraceStart(string message)
        {
            throw new CydemexServerException(ErrorTraceEntry(string.Empty, message, string.Empty));
        }

        /// <summary>
        /// Adds the location to the trace the exception already carries, or starts one with the
        /// exception's message as hint: always throws.
        /// </summary>
        public static void ErrorTraceCheck(string location, string message, Exception exception)
        {
            if (exception is CydemexServerException && exception.Message.EndsWith("¤@¤"))
                throw new CydemexServerException(exception.Message + ErrorTraceEntry(location, message, string.Empty), exception);
            throw new CydemexServerException(ErrorTraceEntry(location, message, exception == null ? string.Empty : exception.Message), exception);
        }
    }
}
