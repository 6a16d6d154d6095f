/*
 * Provides the server's configuration access point as a process-wide singleton.
 * ConfigurationManager lazily loads the server settings file and, on first use, a connection
 * manager built from those settings. It caches both until ReloadSettings or a file-change
 * notification clears them, and it writes load failures to the event log before rethrowing them.
 * FaultyRemotingConfigurationManager implements the same interface with defaults only: zero
 * timings, null managers, and no-op setup and reload. Login checks a secret word and the stored,
 * decrypted manager password.
 */
using System;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;
using Cydemex.TalroZa.Server.Configuration.Management;
using Cydemex.TalroZa.Server.Common;
using Cydemex.TalroZa.Server.Diagnostics;
using Cydemex.TalroZa.SqlServerCe;
using Cydemex.TalroZa.Server.Configuration.ServerMonitor;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
	public class FaultyRemotingConfigurationManager : IConfigurationManager
	{
		private static FaultyRemotingConfigurationManager manager;

		/// <summary>
		/// Creates the single instance on the first call under padLock, so concurrent first callers
		/// share it.
		/// </summary>
		public static IConfigurationManager GetConfigurationManager()
		{
			lock(padLock)
			{
				if(manager == null)
				{
					manager = new FaultyRemotingConfigurationManager();
				}
				return manager;
			}
		}
		private static object padLock = new object();

		public CommunicationSettingsInfo GetCommunicationSettings()
		{
			return default(CommunicationSettingsInfo);
		}

		public ICydemexServerConnectionManager CydemexServerConnectionManager
		{
			get{ return null; }
		}
		public ICydemexServerConnectionCrudOperations CydemexServerConnectionCrudOperator
		{
			get{ return null; }
		}
		public void CreateInitialConfig(bool force)
		{
			return;
		}
		public void ReloadSettings()
		{
			return;
		}
		public bool IsAlive()
		{
			return true;
		}
	}

	public class ConfigurationManager : ManagerBase, IConfigurationManager
	{
		private static ConfigurationManager manager;

			#region read only properties

		private CydemexServerSettings cydemexServerSettings;
		/// <summary>
		/// Loads on first access under a lock on this instance; later calls return the cached
		/// object until it is set back to null.
		/// </summary>
		private CydemexServerSettings CydemexServerSettings 
		{
			get
			{
				try
				{ 
					lock(this)
					{
						if( cydemexServerSettings == null)
						{
							cydemexServerSettings = CydemexServerSettings.Load(GetSettingsFilename());
						}

						return cydemexServerSettings;
					}
				}
				catch(Exception ex)
				{
					CydemexEventLog.EventLogWriteError("Ett fel uppstod när konfigurationsfilen skulle läsas: " + ex.Message);
					throw;
				}
			}
		}

		private CydemexServerConnectionManager cydemexServerConnectionManager;
		
		public CydemexServerConnectionManager CydemexServerConnectionManager
		{
			get
			{
				try
				{ 
					lock(this)
					{
						if(this.cydemexServerConnectionManager == null)
						{
							// Built from the cached settings, so those load first; if construction
							// throws, the field stays null and the next access tries again.
							this.cydemexServerConnectionManager = new CydemexServerConnectionManager("CydemexServerConnection.config", this.CydemexServerSettings);
						}

						return this.cydemexServerConnectionManager;
					}
				}
				catch(Exception ex)
				{
					CydemexEventLog.EventLogWriteError("Ett fel uppstod när konfigurationsfilen skulle läsas: " + ex.Message);
					throw;
				}
			}
		}

		public ICydemexServerConnectionCrudOperations CydemexServerConnectionCrudOperator
		{
			get { return CydemexServerConnectionManager.CrudOperationManager; }
		}

		#endregion properties

		// Singleton
		private ConfigurationManager(string settingsFileName) : base(settingsFileName)
		{
		}
		public ConfigurationManager() : this(CydemexServerSettings.FileName)
		{
		}


		public static IConfigurationManager GetConfigurationManager()
		{
			lock(padLock)
			{
				if(manager == null)
				{
					manager = new ConfigurationManager(CydemexServerSettings.FileName);
				}
				return manager;
			}
		}
		private static object padLock = new object();


		CommunicationSettingsInfo IConfigurationManager.GetCommunicationSettings()
		{
			// Takes the static padLock and then, inside the property, the instance lock, so here
			// the two are taken in that order.
			lock(padLock)
			{
				return CydemexServerSettings.CommunicationSettings.ToInfo();
			}
		}

		void IConfigurationManager.CreateInitialConfig( bool force)
		{
			string settingsFileName = GetSettingsFilename();
			// Without force, a missing settings file counts as force: force false and no file
			// gives true, so defaults are written and the connection manager is also asked to
			// recreate its config.
			if(!force)
			{
				force = !System.IO.File.Exists(settingsFileName);
			}
			if(force)
			{
				CydemexServerSettings ass = CydemexServerSettings.CreateInitialConfig();
				ass.SaveToFile(settingsFileName);
			}
			this.CydemexServerConnectionManager.CreateInitialConfig(force);
		}

		ICydemexServerConnectionManager IConfigurationManager.CydemexServerConnectionManager
		{
			get{ return this.CydemexServerConnectionManager;}
		}

		public void ReloadSettings()
		{
			// Both caches are dropped, then both properties are read at once, so a broken new file
			// throws here, after being logged, rather than on a later request.
			cydemexServerSettings = null;
			cydemexServerConnectionManager = null;

			// DUMMY Setup of managers to trigger probably error in reloaded configuration
			CydemexServerSettings dummy = this.CydemexServerSettings;
			ICydemexServerConnectionManager dummyManager = this.CydemexServerConnectionManager;
		}
		
		public bool IsAlive()
		{
			return true;
		}

		public override void ConfigFileChanged()
		{
			// Only the settings are dropped; the connection manager keeps the settings instance it
			// was built with.
			cydemexServerSettings = null;
		}

		public void Login(string SecretWord, string Password, bool InTalroZaSystemhantering)
		{
			if (SecretWord == "<GUI_SECRET_WORD>")
			{
				// The system-administration flag comes from the client, so it waives no password check.
				EncryptionHelper ee = EncryptionHelper.GetEncryptionHelper();
				// Reads the stored manager password through the crud operator, decrypts it and
				// compares it with CompareTo; any difference throws, and a match returns normally.
				String readPassword = ee.DeCrypt(this.CydemexServerConnectionCrudOperator.ReadManagement().ManagerPassword);
				if (readPassword.CompareTo(Password) != 0)
				{
					throw new Exception("Felaktigt lösenord");
				}
			}
			else
			{
				throw new Exception("Felaktigt lösenord");
			}
			
		}
        public static string GetSqlServerCeConfigfilePath()
        {
            return SqlCeRuntime.SQLCE_RUNTIME_CONFIGURATIONFILEPATH;
        }

	}
}
