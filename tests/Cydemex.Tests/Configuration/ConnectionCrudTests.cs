/*
 * Exercises the server's customer, connection and user CRUD operations against a temporary
 * configuration database, including the rules that refuse duplicates and invalid settings.
 * ReloadedCrud is called again between steps so every check reads stored data rather than objects
 * still held in memory. AddCustomer stores a customer right away. NewConnection only builds a
 * connection with test credentials, so a test can set scheduler, host header or alias flags before
 * AddConnection. Tests that expect a rejection also reload and check that nothing was stored or
 * changed. Validation failures show up as ManagementException or ConfigurationException, depending
 * on the rule.
 */
using System;
using System.Linq;
using Cydemex.TalroZa.Server.Common;
using Cydemex.TalroZa.Server.Configuration;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    public class ConnectionCrudTests
    {
        /// <summary>
        /// The server's CRUD operator, loaded again from the thread's (temporary) configuration
        /// database.
        /// </summary>
        private static ICydemexServerConnectionCrudOperations ReloadedCrud()
        {
            IConfigurationManager manager = ConfigurationManager.GetConfigurationManager();
            // ReloadSettings runs before the operator is fetched, so reads reflect the database
            // and not settings cached earlier in the test.
            manager.ReloadSettings();
            return manager.CydemexServerConnectionCrudOperator;
        }

        private static CustomerSettings AddCustomer(ICydemexServerConnectionCrudOperations crud, string name, string number)
        {
            // CreateCustomer only builds the object; the name and number must be set before
            // AddCustomer, because both are checked for duplicates.
            CustomerSettings customer = crud.CreateCustomer();
            customer.CustomerName = name;
            customer.CustomerID = number;
            crud.AddCustomer(customer);
            return customer;
        }

        private static ConnectionSettings NewConnection(ICydemexServerConnectionCrudOperations crud, Guid customer, string name, string server, string database)
        {
            // The connection is built for the given customer but not stored; the caller still has
            // to call AddConnection.
            ConnectionSettings connection = crud.CreateConnection(customer);
            connection.Name = name;
            connection.Server = server;
            connection.Database = database;
            connection.Authentication = new AuthenticationSettings("sa", "Lösen1");
            return connection;
        }

        [Fact]
        public void CustomersConnectionsAndUsersAreAddedReadUpdatedAndDeleted()
        {
            using (new TempConfigurationDatabase())
            {
                ICydemexServerConnectionCrudOperations crud = ReloadedCrud();
                CustomerSettings customer = AddCustomer(crud, "Kund Norr", "100");
                ConnectionSettings connection = NewConnection(crud, customer.Guid, "Lön", "sqlnorr", "lon");
                connection.RunScheduler = true;
                crud.AddConnection(connection, customer.Guid);
                UserSettings user = crud.CreateUser(connection.Guid);
                user.Name = "DOMÄN\\anna";
                user.Sid = "S-1-5-21-1";
                crud.AddUser(user, connection.Guid);

                crud = ReloadedCrud();
                CustomerSettings stored = crud.ReadCustomer(customer.Guid);
                Assert.Equal("Kund Norr", stored.CustomerName);
                ConnectionSettings storedConnection = stored.Connections.Single();
                Assert.Equal("sqlnorr.lon", storedConnection.Target);
                Assert.Equal("Lösen1", storedConnection.Authentication.Password);
                // RunScheduler, set directly on the connection before it was added, is read back
                // through SchedulerSettings.
                Assert.True(storedConnection.SchedulerSettings.RunScheduler);
                Assert.Equal("S-1-5-21-1", crud.ReadUser(user.Guid).Sid);
                // Lookup by credentials matches server, database and user name in upper case, but
                // the next line shows the password must match exactly: "lösen1" finds nothing.
                Assert.Equal(connection.Guid, crud.ReadConnection("SQLNORR", "LON", "SA", "Lösen1").Guid);
                Assert.Null(crud.ReadConnection("sqlnorr", "lon", "sa", "lösen1"));

                stored.CustomerDescription = "Norrlandskunden";
                crud.UpdateCustomer(stored);
                storedConnection.Database = "lon2";
                crud.UpdateConnection(storedConnection);
                UserSettings storedUser = crud.ReadUser(user.Guid);
                storedUser.Sid = "S-1-5-21-2";
                crud.UpdateUser(storedUser);

                crud = ReloadedCrud();
                Assert.Equal("Norrlandskunden", crud.ReadCustomer(customer.Guid).CustomerDescription);
                Assert.Equal("lon2", crud.ReadConnection(connection.Guid).Database);
                Assert.Equal("S-1-5-21-2", crud.ReadUser(user.Guid).Sid);

                crud.DeleteUser(user.Guid);
                crud = ReloadedCrud();
                Assert.Null(crud.ReadUser(user.Guid));
                crud.DeleteConnection(connection.Guid);
                crud = ReloadedCrud();
                Assert.Null(crud.ReadConnection(connection.Guid));
                // Deleting the only connection leaves the customer stored with an empty
                // Connections list.
                Assert.Empty(crud.ReadCustomer(customer.Guid).Connections);
                crud.DeleteCustomer(customer.Guid);
                crud = ReloadedCrud();
                Assert.Null(crud.ReadCustomer(customer.Guid));
                // Deleting a customer that no longer exists throws instead of doing nothing.
                Assert.Throws<ManagementException>(() => crud.DeleteCustomer(customer.Guid));
            }
        }

        [Fact]
        public void DuplicateCustomersConnectionsAndUsersAreRefused()
        {
            using (new TempConfigurationDatabase())
            {
                ICydemexServerConnectionCrudOperations crud = ReloadedCrud();
                CustomerSettings norr = AddCustomer(crud, "Kund Norr", "100");
                CustomerSettings syd = AddCustomer(crud, "Kund Syd", "200");
                // A second customer with number "100" is refused even under a new name.
                Assert.Throws<ManagementException>(() => AddCustomer(crud, "Kund Öst", "100"));
                // A second customer with an existing name is refused even with a new number.
                Assert.Throws<ManagementException>(() => AddCustomer(crud, "Kund Norr", "300"));

                ConnectionSettings lon = NewConnection(crud, norr.Guid, "Lön", "sql1", "lon");
                lon.RunScheduler = true;
                crud.AddConnection(lon, norr.Guid);
                // The same customer cannot get a second connection to sql1.lon, even with another
                // name and the server and database in upper case.
                Assert.Throws<ManagementException>(() => crud.AddConnection(NewConnection(crud, norr.Guid, "Lön igen", "SQL1", "LON"), norr.Guid));
                // Another customer may point at the same database, but only one connection runs its scheduler.
                ConnectionSettings lonSyd = NewConnection(crud, syd.Guid, "Lön syd", "sql1", "lon");
                crud.AddConnection(lonSyd, syd.Guid);
                // Within Kund Syd the same rule applies: a second connection to sql1.lon without a
                // host header is refused.
                Assert.Throws<ManagementException>(() => crud.AddConnection(NewConnection(crud, syd.Guid, "Lön syd igen", "sql1", "lon"), syd.Guid));
                ConnectionSettings scheduled = NewConnection(crud, syd.Guid, "Lön syd 2", "sql1", "lon");
                scheduled.HostHeader = "syd.example.se";
                scheduled.RunScheduler = true;
                // This one has a host header, but it asks to run the scheduler while Kund Norr's
                // connection to sql1.lon already does, so it fails with ConfigurationException.
                Assert.Throws<ConfigurationException>(() => crud.AddConnection(scheduled, syd.Guid));
                // After both rejected adds, only the first Syd connection is stored.
                Assert.Single(ReloadedCrud().ReadCustomer(syd.Guid).Connections);

                crud = ReloadedCrud();
                UserSettings anna = crud.CreateUser(lon.Guid);
                anna.Name = "anna";
                anna.Sid = "S-1";
                crud.AddUser(anna, lon.Guid);
                UserSettings bo = crud.CreateUser(lon.Guid);
                bo.Name = "bo";
                bo.Sid = "S-2";
                crud.AddUser(bo, lon.Guid);
                UserSettings duplicate = crud.CreateUser(lon.Guid);
                duplicate.Name = "anna";
                duplicate.Sid = "S-3";
                // A second user with an existing name under the same connection is refused.
                Assert.Throws<ManagementException>(() => crud.AddUser(duplicate, lon.Guid));
                // A clone of the stored user is edited, and its ParentGuid is set before the
                // update.
                UserSettings renamed = crud.ReadUser(bo.Guid).Clone();
                renamed.ParentGuid = lon.Guid;
                renamed.Sid = "S-1";
                // Changing the second user's Sid to one already held by another user under the
                // connection is refused.
                Assert.Throws<ManagementException>(() => crud.UpdateUser(renamed));
                renamed.Sid = "S-2";
                renamed.Type = 'G';
                // With its own Sid back, the same clone updates, and the type change to 'G' is
                // stored.
                crud.UpdateUser(renamed);
                Assert.Equal('G', ReloadedCrud().ReadUser(bo.Guid).Type);

                // A user of the same name under another connection does not hide one under the same connection.
                crud = ReloadedCrud();
                UserSettings annaSyd = crud.CreateUser(lonSyd.Guid);
                annaSyd.Name = "anna";
                annaSyd.Sid = "S-4";
                crud.AddUser(annaSyd, lonSyd.Guid);
                UserSettings annaSyd2 = crud.CreateUser(lonSyd.Guid);
                annaSyd2.Name = "anna";
                annaSyd2.Sid = "S-5";
                // The first matching name here is under the other connection, and that must not
                // hide the duplicate under this one.
                Assert.Throws<ManagementException>(() => crud.AddUser(annaSyd2, lonSyd.Guid));
            }
        }

        [Fact]
        public void ARejectedConnectionUpdateLeavesTheConnectionAsItWas()
        {
            using (new TempConfigurationDatabase())
            {
                ICydemexServerConnectionCrudOperations crud = ReloadedCrud();
                CustomerSettings customer = AddCustomer(crud, "Kund Mitt", "500");
                ConnectionSettings lon = NewConnection(crud, customer.Guid, "Lön", "sql1", "lon");
                lon.RunScheduler = true;
                crud.AddConnection(lon, customer.Guid);
                ConnectionSettings test = NewConnection(crud, customer.Guid, "Lön test", "sql1", "lon");
                test.HostHeader = "test.example.se";
                crud.AddConnection(test, customer.Guid);

                // The clone is edited so that the stored object stays untouched when the update is
                // refused.
                ConnectionSettings noServer = crud.ReadConnection(lon.Guid).Clone();
                noServer.Server = "";
                Assert.Throws<ManagementException>(() => crud.UpdateConnection(noServer));
                // The rejected update leaves the stored server unchanged.
                Assert.Equal("sql1", crud.ReadConnection(lon.Guid).Server);
                ConnectionSettings secondScheduler = crud.ReadConnection(test.Guid).Clone();
                secondScheduler.RunScheduler = true;
                // A second connection to sql1.lon that turns on the scheduler fails the
                // one-scheduler rule, also on update.
                Assert.Throws<ConfigurationException>(() => crud.UpdateConnection(secondScheduler));
                Assert.False(crud.ReadConnection(test.Guid).RunScheduler);
            }
        }

        [Fact]
        public void RekrytAndTidterminalAliasesNeedTheirSettingsAndAHostHeaderOfTheirOwn()
        {
            using (new TempConfigurationDatabase())
            {
                ICydemexServerConnectionCrudOperations crud = ReloadedCrud();
                CustomerSettings customer = AddCustomer(crud, "Kund Väst", "400");

                ConnectionSettings rekryt = NewConnection(crud, customer.Guid, "Rekryt", "sql1", "rekryt");
                rekryt.HostHeader = "jobb.example.se";
                rekryt.UseAsRecruitAlias = true;
                // A recruit alias is refused while its RecruitSettings are missing.
                Assert.Throws<ConfigurationException>(() => crud.AddConnection(rekryt, customer.Guid));
                rekryt.RecruitSettings = new RecruitSettings
                {
                    Authentication = new AuthenticationSettings("gäst", "hemligt"),
                    SmtpAccountInformationBody = "Ditt konto: [mailto]",
                    SmtpAccountInformationFrom = "rekryt@example.se",
                    SmtpAccountInformationSubject = "Konto",
                    SmtpThanxForYourApplicationFrom = "rekryt@example.se",
                    SmtpThanxForYourApplicationSubject = "Tack",
                    SmtpMaximumDailyAmountOfMail = 0,
                };
                // The settings are complete, but a daily mail limit of 0 is still refused; the
                // next line sets it to 5, and the add then succeeds.
                Assert.Throws<ConfigurationException>(() => crud.AddConnection(rekryt, customer.Guid));
                rekryt.RecruitSettings.SmtpMaximumDailyAmountOfMail = 5;
                crud.AddConnection(rekryt, customer.Guid);
                ConnectionSettings rekryt2 = NewConnection(crud, customer.Guid, "Rekryt 2", "sql2", "rekryt");
                rekryt2.HostHeader = "JOBB.example.se";
                rekryt2.UseAsRecruitAlias = true;
                rekryt2.RecruitSettings = (RecruitSettings)rekryt.RecruitSettings.Clone();
                // Another recruit alias whose host header differs only in letter case is refused,
                // so host headers are compared without case.
                Assert.Throws<ConfigurationException>(() => crud.AddConnection(rekryt2, customer.Guid));
                rekryt2.HostHeader = "jobb2.example.se";
                crud.AddConnection(rekryt2, customer.Guid);

                ConnectionSettings terminal = NewConnection(crud, customer.Guid, "Tid", "sql1", "tid");
                terminal.HostHeader = "tid.example.se";
                terminal.UseAsTidterminalAlias = true;
                // A terminal alias is refused until authentication is set on its
                // TidterminalSettings; the object already exists, since Authentication is assigned
                // on it directly.
                Assert.Throws<ConfigurationException>(() => crud.AddConnection(terminal, customer.Guid));
                terminal.TidterminalSettings.Authentication = new AuthenticationSettings("terminal", "hemligt");
                crud.AddConnection(terminal, customer.Guid);
                ConnectionSettings terminal2 = NewConnection(crud, customer.Guid, "Tid 2", "sql2", "tid");
                terminal2.HostHeader = "tid.example.se";
                terminal2.UseAsTidterminalAlias = true;
                terminal2.TidterminalSettings = (TidterminalSettings)terminal.TidterminalSettings.Clone();
                // A second terminal alias on an already used host header is refused, even though
                // it points at another server.
                Assert.Throws<ConfigurationException>(() => crud.AddConnection(terminal2, customer.Guid));

                ConnectionSettings stored = ReloadedCrud().ReadConnection(rekryt.Guid);
                Assert.True(stored.UseAsRecruitAlias);
                Assert.Equal(5, stored.RecruitSettings.SmtpMaximumDailyAmountOfMail);
                Assert.Equal("hemligt", ReloadedCrud().ReadConnection(terminal.Guid).TidterminalSettings.Authentication.Password);
            }
        }

        [Fact]
        public void ManagementSettingsAreReadAndUpdatedAndABadMailSettingIsRefused()
        {
            using (new TempConfigurationDatabase())
            {
                ICydemexServerConnectionCrudOperations crud = ReloadedCrud();
                ManagementSettings management = crud.ReadManagement();
                // A fresh database already holds management settings, with mail port "25".
                Assert.Equal("25", management.Email.Port);
                // ManagerPassword is stored in its encrypted form, and the test decrypts it after
                // a reload.
                management.ManagerPassword = EncryptionHelper.GetEncryptionHelper().EnCrypt("Förvaltare1");
                management.Email.ServerAddress = "smtp.example.se";
                management.Email.Port = "587";
                management.Email.SenderEmailAddress = "drift@example.se";
                crud.UpdateManagement(management);

                crud = ReloadedCrud();
                ManagementSettings stored = crud.ReadManagement();
                Assert.Equal("Förvaltare1", EncryptionHelper.GetEncryptionHelper().DeCrypt(stored.ManagerPassword));
                Assert.Equal("smtp.example.se", stored.Email.ServerAddress);
                Assert.Equal("587", stored.Email.Port);

                // Non-numeric, zero and out-of-range ports are each refused; any exception type
                // passes the check.
                foreach (string port in new[] { "abc", "0", "70000" })
                {
                    // Each try reads fresh settings, so one bad value does not carry into the
                    // next.
                    ManagementSettings bad = crud.ReadManagement();
                    bad.Email.Port = port;
                    Assert.ThrowsAny<Exception>(() => crud.UpdateManagement(bad));
                }
                ManagementSettings badSender = crud.ReadManagement();
                // A sender address with nothing after the @ is refused.
                badSender.Email.SenderEmailAddress = "drift@";
                Assert.ThrowsAny<Exception>(() => crud.UpdateManagement(badSender));
                Assert.Equal("587", crud.ReadManagement().Email.Port);
                // After all the rejected updates, the port and the sender address are still the
                // values saved earlier.
                Assert.Equal("drift@example.se", ReloadedCrud().ReadManagement().Email.SenderEmailAddress);
            }
        }
    }
}
