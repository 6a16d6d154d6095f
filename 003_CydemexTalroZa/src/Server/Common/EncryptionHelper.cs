using System;
using System.Security.Cryptography;

namespace Cydemex.TalroZa.Server.Common
{
    /// <summary>
    /// A concrete class for the function <see cref="uCommonFunctions.EncryptPassword(string)"/> and <see cref="uCommonFunctions.EncryptPassword(string)"/>
    /// </summary>
    public class EncryptionHelper
    {        
        /// <summary>
        /// Object for locking threads
        /// </summary>
        private static object m_lock = new object();
        
        /// <summary>
        /// A singleton reference to the encryption helper
        /// </summary>
        private static EncryptionHelper singleton;
        
        /// <summary>
        /// Cryptography helper <see cref="CryptoSecurity"/> used for stuff instead of <see cref="uCommonFunctions.EncryptPassword(string)"/> and <see cref="uCommonFunctions.EncryptPassword(string)"/>
        /// </summary>
        private CryptoSecurity objCrypto;

        /// <summary>
        /// Trunk constructor
        /// </summary>
        private EncryptionHelper()
        {
            // The constructor is private. GetEncryptionHelper hands out the one shared instance,
            // so objCrypto is shared by all callers.
            objCrypto = new CryptoSecurity(EnumCryptoAlgorithm.caEmpty);
        }

        /// <summary>
        /// Returns the cryptography key within a given hard-coded password
        /// </summary>
        /// <param name="value">The string to encrypt</param>
        /// <returns>The crypted value</returns>
        public string EnCrypt(string value)
        {
            // A null value is passed on as an empty string. The same null-to-empty rule holds for
            // every argument in this class.
            if (value == null)
                value = String.Empty;            

            return uCommonFunctions.EncryptPassword(value);
        }
        
        /// <summary>
        /// Returns the decrypted key (within a given hard-coded password) 
        /// </summary>
        /// <param name="value">The string to decrypt</param>
        /// <returns>The decrypted value</returns>
        public string DeCrypt(string value)
        {
            if (value == null)
                value = String.Empty;

            // The value passes straight to uCommonFunctions.DecryptPassword, and whatever that
            // raises reaches the caller.
            return uCommonFunctions.DecryptPassword(value);
        }

        /// <summary>
        /// Encryptes a string with a password
        /// </summary>
        /// <param name="value">The string to encrypt</param>
        /// <param name="PassWord">The password</param>
        /// <returns>The encrypted value</returns>
        public string EnCryptWithPassWord(string value, string PassWord)
        {
            if (PassWord == null)
                PassWord = String.Empty;

            if (value == null)
                value = String.Empty;
            
            // The password-based methods use objCrypto, while EnCrypt, DeCrypt and
            // ValidatePassWord use uCommonFunctions.
            return objCrypto.Encrypt(value, PassWord);
        }

        /// <summary>
        /// Decryptes a string with a password
        /// </summary>
        /// <param name="value">The string to decrypt</param>
        /// <param name="PassWord">The password</param>
        /// <returns>The decrypted value</returns>
        public string DeCryptWithPassWord(string value, string PassWord)
        {
            if (PassWord == null)
                PassWord = String.Empty;

            if (value == null)
                value = String.Empty;

            return objCrypto.Decrypt(value, PassWord);
        }
        
        /// <summary>
        /// Validates a password
        /// </summary>
        /// <param name="CipheredPassWord">The to be validated password</param>
        /// <param name="PassWord">The plain text password</param>
        /// <returns>True or false depending on the password's validity</returns>
        public bool ValidatePassWord(string CipheredPassWord, string PassWord)
        {
            // CipheredPassWord is decrypted with DeCrypt, so it has to come from EnCrypt. The
            // result is compared with ordinal, case-sensitive string equality.
            if (PassWord == null)
                PassWord = String.Empty;

            if (CipheredPassWord == null)
                CipheredPassWord = String.Empty;

            //Deceipher
            string ret = this.DeCrypt(CipheredPassWord);
            
            //Validate
            return (ret == PassWord);
        }

        /// <summary>
        /// Fetches the singleton reference
        /// </summary>
        /// <returns>The encryption helper singleton</returns>
        public static EncryptionHelper GetEncryptionHelper()
        {
            // Because creation happens under m_lock, concurrent first calls still create exactly
            // one instance.
            lock (m_lock)
            {
                if (singleton == null)
                {
                    singleton = new EncryptionHelper();
                }

                return singleton;
            }
        }
    }
}
