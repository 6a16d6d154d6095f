/*
 * Checks that batch jobs saved through BatchJobManager can be read back after the manager is
 * rebuilt. Each FreshManager call clears the cached static instance, so the next call to Current
 * builds a new manager that has to load jobs from the database rather than from memory. Every test
 * works inside a TempConfigurationDatabase scope. xUnit creates a new class instance per test and
 * disposes it afterwards, so Dispose also leaves no cached manager behind for the next test.
 */
using System;
using System.Linq;
using System.Reflection;
using Cydemex.TalroZa.Server.Configuration.Batch;
using Cydemex.TalroZa.Server.Configuration.Drift;
using Xunit;

namespace Cydemex.Tests.Configuration
{
    public class BatchJobTests : IDisposable
    {
        /// <summary>
        /// BatchJobManager.Current is made once a process; a test starts a new one over its own database.
        /// </summary>
        private BatchJobManager FreshManager()
        {
            // Clearing first guarantees that Current on the next line builds a new instance
            // instead of returning the one used by earlier steps.
            Dispose();
            return BatchJobManager.Current;
        }

        public void Dispose()
        {
            // The private static field is set to null through reflection because the tests cannot
            // reach it any other way; this forces the next Current to start a new manager.
            typeof(BatchJobManager).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void JobsWithTheirTasksAndSettingsAreKeptAcrossAFreshManager()
        {
            using (new TempConfigurationDatabase())
            {
                var job = new Job(true) { Id = "natt", Name = "Nattjobb", Settings = new JobSettings { Simulate = true, ScriptBasePath = "/srv/skript" } };
                job.Tasks.Add(new JobTask { Name = "Lön", Server = "sqlserver", Database = "lon", Username = "sa", Password = "hemligt" });
                FreshManager().SaveJob(job);
                FreshManager().SaveJob(new Job { Id = "månad", Name = "Månadsjobb" });

                BatchJobManager manager = FreshManager();
                Assert.Equal(new[] { "Månadsjobb", "Nattjobb" }, manager.GetAllJobs().Select(j => j.Name).OrderBy(n => n));
                // GetJob is looked up by the ID property (a Guid, as the lookup with Guid.NewGuid
                // shows), not by the string Id set above.
                Job loaded = manager.GetJob(job.ID);
                Assert.Equal("natt", loaded.Id);
                Assert.True(loaded.Persisted);
                Assert.True(loaded.Settings.Simulate);
                Assert.Equal("/srv/skript", loaded.Settings.ScriptBasePath);
                // ExecutePre is never set in this test, so this checks that its default value
                // survives a save and a reload.
                Assert.True(loaded.Settings.ExecutePre);
                JobTask task = loaded.Tasks.Single();
                Assert.Equal("hemligt", task.Password);
                Assert.Equal("lon", task.Database);

                loaded.Name = "Nattjobb 2";
                manager.SaveJob(loaded);
                Assert.Equal("Nattjobb 2", FreshManager().GetJob(job.ID).Name);
                // Renaming and saving a loaded job still leaves two jobs, so saving a stored job
                // updates its row instead of adding one.
                Assert.Equal(2, BatchJobManager.Current.GetAllJobs().Count);

                BatchJobManager.Current.RemoveJob(BatchJobManager.Current.GetJob(job.ID));
                // The removal happens through Current, but the check uses a fresh manager, so the
                // delete must have reached the database.
                Assert.Null(FreshManager().GetJob(job.ID));
                Assert.Equal("månad", BatchJobManager.Current.GetAllJobs().Single().Id);
            }
        }

        [Fact]
        public void AJobEditedInOneManagerKeepsOneRowAndOnlyJobsAreListed()
        {
            using (new TempConfigurationDatabase())
            {
                // A program path setting is stored first, so the database also holds a row that is
                // not a job; the asserts below show GetAllJobs skips it and RemoveJob leaves it
                // alone.
                var paths = new ProgramPathSettings();
                paths.ProgramPaths.Add(new ProgramPath("Lön"));
                DriftManager.Current.SaveProgramPathSettings(paths);

                BatchJobManager manager = FreshManager();
                var job = new Job(true) { Id = "natt", Name = "Nattjobb" };
                manager.SaveJob(job);
                job.Name = "Nattjobb ändrat";
                // Saving the same object a second time after an edit must update its row; Single
                // below fails if a second row was added.
                manager.SaveJob(job);

                Assert.Equal("Nattjobb ändrat", manager.GetAllJobs().Single().Name);
                // An unknown Guid gives null rather than an exception.
                Assert.Null(manager.GetJob(Guid.NewGuid()));

                manager.RemoveJob(job);
                Assert.Empty(manager.GetAllJobs());
                Assert.Equal("Lön", DriftManager.Current.LoadProgramPathSettings().ProgramPaths.Single().Name);
            }
        }
    }
}
