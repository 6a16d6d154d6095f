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
            get { return "Cydemex\\TalroZa\\CydemexServer"; }
        }

        public bool FileWatchingEnabled
        {
            get { return fileWatchingEnabled; }
            set { fileWatchingEnabled = value; }
        }

        public string GetSettingsFilename()
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), RelativeConfigPath), settingsFileName ?? string.Empty);
        }

        public abstract void ConfigFileChanged();
    }
}
