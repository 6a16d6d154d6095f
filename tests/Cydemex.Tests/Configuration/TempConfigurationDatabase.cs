using System;
using System.IO;

namespace Cydemex.Tests.Configuration
{
    /// <summary>
    /// Points the calling thread's configuration database at a new .sdf in a folder of its own,
    /// and removes it afterwards.
    /// </summary>
    internal sealed class TempConfigurationDatabase : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public TempConfigurationDatabase()
        {
            Directory.CreateDirectory(Folder);
            ConfigurationDatabase.DatabaseProvider = new SqlServerCeDatabaseProvider(Path.Combine(Folder, "ConfigurationDatabase.sdf"));
        }

        public void Dispose()
        {
            ConfigurationDatabase.DatabaseProvider = null;
            Directory.Delete(Folder, true);
        }
    }
}
