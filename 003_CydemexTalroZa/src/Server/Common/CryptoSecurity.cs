/*
 * Wraps one of four .NET symmetric cipher providers (Rijndael, DES, TripleDES, RC2) behind a
 * single class. The provider is chosen at construction and held as an untyped object, and an enum
 * field records its actual type. Every member that touches the provider switches on that enum to
 * cast the object, so the two must always agree. The public methods turn strings into Base64
 * ciphertext or stream one file into another. Each one derives a key and IV from a password with
 * PasswordDeriveBytes, writes them into the shared provider, builds an encryptor or decryptor and
 * pushes the data through a CryptoStream.
 */
using System;

namespace Cydemex.TalroZa.Server.Common
{
    /// <summary>
    /// An instance stays bound to one algorithm for its whole life, because ProviderSet is private
    /// and only the constructor calls it. The key and IV held by the provider are overwritten by
    /// every encrypt or decrypt call.
    /// </summary>
    public class CryptoSecurity
    {
        //------------------------------------------------------------ 
        EnumCryptoAlgorithm of = EnumCryptoAlgorithm.caEmpty;
        /// <summary>
        /// The provider instance, typed as object. Its runtime type must match of, otherwise the
        /// casts in the switches throw InvalidCastException.
        /// </summary>
        object og = null;

        //------------------------------------------------------------
        //Cryptographic Key
        public byte[] CKey
        { get
            {
                // Reads the key from whichever provider of names, and returns null if of matches
                // none of the four cases. The setter below writes straight to the provider's Key,
                // which rejects lengths the algorithm does not support, for example anything but
                // 16, 24 or 32 bytes for Rijndael. It must run before a transform is created,
                // because CreateEncryptor and CreateDecryptor use the key held at that moment.
                byte[] s = null;
                switch (of)
                {
                    case EnumCryptoAlgorithm.caRijndael:
                        //參考「RFC 3826, pg 2.」
                        s = ((System.Security.Cryptography.RijndaelManaged)(og)).Key;
                        break;
                    case EnumCryptoAlgorithm.caDES:
                        //參考「RFC 3826, pg 2.」
                        s = ((System.Security.Cryptography.DESCryptoServiceProvider)(og)).Key;
                        break;
                    case EnumCryptoAlgorithm.caTripleDes:
                        //參考「RFC 3826, pg 2.」
                        s = ((System.Security.Cryptography.TripleDESCryptoServiceProvider)(og)).Key;
                        break;
                    case EnumCryptoAlgorithm.caRC2:
                        //參考「RFC 3826, pg 2.」
                        s = ((System.Security.Cryptography.RC2CryptoServiceProvider)(og)).Key;
                        break;
                }
                return (s);
            } set
            {
                switch (of)
                {
                    case EnumCryptoAlgorithm.caRijndael:
                        //參考「RFC 3826, pg 2.」
                        ((System.Security.Cryptography.RijndaelManaged)(og)).Key = value;
                        break;
                    case EnumCryptoAlgorithm.caDES:
                        //參考「RFC 3826, pg 2.」
                        ((System.Security.Cryptography.DESCryptoServiceProvider)(og)).Key = value;
                        break;
                    case EnumCryptoAlgorithm.caTripleDes:
                        //參考「RFC 3826, pg 2.」
                        ((System.Security.Cryptography.TripleDESCryptoServiceProvider)(og)).Key = value;
                        break;
                    case EnumCryptoAlgorithm.caRC2:
                        //參考「RFC 3826, pg 2.」
                        ((System.Security.Cryptography.RC2CryptoServiceProvider)(og)).Key = value;
                        break;
                }
            }
        }

        //------------------------------------------------------------
        //Initialization Vector
        public byte[] CIV
        { get {
                // Same dispatch as CKey, but for the IV. The provider requires the IV length to
                // equal one block, which is 32 bytes for Rijndael as configured in ProviderSet and
                // 8 bytes for DES, TripleDES and RC2.
                byte[] s = null;
                switch (of)
                {
                    case EnumCryptoAlgorithm.caRijndael:
                        //參考「RFC 3826, pg 2.」
                        s = ((System.Security.Cryptography.RijndaelManaged)(og)).IV;
                        break;
                    case EnumCryptoAlgorithm.caDES:
                        //參考「RFC 3826, pg 2.」
                        s = ((System.Security.Cryptography.DESCryptoServiceProvider)(og)).IV;
                        break;
                    case EnumCryptoAlgorithm.caTripleDes:
                        //參考「RFC 3826, pg 2.」
                        s = ((System.Security.Cryptography.TripleDESCryptoServiceProvider)(og)).IV;
                        break;
                    case EnumCryptoAlgorithm.caRC2:
                        //參考「RFC 3826, pg 2.」
                        s = ((System.Security.Cryptography.RC2CryptoServiceProvider)(og)).IV;
                        break;
                }
                return (s);
            } set {
                switch (of)
                {
                    case EnumCryptoAlgorithm.caRijndael:
                        //參考「RFC 3826, pg 2.」
                        ((System.Security.Cryptography.RijndaelManaged)(og)).IV = value;
                        break;
                    case EnumCryptoAlgorithm.caDES:
                        //參考「RFC 3826, pg 2.」
                        ((System.Security.Cryptography.DESCryptoServiceProvider)(og)).IV = value;
                        break;
                    case EnumCryptoAlgorithm.caTripleDes:
                        //參考「RFC 3826, pg 2.」
                        ((System.Security.Cryptography.TripleDESCryptoServiceProvider)(og)).IV = value;
                        break;
                    case EnumCryptoAlgorithm.caRC2:
                        //參考「RFC 3826, pg 2.」
                        ((System.Security.Cryptography.RC2CryptoServiceProvider)(og)).IV = value;
                        break;
                }
            }
        }
        
        //------------------------------------------------------------
        public CryptoSecurity(EnumCryptoAlgorithm value)
        {
            // A request for no algorithm is turned into Rijndael, so the caller still gets a
            // working provider instead of a null one.
            if (value == EnumCryptoAlgorithm.caEmpty)
                value = EnumCryptoAlgorithm.caRijndael;
            ProviderSet(value);
        }

        //------------------------------------------------------------
        private void ProviderSet(EnumCryptoAlgorithm value)
        {
            // Builds a provider only when the algorithm changes or none has been chosen yet. Since
            // only the constructor calls this method, the branch runs exactly once, with of still
            // caEmpty. Any previous provider reference is dropped before the new one is created.
            if ((value != of) || (of == EnumCryptoAlgorithm.caEmpty))
            {
                if(of != EnumCryptoAlgorithm.caEmpty)
                    og = null;
                switch (value)
                {
                    // Rijndael is set to a 256-bit block and a 256-bit key, so the derived key and
                    // IV are each 32 bytes. The other three providers keep the library defaults:
                    // an 8-byte key for DES, 24 bytes for TripleDES and 16 bytes for RC2, all with
                    // 8-byte blocks.
                    case EnumCryptoAlgorithm.caRijndael:
                        //參考「RFC 3826, pp 3-5.」
                        og = new System.Security.Cryptography.RijndaelManaged();
                        ((System.Security.Cryptography.RijndaelManaged)(og)).BlockSize = 256;
                        ((System.Security.Cryptography.RijndaelManaged)(og)).KeySize = 256;
                        break;
                    case EnumCryptoAlgorithm.caDES:
                        //參考「RFC 3826, pp 3-5.」
                        og = new System.Security.Cryptography.DESCryptoServiceProvider();
                        break;
                    case EnumCryptoAlgorithm.caTripleDes:
                        //參考「RFC 3826, pp 3-5.」
                        og = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
                        break;
                    case EnumCryptoAlgorithm.caRC2:
                        //參考「RFC 3826, pp 3-5.」
                        og = new System.Security.Cryptography.RC2CryptoServiceProvider();
                        break;
                }
                // of is updated only after og has been assigned, which keeps the enum and the
                // object consistent for every later cast.
                of = value;
            }
        }

        //------------------------------------------------------------
        private System.Security.Cryptography.ICryptoTransform GetCryptoTransform(EnumCryptoDirection value)
        {
            // Returns a transform bound to the key and IV the provider holds right now, so callers
            // set CKey and CIV first. A direction other than cdEncrypt or cdDecrypt leaves the
            // result null. Any error, such as the provider rejecting its current key, reaches the
            // caller as a plain Exception with no message.
            System.Security.Cryptography.ICryptoTransform s = null;
            try
            {
                switch (of)
                {
                    case EnumCryptoAlgorithm.caRijndael:
                        switch (value)
                        {
                            case EnumCryptoDirection.cdEncrypt:
                                //參考「RFC 3826, pg 6.」
                                s = ((System.Security.Cryptography.RijndaelManaged)(og)).CreateEncryptor();
                                break;
                            case EnumCryptoDirection.cdDecrypt:
                                //參考「RFC 3826, pg 6.」
                                s = ((System.Security.Cryptography.RijndaelManaged)(og)).CreateDecryptor();
                                break;
                        }
                        break;
                    case EnumCryptoAlgorithm.caDES:
                        switch (value)
                        {
                            case EnumCryptoDirection.cdEncrypt:
                                //參考「RFC 3826, pg 6.」
                                s = ((System.Security.Cryptography.DESCryptoServiceProvider)(og)).CreateEncryptor();
                                break;
                            case EnumCryptoDirection.cdDecrypt:
                                //參考「RFC 3826, pg 6.」
                                s = ((System.Security.Cryptography.DESCryptoServiceProvider)(og)).CreateDecryptor();
                                break;
                        }
                        break;
                    case EnumCryptoAlgorithm.caTripleDes:
                        switch (value)
                        {
                            case EnumCryptoDirection.cdEncrypt:
                                //參考「RFC 3826, pg 6.」
                                s = ((System.Security.Cryptography.TripleDESCryptoServiceProvider)(og)).CreateEncryptor();
                                break;
                            case EnumCryptoDirection.cdDecrypt:
                                //參考「RFC 3826, pg 6.」
                                s = ((System.Security.Cryptography.TripleDESCryptoServiceProvider)(og)).CreateDecryptor();
                                break;
                        }
                        break;
                    case EnumCryptoAlgorithm.caRC2:
                        switch (value)
                        {
                            case EnumCryptoDirection.cdEncrypt:
                                //參考「RFC 3826, pg 6.」
                                s = ((System.Security.Cryptography.RC2CryptoServiceProvider)(og)).CreateEncryptor();
                                break;
                            case EnumCryptoDirection.cdDecrypt:
                                //參考「RFC 3826, pg 6.」
                                s = ((System.Security.Cryptography.RC2CryptoServiceProvider)(og)).CreateDecryptor();
                                break;
                        }
                        break;
                }
            }
            catch
            {
                throw new Exception();//無法建立密鑰
            }
            return (s);
        }
        
        //------------------------------------------------------------
        private int GetKeyBytesMinimum()
        {
            // Key length in bytes, taken from the provider's current KeySize in bits: for example
            // 256 / 8 = 32 for Rijndael as set up here, or 192 / 8 = 24 for TripleDES by default.
            // It is zero if no case matches. This is the number of bytes requested from
            // PasswordDeriveBytes, so it must be a length the Key setter accepts.
            int s = 0;
            s = 0;
            switch (of)
            {
                case EnumCryptoAlgorithm.caRijndael:
                    //參考「RFC 3826, pg 4.」
                    s = ((System.Security.Cryptography.RijndaelManaged)(og)).KeySize / 8;
                    break;
                case EnumCryptoAlgorithm.caDES:
                    //參考「RFC 3826, pg 4.」
                    s = ((System.Security.Cryptography.DESCryptoServiceProvider)(og)).KeySize / 8;
                    break;
                case EnumCryptoAlgorithm.caTripleDes:
                    //參考「RFC 3826, pg 4.」
                    s = ((System.Security.Cryptography.TripleDESCryptoServiceProvider)(og)).KeySize / 8;
                    break;
                case EnumCryptoAlgorithm.caRC2:
                    //參考「RFC 3826, pg 4.」
                    s = ((System.Security.Cryptography.RC2CryptoServiceProvider)(og)).KeySize / 8;
                    break;
            }
            return (s);
        }

        //------------------------------------------------------------
        private int GetInitializationVectorBytesMinimum()
        {
            // IV length is one block, BlockSize / 8. That gives 256 / 8 = 32 for Rijndael here and
            // 64 / 8 = 8 for DES, TripleDES and RC2.
            int s = 0;
            s = 0;
            switch (of)
            {
                case EnumCryptoAlgorithm.caRijndael:
                    //參考「RFC 3826, pg 4.」
                    s = ((System.Security.Cryptography.RijndaelManaged)(og)).BlockSize / 8;
                    break;
                case EnumCryptoAlgorithm.caDES:
                    //參考「RFC 3826, pg 4.」
                    s = ((System.Security.Cryptography.DESCryptoServiceProvider)(og)).BlockSize / 8;
                    break;
                case EnumCryptoAlgorithm.caTripleDes:
                    //參考「RFC 3826, pg 4.」
                    s = ((System.Security.Cryptography.TripleDESCryptoServiceProvider)(og)).BlockSize / 8;
                    break;
                case EnumCryptoAlgorithm.caRC2:
                    //參考「RFC 3826, pg 4.」
                    s = ((System.Security.Cryptography.RC2CryptoServiceProvider)(og)).BlockSize / 8;
                    break;
            }
            return (s);
        }
        
        //------------------------------------------------------------
        private byte[] Encrypt(byte[] value, byte[] key, byte[] iv)
        {
            //參考「RFC 3826, pg 6.」
            byte[] s = null;
            // Loads the given key and IV into the provider, then writes the whole input through an
            // encrypting CryptoStream into memory.
            try
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                CKey = key;
                CIV = iv;
                System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, GetCryptoTransform(EnumCryptoDirection.cdEncrypt), System.Security.Cryptography.CryptoStreamMode.Write);
                cs.Write(value, 0, value.Length);
                // FlushFinalBlock pads and emits the last block; without it the final partial
                // block would never be written. With the default PKCS7 padding, 6 input bytes
                // under Rijndael's 32-byte block come out as 32 bytes.
                cs.FlushFinalBlock();
                cs.Close();
                // Closing cs also closes ms. MemoryStream.ToArray still works on a closed stream,
                // so the bytes can be read after Close.
                s = ms.ToArray();
            }
            catch
            {
                // Replaces any error from the key, the IV or the stream work with a plain
                // Exception.
                throw new Exception();//無法加密此資料
            }
            return (s);
        }

        //------------------------------------------------------------
        private byte[] Decrypt(byte[] value, byte[] key, byte[] iv)
        {
            // Mirror of the byte-level Encrypt: the same key and IV are loaded, but the stream
            // runs a decryptor.
            byte[] s = null;
            try
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                CKey = key;
                CIV = iv;
                System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, GetCryptoTransform(EnumCryptoDirection.cdDecrypt), System.Security.Cryptography.CryptoStreamMode.Write);
                cs.Write(value, 0, value.Length);
                // For decryption, FlushFinalBlock checks and strips the padding. A wrong key or
                // IV, or input that is not a whole number of blocks, usually fails here and ends
                // in the catch below.
                cs.FlushFinalBlock();
                cs.Close();
                s = ms.ToArray();
            }
            catch
            {
                throw new Exception();//無法解密此資料
            }
            return (s);
        }
        
        //------------------------------------------------------------
        private byte[] Encrypt(byte[] value, string passWord)
        {
            //參考「RFC 3826, pg 6.」
            //參考「C7: Converting "CryptoStream" DESCrytoService to Key/IV (plus example)      http://www.syncfusion.com/FAQ/EssentialEncryption/FAQ_c7e2.aspx#q1112q」
            if (passWord == null)
                passWord = string.Empty;
            // Key and IV come from one PasswordDeriveBytes instance. Successive GetBytes calls
            // continue its output, so the key is taken first and the IV second, and decryption
            // must keep the same order to get matching bytes. The derived values are stored
            // through CKey and CIV, then read back and passed to the three-argument Encrypt, which
            // stores them again.
            byte[] s = null;
            try
            {
                // uCommonFunctions.DefLink goes in as the salt. The same password therefore yields
                // the same key and IV only while that value stays unchanged.
                System.Security.Cryptography.PasswordDeriveBytes pdb = new System.Security.Cryptography.PasswordDeriveBytes(passWord, uCommonFunctions.DefLink);
                CKey = pdb.GetBytes(GetKeyBytesMinimum());
                CIV = pdb.GetBytes(GetInitializationVectorBytesMinimum());
                s = Encrypt(value, CKey, CIV);
                pdb = null;
            }
            catch
            {
                throw new Exception();//無法產生「PasswordDeriveBytes」密鑰
            }
            return (s);
        }

        //------------------------------------------------------------
        private byte[] Decrypt(byte[] value, string passWord)
        {
            //參考「C7: Converting "CryptoStream" DESCrytoService to Key/IV (plus example)      http://www.syncfusion.com/FAQ/EssentialEncryption/FAQ_c7e2.aspx#q1112q」
            if (passWord == null)
                passWord = string.Empty;
            // Takes the key, then the IV, in the same order as encryption. C# evaluates the call's
            // arguments left to right, which keeps that order.
            byte[] s = null;
            try
            {
                System.Security.Cryptography.PasswordDeriveBytes pdb = new System.Security.Cryptography.PasswordDeriveBytes(passWord, uCommonFunctions.DefLink);
                s = Decrypt(value, pdb.GetBytes(GetKeyBytesMinimum()), pdb.GetBytes(GetInitializationVectorBytesMinimum()));
                pdb = null;
            }
            catch
            {
                throw new Exception();//無法產生「PasswordDeriveBytes」密鑰
            }
            return (s);
        }

        //------------------------------------------------------------
        public string Encrypt(string ClearText, string PassWord)
        {
            //參考「System.Security.Cryptography.PasswordDeriveBytes Class      http://msdn.microsoft.com/en-us/library/system.security.cryptography.passwordderivebytes.aspx」
            if (PassWord == null)
                PassWord = string.Empty;
            // A null password or text is treated as empty. Empty text still encrypts and yields
            // one full padding block.
            if (ClearText == null)
                ClearText = string.Empty;
            string s = string.Empty;
            if (ClearText == null)
                ClearText = string.Empty;
            try
            {
                // UTF-16 little-endian bytes, two per character for common text. For example,
                // "abc" becomes 6 bytes, is padded to 32 under Rijndael and comes out as 44 Base64
                // characters.
                byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(ClearText);
                // Uses the same password and salt derivation as every other path, so text
                // encrypted here decrypts only through a method that derives from the same
                // password.
                System.Security.Cryptography.PasswordDeriveBytes pdb = new System.Security.Cryptography.PasswordDeriveBytes(PassWord, uCommonFunctions.DefLink);
                //參考「System.Security.Cryptography.PasswordDeriveBytes Class      http://msdn.microsoft.com/en-us/library/system.security.cryptography.passwordderivebytes.aspx」
                byte[] encryptedData = Encrypt(clearBytes, pdb.GetBytes(GetKeyBytesMinimum()), pdb.GetBytes(GetInitializationVectorBytesMinimum()));
                //參考「C7: Converting "CryptoStream" DESCrytoService to Key/IV (plus example)      http://www.syncfusion.com/FAQ/EssentialEncryption/FAQ_c7e2.aspx#q1112q」
                s = Convert.ToBase64String(encryptedData);
            }
            catch (Exception localException)
            {
                // Throws on whatever was caught, typically the plain Exception raised by the
                // byte-level Encrypt.
                throw localException;
            }
            return (s);
        }

        //------------------------------------------------------------
        public string Decrypt(string CipherText, string PassWord)
        {
            //參考「System.Security.Cryptography.PasswordDeriveBytes Class      http://msdn.microsoft.com/en-us/library/system.security.cryptography.passwordderivebytes.aspx」
            if (PassWord == null)
                PassWord = string.Empty;
            if (CipherText == null)
                CipherText = string.Empty;
            string s = string.Empty;
            try
            {
                // The input must be Base64 as produced by the string Encrypt. Malformed text makes
                // FromBase64String throw, and the catch turns that into a plain Exception; an
                // empty string decodes to an empty array.
                byte[] cipherBytes = Convert.FromBase64String(CipherText);
                //參考「System.Security.Cryptography.PasswordDeriveBytes Class      http://msdn.microsoft.com/en-us/library/system.security.cryptography.passwordderivebytes.aspx」
                System.Security.Cryptography.PasswordDeriveBytes pdb = new System.Security.Cryptography.PasswordDeriveBytes(PassWord, uCommonFunctions.DefLink);
                //參考「C7: Converting "CryptoStream" DESCrytoService to Key/IV (plus example)      http://www.syncfusion.com/FAQ/EssentialEncryption/FAQ_c7e2.aspx#q1112q」
                byte[] clearBytes = Decrypt(cipherBytes, pdb.GetBytes(GetKeyBytesMinimum()), pdb.GetBytes(GetInitializationVectorBytesMinimum()));
                // Decoding with Encoding.Unicode mirrors the encoding used when encrypting. Any
                // other encoding would give garbled text even with the right key.
                s = System.Text.Encoding.Unicode.GetString(clearBytes);
            }
            catch
            {
                throw new Exception();//無法解密此資料
            }
            return (s);
        }
        
        //------------------------------------------------------------
        public void Encrypt(string fIn, string fOut, string PassWord)
        {
            //參考「RFC 3826, pg 6.」
            //參考「C7: Converting "CryptoStream" DESCrytoService to Key/IV (plus example)      http://www.syncfusion.com/FAQ/EssentialEncryption/FAQ_c7e2.aspx#q1112q」
            if (PassWord == null)
                PassWord = string.Empty;
            // A null path becomes empty, which makes the FileStream constructor throw; that error
            // ends in the catch as a plain Exception.
            if (fOut == null)
                fOut = string.Empty;
            if (fIn == null)
                fIn = string.Empty;
            System.IO.FileStream fsInput = null;
            System.IO.FileStream fsOutput = null;
            System.Security.Cryptography.PasswordDeriveBytes pdb;
            System.Security.Cryptography.CryptoStream cs;
            int rdLength;
            byte[] buffer = new byte[4096];
            try {
                //使用原檔案
                //參考「C7: Converting "CryptoStream" DESCrytoService to Key/IV (plus example)      http://www.syncfusion.com/FAQ/EssentialEncryption/FAQ_c7e2.aspx#q1112q」
                fsInput = new System.IO.FileStream(fIn, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                //使用另存檔案
                fsOutput = new System.IO.FileStream(fOut, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                // By this point the output file has already been created or truncated, so a
                // failure during key derivation or encryption can leave an empty or partial file
                // at fOut.
                pdb = new System.Security.Cryptography.PasswordDeriveBytes(PassWord, uCommonFunctions.DefLink);
                CKey = pdb.GetBytes(GetKeyBytesMinimum());
                CIV = pdb.GetBytes(GetInitializationVectorBytesMinimum());
                // The CryptoStream writes straight into fsOutput, so ciphertext reaches disk as
                // each block completes instead of being held in memory.
                cs = new System.Security.Cryptography.CryptoStream(fsOutput, GetCryptoTransform(EnumCryptoDirection.cdEncrypt), System.Security.Cryptography.CryptoStreamMode.Write);
                //讀取檔案中的資料
                rdLength = fsInput.Read(buffer, 0, 4096);
                // Copies up to 4096 bytes at a time until Read returns 0 at end of file. A
                // 10000-byte file is read as 4096, 4096 and 1808 bytes, and under Rijndael it
                // becomes 10016 bytes once padded to a multiple of 32.
                while (rdLength != 0)
                {
                    //作業
                    cs.Write(buffer, 0, rdLength);
                    //讀取檔案中的下一筆資料
                    rdLength = fsInput.Read(buffer, 0, 4096);
                }
                //關閉
                cs.Close();
                // Closing cs writes the final padded block and closes fsOutput as well. The second
                // Close calls in the finally block then have no further effect.
                fsInput.Close();
            }
            catch
            {
                throw new Exception();//無法加密此檔案
            }
            finally
            {
                // Runs on success and on failure, so both file handles are released even after the
                // catch has replaced the error.
                if (fsOutput != null)
                    fsOutput.Close();
                if (fsInput != null)
                    fsInput.Close();
            }
        }

        //------------------------------------------------------------
        public void Decrypt(string fIn, string fOut, string PassWord)
        {
            //參考「C7: Converting "CryptoStream" DESCrytoService to Key/IV (plus example)      http://www.syncfusion.com/FAQ/EssentialEncryption/FAQ_c7e2.aspx#q1112q」
            if (PassWord == null)
                PassWord = string.Empty;
            if (fOut == null)
                fOut = string.Empty;
            if (fIn == null)
                fIn = string.Empty;
            System.IO.FileStream fsInput = null;
            System.IO.FileStream fsOutput = null;
            System.Security.Cryptography.PasswordDeriveBytes pdb;
            System.Security.Cryptography.CryptoStream cs;
            int rdLength;
            byte[] buffer = new byte[4096];
            try
            {
                //使用原檔案
                //參考「C7: Converting "CryptoStream" DESCrytoService to Key/IV (plus example)      http://www.syncfusion.com/FAQ/EssentialEncryption/FAQ_c7e2.aspx#q1112q」
                fsInput = new System.IO.FileStream(fIn, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                //使用另存檔案
                fsOutput = new System.IO.FileStream(fOut, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                // Key and IV must come from the same password and salt, in the same key-then-IV
                // order, as when the file was encrypted, or the output will not match the
                // original.
                pdb = new System.Security.Cryptography.PasswordDeriveBytes(PassWord, uCommonFunctions.DefLink);
                CKey = pdb.GetBytes(GetKeyBytesMinimum());
                CIV = pdb.GetBytes(GetInitializationVectorBytesMinimum());
                // A decrypting CryptoStream in write mode holds back the last block until it is
                // closed, so that it can check and remove the padding.
                cs = new System.Security.Cryptography.CryptoStream(fsOutput, GetCryptoTransform(EnumCryptoDirection.cdDecrypt), System.Security.Cryptography.CryptoStreamMode.Write);
                //讀取檔案中的資料
                rdLength = fsInput.Read(buffer, 0, 4096);
                while (rdLength != 0)
                {
                    //作業
                    cs.Write(buffer, 0, rdLength);
                    //讀取檔案中的下一筆資料
                    rdLength = fsInput.Read(buffer, 0, 4096);
                }
                //關閉
                cs.Close();
                // cs.Close runs the padding check on the last block. A wrong password usually
                // fails here, after the earlier blocks have already been written to fOut.
                fsInput.Close();
            }
            catch
            {
                throw new Exception();//無法解密此檔案
            }
            finally
            {
                // Same cleanup as in the file Encrypt: both handles are closed whether decryption
                // succeeded or not.
                if (fsOutput != null)
                    fsOutput.Close();
                if (fsInput != null)
                    fsInput.Close();
            }
        }
    }
}
