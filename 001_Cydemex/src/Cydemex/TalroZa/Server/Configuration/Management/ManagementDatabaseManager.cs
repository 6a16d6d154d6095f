/*
 * Manages where configuration is kept. A process-wide ManagementDatabaseManager lazily loads and
 * caches ManagementDatabaseSettings from an XML file. It uses the administration database settings
 * inside them to set up and test databases, and to move configuration between the local SQL Server
 * Compact store and a SQL Server administration database. A move points the static
 * ConfigurationDatabase.DatabaseProvider at the source, loads the settings groups into memory,
 * points the provider at the destination, saves the groups there, and finally restores the regular
 * provider. ManagementDatabaseSettings handles the file itself: it falls back to defaults when the
 * file is missing, upgrades the stored config version, and writes the file in ISO-8859-1.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Data.SqlServerCe;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;
using Cydemex.TalroZa.Server.Configuration.TalroZaServicesSettings;
using System.Data.Common;
using Cydemex.TalroZa.Server.Common.Utilities;
using Cydemex.TalroZa.SqlServerCe;
using System.Reflection;

namespace Cydemex.TalroZa.Server.Configuration.Management
{
	public class ManagementDatabaseManager : ManagerBase
	{
		#region Constructors
		private static ManagementDatabaseManager _Instance;

		/// <summary>
		/// Checks the file named by GetSettingsFilename on each call, so it reflects the disk
		/// rather than the cached settings.
		/// </summary>
		public bool UseAdministrationDatabase
		{
			get
			{
				return File.Exists(GetSettingsFilename());
			}
		}

		private ManagementDatabaseSettings _ManagementDatabaseSettings;

		private ManagementDatabaseManager()
			: base("ManagementDatabase.config") { }

		protected override string RelativeConfigPath
		{
			get
			{
				return "Cydemex\\TalroZa";
			}
		}

		#endregion

		#region Public Properties

		public ManagementDatabaseSettings ManagementSettings
		{
			get
			{
				// Loads once and caches the result; ConfigFileChanged clears the cache so the next
				// read reloads. A missing file yields default settings from LoadFromFile rather
				// than null.
				lock (this)
				{
					if (_ManagementDatabaseSettings == null)
					{
						_ManagementDatabaseSettings = ManagementDatabaseSettings.LoadFromFile(GetSettingsFilename());
					}
					return _ManagementDatabaseSettings;
				}
			}
			set
			{
				_ManagementDatabaseSettings = value;
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Creates the instance on the first call and returns that same instance on every later
		/// call.
		/// </summary>
		public static ManagementDatabaseManager Instance()
		{
			if (_Instance == null)
			{
				_Instance = new ManagementDatabaseManager();
			}
			return _Instance;
		}

		/// <summary>
		/// Reads through ManagementSettings, so settings not yet loaded are first read from the
		/// file and then written back to it.
		/// </summary>
		public void SaveSettings()
		{
			ManagementSettings.SaveToFile(GetSettingsFilename());
		}

		public override void ConfigFileChanged()
		{
			_ManagementDatabaseSettings = null;
		}

		public DbConnection GetConfiguratonDatabaseConnection()
		{
			using (ConfigurationDatabase database = new ConfigurationDatabase())
			{
				return database.GetStoreConnection();
			}
		}

		/// <summary>
		/// Anslut mot servern för att provverifiera databasen. Fungerar ej den inte finns någon inställning annars.
		/// </summary>
		public void ValidateConfigurationDatabase()
		{
			try
			{
				SqlCeRuntime.Initialize();
				using (ConfigurationDatabase dh = new ConfigurationDatabase())
				{
					// Opening the connection is the whole test. Any failure reaches the caller as
					// an exception, and on success the using block disposes the database again.
					dh.Connection.Open();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Kontrollera om AdminDatabase existerar.
		/// </summary>
		public bool AdministrationDatabaseExists(AdministrationDatabaseSettings administrationDatabaseSettings)
		{
			AdministrationDatabaseInstaller administratorDatabaseExists = new AdministrationDatabaseInstaller(administrationDatabaseSettings);
			return administratorDatabaseExists.TestConnection();
		}

		/// <summary>
		/// Skapa backend filerna och settings filen
		/// </summary>
		public void CreateAdministrationDatabase(AdministrationDatabaseSettings administrationDatabaseSettings, AdministrationDatabaseFilesSettings administrationDatabaseFilesSettings)
		{
			// The database is built first and the settings are recorded in the cached
			// ManagementSettings only afterwards, so a failure during creation leaves them
			// unchanged. They reach the file only when SaveSettings is called.
			AdministrationDatabaseInstaller administratorDatabaseExists = new AdministrationDatabaseInstaller(administrationDatabaseSettings);
			administratorDatabaseExists.CreateAdministrationDatabase(administrationDatabaseFilesSettings);

			ManagementSettings.AdministrationDatabaseSettings = administrationDatabaseSettings;
		}

		public AdministrationDatabaseFilesSettings GetDefaultDatabaseFilesPaths(AdministrationDatabaseSettings setting)
		{
			return AdministrationDatabaseInstaller.GetDefaultDatabaseFilePaths(setting);
		}


		private void TransferConfigurations(ConfigurationDatabaseProvider source, ConfigurationDatabaseProvider destination)
		{
			try
			{

				// firstDestinationVersion holds the destination's version and
				// secondDestinationVersion holds the source's. The transfer goes ahead only when
				// both are equal, e.g. 1.2.0 and 1.2.0. The error message lists the source version
				// first.
				ConfigurationDatabase.DatabaseProvider = destination;
				Version firstDestinationVersion = ConfigurationDatabase.DatabasVersion;

				ConfigurationDatabase.DatabaseProvider = source;
				Version secondDestinationVersion = ConfigurationDatabase.DatabasVersion;


				if (firstDestinationVersion != secondDestinationVersion)
				{
					throw new ConfigurationException(String.Format("Du försöker importera konfigurationer från version {0} till {1}. Detta är inte tillåtet.", secondDestinationVersion, firstDestinationVersion));
				}

				//Sätt Database i read mode
				ConfigurationDatabase.DatabaseProvider = source;


				#region Läs Server kopplings information
				//Läs Server kopplings information
				CydemexServerConnectionSettings cydemexServerConnectionSetting = CydemexServerConnectionSettings.LoadOrCreate("CydemexServerConnection.config");
				#endregion


				//Läs CydemexPServices.System.Remoting
				#region TalroZaService Remoting settings
				RemotingSettings.RemotingSettings remotingRemotingSetting = RemotingSettings.RemotingSettings.Instance(RemotingSettings.RemotingSettings.System.Remoting, RemotingSettings.RemotingSettings.DelSystem.Alla);
				#endregion

				#region Läs Rekryt inställningar
				//Läs Rekryt inställningar
				RekrytSettings.AllRekrytSettings rekrytDatabaseSetting = new RekrytSettings.AllRekrytSettings();
				// All three settings groups are read while the source provider is active. They
				// stay in memory and are written out after the switch to the destination.
				rekrytDatabaseSetting.Load();
				#endregion



				#region Exportera filer från databasen till disk

				// Runs only when ConfigHelper.IsFlagged returns true for this text and the source
				// is SQL Server. The import block further down is its counterpart for a SQL Server
				// destination.
				if (ConfigHelper.IsFlagged("Detta är verskligen legacy, rekryt design filer har inte blivit refaktorerade ännu.") == true)
				{
					if (source is SqlServerDatabaseProvider)
					{
						//Exportera filer från databasen till disk
						RekrytSettings.RekrytConfigurationManager rekrytManager = new RekrytSettings.RekrytConfigurationManager();
						rekrytManager.ExportCydemexRekrytFilesFromDatabaseToDisk();
					}
				}
				#endregion


				//Sätt Database i write mode
				ConfigurationDatabase.DatabaseProvider = destination;
				#region Spara alla inställningar i destinations databasen
				//Spara alla inställningar i destinations databasen

				if (ConfigHelper.IsFlagged("Säkerställ att CustomConfigurationItem(s) redan finns, så när spara utanförs utanför detta 'scope' lagrar till databasen.") == true)
				{
					// Each type in this assembly derived from CustomConfigurationItem is created
					// through its parameterless constructor and saved while the destination is
					// active. A type that CreateInstance cannot construct throws, and that aborts
					// the whole transfer.
					IEnumerable<Type> derivedTypes = ReflectionUtilities.FindDerivedTypes(this.GetType().Assembly, typeof(CustomConfigurationItem));
					CustomConfigurationItem file;
					foreach (Type type in derivedTypes)
					{
						file = Activator.CreateInstance(type) as CustomConfigurationItem;
						file.Save();
					}
				}

				//Server connections
				cydemexServerConnectionSetting.Save();
				foreach (CustomerSettings customerSets in cydemexServerConnectionSetting.Customers)
				{
					//Save first cutomer settings, the connection settings connect to huge database with an id foreign contraint to the costumer id.
					customerSets.Save();
					foreach (ConnectionSettings connSetts in customerSets.Connections)
					{
						connSetts.Save(customerSets.ID, false);
					}
				}


				//Remoting service
				remotingRemotingSetting.Save();


				//Rekrytsettings
				rekrytDatabaseSetting.Save();
				#endregion

				#region Importera filer från disk till databasen
				if (ConfigHelper.IsFlagged("Detta är verkligen legacy, rekryt design filer har inte blivit refaktorerade ännu.") == true)
				{
					if (destination is SqlServerDatabaseProvider)
					{
						//Importera filer från disk till databasen
						RekrytSettings.RekrytConfigurationManager rekrytManager = new RekrytSettings.RekrytConfigurationManager();
						rekrytManager.ImportCydemexRekrytFilesToDatabase();
					}
				}
				#endregion
			}
			catch (Exception ex)
			{
				// Every failure, including the version mismatch above, is wrapped in a
				// ConfigurationException with the original as its inner exception; the finally
				// block then restores the regular provider either way.
				throw new ConfigurationException("Ett fel har inträffat när konfigurationer skulle flyttas mellan databaserna.", ex);
			}
			finally
			{
				//Anslut alltid tillbaka med den reguljära 'inställningskälla' kopplingen mellan SQL CE databas eller disken.
				ConfigurationDatabase.InitializeDatabaseProvider();
			}

		}

		/// <summary>
		/// Copies configuration from the local SQL Server Compact store into the administration
		/// database named in ManagementSettings.
		/// </summary>
		public void ImportConfigurations()
		{
			SqlServerCeDatabaseProvider ceStore = new SqlServerCeDatabaseProvider();
			SqlServerDatabaseProvider db = new SqlServerDatabaseProvider(this.ManagementSettings.AdministrationDatabaseSettings);
			TransferConfigurations(ceStore, db);
		}

		/// <summary>
		/// The reverse of ImportConfigurations: the administration database is the source and the
		/// local store is the destination.
		/// </summary>
		public void ExportConfigurations()
		{
			SqlServerCeDatabaseProvider ceStore = new SqlServerCeDatabaseProvider();
			SqlServerDatabaseProvider db = new SqlServerDatabaseProvider(this.ManagementSettings.AdministrationDatabaseSettings);
			TransferConfigurations(db, ceStore);
		}

		#endregion

	}

	/// <summary>
	/// Serialized with XmlSerializer, which builds instances through the public parameterless
	/// constructor and fills the public read/write properties. RefreshTimeOut itself is skipped and
	/// stored through its string form instead.
	/// </summary>
	[Serializable]
	public class ManagementDatabaseSettings
	{
		#region Constants

		public const string FileName = "ManagementDatabase.config";

		#endregion

		#region Fields

		private AdministrationDatabaseSettings _AdministrationDatabaseSettings;

		public static readonly TimeSpan DefaultRefreshTimeOut = new TimeSpan(0, 1, 0);
		private TimeSpan _RefreshTimeOut;

		/// <summary>
		/// One serializer is shared by all instances, and every Serialize and Deserialize call
		/// below takes a lock on it.
		/// </summary>
		private static XmlSerializer _ManagementDatabaseSettingsSerializer = new XmlSerializer(typeof(ManagementDatabaseSettings));

		/// <summary>
		/// The path, with a trailing slash, where all configuration files are to be saved to or at.
		/// </summary>
		public static readonly string FILE_PATH = "Cydemex\\TalroZa\\";

		/// <summary>
		/// FILE_PATH is replaced with the full path: the common application data folder, then
		/// Cydemex\TalroZa\, then FileName.
		/// </summary>
		static ManagementDatabaseSettings()
		{
			//identify the complete path to the ManagementDatabase.config
			FILE_PATH = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), ManagementDatabaseSettings.FILE_PATH + FileName);
		}

		/// <summary>
		/// Tests the full path built by the static constructor. That path is correct because field
		/// initializers run before the static constructor body, so the relative folder is already
		/// in FILE_PATH when the constructor combines it.
		/// </summary>
		internal static bool UseAdministrationDatabas
		{
			get { return File.Exists(ManagementDatabaseSettings.FILE_PATH); }
		}

		#endregion


		#region Constructors

		public ManagementDatabaseSettings()
			: this(new AdministrationDatabaseSettings())
		{
		}

		/// <summary>
		/// The constructor replaces this 1 with CurrentConfigVersion, and the parameterless
		/// constructor chains there too. So XML read without a ConfigVersion attribute keeps the
		/// current version, and no upgrade save happens.
		/// </summary>
		private int _ConfigVersion = 1;

		public ManagementDatabaseSettings(AdministrationDatabaseSettings administrationDatabaseSettings)
		{
			_AdministrationDatabaseSettings = administrationDatabaseSettings;
			_RefreshTimeOut = DefaultRefreshTimeOut;
			_ConfigVersion = TalroZaServicesSettings.TalroZaServicesSettings.CurrentConfigVersion;
		}

		#endregion

		#region Properties

		[System.Xml.Serialization.XmlAttribute()]
		public int ConfigVersion
		{
			get { return _ConfigVersion; }
			set { _ConfigVersion = value; }
		}


		[System.Xml.Serialization.XmlIgnore()]
		public TimeSpan RefreshTimeOut
		{
			get { return _RefreshTimeOut; }
			set { _RefreshTimeOut = value; }
		}

		/// <summary>
		/// Carries RefreshTimeOut as text in the XML. The default of one minute is written as
		/// 00:01:00, and reading parses it back with TimeSpan.Parse, which throws on text it cannot
		/// parse.
		/// </summary>
		[System.Xml.Serialization.XmlElement("RefreshTimeOut", DataType = "duration")]
		public string RefreshTimeOutXml
		{
			get { return _RefreshTimeOut.ToString(); }
			set { _RefreshTimeOut = TimeSpan.Parse(value); }
		}

		#endregion

		public AdministrationDatabaseSettings AdministrationDatabaseSettings
		{
			get { return _AdministrationDatabaseSettings; }
			set { _AdministrationDatabaseSettings = value; }
		}

		#region Internal Methods

		internal void SaveToFile(string filePath)
		{
			// Overwrites any existing file, since append is false, and writes in ISO-8859-1.
			using (StreamWriter sw = new StreamWriter(filePath, false, System.Text.Encoding.GetEncoding("iso-8859-1")))
			{
				lock (_ManagementDatabaseSettingsSerializer)
				{
					_ManagementDatabaseSettingsSerializer.Serialize(sw, this);
				}
			}
		}

		internal static ManagementDatabaseSettings LoadFromFile(string filePath)
		{
			ManagementDatabaseSettings ret = null;

			try
			{
				using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					lock (_ManagementDatabaseSettingsSerializer)
					{
						ret = _ManagementDatabaseSettingsSerializer.Deserialize(fs) as ManagementDatabaseSettings;
					}
				}
				// A file with an older ConfigVersion is upgraded in place: the version is raised
				// to the current one and the file is rewritten before the settings are returned.
				if (ret.ConfigVersion < TalroZaServicesSettings.TalroZaServicesSettings.CurrentConfigVersion)
				{
					ret.ConfigVersion = TalroZaServicesSettings.TalroZaServicesSettings.CurrentConfigVersion;
					ret.SaveToFile(filePath);
				}

			}
			catch (FileNotFoundException)
			{
				// A missing file is not an error: default settings are returned, and nothing is
				// written until SaveToFile is called.
				lock (_ManagementDatabaseSettingsSerializer)
				{
					ret = new ManagementDatabaseSettings();
				}
			}
			catch (Exception ex)
			{
				// Any other failure, including one from the upgrade rewrite above, becomes a
				// ManagementException carrying the path and the original message, without
				// attaching the original exception.
				throw new ManagementException("Inläsning av filen " + filePath + " misslyckades! " + ex.Message);
			}
			return ret;
		}


		#endregion

		/// <summary>
		/// Copies the administration settings through their own Clone, plus the refresh timeout.
		/// ConfigVersion is not copied; the new instance gets the current version from the
		/// constructor.
		/// </summary>
		public ManagementDatabaseSettings Clone()
		{
			ManagementDatabaseSettings ret = new ManagementDatabaseSettings();
			ret.AdministrationDatabaseSettings = AdministrationDatabaseSettings.Clone();
			ret.RefreshTimeOut = this.RefreshTimeOut;
			return ret;
		}
}
}
