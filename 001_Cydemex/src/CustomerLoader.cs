/*
 * Builds the in-memory list of customers and their connections from the configuration database.
 * Each table is read whole in its own query, retried on deadlock up to the set count. The child
 * rows are then grouped in memory into lookups keyed by the parent's entity key, so the loop below
 * issues no further queries. Customers, and the connections of each customer, come out sorted by
 * name, each with the settings rows of its own configuration applied.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;
using Cydemex.TalroZa.Server.Configuration.Data.Model;

internal class CustomerLoader
{
	public static IEnumerable<CustomerSettings> LoadCustomers()
	{
		List<CustomerSettings> customers = null;
		using (ConfigurationDatabase db = new ConfigurationDatabase())
		{
			int retryCount = 5;

			Customers[] dbCustomers = null;
			db.RunWithDeadlockRepeat(retryCount, () => dbCustomers = db.Customers.ToArray());
			customers = new List<CustomerSettings>(dbCustomers.Length);

			ILookup<EntityKey, Connections> dbConnections = null;
			// Keyed by the owning customer; the lookup indexer returns an empty sequence for a
			// customer with no connections, so such a customer gets an empty Connections list.
			db.RunWithDeadlockRepeat(retryCount, () => dbConnections = db.Connections.ToLookup(con => con.CustomersReference.EntityKey));

			ILookup<EntityKey, CustomConfigurations> dbCustomConfigurations = null;
			db.RunWithDeadlockRepeat(retryCount, () => dbCustomConfigurations = db.CustomConfigurations.ToLookup(cc => cc.ConfigurationsReference.EntityKey));

			ILookup<EntityKey, ConfigurationsSettings> dbConfigurationsSettings = null;
			db.RunWithDeadlockRepeat(retryCount, () => dbConfigurationsSettings = db.ConfigurationsSettings.ToLookup(cs => cs.ConfigurationsReference.EntityKey));

			foreach (Customers dbCustomer in dbCustomers.OrderBy(c => c.Name))
			{
				CustomerSettings customer = new CustomerSettings(dbCustomer, false);
				customer.ConfigurationSettings.ApplySettings(dbConfigurationsSettings[dbCustomer.ConfigurationsReference.EntityKey]);
				customers.Add(customer);

				Connections[] customerConnections = dbConnections[dbCustomer.EntityKey].OrderBy(c => c.Name).ToArray();
				customer.Connections = new List<ConnectionSettings>(customerConnections.Length);
				foreach (Connections dbConnection in customerConnections)
				{
					ConnectionSettings connection = new ConnectionSettings(dbConnection, false);
					connection.ConfigurationSettings.ApplySettings(dbConfigurationsSettings[dbConnection.ConfigurationsReference.EntityKey]);
					customer.Connections.Add(connection);
				}
			}
		}
		if (customers != null)
		{
			return customers;
		}
		return new List<CustomerSettings>(0);
	}
}
