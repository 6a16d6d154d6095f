using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Data;
using Cydemex.TalroZa.Server.Configuration.Management;
using Cydemex.TalroZa.Server.Configuration.Utilities;
using System.Data.SqlServerCe;

namespace Cydemex.TalroZa.Server.Configuration.RekrytSettings
{
    /// <summary>
    /// Provides methods for working with CydemexRekryt Configuration.
    /// </summary>
    public class RekrytConfigurationManager
    {

        /// <summary>
        /// Throttles CheckForDatabaseChanges so the database is polled at most once per
        /// _databaseCheckInterval (one minute).
        /// </summary>
        SlidingExperation m_Expire;

        /// <summary>
        /// Creates a new instance of <see cref="RekrytConfigurationManager"/>.
        /// </summary>
        public RekrytConfigurationManager()
        {


            // The field initializer for _databaseCheckInterval is static, so it is already set
            // when this instance constructor runs.
            m_Expire = new SlidingExperation(_databaseCheckInterval);
            ManagementDatabaseManager dbm = ManagementDatabaseManager.Instance();
            if (dbm.UseAdministrationDatabase)
            {
                // When the administration database is in use, PersistentManager is initialised
                // with the management settings here, before any load or save calls
                // PersistentManager.Instance() with no arguments.
                PersistentManager.Instance(dbm.ManagementSettings);
            }


        }

        

        #region Instance Defines
        private static readonly TimeSpan _databaseCheckInterval = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Shared by every instance; set to null together with clearing _cache whenever a database
        /// change is detected, so the next load rebuilds both.
        /// </summary>
        private static AllRekrytSettings _settings = null;
        /// <summary>
        /// One serializer shared by all callers and always used inside lock (_serializer).
        /// </summary>
        private static XmlSerializer _serializer = new XmlSerializer(typeof(AllRekrytSettings));
        #endregion


        /// <summary>
        /// Checks if the settings in the underlying database has changed
        /// </summary>
        /// <returns></returns>
        public bool CheckForDatabaseChanges()
        {
            bool retVal = false;
            // only check every minute
            if (m_Expire.HasExpired())
            {
                // Returns false when nothing has been loaded yet, since there is nothing to
                // invalidate.
                retVal = _settings != null && _settings.CheckForDatabaseChanges();
            }

            return retVal;
        }

        /// <summary>
        /// Calculates the key used to retrieve a configuration setting
        /// </summary>
        /// <param name="CompleteUrl">The Url to the CydemexRekryt instance.</param>
        /// <returns>Key</returns>
        public static string CalculateKey(Uri CompleteUrl)
        {
            // Strips the last segment when it names a page. Example: host/site/Default.aspx gives
            // "host/site", while host/site/ gives "host/site/". The query string is never part of
            // the key.
            if (CompleteUrl.Segments[CompleteUrl.Segments.Length - 1].EndsWith("/"))
                return CompleteUrl.Authority + CompleteUrl.AbsolutePath;
            else
                return CompleteUrl.Authority + CompleteUrl.AbsolutePath.Remove(CompleteUrl.AbsolutePath.LastIndexOf("/"));
        }

        private static object _syncroot = new object();
/// <summary>
        /// Loads the configuration for the correct CydemexRekryt instance, given its alias/location.
        /// </summary>
        /// <param name="CompleteUrl">The Url to the CydemexRekryt instance.</param>
        /// <returns>Returns an XmlDocument.</returns>
        public RekrytSettings LoadConfiguration(Uri CompleteUrl)
        {
            RekrytSettings retVal;
            // Every cache lookup and cache fill happens under this lock, because _cache is a plain
            // static Dictionary shared by all requests.
            lock (_syncroot)
            {
                retVal = null;

                if ((retVal = GetSetting(CompleteUrl)) == null)
                {
                    // retrieve the settings for all available CydemexRekryt sites/instances
                    AllRekrytSettings settings = LoadConfigurations();

                    if (HasCompleteUrlAvailable(settings))
                    {


                        // The first stored CompleteUrl whose key is a case-insensitive prefix of
                        // the requested key wins, so array order decides between overlapping
                        // aliases.
                        retVal = Array.Find(settings.RekrytSettings, delegate(RekrytSettings suspect)
                        {
                            // A setting without a CompleteUrl cannot be matched by address.
                            if (string.IsNullOrEmpty(suspect.CompleteUrl))
                                return false;
                            Uri temp = new Uri(suspect.CompleteUrl);

                            string suspectKey = CalculateKey(temp);
                            string key = CalculateKey(CompleteUrl);


                            // Prefix match: a stored key "host/site" also matches a request for
                            // "host/site2/x".
                            if (key.StartsWith(suspectKey, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Dictionary.Add throws if the key already exists, so a match
                                // whose key is already cached fails here.
                                _cache.Add(suspectKey, suspect);
                                return true;
                            }
                            else
                                return false;


                        });

                        // if we failed to retrieve the settings from the windows application,
                        // the user tried to access the wrong site
                        if (retVal == null)
                            throw new Exception(string.Format("Kan inte hitta en konfiguration för url {0}", CompleteUrl.ToString()));
                    }
                    else
                    {
                        // when the Complete Url is not set in the settings, and more than one config exists
                        // we cannot figure out wich alias to use.
                        if (settings.RekrytSettings.Length > 1)
                            throw new Exception("Det går inte att avgöra vilket alias som ska användas.");

                        // If CydemexRekryt is not configured, we throw an exception
                        if (settings.RekrytSettings.Length == 0)
                            throw new Exception("Applikationen är inte konfigurerad.");

                        // The single configuration is cached under the requested key, so later
                        // requests match only addresses starting with that key.
                        _cache.Add(CalculateKey(CompleteUrl), settings.RekrytSettings[0]);
                        retVal = settings.RekrytSettings[0];
                    }
                }
            }


            return retVal;
        }

        /// <summary>
        /// Peform a lookup in the local dictionary that cache the settings
        /// for the sites.
        /// </summary>
        /// <typeparam name="RESOURCE">The Resource type i.e RekrytSettings</typeparam>
        /// <param name="CompleteUrl">The url requested</param>
        /// <param name="Cache">The cache to lookup in</param>
        /// <returns>RESOURCE located in cache</returns>
        public static RESOURCE GetRecourceGivenCompleteUri<RESOURCE>(Uri CompleteUrl, System.Collections.Generic.Dictionary<string, RESOURCE> Cache)
        {
            string key = CalculateKey(CompleteUrl);

            // Returns the first prefix match in dictionary enumeration order, and
            // default(RESOURCE) (null for classes) when nothing matches.
            foreach (string cachedKey in Cache.Keys)
            {
                /* We take the cached key and see if its substring is existing in
                 * the users request, since the key could include an arguement,
                 * we cant do a straight comparison
                 */
                if (key.StartsWith(cachedKey, StringComparison.InvariantCultureIgnoreCase))
                    return Cache[cachedKey];
            }

            return default(RESOURCE);
        }

        RekrytSettings GetSetting(Uri t)
        {
            return GetRecourceGivenCompleteUri<RekrytSettings>(t, _cache);

        }

        private static Dictionary<string, RekrytSettings> _cache = new Dictionary<string, RekrytSettings>();

        /// <summary>
        /// True when at least one setting has a non-empty CompleteUrl; false for an empty array.
        /// </summary>
        static bool HasCompleteUrlAvailable(AllRekrytSettings t)
        {
            bool retVal = false;
            foreach (RekrytSettings setting in t.RekrytSettings)
            {
                if (!string.IsNullOrEmpty(setting.CompleteUrl))
                    return true;
            }

            return retVal;
        }

        AllRekrytSettings LoadOldSettingAndMigrateToNewFormat(Stream t)
        {
            XmlDocument oldConfig = new XmlDocument();
            // Load the old configuration to xml-document, convert the URL-setting
            // to new URLs-settings and reserialize
            t.Position = 0;
            oldConfig.Load(t);
            // Closes the caller's file stream; the caller must not use it afterwards.
            t.Close();

            XmlNode webServicesUrlSetting = oldConfig.SelectSingleNode("//AllRekrytSettings/RekrytSettings/RekrytSettings/TechnicalSettings/WebservicesURL");
            // Migration runs only when at least one old single WebservicesURL node exists;
            // otherwise null is returned.
            if (webServicesUrlSetting != null)
            {
                // find all childs to TechnicalSettings
                foreach (XmlNode technicalSettingNode in oldConfig.SelectNodes("//AllRekrytSettings/RekrytSettings/RekrytSettings/TechnicalSettings"))
                {
                    // Every TechnicalSettings node is assumed to have its own WebservicesURL; a
                    // node without one would fail on the InnerText read below.
                    webServicesUrlSetting = technicalSettingNode.SelectSingleNode("WebservicesURL");
                    // Wraps the single old URL as the only <string> child of a new WebservicesURLs
                    // array element, the form the serializer expects for string[].
                    XmlNode nodeWebServiceURLs = oldConfig.CreateNode(technicalSettingNode.NodeType, "WebservicesURLs", technicalSettingNode.NamespaceURI);
                    XmlNode innerValueNodeForWebServicesURLs = oldConfig.CreateNode(
                        technicalSettingNode.NodeType, "string", technicalSettingNode.NamespaceURI);
                    innerValueNodeForWebServicesURLs.InnerText = webServicesUrlSetting.InnerText;
                    nodeWebServiceURLs.AppendChild(innerValueNodeForWebServicesURLs);

                    technicalSettingNode.AppendChild(nodeWebServiceURLs);
                    technicalSettingNode.RemoveChild(webServicesUrlSetting);

                }


                MemoryStream mstream = new MemoryStream();
                
                using (StreamWriter writer = new StreamWriter(mstream))
                {


                    writer.Write(oldConfig.InnerXml);
                    lock (_serializer)
                    {
                        // Flush before rewinding, or the StreamWriter buffer may not have reached
                        // the MemoryStream yet.
                        writer.Flush();
                        mstream.Position = 0;

                        AllRekrytSettings retVal = null;
                        retVal = _serializer.Deserialize(mstream) as AllRekrytSettings;
                        // Saves the migrated form at once, so the next load skips migration.
                        SaveConfiguration(retVal);
                        return retVal;
                    }

                }

            }
            return null;
        }

        /// <summary>
        /// Deserializes the configuration.
        /// </summary>
        /// <returns>AllRekrytSettings-object.</returns>
        /// <remarks>Changes made to the object will eventually be lost, an therefore wont have effect</remarks>
        public AllRekrytSettings LoadConfigurations()
        {
            // A detected change drops both the settings and the URL cache, so every instance is
            // resolved again from fresh data.
            if (CheckForDatabaseChanges())
            {
                _cache.Clear();
                _settings = null;
            }

            if (_settings == null)
            {
                // Configuration-item storage bypasses the file and the migration check entirely.
                if (ConfigHelper.UsesConfigurationItemStorage(AllRekrytSettings.ConfigurationId))
                {
                    _settings = new AllRekrytSettings();
                    _settings.Load();
                    return _settings;
                }
                string configFilePath = GetConfigFilePath();
                // With the administration database in use the settings are kept under "ARCONFIG",
                // where SaveConfiguration and ImportSettingToDatabaseFromFile put them.
                byte[] databaseSettings = PersistentManager.UseAdministrationDatabase ? PersistentManager.Instance().LoadSettings("ARCONFIG") : null;
                bool inDatabase = databaseSettings != null && databaseSettings.Length > 0;
                if (!inDatabase && !File.Exists(configFilePath))
                {
                    _settings = CreateDefaultConfigurations();

                }
                else if (inDatabase || File.Exists(configFilePath))
                {
                    using (Stream fstream = inDatabase ? (Stream)new MemoryStream(databaseSettings) : File.Open(configFilePath, FileMode.Open, FileAccess.Read))
                    {

                        lock (_serializer)
                        {
                            _settings = _serializer.Deserialize(fstream) as AllRekrytSettings;
                            // Runs inside the using block because migration re-reads the same open
                            // stream.
                            _settings = CheckMigrationNeeded(_settings, fstream);
                        }

                    }
                }
                else
                    throw new Exception(string.Format("Kan inte ladda konfigurationen för CydemexRekryt i filen {0}", configFilePath));

                // Persists whatever was loaded, created or migrated through the configuration
                // item.
                _settings.Save();
            }

            return _settings;
        }

        private AllRekrytSettings CheckMigrationNeeded(AllRekrytSettings f, Stream fstream)
        {
            for (int i = 0; i < f.RekrytSettings.Length; i++)
            {
                // A null WebservicesURLs in any entry marks the old format, and the whole file is
                // then migrated once.
                if (f.RekrytSettings[i].TechnicalSettings.WebservicesURLs == null)
                {
                    f = LoadOldSettingAndMigrateToNewFormat(fstream);
                    break;
                }
            }
            return f;
        }

        /// <summary>
        /// Get the configfilepath for CydemexRekryt
        /// </summary>
        /// <returns>Configfilepath</returns>
        public static string GetConfigFilePath()
        {
            return Path.Combine(ApplicationDataSavePath, "CydemexRekryt.config");
        }


        /// <summary>
        /// Creates defaultvalues for configurationsettings.
        /// </summary>
        /// <returns>Returns configurationsettings.</returns>
        public static RekrytSettings CreateDefaultRekrytSettings()
        {
            RekrytSettings settings = new RekrytSettings();
            settings.CompleteUrl = string.Empty;
            settings.ContentSettings = new ContentSettings();

            settings.ContentSettings.Title = "Titel";
            settings.ContentSettings.ComboBoxEmptyText = string.Empty;

            settings.ContentSettings.MenuItems = new TopMenuItem[] { 
                new TopMenuItem("Jobba hos oss", "?"), 
                new TopMenuItem("Nyheter", "#"), 
                new TopMenuItem("Produkter", "#"), 
                new TopMenuItem("Om oss", "#") 
            };
            settings.ContentSettings.ShowHeader = true;
            settings.ContentSettings.ShowLogo = true;
            settings.ContentSettings.ShowFooter = true;

            settings.TechnicalSettings = new TechnicalSettings();
            // CacheTimeout default of 30; its unit is defined by the code that consumes it.
            settings.TechnicalSettings.CacheTimeout = 30;
            // Default web service address used until an administrator edits it.
            settings.TechnicalSettings.WebservicesURLs = new string[] { "http://localhost/CydemexRekrytWebServices" };

            return settings;
        }

        private AllRekrytSettings CreateDefaultConfigurations()
        {
            AllRekrytSettings defaultSettings = new AllRekrytSettings();
            defaultSettings.RekrytSettings = new RekrytSettings[]{CreateDefaultRekrytSettings()};

            // Default settings are persisted immediately, so a first load leaves a stored
            // configuration behind.
            defaultSettings.Save();
            return defaultSettings;
        }


        /// <summary>
        /// Serializes the configuration.
        /// </summary>
        /// <param name="settings">Settings to serialize.</param>
        public void SaveConfiguration(AllRekrytSettings settings)
        {
            if (ConfigHelper.UsesConfigurationItemStorage(AllRekrytSettings.ConfigurationId))
            {
                settings.Save();
                return;
            }
            // File storage writes under the common application data folder; otherwise the
            // serialized XML is stored under the "ARCONFIG" key.
            if (PersistentManager.UseAdministrationDatabase == false)
            {
                if (Directory.Exists(ApplicationDataSavePath) == false)
                    Directory.CreateDirectory(ApplicationDataSavePath);

                string configFilePath = GetConfigFilePath();
                // FileMode.Create truncates any existing file, so a failing serializer can leave
                // it partly written.
                using (Stream fstream = File.Open(configFilePath, FileMode.Create, FileAccess.Write))
                {
                    lock (_serializer)
                    {
                        _serializer.Serialize(fstream, settings);
                    }
                }
            }
            else
            {
                using (MemoryStream mstream = new MemoryStream())
                {

                    lock (_serializer)
                    {
                        _serializer.Serialize(mstream, settings);
                    }

                    PersistentManager.Instance().SaveSettings(mstream.ToArray(), "ARCONFIG");
                }
            }
            // Also saved through the configuration item in both branches, after the file or
            // database write.
            settings.Save();
        }

        static string GetCommonAppDataFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        static string ApplicationDataSavePath
        {
            get { return Path.Combine(GetCommonAppDataFolder(), ApplicationDataSave); }
        }


        public string GetCompleteFolderPath(string CSSPath)
        {
            return Path.Combine(ApplicationDataSavePath, CSSPath);
        }

        static string ApplicationDataSave
        {
            get { return Path.Combine("Cydemex\\TalroZa", "CydemexRekryt"); }
        }


        private string CombineCSSWithFilename(string CSSPath, string FileName)
        {
            return Path.Combine(GetCompleteFolderPath(CSSPath), FileName);
        }
        private string GetCompleteRecoursePath(string CSSPath, string FileName)
        {
            return Path.Combine(ApplicationDataSave, Path.Combine(CSSPath, FileName));
        }


        /// <summary>
        /// Saver en fil under CSS-motsvarande sökväg,
        /// </summary>
        /// <param name="stream">Stream som innehåller bilddata samt meta-information om bilden</param>
        /// <param name="CSSPath">sökväg i css, alltså \\TestKod1\\Template01</param>
        /// <param name="targetFileName">Filnamnet</param>
        public void WriteFile(Stream stream, string CSSPath, string targetFileName)
        {
            try
            {


                /*
                 * Before we write the file check if we should use the database as a storage for the settings
                 * or from the disc
                 */
                if (PersistentManager.UseAdministrationDatabase == false)
                {
                    using (var fout = File.Create(CombineCSSWithFilename(CSSPath, targetFileName)))
                    {
                        // Copies from the stream's current position and writes stream.Length
                        // bytes; ReadByte returns -1 at end, which is written as 0xFF.
                        for (int i = 0; i < stream.Length; i++)
                        {
                            fout.WriteByte((byte)stream.ReadByte());
                        }
                    }
                    FileInfo fi = new FileInfo(CombineCSSWithFilename(CSSPath, targetFileName));
                    // Both timestamps are set to the same moment, so GetFileInfo reports creation
                    // equal to last write.
                    fi.CreationTime = fi.LastWriteTime = DateTime.Now;

                }
                else
                {
                    PersistentManager.Instance().SaveFile(GetCompleteRecoursePath(CSSPath, targetFileName), stream);
                }
            }
            finally
            {
                
                // The caller's stream is always disposed, even if the write fails.
                stream.Dispose();
            }
        }
        /// <summary>
        /// Returnerar en bild given fil-namnet och kasta-serings-sökväg (CSS).
        /// </summary>
        /// <param name="CSSPath">sökväg i css, alltså \\TestKod1\\Template01</param>
        /// <param name="FileName">Filnamnet</param>
        /// <returns>Bytearray som innehåller bildens data.</returns>
        public byte[] GetFile(string CSSPath, string FileName)
        {
            if (FileExist(CSSPath, FileName))
            {
                if (PersistentManager.UseAdministrationDatabase == false)
                {
                    // Load the bytes from disk and return the array
                    using (Stream fstream = File.OpenRead(CombineCSSWithFilename(CSSPath, FileName)))
                    {

                        byte[] fileArray = new byte[fstream.Length];
                        // A single Read is assumed to fill the whole array.
                        fstream.Read(fileArray, 0, fileArray.Length);
                        return fileArray;
                    }
                }
                else
                {
                    return PersistentManager.Instance().GetFileData(GetCompleteRecoursePath(CSSPath, FileName));
                }
            }
            else
            {
                throw new Exception(string.Format("Filen {0} finns inte", FileName));
            }
        }

        /// <summary>
        /// Retunerar true om filen finns.
        /// </summary>
        /// <param name="CSSPath">CSS-sökväg, t.ex. \\TestKod1\\Template01</param>
        /// <param name="FileName">Filnamnet</param>
        /// <returns>Returnerar true om filen finns.</returns>
        public bool FileExist(string CSSPath, string FileName)
        {
            if (PersistentManager.UseAdministrationDatabase == false)
            {
                return File.Exists(CombineCSSWithFilename(CSSPath, FileName));
            }
            else
            {
                return PersistentManager.Instance().FileExists(GetCompleteRecoursePath(CSSPath, FileName));
            }
        }

        /// <summary>
        /// Returnerar en fil med filnamn samt skapad och senast ändraddatum.
        /// </summary>
        /// <param name="CSSPath">CSS-Sökvägen till aktuell</param>
        /// <param name="FileName">Filnamnet på bilden</param>
        /// <returns></returns>
        public PersistentManager.RekrytFileInfo GetFileInfo(string CSSPath, string FileName)
        {
            PersistentManager.RekrytFileInfo m_info = new PersistentManager.RekrytFileInfo();


            if (PersistentManager.UseAdministrationDatabase == false)
            {
                FileInfo m_fileinfo = new FileInfo(CombineCSSWithFilename(CSSPath, FileName));
                m_fileinfo.Refresh();
                m_info.CreationTime = m_fileinfo.CreationTime;
                m_info.LastWriteTime = m_fileinfo.LastWriteTime;
                return m_info;
            }
            else
            {
                return PersistentManager.Instance().GetFileInfo(GetCompleteRecoursePath(CSSPath, FileName));
            }
        }

        /// <summary>
        /// Deletes the specified file 
        /// </summary>
        /// <param name="CSSPath">CSS-Sökvägen till aktuell</param>
        /// <param name="FileName">Filnamnet på bilden</param>
        public void DeleteFile(string CSSPath, string FileName)
        {
            if (PersistentManager.UseAdministrationDatabase == false)
            {
                File.Delete(CombineCSSWithFilename(CSSPath, FileName));
            }
            else
            {
                PersistentManager.Instance().DeleteFile(GetCompleteRecoursePath(CSSPath, FileName));
            }
        }



        /// <summary>
        /// Returns true if the Administration database is used for the settings.
        /// </summary>
        /// <remarks>
        /// This is part of the session state, and will not be 
        /// updated between sessions
        /// </remarks>
        public bool UseAdministrationDatabas
        {
            get
            {
                return PersistentManager.UseAdministrationDatabase;
            }

        }

        /// <summary>
        /// Converts the Disk-base settings to settings that are stored in the Administration database
        /// </summary>
        /// <param name="RenameFile">If true, CydemexRekryt.config will be renamed to Agdarekryt.config.imported, otherwise the file will continue to exist</param>
        public void ImportSettingToDatabaseFromFile(bool RenameFile)
        {
            string FileName = GetConfigFilePath();
            byte[] buffer = ConfigHelper.GetFileInBytes(FileName);

            PersistentManager.Instance().SaveSettings(buffer, "ARCONFIG");
            if (RenameFile)
            {
                // Copy then delete, with overwrite, so an existing .imported file is replaced.
                File.Copy(FileName, FileName + ".imported",true);
                File.Delete(FileName);
            }

            // After the settings, all template files under the data folder are imported as well.
            ImportCydemexRekrytFilesToDatabase();
        }

        /// <summary>
        /// Recursive; root files are included only when asked, and every subfolder's files are
        /// always included.
        /// </summary>
        private List<FileInfo> GetFiles(bool IncludeRootFiles, string Path)
        {
            List<FileInfo> retVal = new List<FileInfo>();

            DirectoryInfo DirInfo = new DirectoryInfo(Path);
            if (IncludeRootFiles)
            {
                retVal.AddRange(DirInfo.GetFiles());
            }
            foreach (DirectoryInfo di in DirInfo.GetDirectories())
            {
                retVal.AddRange(GetFiles(true, di.FullName));
            }
            return retVal;
        }

        /// <summary>
        /// Stores all files from CydemexRekryt dir to the SQL-Based repository
        /// </summary>
        public void ImportCydemexRekrytFilesToDatabase()
        {
            List<FileInfo> files = new System.Collections.Generic.List<FileInfo>();
            // Root files such as the config file itself are skipped; only subfolder contents are
            // imported.
            files.AddRange(GetFiles(false, ApplicationDataSavePath));

            foreach (FileInfo fi in files)
            {
                using (Stream fstream = File.OpenRead((fi.FullName)))
                {
                    // Stored under ApplicationDataSave plus the path relative to the data folder
                    // (+1 skips the separator), matching GetCompleteRecoursePath keys.
                    PersistentManager.Instance().SaveFile(Path.Combine(ApplicationDataSave, fi.FullName.Substring(ApplicationDataSavePath.Length + 1)), fstream);

                }
            }
        }

        public void ExportCydemexRekrytFilesFromDatabaseToDisk()
        {
            DataTable Files = PersistentManager.Instance().GetAllFiles();
            foreach (DataRow row in Files.Rows)
            {
                // Database paths are relative to the common application data folder, so they are
                // rebuilt under it here.
                string FilePath = Path.Combine(GetCommonAppDataFolder(), row["PATH"].ToString());
                if (!Directory.Exists(Path.GetDirectoryName(FilePath)))
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));


                // File.Create overwrites existing files on disk.
                using (Stream fstream = File.Create((FilePath)))
                {
                    byte[] buffer = (byte[])row["DATA"];
                    fstream.Write(buffer, 0, buffer.Length);
                }
            }
        }


        /// <summary>
        /// Fetches the configuration from the database and writes it to 
        /// CommonApplicationDataPath\Cydemex\TalroZa\CydemexRekryt
        /// </summary>
        public void ExportSettingToFileFromDatabase()
        {
            byte[] buffer = PersistentManager.Instance().LoadSettings("ARCONFIG");
            // No stored row (null) or an empty buffer leaves any existing config file as it is;
            // files are still exported.
            if (buffer != null && buffer.Length > 0)
            {
                string FileName = GetConfigFilePath();
                if (!Directory.Exists(Path.GetDirectoryName(FileName)))
                    Directory.CreateDirectory(Path.GetDirectoryName(FileName));

                using (Stream fs = File.Create(FileName))
                {
                    fs.Write(buffer, 0, buffer.Length);
                }
            }

            ExportCydemexRekrytFilesFromDatabaseToDisk();



        }

        void Create(List<string> list, string CSSPath, DirectoryInfo dir)
        {
            foreach (FileInfo fi in dir.GetFiles())
            {
                // Entries are paths relative to the CSS folder, +1 dropping the leading separator.
                list.Add(fi.FullName.Substring(GetCompleteFolderPath(CSSPath).Length + 1));
            }
            foreach (DirectoryInfo di in dir.GetDirectories())
            {
                Create(list, CSSPath, di);
            }

        }
        /// <summary>
        /// Lists all of the files in a specified CSS-Path
        /// </summary>
        /// <param name="CSSPath">CSS-Sökvägen till aktuell</param>
        /// <returns>List containing a string-representation of the fils</returns>
        public List<string> ListFile(string CSSPath)
        {
            if (PersistentManager.UseAdministrationDatabase == false)
            {
                List<string> retVal = new List<string>();
                /*
                 * Will be a bit tuffer than database, since we cantjust return a list of
                 * files, because of subfolder.
                 */
                Create(retVal, CSSPath, new DirectoryInfo(GetCompleteFolderPath(CSSPath)));
                return retVal;
            }
            else
            {
                string searchstring = GetCompleteRecoursePath(CSSPath, string.Empty);
                // Same prefix is passed for both arguments, keeping database results in the same
                // relative form.
                return PersistentManager.Instance().ListFilePaths(searchstring, searchstring);
            }


        }

        /// <summary>
        /// Changes the CSSPath name for files in the TalroZaRekryt-config
        /// </summary>
        /// <param name="sourcePath">Sökvägen som filerna kopieras från</param>
        /// <param name="targetPath">Sökvägen som filerna kopieras till</param>
        public void RenameTargetPath(string sourcePath, string targetPath)
        {
            if (PersistentManager.UseAdministrationDatabase == false)
            {
                // An existing target is emptied before copying.
                if (Directory.Exists(targetPath))
                    Directory.Delete(targetPath, true);
                Directory.CreateDirectory(targetPath);
                /*
                 * Copy from directory...
                 */
                CopyDir(sourcePath, targetPath);

            }
            else
            {
                // Reduces full disk paths to database keys starting at ApplicationDataSave;
                // IndexOf returns -1 if absent, and Substring then throws.
                sourcePath = sourcePath.Substring(sourcePath.IndexOf(ApplicationDataSave));
                targetPath = targetPath.Substring(targetPath.IndexOf(ApplicationDataSave));
                PersistentManager.Instance().RenameFileTree(sourcePath, targetPath);

            }

        }

        private void CopyDir(string sourcePath, string targetPath)
        {
            // A missing source is created empty, so copying it yields an empty target rather than
            // an error.
            if (!Directory.Exists(sourcePath))
                Directory.CreateDirectory(sourcePath);

            if (!Directory.Exists(targetPath))
                Directory.CreateDirectory(targetPath);

            foreach (FileInfo file in new DirectoryInfo(sourcePath).GetFiles())
            {
                // File.Copy without overwrite throws if the target file exists.
                File.Copy(file.FullName, Path.Combine(targetPath, file.Name));
            }

            foreach (DirectoryInfo subdir in new DirectoryInfo(sourcePath).GetDirectories())
            {
                CopyDir(subdir.FullName, Path.Combine(targetPath, subdir.Name));
            }
        }

    }
}
