/*
 * Gives shared access to the program path settings through one lazily created instance that owns a
 * DriftConfiguration. Loading calls Load on the configuration and then reads the setting. Saving
 * assigns the setting and then calls Save, so the written state includes the new value.
 */
using System.Xml.Serialization;
using Cydemex.TalroZa.Server.Configuration.Management;

namespace Cydemex.TalroZa.Server.Configuration.Drift
{
    public class DriftManager : ManagerBase
    {
        private DriftConfiguration config;
        private static DriftManager _current;

        public DriftManager()
        {
            config = new DriftConfiguration();
        }

        public static DriftManager Current
        {
            get
            {
                // The instance is created on first access, and later calls return that same
                // instance.
                if (_current == null)
                    _current = new DriftManager();
                return _current;
            }
        }

        public ProgramPathSettings LoadProgramPathSettings()
        {
            // Load runs before the read, so the returned object reflects the stored configuration
            // and not whatever the configuration held before.
            config.Load();
            return config.ProgramPathSetting;
        }

        public void SaveProgramPathSettings(ProgramPathSettings settings)
        {
            config.ProgramPathSetting = settings;
            config.Save();
        }

        public override void ConfigFileChanged()
        {
            
        }
    }
}
