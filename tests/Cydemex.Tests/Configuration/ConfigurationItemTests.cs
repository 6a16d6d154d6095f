/*
 * Tests the generic settings store through BatchConfigurationItem and the customer store through
 * CustomerSettings and CustomerLoader. Each test loads or saves one item, then builds a new item
 * or opens a ConfigurationDatabase to see what actually reached the tables. The tests cover
 * adding, saving and deleting jobs, deleting all rows, change detection between two items, and
 * loading customers together with their connections.
 */
using System;
using System.Linq;
using Cydemex.TalroZa.Server.Configuration.Batch;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    public class ConfigurationItemTests
    {
        [Fact]
        public void ASettingCollectionAddsSavesAndDeletesRows()
        {
            using (new TempConfigurationDatabase())
            {
                var item = new BatchConfigurationItem();
                // Load runs before any change, so the item starts from the stored rows.
                item.Load();
                item.JobSettings.Add(new Job { Id = "1", Name = "Nattjobb" });
                item.JobSettings.Add(new Job { Id = "2", Name = "Månadsjobb" });
                item.Save();

                var reloaded = new BatchConfigurationItem();
                reloaded.Load();
                Assert.Equal(new[] { "Månadsjobb", "Nattjobb" }, reloaded.JobSettings.Select(j => j.Name).OrderBy(n => n));

                // Delete with a job removes its row right away, with no Save: the item built just
                // below loads a fresh copy and already misses it.
                reloaded.JobSettings.Delete(reloaded.JobSettings.First(j => j.Id == "1"));
                var afterDelete = new BatchConfigurationItem();
                afterDelete.Load();
                Assert.Equal("2", afterDelete.JobSettings.Single().Id);
            }
        }

        [Fact]
        public void SettingsWithoutAStoredRowAreDeletedAndSavedAsOneRow()
        {
            using (new TempConfigurationDatabase())
            {
                var item = new BatchConfigurationItem();
                item.Load();
                var job = new Job { Id = "1", Name = "Nattjobb" };
                item.JobSettings.Add(job);
                // SaveSettings writes this one job's row without calling Save on the whole item.
                item.JobSettings.SaveSettings(job);
                var other = new BatchConfigurationItem();
                other.Load();
                // Delete with no argument, called on a second item, removes the stored rows while
                // the first item still holds its job.
                other.JobSettings.Delete();

                // The job keeps the ID of the row deleted elsewhere; saving it twice stores it once.
                item.JobSettings.SaveSettings(job);
                item.JobSettings.SaveSettings(job);
                // The settings table is counted directly, so the test proves there is exactly one
                // row, not just that one job is listed.
                using (var db = new ConfigurationDatabase())
                    Assert.Equal(1, db.ConfigurationsSettings.Count());

                item.JobSettings.Add(new Job { Id = "2", Name = "Ej sparat" });
                // The job added here was never saved, yet Delete with no argument clears it from
                // the list, and the reload below shows no row remains in the database.
                item.JobSettings.Delete();
                Assert.Empty(item.JobSettings);
                var reloaded = new BatchConfigurationItem();
                reloaded.Load();
                Assert.Empty(reloaded.JobSettings);
            }
        }

        [Fact]
        public void AnItemsOwnSaveIsNoDatabaseChangeButAnotherSaveIs()
        {
            using (new TempConfigurationDatabase())
            {
                var item = new BatchConfigurationItem();
                item.Load();
                item.Save();
                // An item's own Save does not count as a change it must detect.
                Assert.False(item.CheckForDatabaseChanges());

                new BatchConfigurationItem().Save();
                // A save by a different item, even a new one that never loaded, does count as a
                // change.
                Assert.True(item.CheckForDatabaseChanges());
            }
        }

        [Fact]
        public void CustomersLoadWithTheirConnectionsAndSettingsAndGoWithTheirConfiguration()
        {
            using (new TempConfigurationDatabase())
            {
                var customer = new CustomerSettings(Guid.NewGuid(), "Kund B", "2", "", null, new SharedResourcesSettings("domän\\konto", "hemligt"));
                customer.Save();
                var connection = new ConnectionSettings("Lön", "", "sqlserver", "lon", "sa", "pw", "Default");
                connection.Save(customer.ID, true);
                new CustomerSettings(Guid.NewGuid(), "Kund A", "1", "", null, new SharedResourcesSettings()).Save();

                // Kund A is saved after Kund B but comes first. Both its name and its number sort
                // lower, so the loader orders customers instead of keeping save order.
                CustomerSettings[] customers = CustomerLoader.LoadCustomers().ToArray();

                Assert.Equal(new[] { "Kund A", "Kund B" }, customers.Select(c => c.CustomerName));
                Assert.Equal("domän\\konto", customers[1].SharedResourceSettings.WindowsLoginName);
                ConnectionSettings loaded = customers[1].Connections.Single();
                // Target joins server and database with a dot: "sqlserver" and "lon" give
                // "sqlserver.lon".
                Assert.Equal("sqlserver.lon", loaded.Target);
                Assert.Equal("pw", loaded.Authentication.Password);
                Assert.Empty(customers[0].Connections);

                customers[1].Delete();
                Assert.Equal("Kund A", CustomerLoader.LoadCustomers().Single().CustomerName);
                // Deleting the customer also removes its rows, leaving a single settings row in
                // the table.
                using (var db = new ConfigurationDatabase())
                    Assert.Equal(1, db.ConfigurationsSettings.Count());
            }
        }
    }
}
