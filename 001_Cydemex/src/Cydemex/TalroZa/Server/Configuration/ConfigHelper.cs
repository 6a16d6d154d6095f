using System;
using System.IO;
using System.Linq;

namespace Cydemex.TalroZa.Server.Configuration
{
    /// <summary>
    /// Answers where a configuration item is kept, and which legacy paths are still in use.
    /// </summary>
    internal static class ConfigHelper
    {
        /// <summary>
        /// True when the configuration database holds the item; until it is saved there, the item
        /// is read from its file.
        /// </summary>
        public static bool UsesDatabase(Guid configurationItemID)
        {
            using (ConfigurationDatabase db = new ConfigurationDatabase())
            {
                bool stored = false;
                db.RunWithDeadlockRepeat(5, () => { stored = db.Configurations.Any(c => c.ID == configurationItemID); });
                return stored;
            }
        }

        public static bool IsStoredInDatabase(Guid configurationItemID)
        {
            return UsesDatabase(configurationItemID);
        }

        public static bool UsesConfigurationItemStorage(Guid configurationItemID)
        {
            return UsesDatabase(configurationItemID);
        }

        public static byte[] GetFileInBytes(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }

        public static byte[] ReadFileBytes(string fileName)
        {
            return GetFileInBytes(fileName);
        }

        /// <summary>
        /// A code path kept until the legacy storage it serves is gone; the reason says which.
        /// </summary>
        public static bool IsFlagged(string reason)
        {
            return true;
        }

        /// <summary>
        /// PersistentManager and its CONFIG and FILES tables are still in use.
        /// </summary>
        public static bool UseLegacy(string reason)
        {
            return true;
        }

        public static bool GenerateAdministrationDatabaseLegacyTables
        {
            get { return UseLegacy("PersistentManager kräver CONFIG, FILES och VERSION."); }
        }
    }
}
