/*
 * Holds one database connection's configuration, plus a small sortable snapshot of a customer's
 * settings. A ConnectionSettings is edited in a property grid, read from a Connections row in the
 * configuration database, and written back to it. The constructor registers the nested settings
 * types with ConfigurationSettings, and most grid properties then get or replace those objects
 * instead of keeping fields. The scalar fields map to columns of the Connections row, with user
 * and password encrypted there. Save runs Validate first, unless asked not to, then finds or
 * creates the row, copies the fields, commits, and only then saves the nested settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using Cydemex.TalroZa.Server.Common;
using Cydemex.TalroZa.Server.Configuration.Management;
using Model = Cydemex.TalroZa.Server.Configuration.Data.Model;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
	#region CustomerSettingsInfo
	/// <summary>
	/// Value snapshot of a customer's identity and shared resources, built from CustomerSettings.
	/// ToString returns the name, so it can be shown directly in lists.
	/// </summary>
	[Serializable]
	public struct CustomerSettingsInfo : IComparable<CustomerSettingsInfo>
	{
		/// <summary>
		/// Takes five values from settings, which must not be null.
		/// </summary>
		public CustomerSettingsInfo(CustomerSettings settings)
		{
			Guid = settings.Guid;
			Name = settings.CustomerName;
			ID = settings.CustomerID;
			Description = settings.CustomerDescription;
			SharedResources = settings.SharedResourceSettings;
		}

		public Guid Guid;
		public String Name;
		public String ID;
		public String Description;
		public SharedResourcesSettings SharedResources;

		/// <summary>
		/// Case-insensitive comparison by name, fitting the Comparison delegate shape for sorting;
		/// "alfa" and "Alfa" compare equal, and a null Name sorts first. CompareTo below is
		/// case-sensitive, so the two orderings can differ.
		/// </summary>
		public static Int32 CompareInfo(CustomerSettingsInfo x, CustomerSettingsInfo y)
		{
			return String.Compare(x.Name, y.Name, true);
		}

		public override String ToString()
		{
			return Name;
		}

		/// <summary>
		/// Throws NullReferenceException when this instance's Name is null; a null other.Name makes
		/// this instance sort after it.
		/// </summary>
		public int CompareTo(CustomerSettingsInfo other)
		{
			return Name.CompareTo(other.Name);
		}
	}
	#endregion
	#region ConnectionSettings
	/// <summary>
	/// Connection configuration item whose identity is the base class ID, which the Guid property
	/// mirrors. Scalar values live in fields here, while the nested settings live in the base class
	/// ConfigurationSettings store.
	/// </summary>
	[Serializable]
	public class ConnectionSettings : ConfigurationItem, IComparable<ConnectionSettings>, IConnectionSchedulerSettings, IBatchInfo, Cydemex.TalroZa.Common.InterfaceDefinedExtractor.IExtractDefinition
	{
		#region Fields (15)

		private Guid _guid = Guid.Empty;
		/// <summary>
		/// Guid of the owning customer; it is filled from the entity's customer key on load and
		/// used as the customer id by the parameterless Save.
		/// </summary>
		private Guid _customerGuid = Guid.Empty;
		private string _name;
		private string _description;
		private string _server;
		private string _database;
		private bool _circumventIEBug;
		private bool _reportErrorToCydemex;
		private bool _cydemexTester;
		private bool _runScheduler;
		private string _startupParameters;
		private string _hostHeader;
		private bool _useAsRecruitAlias;
		private bool _useAsTidterminalAlias;
		/// <summary>
		/// Created by the constructor and lazily by the Authentication getter, so reads through the
		/// property never see null.
		/// </summary>
		private AuthenticationSettings _authentication;
		#endregion Fields

		#region Constructors (4)

		/// <summary>
		/// Used directly by Clone and by the entity constructor, both of which overwrite the Guid
		/// generated further down the chain.
		/// </summary>
		public ConnectionSettings()
			: this(String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty,
			DefaultInstanceConstraints.DefaultInstanceName)
		{
		}

		/// <summary>
		/// Gives the connection a fresh Guid, with autostart on and both error reporting and the
		/// scheduler off.
		/// </summary>
		public ConnectionSettings(
			String name,
			String description,
			String server,
			String database,
			String user,
			String password,
			String cydemexServerVersionName)
			: this(Guid.NewGuid(), name, description, server, database, user, password,
			cydemexServerVersionName, true, false, false)
		{
		}

		public ConnectionSettings(
			Guid guid,
			String name,
			String description,
			String server,
			String database,
			String user,
			String password,
			String cydemexServerVersionName,
			Boolean autostartServerInstance,
			Boolean reportErrorToCydemex,
			Boolean runScheduler)
		{
			// Sets the base class ID; the Guid property reads and writes the same value.
			ID = guid;
			_name = name;
			_description = description;
			_server = server;
			_database = database;
			_authentication = new AuthenticationSettings(user, password);
			_reportErrorToCydemex = reportErrorToCydemex;
			_runScheduler = runScheduler;
			_startupParameters = String.Empty; // ska vara tom som default för inte skapa någon risk
			_hostHeader = string.Empty; // tom sträng så inte filtrering görs som default
			_useAsRecruitAlias = false;
			_useAsTidterminalAlias = false;

			// Registers every nested settings type; the GetSetting/SetSetting properties below
			// work only for types added here. A new nested settings type therefore needs both a
			// line here and a property.
			ConfigurationSettings.Add(typeof(UserSettingsCollection));
			ConfigurationSettings.Add(typeof(RemoteSettings));
			ConfigurationSettings.Add(typeof(TidterminalSettings));
			ConfigurationSettings.Add(typeof(RecruitSettings));
			ConfigurationSettings.Add(typeof(DriftRapporteringsSettings));
			ConfigurationSettings.Add(typeof(IntegrationItems));
			ConfigurationSettings.Add(typeof(IntegrationAuthenticationSettings));
			ConfigurationSettings.Add(typeof(ACLSettings));
			ConfigurationSettings.Add(typeof(TalroZaWebbSettings.TalroZaWebbAliasSettings));
			ConfigurationSettings.Add(typeof(ConnectionFilePaths));
			ConfigurationSettings.Add(typeof(ConnectionSchedulerSettings));

			// The version name, autostart flag and machine name belong to the nested
			// RemoteSettings rather than to this class, so they can only be set after
			// registration, on the object GetSetting returns.
			RemoteSettings remSettings = this.ConfigurationSettings.GetSetting<RemoteSettings>();
			remSettings.CydemexServerVersionName = cydemexServerVersionName;
			remSettings.AutostartServerInstance = autostartServerInstance;
			remSettings.MachineName = string.Empty;
		}

		/// <summary>
		/// Runs the default constructor first, which registers settings and assigns a fresh Guid,
		/// then overwrites the scalars from the row. Nested settings are read only when
		/// loadSettings is true; otherwise they keep their defaults.
		/// </summary>
		internal ConnectionSettings(Model.Connections entity, bool loadSettings)
			: this()
		{
			fillInEntityObject(entity);
			if (loadSettings)
				this.ConfigurationSettings.LoadSettings();
		}

		#endregion Constructors
		#region Properties (32)

		#region 01 Identitet

		/// <summary>
		/// Read-only in the grid, but settable in code, as Clone and DeepCopy do to carry identity
		/// over.
		/// </summary>
		[ReadOnly(true)]
		[Category("01. Identitet")]
		[Description("Unik identifierare för anslutningen (global unique identifier).")]
		public Guid Guid
		{
			get { return ID; }
			set { ID = value; }
		}

		/// <summary>
		/// Excluded from XML and from the grid; it is set from the database row instead.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public Guid ParentGuid
		{
			get { return _customerGuid; }
			set { _customerGuid = value; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public string DBVersion
		{
			get { return default(string); }
		}

		[Category("01. Identitet")]
		[DisplayName("Anslutningsnamn")]
		[Description("Anslutningens namn.")]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Example: Server "sql01" and Database "Lon" give "sql01.Lon".
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public string Target
		{
			get { return Server + "." + Database; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public string UniqueName
		{
			get { return createConnectionUniqueName(); }
		}
		#endregion

		#region 02 Databaskoppling
		[DisplayName("Beskrivning")]
		[Category("02. Databaskoppling")]
		[Description("Beskrivning av databasanslutning.")]
		public String Description
		{
			get { return _description; }
			set { _description = value; }
		}

		[DisplayName("Server")]
		[Category("02. Databaskoppling")]
		[Description("Anger vilken sql server anslutningen pekar mot.")]
		public String Server
		{
			get { return _server; }
			set { _server = value; }
		}

		[Category("02. Databaskoppling")]
		[DisplayName("Databas")]
		[Description("Anger vilken databas anslutningen pekar mot.")]
		public string Database
		{
			get { return _database; }
			set { _database = value; }
		}

		[Category("02. Databaskoppling")]
		[DisplayName("Användaruppgifter")]
		[Description("Användaruppgifter till databasen.")]
		public AuthenticationSettings Authentication
		{
			// The lazy creation lets fillInDatabaseObject, Clone and DeepCopy dereference
			// Authentication without a null check, even after a null has been assigned.
			get
			{
				if (_authentication == null)
					_authentication = new AuthenticationSettings();

				return _authentication;
			}
			set { _authentication = value; }
		}
		#endregion

		#region 09 Integration
		[Category("09. Integration")]
		[Description("Inställningar för integration.")]
		[DisplayName("Integrationsuppgifter")]
		public IntegrationItems IntegrationItems
		{
			// Nothing is cached in a field: each get asks ConfigurationSettings, and each set
			// replaces the registered instance of that type.
			get { return this.ConfigurationSettings.GetSetting<IntegrationItems>(); }
			set { this.ConfigurationSettings.SetSetting(value); }
		}

		[Description("Inloggningsuppgifter för den användare som ska logga in med integrationen mot TalroZa.")]
		[DisplayName("Inloggningsuppgifter för integration")]
		[Category("09. Integration")]
		public IntegrationAuthenticationSettings IntegrationAuthentication
		{
			get { return this.ConfigurationSettings.GetSetting<IntegrationAuthenticationSettings>(); }
			set { this.ConfigurationSettings.SetSetting(value); }
		}

		[Description("Inställningar för automatiskt underhåll av behörigheten i TalroZa.")]
		[DisplayName("Behörighetsunderhåll")]
		[Category("05. Systemtjänster")]
		public ACLSettings ACLSettings
		{
			get { return this.ConfigurationSettings.GetSetting<ACLSettings>(); }
			set { this.ConfigurationSettings.SetSetting(value); }
		}
		#endregion

		#region 03 DNS-kontroll
		[DisplayName("DNS Namn (HostHeader)")]
		[Description("DNS filter för databaskoppling (Entré/CydemexRekryt på webben).")]
		[Category("03. Dns-styrning")]
		public string HostHeader
		{
			// Validate checks a non-blank value: no other connection may share it together with
			// the same server and database.
			get { return _hostHeader; }
			set { _hostHeader = value; }
		}
		#endregion

		#region 04 Remoting
		[DisplayName("Inställningar TalroZa Services")]
		[Description("Inställningar för applikationsserver.")]
		[Category("04. Remoting")]
		public RemoteSettings RemotingSettings
		{
			get { return this.ConfigurationSettings.GetSetting<RemoteSettings>(); }
			set { this.ConfigurationSettings.SetSetting(value); }
		}
		#endregion

		#region 05 Systemtjänster
		[DisplayName("Rapportera fel")]
		[Category("05. Systemtjänster")]
		[Description("Anger om felrapporter ska skickas till Cydemex.")]
		public bool ReportErrorToCydemex
		{
			get { return _reportErrorToCydemex; }
			set { _reportErrorToCydemex = value; }
		}

		[Description("Debughjälpmedel för Cydemex Entré")]
		[Category("05. Systemtjänster")]
		[Browsable(false)]
		[DisplayName("CydemexTester")]
		public bool CydemexTester
		{
			get { return _cydemexTester; }
			set { _cydemexTester = value; }
		}

		[Browsable(false)]
		[Category("05. Systemtjänster")]
		[DisplayName("Kör schemaläggaren vid start")]
		[Description("Anger om schemaläggaren ska köra vid uppstart av applikationsserver.")]
		public bool RunScheduler
		{
			// When true, Validate rejects the save if another connection on the same server and
			// database also has the scheduler on.
			get { return _runScheduler; }
			set
			{
				_runScheduler = value;
			}
		}
		[Category("05. Systemtjänster")]
		public ConnectionSchedulerSettings SchedulerSettings
		{
			// Returns the registered instance itself, so callers change the stored settings in
			// place.
			get { return this.ConfigurationSettings.GetSetting<ConnectionSchedulerSettings>(); }
			// The scheduler settings read RunScheduler from their owner, so one read from the
			// settings file is handed this connection.
			set { value.ConfigurationItem = this; this.ConfigurationSettings.SetSetting(value); }
		}
		#endregion

		#region 06 TalroZa sökvägar
		[DisplayName("Sökväg till loggfiler")]
		[Description("Sökväg till loggfiler.")]
		[Category("06. TalroZa sökvägar")]
		public String LogFilePath
		{
			// These four path properties share one ConnectionFilePaths instance. They change its
			// members in place and never replace it through SetSetting.
			get { return this.ConfigurationSettings.GetSetting<ConnectionFilePaths>().LogFilePath; }
			set { this.ConfigurationSettings.GetSetting<ConnectionFilePaths>().LogFilePath = value; }
		}

		[DisplayName("Sökväg till inläsningslayoutmall (INL)")]
		[Category("06. TalroZa sökvägar")]
		[Description("Sökväg till inläsningslayoutmall.")]
		public String INLFilePath
		{
			get { return this.ConfigurationSettings.GetSetting<ConnectionFilePaths>().INLFilePath; }
			set { this.ConfigurationSettings.GetSetting<ConnectionFilePaths>().INLFilePath = value; }
		}
		[Category("06. TalroZa sökvägar")]
		[Description("Sökväg till bokföringslayoutmall.")]
		[DisplayName("Sökväg till bokföringslayoutmall (BFL)")]
		public String BFLFilePath
		{
			get { return this.ConfigurationSettings.GetSetting<ConnectionFilePaths>().BFLFilePath; }
			set { this.ConfigurationSettings.GetSetting<ConnectionFilePaths>().BFLFilePath = value; }
		}

		[Description("Sökväg till tidlayoutmall.")]
		[Category("06. TalroZa sökvägar")]
		[DisplayName("Sökväg till tidlayoutmall (TFL)")]
		public String TFLFilePath
		{
			get { return this.ConfigurationSettings.GetSetting<ConnectionFilePaths>().TFLFilePath; }
			set { this.ConfigurationSettings.GetSetting<ConnectionFilePaths>().TFLFilePath = value; }
		}
		#endregion

		#region 08 Övrigt
		[Description("Uppstartsparametrar till TalroZa, t.ex. /alias.")]
		[DisplayName("Startparametrar")]
		[Category("08. Övrigt")]
		public String TalroZaStartupParameters
		{
			get { return _startupParameters; }
			set { _startupParameters = value; }
		}

		[Description("Kringgå Internet Explorers SSL-problem vid no-cache.")]
		[Category("08. Övrigt")]
		[DisplayName("Kringgå IE-bugg.")]
		public bool CircumventIEBug
		{
			get { return _circumventIEBug; }
			set { _circumventIEBug = value; }
		}
		#endregion

		#region testabely <Browsable(False)>
		/// <summary>
		/// Hidden from the grid; Clone gives the copy a new collection constructed with the copy as
		/// its argument.
		/// </summary>
		[Browsable(false)]
		public UserSettingsCollection Users
		{
			get
			{
				return this.ConfigurationSettings.GetSetting<UserSettingsCollection>();
			}
			set { this.ConfigurationSettings.SetSetting(value); }
		}
		#endregion

		#region 07 Inställningar delsystem
		[Category("07. Inställningar delsystem")]
		[Description("Använd aliaset i rekryt.")]
		[DisplayName("Använd som Rekryt alias")]
		public bool UseAsRecruitAlias
		{
			// When true, Validate runs the recruit settings checks, including
			// EnsureSingleRecruitAlias with this connection.
			get { return this._useAsRecruitAlias; }
			set { this._useAsRecruitAlias = value; }
		}

		[Category("07. Inställningar delsystem")]
		[Description("Använd aliaset i rekryt.")]
		[DisplayName("Använd som Tidterminal alias")]
		public bool UseAsTidterminalAlias
		{
			// When true, Validate checks TidterminalSettings and calls EnsureUniqueHostHeader with
			// this connection.
			get { return this._useAsTidterminalAlias; }
			set { this._useAsTidterminalAlias = value; }
		}

		[Category("07. Inställningar delsystem")]
		public TalroZaWebbSettings.TalroZaWebbAliasSettings TalroZaWebbAliasSettings
		{
			get { return this.ConfigurationSettings.GetSetting<TalroZaWebbSettings.TalroZaWebbAliasSettings>(); }
			set { this.ConfigurationSettings.SetSetting(value); }
		}

		[DisplayName("Inställningar CydemexRekryt")]
		[Description("Inställningar CydemexRekryt")]
		[Category("07. Inställningar delsystem")]
		public RecruitSettings RecruitSettings
		{
			get { return this.ConfigurationSettings.GetSetting<RecruitSettings>(); }
			set { this.ConfigurationSettings.SetSetting(value); }
		}

		[Category("07. Inställningar delsystem")]
		[Description("Inställningar CydemexTidterminal")]
		[DisplayName("Inställningar CydemexTidterminal")]
		public TidterminalSettings TidterminalSettings
		{
			get { return this.ConfigurationSettings.GetSetting<TidterminalSettings>(); }
			set { this.ConfigurationSettings.SetSetting(value); }
		}

		/// <summary>
		/// The TypeConverter attribute decides how the grid shows and expands this nested object.
		/// </summary>
		[TypeConverter(typeof(Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections.DriftRapporteringsSettingsConverter))]
		[Category("07. Inställningar delsystem")]
		[DisplayName("Inställningar Driftsrapportering")]
		[Description("Inställningar Driftsrapportering (internt för Cydemex Lön AB)")]
		public DriftRapporteringsSettings DriftsrapporteringsSettings
		{
			get { return this.ConfigurationSettings.GetSetting<DriftRapporteringsSettings>(); }
			set { this.ConfigurationSettings.SetSetting(value); }
		}
		#endregion

		#endregion Properties


		/// <summary>
		/// Wraps this connection in a ConnectionNameInfo.
		/// </summary>
		public ConnectionNameInfo ToNameInfo()
		{
			return new ConnectionNameInfo(this);
		}

		/// <summary>
		/// Pairs this connection with the given customer settings in one info object.
		/// </summary>
		public CustomerConnectionSettingsInfo ToCustomerConnectionInfo(CustomerSettings customerSettings)
		{
			return new CustomerConnectionSettingsInfo(this, customerSettings);
		}

		/// <summary>
		/// Kontrollera om databasanslutningen har en unik tjänsteadress
		/// (kraschar ocrh returnerar eventuellt felmeddelande)
		/// </summary>
		private void validateHostHeader()
		{
			// Blank or whitespace-only headers skip the check. The query itself receives the
			// untrimmed HostHeader.
			if (!string.IsNullOrEmpty(this.HostHeader.Trim()))
			{
				using (ConfigurationDatabase db = new ConfigurationDatabase())
				{
					db.RunWithDeadlockRepeat(5, () =>
						{
							// Excluding ID keeps the connection from clashing with its own stored
							// row. Example: A is saved with sql01/Lon/"web"; saving B with the
							// same three values lists B and then A in the message and throws.
							var item2Exclude = CompiledQueries.ConnectionSummariesByHostHeaderQuery.Invoke(db, ID, Server, Database, HostHeader).ToArray();
							if (item2Exclude.Length > 0)
							{
								var errorBuilder = new System.Text.StringBuilder();
								errorBuilder.AppendLine("Följande databasanslutningar har samma server-, databasnamn samt HostHeader/Dns:");
								errorBuilder.AppendFormat("- {0} [{1}]\n", Name, Guid);
								foreach (var item in item2Exclude)
								{
									errorBuilder.AppendFormat("- {0} [{1}]\n", item.Name, item.ID);
								}
								throw new ConfigurationException(errorBuilder.ToString());
							}
						});
				}
			}
		}

		/// <summary>
		/// Same pattern as validateHostHeader, keyed on server, database and RunScheduler set to
		/// true; it runs only when this connection has the scheduler on.
		/// </summary>
		private void validateRunSchedulerUniqueConnections()
		{
			if (RunScheduler)
			{
				using (ConfigurationDatabase db = new ConfigurationDatabase())
				{
					db.RunWithDeadlockRepeat(5, () =>
					{
						// Only other rows are returned, so re-saving a connection that already has
						// the scheduler on does not conflict with itself.
						var item2Exclude = CompiledQueries.ConnectionSummariesBySchedulerQuery.Invoke(db, ID, Server, Database).ToArray();
						if (item2Exclude.Length > 0)
						{
							var errorBuilder = new System.Text.StringBuilder();
							errorBuilder.AppendLine("Följande databasanslutningar har samma server-, databasnamn samt RunScheduler=true.");
							errorBuilder.AppendFormat("- {0} [{1}]\n", Name, Guid);
							foreach (var item in item2Exclude)
							{
								errorBuilder.AppendFormat("- {0} [{1}]\n", item.Name, item.ID);
							}
							throw new ConfigurationException(errorBuilder.ToString());
						}
					});
				}
			}
		}

		/// <summary>
		/// Runs the host header check, then the scheduler check, then the subsystem checks for the
		/// enabled aliases only. The first failure stops the rest.
		/// </summary>
		internal void Validate()
		{
			try
			{
				this.validateHostHeader();
				this.validateRunSchedulerUniqueConnections();

				// validera också delsystemens inställningar
				// om de är aktiva
				try
				{
					if (this.UseAsRecruitAlias)
					{
						Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections.RecruitSettings.ValidateSettings(this.RecruitSettings);
						Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections.RecruitSettings.EnsureSingleRecruitAlias(this);
					}
					if (this.UseAsTidterminalAlias)
					{
						Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections.TidterminalSettings.ValidateSettings(this.TidterminalSettings);
						Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections.TidterminalSettings.EnsureUniqueHostHeader(this);
					}
				}
				catch (Exception alloEx)
				{
					throw new ConfigurationException(
						string.Format("Konfigurationsfel för databasanslutning {0} [{1}]:\n{2}",
						this.Name, this.ID, alloEx.Message), alloEx);
				}
			}
			catch (Exception ex)
			{
				throw new ConfigurationException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Copies the row into the properties; each nullable flag becomes false when the column is
		/// null.
		/// </summary>
		private void fillInEntityObject(Model.Connections entity)
		{
			ID = entity.ID;
			// Reads the customer id from the reference's EntityKey, so the customer row does not
			// need loading. This assumes a single-value Guid key.
			ParentGuid = (Guid)entity.CustomersReference.EntityKey.EntityKeyValues[0].Value;
			Name = entity.Name;
			Description = entity.Description;
			HostHeader = entity.HostHeader;
			RunScheduler = entity.RunScheduler.GetValueOrDefault();
			Server = entity.DatabaseServerName;
			Database = entity.DatabaseName;
			TalroZaStartupParameters = entity.TalroZaStartupParameters;
			CircumventIEBug = entity.CircumventIEBug.GetValueOrDefault();
			UseAsRecruitAlias = entity.UseAsRecruitAlias.GetValueOrDefault();
			UseAsTidterminalAlias = entity.UseAsTidterminalAlias.GetValueOrDefault();
			ReportErrorToCydemex = entity.ReportErrorToCydemex.GetValueOrDefault();
			CircumventIEBug = entity.CircumventIEBug.GetValueOrDefault();

			// Both credentials are stored encrypted in the row and decrypted here.
			var password = entity.DatabaseUserPassword;
			var userName = entity.DatabaseUserName;
			try
			{
				userName = EncryptionHelper.GetEncryptionHelper().DeCrypt(userName);
				password = EncryptionHelper.GetEncryptionHelper().DeCrypt(password);
			}
			catch
			{
			}
			// Replaces the empty credentials the default constructor created.
			Authentication = new AuthenticationSettings(userName, password);
		}

		/// <summary>
		/// Returns null when no row has this ID.
		/// </summary>
		private Model.Connections getConnectionEntityObject(ConfigurationDatabase db)
		{
			Model.Connections entity = null;
			db.RunWithDeadlockRepeat(5, () =>
			{
				entity = CompiledQueries.ConnectionsByIdQuery.Invoke(db, ID).FirstOrDefault();
			});
			return entity;
		}

		/// <summary>
		/// Writes the row's columns, encrypting user and password the way fillInEntityObject
		/// expects to decrypt them. The ID and the customer link are not touched here;
		/// recordSettings handles them for new rows.
		/// </summary>
		private Model.Connections fillInDatabaseObject(Model.Connections entity)
		{
			entity.Name = Name;
			entity.Description = Description;
			entity.DatabaseName = Database;
			entity.DatabaseServerName = Server;
			entity.DatabaseUserName = EncryptionHelper.GetEncryptionHelper().EnCrypt(Authentication.User);
			entity.DatabaseUserPassword = EncryptionHelper.GetEncryptionHelper().EnCrypt(Authentication.Password);
			entity.HostHeader = HostHeader;
			entity.RunScheduler = RunScheduler;
			entity.UseAsRecruitAlias = UseAsRecruitAlias;
			entity.UseAsTidterminalAlias = UseAsTidterminalAlias;
			entity.TalroZaStartupParameters = TalroZaStartupParameters;
			// Local time, stamped on every save.
			entity.DateChanged = DateTime.Now;
			entity.CircumventIEBug = this.CircumventIEBug;
			entity.ReportErrorToCydemex = this.ReportErrorToCydemex;
			return entity;
		}

		/// <summary>
		/// Adds nothing to the database until the caller saves. When entity is null, it creates a
		/// Configurations row keyed by ID, hangs the connection on it and adds it to the customer.
		/// It throws if the customer does not exist.
		/// </summary>
		private Model.Connections recordSettings(ConfigurationDatabase db, Model.Connections entity, Guid customerID)
		{
			if (entity == null)
			{
				var customer = (from item in db.Customers where item.ID == customerID select item).FirstOrDefault();
				if (customer == null)
				{
					throw new ConfigurationException(String.Format("Det gick inte att hitta någon kund med id {0}.", customerID));
				}

				// A non-empty ID is kept, so a connection whose row is missing is recreated under
				// the same Guid.
				if (ID == Guid.Empty)
					ID = Guid.NewGuid();

				entity = new Model.Connections();
				var configItem = Model.Configurations.CreateConfigurations(ID);
				configItem.Connections = entity;
				db.AddToConfigurations(configItem);
				customer.Connections.Add(entity);
			}

			fillInDatabaseObject(entity);
			return entity;
		}

		/// <summary>
		/// Sparar databasanslutningsinställningarna
		/// </summary>
		protected internal override void Save()
		{
			// Validates, then saves under the customer read from ParentGuid.
			Save(ParentGuid, true);
		}

		/// <summary>
		/// Sparar databasanslutningsinställningarna
		/// </summary>
		protected internal void Save(Guid customerID, bool performValidation)
		{
			// Validation runs before the context is opened, so a rejected configuration writes
			// nothing.
			if (performValidation)
				Validate();

			using (ConfigurationDatabase db = new ConfigurationDatabase())
			{
				Model.Connections entity = null;
				if (ID != Guid.Empty)
				{
					entity = getConnectionEntityObject(db);
				}

				recordSettings(db, entity, customerID);
				// The row is committed before the nested settings are saved; a failure in
				// SaveSettings leaves the row already written.
				db.Save();
			}
			this.ConfigurationSettings.SaveSettings();
		}

		/// <summary> Raderar anslutningsinställningarna </summary>
		protected internal override void Delete()
		{
			using (ConfigurationDatabase db = new ConfigurationDatabase())
			{
				Model.Connections entity = null;
				if (ID != Guid.Empty)
				{
					entity = getConnectionEntityObject(db);
				}

				// The Configurations row is deleted rather than the Connections row; the
				// connection is removed through that relationship. entity is only looked up when
				// ID is set, and the lookup can also return null: then there is no row to delete.
				if (entity != null)
				{
					entity.ConfigurationsReference.Load();
					db.DeleteObject(entity.Configurations);
					db.Save();
				}
			}
		}

		private string createConnectionUniqueName()
		{
			var hh = !string.IsNullOrEmpty(_hostHeader) ? _hostHeader + "@" : string.Empty;
			return hh + _server + "." + _database;
		}

		#region Create and apply
		/// <summary>
		/// Skapar en kopia av inställningarna
		/// </summary>
		/// <returns>
		/// returnerar en kopia av inställningarna
		/// </returns>
		public ConnectionSettings Clone()
		{
			var settings = new ConnectionSettings();
			settings.RemotingSettings = this.RemotingSettings.Clone();
			settings.CydemexTester = this.CydemexTester;
			settings.Authentication = this.Authentication.Clone();
			settings.HostHeader = this.HostHeader;
			settings.Database = this.Database;
			settings.Description = this.Description;
			settings.Guid = this.Guid;
			settings.INLFilePath = this.INLFilePath;
			settings.BFLFilePath = this.BFLFilePath;
			settings.TFLFilePath = this.TFLFilePath;
			settings.LogFilePath = this.LogFilePath;
			settings.TalroZaStartupParameters = this.TalroZaStartupParameters;
			settings.CircumventIEBug = this.CircumventIEBug;
			settings.Name = this.Name;
			settings.ReportErrorToCydemex = this.ReportErrorToCydemex;
			settings.RunScheduler = this.RunScheduler;
			settings.Server = this.Server;
			// The new collection is created for the copy, and each user is cloned into it.
			settings.Users = new UserSettingsCollection(settings);
			foreach (UserSettings userSetting in this.Users)
			{
				settings.Users.Add(userSetting.Clone());
			}

			settings.RecruitSettings = (RecruitSettings)this.RecruitSettings.Clone();
			settings.TidterminalSettings = (TidterminalSettings)this.TidterminalSettings.Clone();
			settings.DriftsrapporteringsSettings = (DriftRapporteringsSettings)this.DriftsrapporteringsSettings.Clone();
			settings.UseAsRecruitAlias = this.UseAsRecruitAlias;
			settings.UseAsTidterminalAlias = this.UseAsTidterminalAlias;
			settings.IntegrationItems = this.IntegrationItems.Clone();
			settings.IntegrationAuthentication = this.IntegrationAuthentication.Clone();
			settings.ACLSettings = this.ACLSettings.Clone();
			settings.TalroZaWebbAliasSettings = this.TalroZaWebbAliasSettings.Copy();
			settings.SchedulerSettings = this.SchedulerSettings;
			return settings;
		}

		/// <summary>
		/// Kopierar inställningarna från angivna inställningar
		/// </summary>
		public void DeepCopy(ConnectionSettings settings)
		{
			this.RemotingSettings = settings.RemotingSettings.Clone();
			this.CydemexTester = settings.CydemexTester;
			this.Authentication = settings.Authentication.Clone();
			this.HostHeader = settings.HostHeader;
			this.Database = settings.Database;
			this.Description = settings.Description;
			this.Guid = settings.Guid;
			this.INLFilePath = settings.INLFilePath;
			this.BFLFilePath = settings.BFLFilePath;
			this.TFLFilePath = settings.TFLFilePath;
			this.LogFilePath = settings.LogFilePath;
			this.TalroZaStartupParameters = settings.TalroZaStartupParameters;
			this.CircumventIEBug = settings.CircumventIEBug;
			this.Name = settings.Name;
			this.ReportErrorToCydemex = settings.ReportErrorToCydemex;
			this.RunScheduler = settings.RunScheduler;
			this.Server = settings.Server;
			// Taking the snapshot before Clear keeps the loop valid when settings is this same
			// instance, since Clear would otherwise empty the source before it is read.
			var users = settings.Users.ToArray();
			this.Users.Clear();
			foreach (UserSettings userSetting in users)
			{
				this.Users.Add(userSetting.Clone());
			}

			this.RecruitSettings = (RecruitSettings)settings.RecruitSettings.Clone();
			this.TidterminalSettings = (TidterminalSettings)settings.TidterminalSettings.Clone();
			this.UseAsRecruitAlias = settings.UseAsRecruitAlias;
			this.UseAsTidterminalAlias = settings.UseAsTidterminalAlias;
			this.DriftsrapporteringsSettings = (DriftRapporteringsSettings)settings.DriftsrapporteringsSettings.Clone();
			this.IntegrationItems = settings.IntegrationItems.Clone();
			this.IntegrationAuthentication = settings.IntegrationAuthentication.Clone();
			this.ACLSettings = settings.ACLSettings.Clone();
			this.TalroZaWebbAliasSettings = settings.TalroZaWebbAliasSettings.Copy();
			this.SchedulerSettings = settings.SchedulerSettings;
		}

		#endregion

		/// <summary>
		/// Culture-sensitive and case-sensitive; throws when this Name is null.
		/// </summary>
		public int CompareTo(ConnectionSettings other)
		{
			return this.Name.CompareTo(other.Name);
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Projection target for the uniqueness queries, so that only ID and Name are fetched for
		/// the error messages.
		/// </summary>
		private class ConnectionSummary
		{
			private Guid _id;
			private string _name;

			public Guid ID
			{
				get { return _id; }
				set { _id = value; }
			}

			public string Name
			{
				get { return _name; }
				set { _name = value; }
			}
		}

		/// <summary>
		/// Compiled once per AppDomain; they take only scalar parameters, as EF4 requires.
		/// </summary>
		private static class CompiledQueries
		{
			/// <summary>
			/// Matches at most one row, since ID is the key; callers take FirstOrDefault.
			/// </summary>
			internal static readonly Func<ConfigurationDatabase, Guid, IQueryable<Model.Connections>> ConnectionsByIdQuery =
				System.Data.Objects.CompiledQuery.Compile((ConfigurationDatabase db, Guid id) => db.Connections.Where(c => c.ID == id));
			/// <summary>
			/// Matches rows with exactly the same server, database and host header as the
			/// parameters, other than the one with the given id.
			/// </summary>
			internal static readonly Func<ConfigurationDatabase, Guid, string, string, string, IQueryable<ConnectionSummary>> ConnectionSummariesByHostHeaderQuery =
				System.Data.Objects.CompiledQuery.Compile((ConfigurationDatabase db, Guid id, string server, string database, string hostHeader)
					=> db.Connections.Where(c => c.ID != id && c.DatabaseServerName == server && c.DatabaseName == database && c.HostHeader == hostHeader)
						.Select(c => new ConnectionSummary { ID = c.ID, Name = c.Name }));
			/// <summary>
			/// Matches other rows on the same server and database whose RunScheduler column is
			/// true; a null column does not match.
			/// </summary>
			internal static readonly Func<ConfigurationDatabase, Guid, string, string, IQueryable<ConnectionSummary>> ConnectionSummariesBySchedulerQuery =
				System.Data.Objects.CompiledQuery.Compile((ConfigurationDatabase db, Guid id, string server, string database)
					=> db.Connections.Where(c => c.ID != id && c.DatabaseServerName == server && c.DatabaseName == database && c.RunScheduler == true)
						.Select(c => new ConnectionSummary { ID = c.ID, Name = c.Name }));
		}
	}
	#endregion
}
