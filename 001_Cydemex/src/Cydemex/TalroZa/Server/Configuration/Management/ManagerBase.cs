using System;
using System.IO;
using Cydemex.TalroZa.Server.CommonClasses;

namespace Cydemex.TalroZa.Server.Configuration.Management
{
    /// <summary>
    /// Base of the server's settings managers: finds the settings file under
    /// CommonApplicationData and tells the manager when the file changes on disk.
    /// </summary>
    public abstract class ManagerBase : DiscriminatoryMarshalByRefObject
    {
        private readonly string settingsFileName;
        private FileSystemWatcher watcher;
        private bool fileWatchingEnabled = true;

        protected ManagerBase()
        {
        }

        protected ManagerBase(string settingsFileName)
        {
            this.settingsFileName = settingsFileName;
            string settingsFile = GetSettingsFilename();
            Directory.CreateDirectory(Path.GetDirectoryName(settingsFile));
            watcher = new FileSystemWatcher(Path.GetDirectoryName(settingsFile), Path.GetFileName(settingsFile));
            watcher.Changed += (sender, e) => { if (FileWatchingEnabled) ConfigFileChanged(); };
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// The folder of the settings file, relative to CommonApplicationData.
        /// </summary>
        protected virtual string RelativeConfigPath
        {
            get { return CydemexServerConfigPath; }
        }

        /// <summary>
        /// Where the CydemexServer settings files are kept, relative to CommonApplicationData.
        /// </summary>
        internal const string CydemexServerConfigPath = "Cydemex\\TalroZa\\CydemexServer";

        public bool FileWatchingEnabled
        {
            get { return fileWatchingEnabled; }
            set { fileWatchingEnabled = value; }
        }

        public string GetSettingsFilename()
        {
            return GetSettingsFilename(RelativeConfigPath, settingsFileName ?? string.Empty);
        }

        /// <summary>
        /// The full path of a settings file in the given folder under CommonApplicationData.
        /// </summary>
        internal static string GetSettingsFilename(string relativeConfigPath, string settingsFileName)
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), relativeConfigPath), settingsFileName);
        }

        public abstract void ConfigFileChanged();
    }
}
