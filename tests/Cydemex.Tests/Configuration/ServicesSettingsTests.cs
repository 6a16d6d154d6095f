/*
 * Tests the services settings file. Loading a path with no file creates it with the current config
 * version and the default TCP port. Edits are saved and loaded back with the version entries in
 * the same GUID order. Clone gives a copy whose version entries can change without touching the
 * source. A second test shows which inputs throw ManagementException: two entries with one GUID on
 * save, two with one name on validation, and a cut-off XML file on load. Each test gets a
 * temporary folder, created in the constructor and deleted with its contents in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.TalroZaServicesSettings;
using Xunit;
using ServicesSettings = Cydemex.TalroZa.Server.Configuration.TalroZaServicesSettings.TalroZaServicesSettings;

namespace Cydemex.Tests.Configuration
{
    public class ServicesSettingsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ServicesSettingsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TheServiceFileIsCreatedSavedLoadedAndCloned()
        {
            string file = Path.Combine(folder, ServicesSettings.FileName);
            ServicesSettings initial = ServicesSettings.LoadSettings(file);
            Assert.True(File.Exists(file));
            Assert.Equal(ServicesSettings.CurrentConfigVersion, initial.ConfigVersion);
            Assert.Equal(VersionSettings.DefaultTcpPort, initial.DefaultInstanceVersionSettings.TcpPort);

            initial.ServiceTcpPort = 10100;
            initial.ServiceBindToIP = "127.0.0.2";
            initial.VersionSettingsList.Add(new VersionSettings("Lön 5.2", "/opt/tjänster/lön", 10102, "127.0.0.1"));
            initial.SaveSettings(file);

            ServicesSettings loaded = ServicesSettings.LoadSettings(file);
            Assert.Equal(10100, loaded.ServiceTcpPort);
            Assert.Equal(initial.VersionSettingsList.Select(v => v.Guid), loaded.VersionSettingsList.Select(v => v.Guid));
            // Index 0 is the single entry the initial file starts with, so index 1 is the entry
            // added above.
            VersionSettings lon = loaded.VersionSettingsList[1];
            Assert.Equal("/opt/tjänster/lön", lon.BaseDirectory);
            Assert.Equal("127.0.0.1", lon.BindToIP);

            // Renaming through the clone leaves the loaded list unchanged while the GUID stays the
            // same, so the clone holds its own version entries.
            ServicesSettings clone = loaded.Clone();
            clone.VersionSettingsList[1].Name = "Lön 5.3";
            Assert.Equal("Lön 5.2", loaded.VersionSettingsList[1].Name);
            Assert.Equal(lon.Guid, clone.VersionSettingsList[1].Guid);
            Assert.Equal("127.0.0.2", clone.ServiceBindToIP);
            Assert.Equal(ServicesSettings.CurrentConfigVersion, clone.ConfigVersion);
        }

        [Fact]
        public void DuplicateVersionsAndBrokenFilesAreRefused()
        {
            string file = Path.Combine(folder, ServicesSettings.FileName);
            ServicesSettings settings = ServicesSettings.CreateInitialConfig();
            settings.SaveSettings(file);
            // A clone of the default entry keeps its GUID, so the list now holds two entries with
            // the same GUID and the save throws.
            settings.VersionSettingsList.Add(settings.DefaultInstanceVersionSettings.Clone());
            Assert.Contains("samma GUID", Assert.Throws<ManagementException>(() => settings.SaveSettings(file)).Message);
            // The refused save leaves the file as it was.
            Assert.Single(ServicesSettings.LoadSettings(file).VersionSettingsList);

            // Replacing the duplicate with an entry that reuses the default entry's name makes
            // validation report a name clash instead.
            settings.VersionSettingsList[1] = new VersionSettings("Default", "/opt/annan", 10103);
            Assert.Contains("samma namn", Assert.Throws<ManagementException>(() => ServicesSettings.ValidateSettings(settings)).Message);

            // An unclosed opening tag is not readable XML, so loading fails with a message about
            // reading the file.
            File.WriteAllText(file, "<TalroZaServicesSettings");
            Assert.Contains("Inläsning av filen", Assert.Throws<ManagementException>(() => ServicesSettings.LoadSettings(file)).Message);
        }
    }
}
