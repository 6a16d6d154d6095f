/*
 * Checks where web settings for captcha and password requests are kept. The main ones belong to
 * the management part of the server connection settings, and the alias ones belong to each
 * connection. Both survive a save into a temporary configuration database and a fresh load. A
 * second test needs no database and shows that Clone and DeepCopy of management and connection
 * settings give copies whose web settings hold separate objects with the same values. Values never
 * set before saving come back with fixed values, which is where the 1440 and 25 in the assertions
 * come from.
 */
using System;
using System.Linq;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;
using Cydemex.TalroZa.Server.Configuration.TalroZaWebbSettings;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    public class WebbSettingsTests
    {
        [Fact]
        public void WebSettingsAreStoredWithTheManagementSettingsAndPerConnection()
        {
            // The helper points ConfigurationDatabase at a new .sdf file in its own temporary
            // folder, and on dispose clears the provider and deletes the folder. Both loads below
            // therefore read the same fresh database.
            using (new TempConfigurationDatabase())
            {
                var server = new CydemexServerConnectionSettings();
                // Load fills the settings from the empty database before the edits, and Save then
                // stores the changed management web settings.
                server.Load();
                TalroZaWebbMainSettings main = server.Management.TalroZaWebbMainSettings;
                main.CaptchaSettings.Session.MaxNumFailedLoginAttempts = 3;
                main.CaptchaSettings.Application.Timeout = 30;
                main.CaptchaSettings.Alias.MaxNumFailedLoginAttempts = 40;
                main.PasswordRequestSettings.MaxNumRequests = 2;
                server.Save();

                // The customer is stored first, because the connection's Save takes the customer's
                // ID.
                var customer = new CustomerSettings(Guid.NewGuid(), "Kund A", "1", "", null, new SharedResourcesSettings());
                customer.Save();
                var connection = new ConnectionSettings("Lön", "", "sqlserver", "lon", "sa", "pw", "Default");
                connection.TalroZaWebbAliasSettings.AliasCaptchaSetting.Timeout = 5;
                connection.TalroZaWebbAliasSettings.PasswordRequestSettings.Timeout = 15;
                connection.Save(customer.ID, true);

                var reloaded = new CydemexServerConnectionSettings();
                reloaded.Load();
                CaptchaSettings captcha = reloaded.Management.TalroZaWebbMainSettings.CaptchaSettings;
                Assert.Equal(3, captcha.Session.MaxNumFailedLoginAttempts);
                // The session timeout was never set, so 1440 is what the reload gives for it.
                Assert.Equal(1440, captcha.Session.Timeout);
                Assert.Equal(30, captcha.Application.Timeout);
                Assert.Equal(40, captcha.Alias.MaxNumFailedLoginAttempts);
                Assert.Equal(2, reloaded.Management.TalroZaWebbMainSettings.PasswordRequestSettings.MaxNumRequests);

                TalroZaWebbAliasSettings alias = reloaded.Customers.Single().Connections.Single().TalroZaWebbAliasSettings;
                Assert.Equal(5, alias.AliasCaptchaSetting.Timeout);
                // Likewise, 25 comes back for the alias attempt limit, which was never set on this
                // connection.
                Assert.Equal(25, alias.AliasCaptchaSetting.MaxNumFailedLoginAttempts);
                Assert.Equal(15, alias.PasswordRequestSettings.Timeout);
            }
        }

        [Fact]
        public void CopiesOfManagementAndConnectionSettingsCarryIndependentWebSettings()
        {
            var management = new ManagementSettings();
            management.TalroZaWebbMainSettings.CaptchaSettings.Application.MaxNumFailedLoginAttempts = 7;
            management.TalroZaWebbMainSettings.PasswordRequestSettings.Timeout = 9;
            // Setting the clone's application limit to 8 leaves the original at 7, and the timeout
            // of 9 that was not touched is carried into the clone.
            var clone = (ManagementSettings)management.Clone();
            clone.TalroZaWebbMainSettings.CaptchaSettings.Application.MaxNumFailedLoginAttempts = 8;
            Assert.Equal(9, clone.TalroZaWebbMainSettings.PasswordRequestSettings.Timeout);
            Assert.Equal(7, management.TalroZaWebbMainSettings.CaptchaSettings.Application.MaxNumFailedLoginAttempts);
            // DeepCopy brings the clone's values into the original, so 7 becomes 8. The NotSame
            // check shows the original still has its own CaptchaSettings object rather than the
            // clone's.
            management.DeepCopy(clone);
            Assert.Equal(8, management.TalroZaWebbMainSettings.CaptchaSettings.Application.MaxNumFailedLoginAttempts);
            Assert.NotSame(clone.TalroZaWebbMainSettings.CaptchaSettings, management.TalroZaWebbMainSettings.CaptchaSettings);

            var connection = new ConnectionSettings("Lön", "", "sqlserver", "lon", "sa", "pw", "Default");
            connection.TalroZaWebbAliasSettings.AliasCaptchaSetting.MaxNumFailedLoginAttempts = 4;
            connection.TalroZaWebbAliasSettings.PasswordRequestSettings.MaxNumRequests = 1;
            // Connection settings follow the same pattern: the copy's limit of 6 leaves the
            // original at 4 until DeepCopy brings it across.
            ConnectionSettings copy = connection.Clone();
            copy.TalroZaWebbAliasSettings.AliasCaptchaSetting.MaxNumFailedLoginAttempts = 6;
            Assert.Equal(1, copy.TalroZaWebbAliasSettings.PasswordRequestSettings.MaxNumRequests);
            Assert.Equal(4, connection.TalroZaWebbAliasSettings.AliasCaptchaSetting.MaxNumFailedLoginAttempts);
            connection.DeepCopy(copy);
            Assert.Equal(6, connection.TalroZaWebbAliasSettings.AliasCaptchaSetting.MaxNumFailedLoginAttempts);
        }
    }
}
