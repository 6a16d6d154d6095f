/*
 * Checks the SQL Server Compact setup: first, that the runtime is installed and its installed
 * version matches the embedded one; second, that opening a provider on a missing file creates the
 * database at version 1.0.0, and that opening it again keeps that version.
 */
using System;
using System.IO;
using System.Linq;
using Cydemex.TalroZa.SqlServerCe;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    public class ConfigurationDatabaseTests
    {
        [Fact]
        public void TheRuntimeIsInstalledAndItsProviderFound()
        {
            SqlCeRuntime.Initialize();

            // The installed version must be a non-empty Guid and must equal the one read from the
            // embedded configuration.
            Assert.NotEqual(Guid.Empty, SqlCeRuntime.ReadSqlCeRuntimeVersionFormInstalledConfigurationFile());
            Assert.Equal(SqlCeRuntime.ReadSqlCeRuntimeVersionFormEmbeddedConfigurationFile(false), SqlCeRuntime.ReadSqlCeRuntimeVersionFormInstalledConfigurationFile());
        }

        [Fact]
        public void FirstUseCreatesAndScriptsTheDatabaseOnce()
        {
            // Using a folder named after a new Guid keeps runs from sharing a database file.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "ConfigurationDatabase.sdf");
            try
            {
                // The first provider finds no file, so it must create and script the database; the
                // File.Exists check below confirms the file is written.
                using (var provider = new SqlServerCeDatabaseProvider(file))
                {
                    Assert.Equal(new Version(1, 0, 0), provider.DatabaseVersion);
                }
                Assert.True(File.Exists(file));
                // The second provider opens the existing file; the unchanged version shows the
                // database is not scripted again to a different version.
                using (var provider = new SqlServerCeDatabaseProvider(file))
                {
                    Assert.Equal(new Version(1, 0, 0), provider.DatabaseVersion);
                }
            }
            finally
            {
                // This runs in finally, so the temporary folder is removed even when an assert
                // fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
