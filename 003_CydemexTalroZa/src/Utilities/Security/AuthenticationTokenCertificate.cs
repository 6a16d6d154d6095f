using System;
using System.Security.Cryptography;

namespace Cydemex.TalroZa.Utilities.Security
{
    /// <summary>
    /// The shared secret that a program's client and server both keep in their token certificate
    /// file.
    /// </summary>
    public static class AuthenticationTokenCertificate
    {
        /// <summary>
        /// A new random secret, as text for the certificate file.
        /// </summary>
        public static string CreateCertificateContent()
        {
            byte[] secret = new byte[64];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
                generator.GetBytes(secret);
            return Convert.ToBase64String(secret);
        }
    }
}
