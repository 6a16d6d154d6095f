/*
 * Holds one customer's name, number, description, shared-resource settings and connection list,
 * and writes the customer to the configuration database through Entity Framework. Every
 * constructor ends in the six-argument one, which registers the SharedResourcesSettings type in
 * the settings collection before assigning a value of it. Save looks the Customers row up and
 * creates it under a new Configurations row when it is missing, then saves the settings. Delete
 * removes the connections first. Clone builds a new object, while DeepCopy overwrites this one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Model = Cydemex.TalroZa.Server.Configuration.Data.Model;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
	/// <summary>
	/// A customer: a Customers row under a Configurations row with the same ID, its shared-resource
	/// settings as a setting row, and its connections.
	/// </summary>
	[Serializable]
	public class CustomerSettings : ConfigurationItem
	{
		private string _customerName;
		private string _customerID;
		private string _customerDescription;
		private List<ConnectionSettings> _connections;

		/// <summary>
		/// Starts with Guid.Empty as the ID, and Save replaces it with a new Guid before it writes
		/// anything.
		/// </summary>
		public CustomerSettings()
			: this(Guid.Empty, String.Empty, String.Empty, String.Empty, null, new SharedResourcesSettings())
		{
		}

		public CustomerSettings(string customerName, string customerID, string customerDescription, List<ConnectionSettings> connections)
			: this(Guid.NewGuid(), customerName, customerID, customerDescription, connections, new SharedResourcesSettings())
		{
		}

		public CustomerSettings(Guid guid, string customerName, string customerID, string customerDescription, List<ConnectionSettings> connections, SharedResourcesSettings sharedResourceSettings)
		{
			ID = guid;
			_customerName = customerName;
			_customerID = customerID;
			_customerDescription = customerDescription;
			// A null list becomes an empty one, so Delete and Clone can enumerate Connections
			// without a null check.
			_connections = connections ?? new List<ConnectionSettings>();
			// Registers the setting type first, because the next line stores a value of that type
			// through SetSetting.
			ConfigurationSettings.Add(typeof(SharedResourcesSettings));
			SharedResourceSettings = sharedResourceSettings;
		}

		/// <summary>
		/// Chains to the parameterless constructor for a default shared-resource setting, and calls
		/// LoadSettings only after ID has been taken from the entity.
		/// </summary>
		internal CustomerSettings(Model.Customers entity, bool loadSettings)
			: this()
		{
			ID = entity.ID;
			_customerName = entity.Name;
			_customerID = entity.CustomerNR;
			_customerDescription = entity.Description;
			// A null DateChanged in the row becomes DateTime.MinValue.
			DateChanged = entity.DateChanged.GetValueOrDefault();
			if (loadSettings)
				ConfigurationSettings.LoadSettings();
		}

		[ReadOnly(true)]
		[Category("01. Identitet")]
		[Description("Unik identifierare för kunden (global unique identifier).")]
		public Guid Guid
		{
			get { return ID; }
			set { ID = value; }
		}

		[DisplayName("Kundnamn")]
		public string CustomerName
		{
			get { return _customerName; }
			set { _customerName = value; }
		}

		[DisplayName("Kundnummer")]
		public string CustomerID
		{
			get { return _customerID; }
			set { _customerID = value; }
		}

		[DisplayName("Beskrivning")]
		public string CustomerDescription
		{
			get { return _customerDescription; }
			set { _customerDescription = value; }
		}

		[DisplayName("Delade resurser")]
		public SharedResourcesSettings SharedResourceSettings
		{
			get { return ConfigurationSettings.GetSetting<SharedResourcesSettings>(); }
			set
			{
				value.ConfigurationItem = this;
				ConfigurationSettings.SetSetting(value);
			}
		}

		[Browsable(false)]
		public List<ConnectionSettings> Connections
		{
			get { return _connections; }
			set { _connections = value ?? new List<ConnectionSettings>(); }
		}

		/// <summary>
		/// Writes the customer row and its settings; connections are saved on their own.
		/// </summary>
		protected internal override void Save()
		{
			using (ConfigurationDatabase db = new ConfigurationDatabase())
			{
				// A customer created with Guid.Empty gets its ID here, so the new row and its
				// settings share that ID.
				if (ID == Guid.Empty)
					ID = Guid.NewGuid();
				Model.Customers entity = null;
				// The query runs inside RunWithDeadlockRepeat with 5 passed as the repeat count,
				// and the result comes out through the captured variable.
				db.RunWithDeadlockRepeat(5, () => { entity = db.Customers.Where(c => c.ID == ID).FirstOrDefault(); });
				if (entity == null)
				{
					entity = new Model.Customers();
					var configItem = Model.Configurations.CreateConfigurations(ID);
					configItem.Customers = entity;
					db.AddToConfigurations(configItem);
				}
				entity.Name = CustomerName;
				entity.CustomerNR = CustomerID;
				entity.Description = CustomerDescription;
				entity.DateChanged = DateTime.Now;
				db.Save();
				// The timestamp is copied back after db.Save, so this object shows the time that
				// was stored.
				DateChanged = entity.DateChanged.Value;
			}
			// The settings are saved after the using block, once the customer's Configurations row
			// has been written.
			ConfigurationSettings.SaveSettings();
		}

		/// <summary>
		/// Deletes the connections first, since they hold on to the customer, then the customer's
		/// Configurations row, which takes the customer row and its settings with it.
		/// </summary>
		protected internal override void Delete()
		{
			foreach (ConnectionSettings connection in Connections)
				connection.Delete();
			using (ConfigurationDatabase db = new ConfigurationDatabase())
			{
				Model.Customers entity = null;
				db.RunWithDeadlockRepeat(5, () => { entity = db.Customers.Where(c => c.ID == ID).FirstOrDefault(); });
				if (entity != null)
				{
					// Only the Customers row was queried, so the parent reference is loaded
					// explicitly before the parent row can be deleted.
					entity.ConfigurationsReference.Load();
					db.DeleteObject(entity.Configurations);
					db.Save();
				}
			}
		}

		public CustomerSettings Clone()
		{
			var connections = Connections.Select(c => c.Clone()).ToList();
			// The clone keeps this customer's Guid and gets cloned connections and cloned
			// shared-resource settings.
			return new CustomerSettings(Guid, CustomerName, CustomerID, CustomerDescription, connections,
				SharedResourceSettings.Clone());
		}

		/// <summary>
		/// Takes the customer's own values; the connections are kept.
		/// </summary>
		public void DeepCopy(CustomerSettings settings)
		{
			// The Guid setter writes ID, so after DeepCopy this object takes the other customer's
			// identity.
			Guid = settings.Guid;
			CustomerName = settings.CustomerName;
			CustomerID = settings.CustomerID;
			CustomerDescription = settings.CustomerDescription;
			SharedResourceSettings = settings.SharedResourceSettings.Clone();
		}

		public override string ToString()
		{
			return CustomerName;
		}
	}
}
