/*
 * Checks that the server monitor's alias file is moved into the connection settings and the
 * configuration database, and that the alias manager keeps and resolves its aliases. Each test
 * works on a database and an alias file of its own, through TempConfigurationDatabase and
 * AliasFileScope. The scope is entered before any CoAliasManager is made, because a new manager
 * reads what an earlier one wrote to that file. The first test follows the data from the alias
 * file through LoadOrCreate, into the stored customers and through a first server start. The
 * second goes from a settings file to a new database, and the third drives the alias manager
 * alone.
 */
using System;
using System.IO;
using System.Linq;
using Cydemex.TalroZa.Server.Common;
using Cydemex.TalroZa.Server.Configuration;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;
using Cydemex.TalroZa.Server.Configuration.ServerMonitor;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    public class ConnectionMigrationTests
    {
        /// <summary>
        /// Gives the test the server monitor's alias file (DatabasAlias.xml) to itself: a file
        /// already there is put aside and brought back afterwards.
        /// </summary>
        private sealed class AliasFileScope : IDisposable
        {
            /// <summary>
            /// A fresh Guid in the name keeps this aside file apart from any other scope's aside
            /// file in the same folder.
            /// </summary>
            private readonly string aside = CoAliasManager.ConfigFilename + "." + Guid.NewGuid() + ".aside";
            /// <summary>
            /// This is read when the scope is made, before the test writes anything, so Dispose can
            /// tell whether the test created the folder.
            /// </summary>
            private readonly bool folderExisted = Directory.Exists(CoAliasManager.ConfigPath);

            public AliasFileScope()
            {
                // The file is moved rather than copied, so the test starts with no alias file from
                // the machine.
                if (File.Exists(CoAliasManager.ConfigFilename))
                    File.Move(CoAliasManager.ConfigFilename, aside);
            }

            public void Dispose()
            {
                // Migration renames the alias file to the ".obsolete" name, so both names are
                // cleared before any original file is moved back.
                File.Delete(CoAliasManager.ConfigFilename);
                File.Delete(CoAliasManager.ConfigFilename + ".obsolete");
                // The folder is removed only if the test created it and it is now empty, so files
                // that were already there stay.
                if (File.Exists(aside))
                    File.Move(aside, CoAliasManager.ConfigFilename);
                else if (!folderExisted && !Directory.EnumerateFileSystemEntries(CoAliasManager.ConfigPath).Any())
                    Directory.Delete(CoAliasManager.ConfigPath);
            }
        }

        /// <summary>
        /// Two of the three aliases share customer number 500, which shows that migration groups
        /// connections into one customer per number.
        /// </summary>
        [Fact]
        public void TheOldAliasFileIsMigratedOnceAndKeptThroughTheFirstServerStart()
        {
            using (var db = new TempConfigurationDatabase())
            using (new AliasFileScope())
            {
                var aliases = new CoAliasManager();
                // On a new name, UpdateAlias adds the alias. Its arguments follow the order type,
                // source, server, database, user, password, the same order GetSettingsForAlias
                // returns them in the third test.
                aliases.UpdateAlias("LON", EnumDatabaseType.MSSQL, "", "sql1", "lon", "sa", "Lösen1");
                aliases.set_KundNummer("LON", "500");
                aliases.set_ReportErrorToCydemex("LON", true);
                aliases.set_AliasID("LON", "lon.example.se");
                aliases.UpdateAlias("TID", EnumDatabaseType.MSSQL, "", "sql2", "tid", "tidanv", "Lösen2");
                aliases.set_KundNummer("TID", "500");
                aliases.UpdateAlias("REK", EnumDatabaseType.MSSQL, "", "sql3", "rek", "sa", "Lösen3");
                aliases.set_KundNummer("REK", "700");
                // No settings file exists yet, so LoadOrCreate must build the settings from the
                // alias file.
                string file = Path.Combine(db.Folder, CydemexServerConnectionSettings.FileName);

                CydemexServerConnectionSettings migrated = CydemexServerConnectionSettings.LoadOrCreate(file);

                // The settings file is written, and the alias file is renamed to ".obsolete". A
                // later load therefore cannot migrate it a second time.
                Assert.True(File.Exists(file));
                Assert.False(File.Exists(CoAliasManager.ConfigFilename));
                Assert.True(File.Exists(CoAliasManager.ConfigFilename + ".obsolete"));
                // Each customer is named "Kund" plus its number, so 500 and 700 give "Kund500" and
                // "Kund700".
                Assert.Equal(new[] { "Kund500", "Kund700" }, migrated.Customers.Select(c => c.CustomerName));
                // CustomerLoader reads from the database, so this checks that migration stored the
                // customers there as well as in the file.
                CustomerSettings stored = CustomerLoader.LoadCustomers().Single(c => c.CustomerID == "500");
                Assert.Equal(new[] { "LON", "TID" }, stored.Connections.Select(c => c.Name));
                ConnectionSettings lon = stored.Connections[0];
                // Target joins server and database with a dot: "sql1" and "lon" give "sql1.lon".
                Assert.Equal("sql1.lon", lon.Target);
                // The alias file holds the password encrypted, as the third test shows. Migration
                // must therefore decrypt it before it goes on the connection.
                Assert.Equal("Lösen1", lon.Authentication.Password);
                Assert.Equal("lon.example.se", lon.HostHeader);
                Assert.True(lon.ReportErrorToCydemex);
                // No scheduler value was set on the alias, yet the migrated connection has the
                // scheduler turned on.
                Assert.True(lon.SchedulerSettings.RunScheduler);
                Assert.Equal("tidanv", stored.Connections[1].Authentication.User);

                // The next load finds the settings in the database and leaves the file alone.
                File.Delete(file);
                // The names are sorted here, so only the set of connections read back from the
                // database is checked, not their order.
                Assert.Equal(new[] { "LON", "TID" }, CydemexServerConnectionSettings.LoadOrCreate(file).Customers.Single(c => c.CustomerID == "500").Connections.Select(c => c.Name).OrderBy(n => n));
                Assert.False(File.Exists(file));

                // A first server start finds no CydemexServer.config and forces the initial
                // configuration, which keeps the migrated customers.
                IConfigurationManager manager = ConfigurationManager.GetConfigurationManager();
                // File.Move below throws on a missing source, so the server config file must exist
                // once ReloadSettings has run.
                manager.ReloadSettings();
                string serverConfig = ((ConfigurationManager)manager).GetSettingsFilename();
                // A fresh Guid keeps the aside name from clashing with any other file beside the
                // server config.
                string aside = serverConfig + "." + Guid.NewGuid() + ".aside";
                File.Move(serverConfig, aside);
                try
                {
                    // With the server config moved away, this runs the first-start path that
                    // writes a new config.
                    manager.CreateInitialConfig(false);
                    Assert.True(File.Exists(serverConfig));
                }
                finally
                {
                    // The new config is deleted and the original put back even when an assertion
                    // fails, so later tests find the config they had.
                    File.Delete(serverConfig);
                    File.Move(aside, serverConfig);
                }
                // "Kund500/2" and "Kund700/1" mean LON and TID stay under 500 and REK under 700,
                // so the initial config did not replace the migrated customers.
                Assert.Equal(new[] { "Kund500/2", "Kund700/1" }, CustomerLoader.LoadCustomers().OrderBy(c => c.CustomerName).Select(c => c.CustomerName + "/" + c.Connections.Count));
            }
        }

        [Fact]
        public void ASettingsFileIsReadAndWrittenThroughToANewDatabase()
        {
            // The folder lies outside both database scopes, so the file outlives the first
            // database and is read against the second.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, CydemexServerConnectionSettings.FileName);
            try
            {
                using (new TempConfigurationDatabase())
                {
                    // CreateInitialConfig supplies default management settings. The port changed
                    // here is checked later in the new database, which shows that management
                    // settings are written through too.
                    var settings = new CydemexServerConnectionSettings { Management = ManagementSettings.CreateInitialConfig() };
                    settings.Management.Email.Port = "587";
                    var customer = new CustomerSettings("Kund Syd", "200", "", null);
                    var connection = new ConnectionSettings("Lön", "", "sql1", "lon", "sa", "Lösen1", "Default");
                    connection.RunScheduler = true;
                    connection.Users.Add(new UserSettings("anna", "S-1"));
                    customer.Connections.Add(connection);
                    settings.Customers.Add(customer);
                    settings.SaveToFile(file, "AGDASERVERCONNECTION");
                }

                // A new, empty database, so anything the settings hold from here on has to come
                // from the file.
                using (new TempConfigurationDatabase())
                {
                    // LoadOrCreate reads the existing file and, as the checks below show, writes
                    // its contents into the database.
                    CydemexServerConnectionSettings loaded = CydemexServerConnectionSettings.LoadOrCreate(file);
                    ConnectionSettings fromFile = loaded.Customers.Single().Connections.Single();
                    Assert.True(fromFile.SchedulerSettings.RunScheduler);
                    Assert.Equal("Lösen1", fromFile.Authentication.Password);

                    // After the load, the settings Guid is recorded as kept in the database.
                    Assert.True(ConfigHelper.UsesDatabase(CydemexServerConnectionSettings.SettingsGuid));
                    // A new instance's Load reads from the database, so the port, target and user
                    // checked below prove the file was written through.
                    var fromDatabase = new CydemexServerConnectionSettings();
                    fromDatabase.Load();
                    Assert.Equal("587", fromDatabase.Management.Email.Port);
                    ConnectionSettings stored = fromDatabase.Customers.Single().Connections.Single();
                    Assert.Equal("sql1.lon", stored.Target);
                    Assert.Equal("anna", stored.Users.Single().Name);
                }
            }
            finally
            {
                // The recursive delete in finally removes the folder and the settings file
                // whatever the test's outcome.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ServerMonitorAliasesAreKeptWithEncryptedCredentialsAndResolvedByNameOrTicket()
        {
            using (new AliasFileScope())
            {
                var aliases = new CoAliasManager();
                // The names are stored in mixed case, and the lookups below use "LON" and "lon".
                // Alias names are therefore matched without regard to case.
                aliases.UpdateAlias("Lon", EnumDatabaseType.MSSQL, "", "sql1", "lon", "sa", "Lösen1");
                aliases.UpdateAlias("Tid", EnumDatabaseType.MSSQL, "", "sql2", "tid", "tidanv", "Lösen2");
                aliases.set_CydemexTester("Lon", true);

                // A second manager rereads the alias file, so the checks below see what was stored
                // rather than what the first manager held in memory.
                var reread = new CoAliasManager();
                Assert.Equal(2, reread.AliasCount);
                TAliasInfo stored = reread.GetAliasInfo("LON");
                // The stored password differs from the plain one and decrypts back to it through
                // EncryptionHelper.
                Assert.NotEqual("Lösen1", stored.Password);
                Assert.Equal("Lösen1", EncryptionHelper.GetEncryptionHelper().DeCrypt(stored.Password));
                Assert.True(reread.get_CydemexTester("lon"));

                EnumDatabaseType type;
                string source, server, database, user, password;
                Guid ticket;
                // A lookup by name returns plain credentials together with the alias's ticket
                // Guid.
                reread.GetSettingsForAlias("lon", out type, out source, out server, out database, out user, out password, out ticket);
                Assert.Equal(new[] { "sql1", "lon", "sa", "Lösen1" }, new[] { server, database, user, password });
                Assert.Equal(EnumDatabaseType.MSSQL, type);
                // The ticket resolves to the same connection as the name did.
                reread.GetSettingsForTicket(ticket, out server, out database, out user, out password);
                Assert.Equal(new[] { "sql1", "lon", "sa", "Lösen1" }, new[] { server, database, user, password });
                // An empty ticket and an unknown name both throw rather than returning empty
                // values.
                Assert.ThrowsAny<Exception>(() => reread.GetSettingsForTicket(Guid.Empty, out server, out database, out user, out password));
                Assert.ThrowsAny<Exception>(() => reread.GetAliasInfo("Saknas"));

                // Updating an alias keeps its other values and its ticket; renaming onto a name in use
                // leaves both as they were.
                reread.UpdateAlias("lon", EnumDatabaseType.MSSQL, "", "sql3", "lon", "sa", "Lösen3");
                Assert.True(reread.get_CydemexTester("lon"));
                reread.GetSettingsForTicket(ticket, out server, out database, out user, out password);
                Assert.Equal(new[] { "sql3", "lon", "sa", "Lösen3" }, new[] { server, database, user, password });
                // Renaming onto "lon" changes nothing because that name is taken, so "Tid" still
                // exists for the next rename.
                reread.RenameAlias("Tid", "lon");
                reread.RenameAlias("Tid", "Tidterminal");
                // Deleting "LON" removes the alias stored as "Lon", again matched without regard
                // to case.
                reread.DeleteAlias("LON");

                // A fresh manager confirms that the rename and delete were saved: one alias
                // remains, at index 0.
                var after = new CoAliasManager();
                Assert.Equal("Tidterminal", after.get_AliasName(0));
                Assert.Equal(1, after.AliasCount);
                Assert.False(after.AliasExists("Tid"));
                // The user name is also stored encrypted and decrypts back to the value given when
                // the alias was made.
                Assert.Equal("tidanv", EncryptionHelper.GetEncryptionHelper().DeCrypt(after.GetAliasInfo("tidterminal").UserName));
            }
        }
    }
}
