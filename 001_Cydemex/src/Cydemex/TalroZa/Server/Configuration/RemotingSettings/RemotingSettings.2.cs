/*
 * Loads, migrates, upgrades and saves the remoting server settings, and keeps one shared instance
 * of them for the whole process. Instance records the active system and part system and reloads
 * the shared instance whenever either one changes. Load reads from one of these sources: the
 * item's own database storage, an administration-database blob, the current config file, or legacy
 * files that are migrated and then saved. Settings with a version below CurrentConfigVersion are
 * raised to it and saved, and version 200720 is first rebuilt from its raw XML. Each Save re-reads
 * the shared instance and sets the reload flag, which a one-minute sliding expiration also
 * refreshes from CheckForDatabaseChanges.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using Cydemex.TalroZa.Server.Configuration.Management;
using Cydemex.TalroZa.Server.Configuration.Utilities;

namespace Cydemex.TalroZa.Server.Configuration.RemotingSettings
{
    //Mechanism "Reload"
    public class RemotingSettings : CustomConfigurationItem
    {
        /// <summary>
        /// Returned by ID and passed to ConfigHelper.IsStoredInDatabase in Load to choose database
        /// storage over files.
        /// </summary>
        internal static readonly Guid SettingsGuid = new Guid("{6BD22CBB-F793-472A-9AF1-63321A68BC30}");
        /// <summary>
        /// Shared instance; Instance and ReloadSettings replace it under syncRoot, while
        /// IsInitialized and reloadCheck read it without the lock.
        /// </summary>
        private static RemotingSettings instance = null;
        private static object syncRoot = new object();
        /// <summary>
        /// Loaded settings with a smaller ConfigVersion are stamped with this value and saved;
        /// CreateInitialConfig and Migreraraden also stamp it.
        /// </summary>
        public static readonly int CurrentConfigVersion = 201120;
        /// <summary>
        /// Shared by every read and write path, and each Serialize or Deserialize call locks on
        /// this object; RemoteServer is registered as an extra known type.
        /// </summary>
        private static XmlSerializer serializer = new XmlSerializer(typeof(RemotingSettings), new Type[] { typeof(RemoteServer) });
        private static string configFolder = @"Cydemex\TalroZa\";
        /// <summary>
        /// Not constant: the three-argument Load overload replaces this and oldConfigFileName for
        /// every later call in the process.
        /// </summary>
        private static string configFileName = "Remoting.config";
        private static string oldConfigFileName = @"remote.xml";
        /// <summary>
        /// Public and static, and overwritten by Instance, every path getter, LoadOldConfig and
        /// Load, so the system passed most recently anywhere decides which file SaveToFile, import
        /// and export use.
        /// </summary>
        public static DelSystem m_DelSystem;
        public static System m_System;
        /// <summary>
        /// Set true by ReloadSettings; only reloadCheck sets it back, to the result of
        /// CheckForDatabaseChanges.
        /// </summary>
        private static bool reload = false;
        private static SlidingExperation reloadExpiration;
        private static Action reloadCheck;

        static RemotingSettings()
        {
            //Mechanism "Reload"
            var waitReload = TimeSpan.FromMinutes(1);
            // With no shared instance yet, the check yields false.
            reloadCheck = delegate
            {
                reload = instance != null && instance.CheckForDatabaseChanges();
            };

            // The check is tied to a one-minute window so that it runs through the expiration
            // object rather than on every read of Reload.
            reloadExpiration = new SlidingExperation(waitReload, reloadCheck);
        }

        public RemotingSettings()
        {
            // Registers the nested settings holder that ConfigVersion and RemoteServerSettingsList
            // forward to, so a fresh object starts at version 1 with an empty list.
            ConfigurationSettings.Add(typeof(RemotingSettingsConfigurationSettings));
            Initiera();
        }

        //Mechanism "Reload"
        public static bool Reload
        {
            get
            {
                // The return value is ignored; the call is made before the flag is read so the
                // expiration object can run reloadCheck.
                reloadExpiration.HasExpired();
                return reload;
            }
        }

        private RemotingSettingsConfigurationSettings ChildConfigurationSettings
        {
            // Both public properties read and write through this holder rather than through fields
            // of their own.
            get { return ConfigurationSettings.GetSetting<RemotingSettingsConfigurationSettings>(); }
        }

        /// <summary>
        /// Serialized as an attribute of the root element; Load compares it with 200720 and with
        /// CurrentConfigVersion.
        /// </summary>
        [XmlAttribute]
        public int ConfigVersion
        {
            get { return ChildConfigurationSettings.ConfigVersion; }
            set { ChildConfigurationSettings.ConfigVersion = value; }
        }

        public List<RemoteServerSettings> RemoteServerSettingsList
        {
            get { return ChildConfigurationSettings.RemoteServerSettingsList; }
            set { ChildConfigurationSettings.RemoteServerSettingsList = value; }
        }

        public bool Exists
        {
            get
            {
                // With database storage, "exists" means at least one server setting; otherwise it
                // means the config file for m_System is present.
                if (ConfigHelper.IsStoredInDatabase(ID))
                {
                    return RemoteServerSettingsList.Count > 0;
                }
                return File.Exists(GetConfigFilename(m_System));
            }
        }

        public static RemotingSettings Instance(System system, DelSystem delSystem)
        {
            // Runs on every call, before the change check below.
            Cydemex.TalroZa.Server.Configuration.RemotingSettings.RemotingSettingClientManagement.SetAktivtSystem(system, delSystem);
            // Statics start as Remoting and Alla, so a first call with that pair loads lazily
            // below, while any other pair triggers ReloadSettings at once.
            if ((system != m_System) || (delSystem != m_DelSystem))
            {
                //Mechanism "Reload"
                m_System = system;
                m_DelSystem = delSystem;
                ReloadSettings();
            }
            lock (syncRoot)
            {

                // Lazy creation under the lock; the lock is not held during the change check
                // above.
                if (instance == null)
                {
                    instance = LoadInitialized(system);
                }
                return instance;
            }
        }

        /// <summary>
        /// Initiera runs first so that the persistent manager is set up before Load may ask it for
        /// database settings.
        /// </summary>
        private static RemotingSettings LoadInitialized(System t)
        {
            Initiera();
            return Load(t);
        }

        private static void Initiera()
        {
            var managementManager = ManagementDatabaseManager.Instance();

            // The persistent manager is only instantiated when the management database is in use.
            if (managementManager.UseAdministrationDatabase)
            {
                PersistentManager.Instance(managementManager.ManagementSettings);
            }
        }

        public static bool IsInitialized
        {
            get { return instance != null; }
        }

        /// <summary>
        /// Loads for m_System, so callers must have set m_System first; the flag tells readers of
        /// Reload that the instance changed.
        /// </summary>
        public static void ReloadSettings()
        {
            lock (syncRoot)
            {
                instance = LoadInitialized(m_System);
                reload = true;
            }
        }

        /// <summary>
        /// The system argument is only stored in m_System; the folder is always
        /// CommonApplicationData joined with configFolder.
        /// </summary>
        public static string GetConfigPath(System system)
        {
            m_System = system;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), configFolder);
        }

        public static string GetConfigFilename(System system)
        {
            m_System = system;
            return Path.Combine(GetConfigPath(system), configFileName);
        }

        public static string GetOldConfigFilename(System system)
        {
            m_System = system;
            return Path.Combine(GetConfigPath(system), oldConfigFileName);
        }


        /// <summary>
        /// The initializer adds one default server setting to the list created by the nested
        /// holder's constructor, then replaces version 1 with the current version.
        /// </summary>
        public static RemotingSettings CreateInitialConfig()
        {
            var cfg =
                            new RemotingSettings
                            {
                                RemoteServerSettingsList = { RemoteServerSettings.CreateDefaultRemoteServerSettings() },
                                ConfigVersion = CurrentConfigVersion
                            };

            return cfg;
        }

        /// <summary>
        /// method that reads the old config-file that the remoterserver-tool used
        /// </summary>
        /// <returns>
        /// if sucessful return a new remotingsettings-object with the settings
        /// in the config-file.
        /// if not-sucessful (file doesn't exist) return null
        /// </returns>
        private static RemotingSettings Migreraraden()
        {
            // Servers are merged by key; RemotingVersion equality covers Name, Hostheader,
            // MachineName, System, Version and Priority, so two files whose settings share an
            // equal key with one server each give one entry with two servers.
            var remotingServerInformationDictionary = new Dictionary<RemotingVersion, List<RemoteServer>>();

            // Three fixed product config files; missing ones are skipped because ParseConfigFile
            // returns null for them.
            var remotingSystemConfigFiles = new[]{
                                                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                    @"Cydemex\TalroZa\CydemexEntre\Remoting.config"),
                                                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                    @"Cydemex\TalroZa\CydemexTidterminalWebServices\Remoting.config"),
                                                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                    @"Cydemex\TalroZa\CydemexRekrytWebServices\Remoting.config")
                                                        };

            foreach (var configFilename in remotingSystemConfigFiles)
            {
                var remotingSettings = ParseConfigFile(configFilename);

                if (remotingSettings != null)
                {
                    foreach (var remoteServerSetting in remotingSettings.RemoteServerSettingsList)
                    {
                        if (remotingServerInformationDictionary.ContainsKey(remoteServerSetting.DependentBinPath))
                        {
                            remotingServerInformationDictionary[remoteServerSetting.DependentBinPath].AddRange(remoteServerSetting.RemoteServers);
                        }
                        else
                        {
                            var newRemoteServerList = new List<RemoteServer>();
                            newRemoteServerList.AddRange(remoteServerSetting.RemoteServers);
                            remotingServerInformationDictionary.Add(remoteServerSetting.DependentBinPath, newRemoteServerList);
                        }
                    }
                }
            }

            // Nothing found in any file gives null, which LoadOldConfig passes back to Load.
            if (remotingServerInformationDictionary.Count == 0)
            {
                return null;
            }
            var newRemotingSettings = new RemotingSettings();
            newRemotingSettings.ConfigVersion = RemotingSettings.CurrentConfigVersion;
            foreach (var remoteServerSetting in remotingServerInformationDictionary)
            {
                var newRemoteServerSetting = new RemoteServerSettings();
                newRemoteServerSetting.DependentBinPath = remoteServerSetting.Key;
                newRemoteServerSetting.RemoteServers = remoteServerSetting.Value.ToArray();
                newRemotingSettings.RemoteServerSettingsList.Add(newRemoteServerSetting);
            }

            return newRemotingSettings;
        }

        /// <summary>
        /// method that reads the specified configfile. It pickes the only
        /// relevant information
        /// </summary>
        /// <param name="configFilename">the filename of the configfile to read</param>
        /// <returns>
        /// if the specified configfile doesn't exist, return null. otherwise parse the configfile
        /// and return a remotingsettings-object
        /// </returns>
        private static RemotingSettings ParseConfigFile(string configFilename)
        {
            RemotingSettings remotingSettings;
            try
            {
                // Missing file or folder gives null; other failures, such as invalid XML,
                // propagate to the caller.
                if (!File.Exists(configFilename))
                {
                    return null;
                }

                using (var configFileStream = new FileStream(configFilename, FileMode.Open,
                    FileAccess.Read))
                {
                    lock (serializer)
                    {
                        remotingSettings = serializer.Deserialize(configFileStream) as RemotingSettings;
                    }
                }
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            
            return remotingSettings;
        }

        /// <summary>
        /// Pads the list up to three entries: one existing entry adds two empty TCP settings, and
        /// three or more add none.
        /// </summary>
        public void AppendEmptyServerSettings()
        {
            int i = RemoteServerSettingsList.Count;
            for (int j = i; j < 3; j++)
            {
                RemoteServerSettingsList.Add(RemoteServerSettings.CreateEmptyTcpRemoteServerSettings());
            }
        }

        /// <summary>
        /// Reads the legacy XML file: only the first client element's url attribute is used, its
        /// host and port are kept, and the protocol is fixed to tcp.
        /// </summary>
        public static RemotingSettings LoadOldConfig(System system)
        {
            m_System = system;

            if (File.Exists(GetOldConfigFilename(system)))
            {
                var m_Remote = new RemotingSettings();
                var doc1 = new XmlDocument();
                // No resolver, so external DTDs and entities are not fetched while loading.
                doc1.XmlResolver = null;
                doc1.Load(GetOldConfigFilename(system));
                var xmlNodeList = doc1.GetElementsByTagName(@"client");

                if (xmlNodeList.Count > 0)
                {
                    var xmlNode = xmlNodeList[0];
                    if (xmlNode.Attributes.Count > 0)
                    {
                        var url = xmlNode.Attributes[@"url"].InnerText;
                        var uri = new Uri(url);
                        var host = uri.Host;
                        var port = uri.Port.ToString();
                        var protocol = @"tcp";
                        m_Remote.RemoteServerSettingsList.Add(new RemoteServerSettings(protocol, host, port));
                    }                   
                }
                // Returned even without a client element; the empty but non-null result still
                // drives the save-and-rename step in Load.
                return m_Remote;
            }
            else
            {
                // Without the legacy file, the per-product config files are tried instead.
                return Migreraraden();
            }
        }

        /// <summary>
        /// The new file names stay in effect after this call, not only for this load.
        /// </summary>
        public static RemotingSettings Load(System system, string ConfigBaseFilename, string OldConfigBaseFilename)
        {
            m_System = system;

            configFileName = ConfigBaseFilename;

            oldConfigFileName = OldConfigBaseFilename;

            return Load(system);
        }

        public static RemotingSettings Load(System system)
        {
            m_System = system;
            RemotingSettings remotingSettings = null;

            // Database-stored settings are filled by the base Load, and this branch neither
            // upgrades nor saves them.
            if (ConfigHelper.IsStoredInDatabase(SettingsGuid))
            {
                remotingSettings = new RemotingSettings();
                remotingSettings.Load();
            }
            else
            {
                try
                {
                    // With the administration database in use the settings are kept under
                    // "ENTREREMOTINGCONFIG", where ImportSettingToDatabaseFromFile puts them.
                    var databaseSettings = PersistentManager.UseAdministrationDatabase ? PersistentManager.Instance().LoadSettings(GetEntreEnvironment(system)) : null;
                    bool inDatabase = databaseSettings != null && databaseSettings.Length > 0;
                    // Despite the name, this is true when neither the database nor the current
                    // config file holds the settings.
                    bool newConfigFileExist = !inDatabase && !File.Exists(GetConfigFilename(system));

                    // Legacy sources are consulted only when neither the database nor the current
                    // file has settings.
                    if (newConfigFileExist)
                    {
                        remotingSettings = LoadOldConfig(system);
                    }

                    // A migrated result is saved, and the legacy file gets an ".obsolete" suffix
                    // so it is not read again.
                    if (remotingSettings != null) // Move process
                    {
                        remotingSettings.Save();
                        string oldConfigFilename = GetOldConfigFilename(system);
                        if (File.Exists(oldConfigFilename))
                        {
                            File.Move(oldConfigFilename, oldConfigFilename + ".obsolete");
                        }
                    }
                    else
                    {
                        // Reads from the database bytes or from the current file; if migration
                        // yielded null and the file is missing, the open throws and the catches
                        // below supply defaults.
                        using (var configFileStream = inDatabase ? (Stream)new MemoryStream(databaseSettings) : new FileStream(GetConfigFilename(system), FileMode.Open, FileAccess.Read))
                        {
                            lock (serializer)
                            {
                                remotingSettings = serializer.Deserialize(configFileStream) as RemotingSettings;
                            }

                            // Version 200720 keeps the old flat layout and is rebuilt from the
                            // same stream, which UppgraderaNr5 rewinds and closes before the using
                            // block disposes it again.
                            if (remotingSettings.ConfigVersion == 200720)
                            {
                                remotingSettings = UppgraderaNr5(remotingSettings, configFileStream);
                            }
                        }
                    }

                    // For example, a rebuilt 200720 file or any other older file is raised to
                    // 201120 and saved.
                    if (remotingSettings.ConfigVersion < CurrentConfigVersion)
                    {
                        //Uppgradera
                        remotingSettings.ConfigVersion = CurrentConfigVersion;
                        remotingSettings.Save();
                    }
                }
                catch (DirectoryNotFoundException)
                {
                    // A missing folder is created and filled with the initial config holding one
                    // default server.
                    Directory.CreateDirectory(GetConfigPath(system));
                    remotingSettings = CreateInitialConfig();
                }
                catch (FileNotFoundException)
                {
                    // A missing file yields empty settings at version 1, because the exception
                    // skips the version step above.
                    remotingSettings = new RemotingSettings();
                }
                catch (Exception ex)
                {
                    // Any other failure is rethrown with the file name and the original message;
                    // the original exception is not attached.
                    throw new Exception("Inläsning av filen " + GetConfigFilename(system) + " misslyckades! " + ex.Message);
                }
                // Every non-database path ends with a save, including settings that were just read
                // unchanged.
                remotingSettings.Save();
            }
            return remotingSettings;
        }


        /// <summary>
        /// Uppgradera från 2007.2.0 till >= 2007.3.0, från Del-system till HostHeader/ServerName/Domain
        /// </summary>
        /// <param name="remotingSettings"></param>
        /// <param name="configFileStream"></param>
        /// <returns>Uppgraderat remotingSettings</returns>
        private static RemotingSettings UppgraderaNr5(RemotingSettings remotingSettings, Stream configFileStream)
        {
            //Läs in filen som textfil
            var doc1 = new XmlDocument();
            doc1.XmlResolver = null;
            // Deserialization has consumed the stream, so it is rewound before the raw XML is
            // parsed.
            configFileStream.Position = 0;

            doc1.Load(configFileStream);
            configFileStream.Close();

            //Uppgradera
            //Test för att se om det finns /RemoteServerSettings(arr: pluralt)/RemoteServerSettings i dokumentet, dvs måste det uppgraderas
            var nodeRemoteServerSettings = doc1.SelectSingleNode("//RemotingSettings/RemoteServerSettingsList/RemoteServerSettings");
            // Cleared first, so a document without old-style nodes ends with an empty list and is
            // saved that way.
            remotingSettings.RemoteServerSettingsList.Clear();
            if (nodeRemoteServerSettings != null)
            {
                foreach (XmlNode node in doc1.SelectNodes("//RemotingSettings/RemoteServerSettingsList/RemoteServerSettings"))
                {
                    //Skapa den nya nivån som uppgraderingen innebär
                    var remoteServerSettings = new RemoteServerSettings();

                    nodeRemoteServerSettings = node.SelectSingleNode("DependentBinPath");
                    var nodeDelSystem = node.SelectSingleNode("DelSystem");
                    // Each old node becomes one key with hostheader and machine "*", the node's
                    // DependentBinPath text as version, and DelSystem parsed by name; an unknown
                    // name makes Enum.Parse throw.
                    remoteServerSettings.DependentBinPath = new RemotingVersion("*", "*", nodeRemoteServerSettings.InnerText, (DelSystem)Enum.Parse(typeof(DelSystem), nodeDelSystem.InnerText));

                    //Skapa den gamla nivån och lägg på de nya "underliggande nivåerna
                    var newRemoteServer = new RemoteServer();

                    nodeRemoteServerSettings = node.SelectSingleNode("Protocol");
                    // Protocol, Server and Port are copied only when present, otherwise
                    // RemoteServer keeps its own defaults.
                    if (nodeRemoteServerSettings != null)
                    {
                        newRemoteServer.Protocol = nodeRemoteServerSettings.InnerText;
                    }

                    nodeRemoteServerSettings = node.SelectSingleNode("Server");
                    if (nodeRemoteServerSettings != null)
                    {
                        newRemoteServer.Server = nodeRemoteServerSettings.InnerText;
                    }

                    nodeRemoteServerSettings = node.SelectSingleNode("Port");
                    if (nodeRemoteServerSettings != null)
                    {
                        newRemoteServer.Port = nodeRemoteServerSettings.InnerText;
                    }

                    // Each converted server is marked active and is the only server under its key.
                    newRemoteServer.Active = true;

                    remoteServerSettings.RemoteServers = new[]{newRemoteServer};

                    remotingSettings.RemoteServerSettingsList.Add(remoteServerSettings);
                }
            }
            remotingSettings.Save();

            return remotingSettings;
        }

        /// <summary>
        /// Maps a system to its storage key for the administration database; Remoting is the enum's
        /// only member, so other values arrive only through casts.
        /// </summary>
        private static string GetEntreEnvironment( System system)
        {
            var systemTMP = system;
            const string EnvironmentName = "ENTREREMOTINGCONFIG";

            switch (systemTMP)
            {
                case System.Remoting:
                    return EnvironmentName;
                default:
                    throw new Exception("Felaktivt system aktivt");

            }
        }

        /// <summary>
        /// Overwrites the config file for m_System, creating its folder when needed, and writes
        /// ISO-8859-1 text; any failure is wrapped with the original as inner exception.
        /// </summary>
        internal void SaveToFile()
        {
            try
            {
                var filename = GetConfigFilename(m_System);
                //Make sure path exists
                if (!Directory.Exists(Path.GetDirectoryName(filename)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filename));
                }

                using (var cfg = new StreamWriter(filename, false, global::System.Text.Encoding.GetEncoding(@"iso-8859-1")))
                {
                    lock (serializer)
                    {
                        serializer.Serialize(cfg, this);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Kan ej spara fjärrinställningar.", ex);
            }
        }

        /// <summary>
        /// Hides rather than overrides the base Save, so calls made through a base-type reference
        /// skip the reload; afterwards the shared instance is re-read from storage, not set to this
        /// object.
        /// </summary>
        public new void Save()
        {
            base.Save();
            ReloadSettings();
        }

        public override Guid ID
        {
            get { return SettingsGuid; }
        }

        /// <summary>
        /// Saves an empty list through the base Save directly, so the shared instance and the
        /// reload flag stay unchanged.
        /// </summary>
        public void Delete()
        {
            RemoteServerSettingsList.Clear();
            base.Save();
        }

        /// <summary>
        /// Stores the file's bytes under the system's key, keeps a copy with an ".imported" suffix
        /// (overwriting an older copy) and deletes the file, so the next Load finds the settings in
        /// the database.
        /// </summary>
        public void ImportSettingToDatabaseFromFile(bool RenameFile)
        {
            var fileNameConsumer = GetConfigFilename(m_System);

            PersistentManager.Instance().SaveSettings(ConfigHelper.ReadFileBytes(fileNameConsumer), GetEntreEnvironment(m_System));

            File.Copy(fileNameConsumer, fileNameConsumer + ".imported", true);
            File.Delete(fileNameConsumer);
        }

        public void ExportSettingToFileFromDatabas()
        {
            // Writes the database blob for m_System back to the current config file.
            var fileNameConsumer = GetConfigFilename(m_System);

            var setting = PersistentManager.Instance().LoadSettings(GetEntreEnvironment(m_System));

            // No stored row (null) or an empty database result leaves the file untouched.
            if (setting != null && setting.Length > 0)
            {
                // Create truncates an existing file, so no old trailing bytes remain.
                using (var fileStream = File.Create(fileNameConsumer))
                {
                    fileStream.Write(setting, 0, setting.Length);
                }
            }
        }

        /// <summary>
        /// A caller may have set the list to null through the setter, so it is recreated before
        /// appending.
        /// </summary>
        public void AppendDefaultRemoteServerSetting()
        {
            if (this.RemoteServerSettingsList == null)
                this.RemoteServerSettingsList = new List<RemoteServerSettings>();

            this.RemoteServerSettingsList.Add(RemoteServerSettings.CreateDefaultRemoteServerSettings());
        }

        /// <summary>
        /// Holds the serialized values in the base item's setting collection; the constructor gives
        /// version 1 and an empty list.
        /// </summary>
        public class RemotingSettingsConfigurationSettings : ConfigurationItemSetting
        {
            public RemotingSettingsConfigurationSettings()
            {
                ConfigVersion = 1;
                RemoteServerSettingsList = new List<RemoteServerSettings>();
            }

            private int _ConfigVersion;

            public int ConfigVersion
            {
                get
                {
                    return _ConfigVersion;
                }
                set
                {
                    _ConfigVersion = value;
                }
            }

            private List<RemoteServerSettings> _RemoteServerSettingsList;
            public List<RemoteServerSettings> RemoteServerSettingsList
            {
                get { return this._RemoteServerSettingsList; }
                set { this._RemoteServerSettingsList = value; }
            }

            public override Guid ClassID
            {
                get { return new Guid("{9141E73D-F74D-4D15-BBFB-967A057DC54D}"); }
            }
        }
        /// <summary>
        /// Only one system exists, and GetEntreEnvironment accepts only that value.
        /// </summary>
        public enum System
        {
            Remoting
        }
        public enum DelSystem
        {
            Alla,
            CydemexEntre,
            CydemexRekrytWebServices,
            CydemexTidterminalWebServices,
            CydemexExpress
        }
    }
}
