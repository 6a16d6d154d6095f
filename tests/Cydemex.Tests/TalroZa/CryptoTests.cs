/*
 * Round-trips text and files through the encryption helpers. EncryptionHelper is tested for
 * encrypting stored credentials, checking passwords and encrypting text under a given password.
 * CryptoSecurity runs once for each listed algorithm. Each time a new instance decrypts what
 * another encrypted, so nothing from the encrypting instance has to be kept. A wrong password must
 * throw.
 */
using System;
using System.IO;
using Cydemex.TalroZa.Server.Common;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class CryptoTests
    {
        [Fact]
        public void StoredCredentialsAndPasswordTextRoundTrip()
        {
            EncryptionHelper helper = EncryptionHelper.GetEncryptionHelper();

            string stored = helper.EnCrypt("Hemligt lösen");
            Assert.NotEqual("Hemligt lösen", stored);
            Assert.Equal("Hemligt lösen", helper.DeCrypt(stored));
            Assert.True(helper.ValidatePassWord(stored, "Hemligt lösen"));
            // Only the case of the first letter differs, so the password check is case-sensitive.
            Assert.False(helper.ValidatePassWord(stored, "hemligt lösen"));

            string cipher = helper.EnCryptWithPassWord("Kund 17", "nyckel");
            Assert.Equal("Kund 17", helper.DeCryptWithPassWord(cipher, "nyckel"));
        }

        [Theory]
        [InlineData(EnumCryptoAlgorithm.caRijndael)]
        [InlineData(EnumCryptoAlgorithm.caDES)]
        [InlineData(EnumCryptoAlgorithm.caTripleDes)]
        [InlineData(EnumCryptoAlgorithm.caRC2)]
        public void EachAlgorithmRoundTripsTextAndFilesAndRefusesAWrongPassword(EnumCryptoAlgorithm algorithm)
        {
            var crypto = new CryptoSecurity(algorithm);
            string cipher = crypto.Encrypt("Åsa ärver 100 kr", "lösen");
            Assert.Equal("Åsa ärver 100 kr", new CryptoSecurity(algorithm).Decrypt(cipher, "lösen"));
            Assert.ThrowsAny<Exception>(() => crypto.Decrypt(cipher, "fel lösen"));

            // Larger than the 4096-byte buffer, so the files are streamed in several blocks.
            byte[] content = new byte[10001];
            // The fixed seed 7 makes the 10001 random bytes the same on every run, so a failure
            // can be repeated.
            new Random(7).NextBytes(content);
            string plain = Path.GetTempFileName(), encrypted = plain + ".enc", decrypted = plain + ".dec";
            try
            {
                File.WriteAllBytes(plain, content);
                crypto.Encrypt(plain, encrypted, "lösen");
                Assert.NotEqual(content, File.ReadAllBytes(encrypted));
                new CryptoSecurity(algorithm).Decrypt(encrypted, decrypted, "lösen");
                Assert.Equal(content, File.ReadAllBytes(decrypted));
            }
            finally
            {
                // File.Delete does not throw for a missing file, so the cleanup also works when a
                // step failed before a file was written.
                foreach (string f in new[] { plain, encrypted, decrypted })
                    File.Delete(f);
            }
        }
    }
}
