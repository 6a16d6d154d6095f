/*
 * Checks that DriftManager saves and loads program paths with their connection-control lists
 * through the configuration database, and checks a ProgramPath's version rule and deep clone.
 * DriftManager.Current is a process-wide instance held in a private static field. FreshManager and
 * Dispose clear that field by reflection, and xUnit calls Dispose after each test. Each load
 * therefore goes through a new manager over the test's database, and no manager carries over into
 * the next test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cydemex.TalroZa.Server.Configuration.Drift;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    public class DriftTests : IDisposable
    {
        /// <summary>
        /// DriftManager.Current is made once a process; a test starts a new one over its own database.
        /// </summary>
        private DriftManager FreshManager()
        {
            // Dispose is reused to clear the field, so reading Current right after returns a newly
            // made manager.
            Dispose();
            return DriftManager.Current;
        }

        public void Dispose()
        {
            // The name "_current" must match DriftManager's private static field. If it does not,
            // GetField returns null and this line throws.
            typeof(DriftManager).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void ProgramPathsWithTheirConnectionControlAreKeptAcrossAFreshManager()
        {
            using (new TempConfigurationDatabase())
            {
                // The version 2012.5.2.0 comes back from DatabaseVersion as the text "2012.5.2.0".
                var lon = new ProgramPath("/opt/talroza/5.2/TalroZa.exe", new Version(2012, 5, 2, 0), "Lön 5.2");
                lon.AnslutningsStyrning.Add(new AnslutningsStyrningItem("Kund A Lön"));
                lon.AnslutningsStyrning.Add(new AnslutningsStyrningItem("Kund B Lön"));
                var settings = new ProgramPathSettings();
                settings.ProgramPaths.Add(lon);
                settings.ProgramPaths.Add(new ProgramPath("Ny version"));
                // Saving and loading each go through a new manager, so the values checked below
                // come from the database rather than from memory.
                FreshManager().SaveProgramPathSettings(settings);

                ProgramPathSettings loaded = FreshManager().LoadProgramPathSettings();
                Assert.Equal(new[] { "Lön 5.2", "Ny version" }, loaded.ProgramPaths.Select(p => p.Name));
                ProgramPath path = loaded.ProgramPaths[0];
                Assert.Equal("/opt/talroza/5.2/TalroZa.exe", path.ApplicationPath);
                Assert.Equal("2012.5.2.0", path.DatabaseVersion);
                Assert.Equal(new[] { "Kund A Lön", "Kund B Lön" }, path.AnslutningsStyrning.Select(a => a.Name));
                Assert.Equal("0.0.0.0", loaded.ProgramPaths[1].DatabaseVersion);
                var item = new DriftConfiguration();
                item.Load();
                // A DriftConfiguration loaded after the save finds no database changes.
                Assert.False(item.CheckForDatabaseChanges());

                loaded.ProgramPaths.RemoveAt(1);
                path.AnslutningsStyrning.RemoveAt(0);
                // Current is still the manager from the last FreshManager. The reload through a
                // new manager shows that removals, of a path and of an item, are stored too.
                DriftManager.Current.SaveProgramPathSettings(loaded);
                ProgramPath reloaded = FreshManager().LoadProgramPathSettings().ProgramPaths.Single();
                Assert.Equal("Kund B Lön", reloaded.AnslutningsStyrning.Single().Name);
            }
        }

        [Fact]
        public void AProgramPathRejectsABadDatabaseVersionAndItsConnectionControlClonesDeeply()
        {
            var path = new ProgramPath("/opt/talroza/TalroZa.exe", new Version(2012, 5, 2, 0), "Lön");
            var rejected = new List<string>();
            path.DatabaseVersionError += v => rejected.Add(v);
            // "2013.1" is rejected: the setter passes the text to DatabaseVersionError and keeps
            // "2012.5.2.0".
            path.DatabaseVersion = "2013.1";
            Assert.Equal(new[] { "2013.1" }, rejected);
            Assert.Equal("2012.5.2.0", path.DatabaseVersion);

            path.AnslutningsStyrning.Add(new AnslutningsStyrningItem("Kund A"));
            // Renaming an item in the clone leaves the original's item as it was, so Clone copies
            // the items themselves.
            AnslutningsStyrningItems copy = path.AnslutningsStyrning.Clone();
            copy[0].Name = "Kund B";
            Assert.Equal("Kund A", path.AnslutningsStyrning.Single().Name);
        }
    }
}
