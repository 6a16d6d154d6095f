/*
 * Tests RemotingSettings, the list of remote server entries per subsystem and version, along three
 * paths. These are loading a settings file once into the temporary database and saving changes
 * there, migrating three older file layouts into the current one, and the client-side lookup in
 * RemotingSettingClientManagement. That lookup picks an entry by subsystem, version, machine and
 * host header. Reloaded calls ReloadSettings and returns the instance for the Remoting system, and
 * Servers flattens the list into one string so whole results are compared in one assertion. Files
 * written under the settings folder are removed in finally blocks, along with any subfolder left
 * empty.
 */
using System;
using System.IO;
using System.Linq;
using Cydemex.TalroZa.Server.Configuration;
using Cydemex.TalroZa.Server.Configuration.RemotingSettings;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    public class RemotingSettingsTests
    {
        private const RemotingSettings.System Remoting = RemotingSettings.System.Remoting;
        /// <summary>
        /// The folder is computed once when the test class is first used, and every file helper
        /// resolves paths against it.
        /// </summary>
        private static readonly string Folder = RemotingSettings.GetConfigPath(Remoting);

        private static RemotingSettings Reloaded()
        {
            RemotingSettings.ReloadSettings();
            return RemotingSettings.Instance(Remoting, RemotingSettings.DelSystem.CydemexEntre);
        }

        private static void WriteFile(string relativePath, string xml)
        {
            string path = Path.Combine(Folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, xml);
        }

        private static void DeleteFiles(params string[] relativePaths)
        {
            foreach (string relativePath in relativePaths)
            {
                string path = Path.Combine(Folder, relativePath);
                File.Delete(path);
                // A bare file name has an empty directory part, so only subfolders are ever
                // removed, never the settings folder itself.
                if (Path.GetDirectoryName(relativePath) != "" && Directory.Exists(Path.GetDirectoryName(path)) && !Directory.EnumerateFileSystemEntries(Path.GetDirectoryName(path)).Any())
                    Directory.Delete(Path.GetDirectoryName(path));
            }
        }

        private static string Servers(RemotingSettings settings)
        {
            return string.Join(";", settings.RemoteServerSettingsList.Select(s => s.DependentBinPath.System + " " + s.DependentBinPath.Version + ": "
                + string.Join(",", s.RemoteServers.Select(r => r.Protocol + "://" + r.Server + ":" + r.Port))));
        }

        /// <summary>
        /// A null server leaves RemoteServers null, giving an entry that lists no servers.
        /// </summary>
        private static RemoteServerSettings Entry(string name, RemotingSettings.DelSystem system, string version, string machine, string hostheader, int priority, string server)
        {
            return new RemoteServerSettings(new RemotingVersion(name, hostheader, machine, version, system, priority))
            {
                RemoteServers = server == null ? null : new[] { new RemoteServer { Server = server } }
            };
        }

        /// <summary>
        /// Returns the server of the one RemoteServer in the matched entry, or null when no entry
        /// is found. Exceptions from the lookup pass through to the caller.
        /// </summary>
        private static string Lookup(string name, RemotingSettings.DelSystem system, string version, string machine, string hostheader)
        {
            RemoteServerSettings found = RemotingSettingClientManagement.GetRemoteServerSettings(new RemotingVersion(name, hostheader, machine, version, system));
            return found == null ? null : found.RemoteServers.Single().Server;
        }

        [Fact]
        public void TheSettingsFileIsLoadedOnceIntoTheDatabaseAndSavedThere()
        {
            string file = RemotingSettings.GetConfigFilename(Remoting);
            try
            {
                using (new TempConfigurationDatabase())
                {
                    // The initial configuration is written to the file first, so the reload has a
                    // file to import.
                    RemotingSettings.CreateInitialConfig().SaveToFile();

                    RemotingSettings settings = Reloaded();

                    Assert.Equal("Alla *: tcp://localhost:10101", Servers(settings));
                    Assert.Equal(RemotingSettings.CurrentConfigVersion, settings.ConfigVersion);
                    Assert.True(ConfigHelper.IsStoredInDatabase(RemotingSettings.SettingsGuid));
                    Assert.True(settings.Exists);

                    settings.RemoteServerSettingsList[0].RemoteServers[0].Port = "9000";
                    settings.Save();
                    // After saving, the file is deleted, yet the reload returns port 9000 and the
                    // file is not recreated, so the save went to the database.
                    File.Delete(file);
                    Assert.Equal("Alla *: tcp://localhost:9000", Servers(Reloaded()));
                    Assert.False(File.Exists(file));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void OldFilesAreMigratedAsTheCodeDoes()
        {
            const string subsystemFile =
                "<RemotingSettings ConfigVersion=\"201120\"><RemoteServerSettingsList><RemoteServerSettings>"
                + "<RemoteServers><RemoteServer><Server>{0}</Server><Port>{1}</Port></RemoteServer></RemoteServers>"
                + "<DependentBinPath><Name>Entre</Name><Hostheader>*</Hostheader><MachineName>*</MachineName><Version>5.*</Version><System>CydemexEntre</System><Priority>1</Priority></DependentBinPath>"
                + "</RemoteServerSettings></RemoteServerSettingsList></RemotingSettings>";
            try
            {
                using (new TempConfigurationDatabase())
                {
                    // In the oldest layout, a client URL in remote.xml becomes one entry for all
                    // systems and versions. Its host and port 8085 are kept, the protocol becomes
                    // tcp although the URL says http, and the file is renamed with ".obsolete"
                    // appended.
                    WriteFile("remote.xml", "<configuration><system.runtime.remoting><application><client url=\"http://gammal:8085/Server\" /></application></system.runtime.remoting></configuration>");

                    Assert.Equal("Alla *: tcp://gammal:8085", Servers(Reloaded()));
                    Assert.True(File.Exists(Path.Combine(Folder, "remote.xml.obsolete")));
                    Assert.False(File.Exists(Path.Combine(Folder, "remote.xml")));
                }
                using (new TempConfigurationDatabase())
                {
                    // Both subfolder files carry the same DependentBinPath, so their servers,
                    // entre1 on 9001 and rekryt1 on 9002, merge into a single entry.
                    WriteFile(@"CydemexEntre\Remoting.config", string.Format(subsystemFile, "entre1", "9001"));
                    WriteFile(@"CydemexRekrytWebServices\Remoting.config", string.Format(subsystemFile, "rekryt1", "9002"));

                    Assert.Equal("CydemexEntre 5.*: tcp://entre1:9001,tcp://rekryt1:9002", Servers(Reloaded()));
                }
                using (new TempConfigurationDatabase())
                {
                    // In this flat layout, DependentBinPath is a plain version string with
                    // DelSystem, Protocol, Server and Port beside it. The second entry gives
                    // neither protocol nor port and picks up tcp and 10101.
                    WriteFile("Remoting.config",
                        "<RemotingSettings ConfigVersion=\"200720\"><RemoteServerSettingsList>"
                        + "<RemoteServerSettings><DependentBinPath>5.2.*</DependentBinPath><DelSystem>CydemexEntre</DelSystem><Protocol>http</Protocol><Server>entre2</Server><Port>80</Port></RemoteServerSettings>"
                        + "<RemoteServerSettings><DependentBinPath>*</DependentBinPath><DelSystem>Alla</DelSystem><Server>alla2</Server></RemoteServerSettings>"
                        + "</RemoteServerSettingsList></RemotingSettings>");

                    RemotingSettings settings = Reloaded();

                    Assert.Equal("CydemexEntre 5.2.*: http://entre2:80;Alla *: tcp://alla2:10101", Servers(settings));
                    Assert.Equal(RemotingSettings.CurrentConfigVersion, settings.ConfigVersion);
                }
            }
            finally
            {
                // Every file any migration case may leave is listed here, whether or not that case
                // created it.
                DeleteFiles("remote.xml", "remote.xml.obsolete", "Remoting.config", @"CydemexEntre\Remoting.config", @"CydemexRekrytWebServices\Remoting.config");
            }
        }

        [Fact]
        public void ClientsFindTheServersForTheirSubsystemAndVersion()
        {
            using (new TempConfigurationDatabase())
            {
                RemotingSettings settings = Reloaded();
                RemotingSettingClientManagement.SetAktivtSystem(Remoting, RemotingSettings.DelSystem.CydemexEntre);
                RemotingSettingClientManagement.ReloadConfiguration();
                Assert.False(settings.Exists);
                // Before any entries are saved the settings do not exist, and a lookup returns
                // null rather than throwing.
                Assert.Null(Lookup("a", RemotingSettings.DelSystem.CydemexEntre, "5.2.1", "webb01", "www"));

                // Arguments are name, subsystem, version pattern, machine pattern, host header,
                // priority and server.
                settings.RemoteServerSettingsList.AddRange(new[]
                {
                    Entry("AllaFem", RemotingSettings.DelSystem.Alla, "5.*", "*", "*", 1, "alla5"),
                    Entry("EntreFem", RemotingSettings.DelSystem.CydemexEntre, "5.*", "*", "www", 2, "entre5"),
                    Entry("EntreWebb", RemotingSettings.DelSystem.CydemexEntre, "5.*", "^webb", "*", 1, "webb5"),
                    Entry("Intranät", RemotingSettings.DelSystem.Alla, "*", "*", "intranät", 3, "intra"),
                    Entry("Tom", RemotingSettings.DelSystem.CydemexTidterminalWebServices, "6.*", "*", "*", 1, null),
                });
                settings.Save();
                RemotingSettingClientManagement.ReloadConfiguration();

                Assert.Equal(RemotingSettings.DelSystem.CydemexEntre, RemotingSettingClientManagement.AktivtDelSystem);
                Assert.Equal(new[] { "AllaFem", "EntreFem", "EntreWebb", "Intranät", "Tom" }, RemotingSettingClientManagement.GetDependentBinPaths().Select(p => p.Name));
                // webb01 and app01 differ only in machine name. webb01 matches EntreWebb's '^webb'
                // pattern and gets webb5, while app01 does not and gets entre5 from EntreFem.
                Assert.Equal("webb5", Lookup("a", RemotingSettings.DelSystem.CydemexEntre, "5.2.1", "webb01", "www"));
                Assert.Equal("entre5", Lookup("b", RemotingSettings.DelSystem.CydemexEntre, "5.2.1", "app01", "www"));
                // A subsystem with no entry of its own is served by the AllaFem entry covering all
                // systems for version 5.*.
                Assert.Equal("alla5", Lookup("c", RemotingSettings.DelSystem.CydemexRekrytWebServices, "5.0", "app01", "www"));
                // Version 6.0 falls outside every 5.* pattern, leaving only the Intranät entry,
                // whose version '*' and host header match.
                Assert.Equal("intra", Lookup("d", RemotingSettings.DelSystem.CydemexEntre, "6.0", "app01", "intranät"));
                Assert.Contains("EntreWebb", Assert.Throws<Exception>(() => Lookup("e", RemotingSettings.DelSystem.CydemexEntre, "5.0", "app01", "extern")).Message);
                // The Tom entry matches but has no servers, so the lookup throws instead of
                // returning it.
                Assert.Contains("ALB-noder", Assert.Throws<Exception>(() => Lookup("f", RemotingSettings.DelSystem.CydemexTidterminalWebServices, "6.1", "app01", "www")).Message);
                // With true the lookup goes by name alone: host, machine and version match
                // nothing, yet Intranät is found.
                Assert.Equal("intra", RemotingSettingClientManagement.GetRemoteServerSettings(new RemotingVersion("Intranät", "x", "x", "0", RemotingSettings.DelSystem.CydemexEntre), true).RemoteServers.Single().Server);
                // A lookup by name and one by system, version, machine and host header are cached apart,
                // and so are lookups under the same name on another machine.
                var webb = new RemotingVersion("Intranät", "www", "webb01", "5.2.1", RemotingSettings.DelSystem.CydemexEntre);
                Assert.Equal("intra", RemotingSettingClientManagement.GetRemoteServerSettings(webb, true).RemoteServers.Single().Server);
                // The same RemotingVersion without the flag is matched by its fields and gives
                // webb5, so the by-name result above is not reused.
                Assert.Equal("webb5", RemotingSettingClientManagement.GetRemoteServerSettings(webb).RemoteServers.Single().Server);
                Assert.Equal("entre5", Lookup("a", RemotingSettings.DelSystem.CydemexEntre, "5.2.1", "app01", "www"));
                // FindRemoteServerSetting searches only the list it is handed, here AllaFem alone,
                // and returns null when nothing in it matches.
                Assert.Null(RemotingSettingClientManagement.FindRemoteServerSetting(new RemotingVersion("x", "x", "4.0", RemotingSettings.DelSystem.CydemexEntre), settings.RemoteServerSettingsList.Take(1).ToList()));
            }
        }
    }
}
