/*
 * Tests the Windows security helpers: converting a SID byte array to a hex string and back,
 * looking up account names for well-known SIDs, checking the current principal's role, and
 * environment checks for Swedish localization and the installed .NET version. The test that
 * changes the thread's principal and culture restores both in a finally block, so later tests see
 * the original values.
 */
using System;
using System.Globalization;
using System.Security;
using System.Security.Principal;
using System.Threading;
using Cydemex.TalroZa.Server.AutoInloggning;
using Cydemex.TalroZa.Server.LocalizationCheck;
using Cydemex.TalroZa.Server.NetVersionCheck;
using Cydemex.TalroZa.Server.Security;
using Cydemex.TalroZa.Win32.Security.Win32Structs;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class SecurityTests
    {
        /// <summary>
        /// Mono is detected by whether the Mono.Runtime type can be loaded.
        /// </summary>
        private static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;

        [Fact]
        public void AccountsSidsAndEnvironmentChecks()
        {
            // Mono answers for well-known accounts such as Everyone (S-1-1-0).
            byte[] sid = AutoInloggningHelper.CurrentUserSid("Everyone");
            // ConvertSidToHex writes two hex digits per byte with no separator, and
            // ConvertHexToSid turns the string back into the same bytes.
            Assert.Equal("010100000000000100000000", AutoInloggningHelper.ConvertSidToHex(sid));
            Assert.Equal(sid, AutoInloggningHelper.ConvertHexToSid("010100000000000100000000"));
            Assert.Equal("Everyone", SecurityHelper.GetAccountNameForWellKnownSid(WellKnownSidType.WorldSid));

            // This assertion expects the culture the tests run under to count as Swedish.
            Assert.True(LocalizationChecker.IsLocalizationSwedish);
            if (OnMono)
                Assert.False(NetVersionChecker.IsNetVersionInstalled);

            // The Win32 struct sizes are fixed: ACL takes 8 bytes and ACE_HEADER takes 4.
            Assert.Equal(8, ACL.SizeOf);
            Assert.Equal(4, ACE_HEADER.SizeOf);
        }

        [Fact]
        public void SidHexRoundTripsEveryByteAndToleratesEmptyInput()
        {
            var administrators = new SecurityIdentifier("S-1-5-32-544");
            byte[] binary = new byte[administrators.BinaryLength];
            administrators.GetBinaryForm(binary, 0);
            // Setting the last byte to 0xFF checks that a byte above 0x7F survives the round trip
            // and comes out as upper-case digits.
            binary[binary.Length - 1] = 0xFF;

            string hex = AutoInloggningHelper.ConvertSidToHex(binary);
            Assert.Equal("010200000000000520000000200200FF", hex);
            Assert.Equal(binary, AutoInloggningHelper.ConvertHexToSid(hex));
            // An odd-length string drops its last digit, so 0105A gives only the bytes 0x01 and
            // 0x05.
            Assert.Equal(new byte[] { 0x01, 0x05 }, AutoInloggningHelper.ConvertHexToSid("0105A"));
            // A null input gives an empty result in each direction rather than an exception.
            Assert.Equal(string.Empty, AutoInloggningHelper.ConvertSidToHex(null));
            Assert.Empty(AutoInloggningHelper.ConvertHexToSid(null));
        }

        [Fact]
        public void CheckRoleAndSwedishCheckFollowTheCurrentThread()
        {
            IPrincipal savedPrincipal = Thread.CurrentPrincipal;
            CultureInfo savedCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("anna"), new[] { "Everyone" });
                // CheckRole passes when the principal holds the role named after the well-known
                // SID, and throws SecurityException when the principal has no roles.
                SecurityHelper.CheckRole(WellKnownSidType.WorldSid);
                Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("anna"), new string[0]);
                Assert.Throws<SecurityException>(() => SecurityHelper.CheckRole(WellKnownSidType.WorldSid));

                // sv-FI counts as Swedish, while en-US does not.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-FI");
                Assert.True(LocalizationChecker.IsLocalizationSwedish);
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Assert.False(LocalizationChecker.IsLocalizationSwedish);
            }
            finally
            {
                Thread.CurrentPrincipal = savedPrincipal;
                Thread.CurrentThread.CurrentCulture = savedCulture;
            }
        }
    }
}
