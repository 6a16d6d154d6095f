/*
 * Exercises RekrytConfigurationManager against a temporary configuration database. It covers
 * saving sites, matching a request URI to a site by its CompleteUrl, the errors raised when no
 * site can be chosen, migrating an older XML file into the database, noticing a save made by
 * another manager, and template file operations on disk. Loaded settings and the URL cache live in
 * static fields, so NewManager clears both by reflection before building each manager. Each load
 * therefore reads storage rather than an earlier manager's state. Tests that touch the config file
 * delete it, and its folder when left empty, in finally blocks so a failed assertion does not
 * leave it behind.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Cydemex.TalroZa.Server.Configuration;
using Cydemex.TalroZa.Server.Configuration.RekrytSettings;
using Cydemex.TalroZa.Server.Configuration.Utilities;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    public class RekrytSettingsTests
    {
        /// <summary>
        /// The loaded settings and the URL cache are shared by every manager in the process; a
        /// test on a new database starts without them. checkAtOnce lets CheckForDatabaseChanges
        /// look at the database without its minute's wait.
        /// </summary>
        private static RekrytConfigurationManager NewManager(bool checkAtOnce = false)
        {
            Type type = typeof(RekrytConfigurationManager);
            // Both fields are static. Without nulling _settings and clearing _cache, a new manager
            // would see what an earlier manager had loaded or matched.
            type.GetField("_settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            ((IDictionary)type.GetField("_cache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            var manager = new RekrytConfigurationManager();
            if (checkAtOnce)
                type.GetField("m_Expire", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new SlidingExperation(TimeSpan.Zero));
            return manager;
        }

        private static void DeleteConfigFile()
        {
            string file = RekrytConfigurationManager.GetConfigFilePath();
            File.Delete(file);
            // The folder is removed only when nothing else is left in it, so folders holding other
            // files stay.
            if (Directory.Exists(Path.GetDirectoryName(file)) && !Directory.EnumerateFileSystemEntries(Path.GetDirectoryName(file)).Any())
                Directory.Delete(Path.GetDirectoryName(file));
        }

        /// <summary>
        /// Starting from CreateDefaultRekrytSettings fills every other setting, including the
        /// default menu items checked later. Only the title and the address used for matching are
        /// overridden.
        /// </summary>
        private static RekrytSettings Site(string title, string completeUrl)
        {
            RekrytSettings site = RekrytConfigurationManager.CreateDefaultRekrytSettings();
            site.ContentSettings.Title = title;
            site.CompleteUrl = completeUrl;
            return site;
        }

        [Fact]
        public void SitesAreSavedAndARequestGetsTheSiteItFallsUnder()
        {
            using (new TempConfigurationDatabase())
            {
                // A new database yields a single default site, and its settings are held in
                // configuration item storage.
                AllRekrytSettings all = NewManager().LoadConfigurations();
                RekrytSettings single = all.RekrytSettings.Single();
                Assert.Equal("Titel", single.ContentSettings.Title);
                Assert.Equal(new[] { "http://localhost/CydemexRekrytWebServices/" }, single.TechnicalSettings.WellFormedWebServicesURLs);
                Assert.True(ConfigHelper.UsesConfigurationItemStorage(AllRekrytSettings.ConfigurationId));

                all.RekrytSettings = new[] { Site("Jobb", "http://webb/jobb/Default.aspx"), Site("Rekryt", "http://webb/rekryt/Default.aspx") };
                NewManager().SaveConfiguration(all);

                RekrytConfigurationManager manager = NewManager();
                // Matching ignores case in host and folder and accepts deeper paths. A request
                // with an upper-case host and folder, a subfolder, a different page and a query
                // string still falls under the site saved with that folder's Default.aspx. The
                // page name of the saved address is therefore dropped and its folder used.
                RekrytSettings site = manager.LoadConfiguration(new Uri("http://WEBB/Rekryt/sok/Lista.aspx?id=3"));
                Assert.Equal("Rekryt", site.ContentSettings.Title);
                Assert.Equal("Jobba hos oss", site.ContentSettings.MenuItems[0].DisplayName);
                Assert.Equal("Jobb", manager.LoadConfiguration(new Uri("http://webb/jobb/Default.aspx")).ContentSettings.Title);
                Assert.Equal("Rekryt", manager.LoadConfiguration(new Uri("http://webb/rekryt/Default.aspx")).ContentSettings.Title);
                // A request under a folder no site has throws a plain Exception, and the message
                // names the request's folder rather than the full page address.
                Assert.Contains("http://webb/annan/", Assert.Throws<Exception>(() => manager.LoadConfiguration(new Uri("http://webb/annan/Default.aspx"))).Message);

                // A site without an address is passed over while the others are matched by address.
                all.RekrytSettings = new[] { Site("Utan adress", ""), Site("Jobb", "http://webb/jobb/Default.aspx") };
                NewManager().SaveConfiguration(all);
                Assert.Equal("Jobb", NewManager().LoadConfiguration(new Uri("http://webb/jobb/Default.aspx")).ContentSettings.Title);
            }
        }

        [Fact]
        public void WithoutSiteUrlsOnlyASingleSiteCanBeChosen()
        {
            try
            {
                using (new TempConfigurationDatabase())
                {
                    // Neither site has an address, one empty and one null.
                    var all = new AllRekrytSettings { RekrytSettings = new[] { Site("Ett", ""), Site("Två", null) } };
                    NewManager().SaveConfiguration(all);
                    // The config file read here contains the second site's title from this save.
                    Assert.Contains("<Title>Två</Title>", File.ReadAllText(RekrytConfigurationManager.GetConfigFilePath()));
                    // With two addressless sites the lookup throws rather than picking one.
                    Assert.Contains("vilket alias", Assert.Throws<Exception>(() => NewManager().LoadConfiguration(new Uri("http://webb/rekryt/"))).Message);

                    all.RekrytSettings = new RekrytSettings[0];
                    NewManager().SaveConfiguration(all);
                    // With no sites at all the lookup throws with a different message.
                    Assert.Contains("inte konfigurerad", Assert.Throws<Exception>(() => NewManager().LoadConfiguration(new Uri("http://webb/rekryt/"))).Message);

                    // A single addressless site is returned for any request, as the two different
                    // paths below show.
                    all.RekrytSettings = new[] { Site("Tre", null) };
                    NewManager().SaveConfiguration(all);
                    RekrytConfigurationManager manager = NewManager();
                    Assert.Equal("Tre", manager.LoadConfiguration(new Uri("http://webb/rekryt/")).ContentSettings.Title);
                    Assert.Equal("Tre", manager.LoadConfiguration(new Uri("http://webb/rekryt/sida.aspx")).ContentSettings.Title);
                    // The file still holds the title from the first save after the two later
                    // saves, so those saves did not rewrite it.
                    Assert.Contains("<Title>Två</Title>", File.ReadAllText(RekrytConfigurationManager.GetConfigFilePath()));
                }
            }
            finally
            {
                DeleteConfigFile();
            }
        }

        [Fact]
        public void AnOldFileMigratesToWebservicesUrlsAndMovesIntoTheDatabase()
        {
            string file = RekrytConfigurationManager.GetConfigFilePath();
            try
            {
                using (new TempConfigurationDatabase())
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    // The file is written in an older layout, with an older ConfigVersion and one
                    // WebservicesURL element per TechnicalSettings.
                    File.WriteAllText(file,
                        "<AllRekrytSettings ConfigVersion=\"200720\"><RekrytSettings>"
                        + "<RekrytSettings><CompleteUrl>http://webb/a/</CompleteUrl><TechnicalSettings><WebservicesURL>http://ws1/a</WebservicesURL><CacheTimeout>10</CacheTimeout></TechnicalSettings><ContentSettings><Title>A</Title></ContentSettings></RekrytSettings>"
                        + "<RekrytSettings><CompleteUrl>http://webb/b/</CompleteUrl><TechnicalSettings><WebservicesURL>http://ws2/b/</WebservicesURL></TechnicalSettings></RekrytSettings>"
                        + "</RekrytSettings></AllRekrytSettings>");

                    AllRekrytSettings all = NewManager().LoadConfigurations();

                    // Each single WebservicesURL becomes the only entry of WebservicesURLs, with
                    // its text kept as written, including the second URL's trailing slash.
                    // CacheTimeout keeps its value of 10.
                    Assert.Equal(new[] { "http://ws1/a", "http://ws2/b/" }, all.RekrytSettings.Select(s => s.TechnicalSettings.WebservicesURLs.Single()));
                    Assert.Equal(10, all.RekrytSettings[0].TechnicalSettings.CacheTimeout);
                    // Loading rewrote the file in the new layout: the plural element is present
                    // and the singular one is gone.
                    string migrated = File.ReadAllText(file);
                    Assert.Contains("<WebservicesURLs>", migrated);
                    Assert.DoesNotContain("<WebservicesURL>", migrated);

                    File.Delete(file);
                    RekrytConfigurationManager manager = NewManager(checkAtOnce: true);
                    // The settings are still found after the file is deleted, so the earlier load
                    // had put them into the database.
                    Assert.Equal("A", manager.LoadConfigurations().RekrytSettings[0].ContentSettings.Title);
                    // Nothing was saved since the load, so the check reports no change.
                    Assert.False(manager.CheckForDatabaseChanges());

                    var changed = new AllRekrytSettings { RekrytSettings = new[] { Site("Ny", "http://webb/ny/") } };
                    System.Threading.Thread.Sleep(20);
                    // The save comes from a separate manager. This manager's check still sees it,
                    // and its next load returns the new single site.
                    new RekrytConfigurationManager().SaveConfiguration(changed);
                    Assert.True(manager.CheckForDatabaseChanges());
                    Assert.Equal("Ny", manager.LoadConfigurations().RekrytSettings.Single().ContentSettings.Title);
                    // The database save did not recreate the deleted file.
                    Assert.False(File.Exists(file));
                }
            }
            finally
            {
                DeleteConfigFile();
            }
        }

        [Fact]
        public void TemplateFilesAreWrittenListedReadRenamedAndDeleted()
        {
            RekrytConfigurationManager manager = new RekrytConfigurationManager();
            // Template paths are relative to the manager's folder and use backslashes. The random
            // root keeps runs apart, and the finally block removes the whole tree.
            string root = "Test" + Guid.NewGuid().ToString("N");
            string css = root + "\\Mall01";
            try
            {
                Directory.CreateDirectory(Path.Combine(manager.GetCompleteFolderPath(css), "bilder"));
                DateTime before = DateTime.Now.AddSeconds(-2);
                manager.WriteFile(new MemoryStream(Encoding.UTF8.GetBytes("body { }")), css, "mall.css");
                manager.WriteFile(new MemoryStream(new byte[] { 1, 2, 3 }), css, "bilder\\logo.png");

                Assert.True(manager.FileExist(css, "mall.css"));
                Assert.Equal("body { }", Encoding.UTF8.GetString(manager.GetFile(css, "mall.css")));
                Assert.Equal(new byte[] { 1, 2, 3 }, manager.GetFile(css, "bilder\\logo.png"));
                var info = manager.GetFileInfo(css, "mall.css");
                Assert.InRange(info.LastWriteTime, before, DateTime.Now);
                // ListFile returns paths relative to the template folder, including the file in
                // the subfolder. Separators are normalised to '/' and the list sorted, so the
                // comparison holds whatever separator or order the listing uses.
                Assert.Equal(new[] { "bilder/logo.png", "mall.css" }, manager.ListFile(css).Select(f => f.Replace('\\', '/')).OrderBy(f => f));

                string target = manager.GetCompleteFolderPath(root + "\\Mall02");
                Directory.CreateDirectory(target);
                manager.RenameTargetPath(manager.GetCompleteFolderPath(css), target);
                Assert.Equal(new byte[] { 1, 2, 3 }, manager.GetFile(root + "\\Mall02", "bilder\\logo.png"));
                // A target folder that does not exist yet is created.
                manager.RenameTargetPath(manager.GetCompleteFolderPath(css), manager.GetCompleteFolderPath(root + "\\Mall03"));
                Assert.Equal(new byte[] { 1, 2, 3 }, manager.GetFile(root + "\\Mall03", "bilder\\logo.png"));

                manager.DeleteFile(css, "mall.css");
                Assert.False(manager.FileExist(css, "mall.css"));
                // After DeleteFile, reading the file throws a plain Exception whose message names
                // the file.
                Assert.Contains("mall.css", Assert.Throws<Exception>(() => manager.GetFile(css, "mall.css")).Message);
            }
            finally
            {
                Directory.Delete(manager.GetCompleteFolderPath(root), true);
                DeleteConfigFile();
            }
        }
    }
}
