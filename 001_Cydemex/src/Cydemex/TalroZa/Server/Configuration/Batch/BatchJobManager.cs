/*
 * Gives access to batch jobs through one shared instance, which is created and loaded the first
 * time Current is read. Reads go straight to the configuration database: GetAllJobs selects every
 * settings row whose ClassID matches Job's class ID, and GetJob looks up a single row by ID. Both
 * turn rows into Job objects through ConfigurationItemSetting.LoadSetting. Writes go through the
 * job collection held by the loaded BatchConfigurationItem, so they rely on Current having run its
 * Load first.
 */
using System;
using System.Collections.Generic;
using Cydemex.TalroZa.Server.Configuration.Data.Model;
using Cydemex.TalroZa.Server.Configuration.Management;
using System.Linq;

namespace Cydemex.TalroZa.Server.Configuration.Batch
{
    public class BatchJobManager : ManagerBase
    {
        private static BatchJobManager _current;
        private static readonly object _currentLock = new object();

        /// <summary>
        /// Owns the in-memory job collection that SaveJob and RemoveJob work on; Current fills it
        /// from the database once.
        /// </summary>
        private BatchConfigurationItem _ciJobStorage = new BatchConfigurationItem();

        /// <summary>
        /// Created lazily under a lock, so two threads calling this at once share one loaded
        /// instance.
        /// </summary>
        public static BatchJobManager Current
        {
            get
            {
                lock (_currentLock)
                {
                    if (_current == null)
                    {
                        _current = new BatchJobManager();
                        _current._ciJobStorage.Load();
                    }

                    return _current;
                }
            }
        }

        public IList<Job> GetAllJobs()
        {
            var jobList = new List<Job>();
            using (var db = new ConfigurationDatabase())
            {
                db.RunWithDeadlockRepeat(5, () =>
                                     {
                                         // Rows are filtered only by ClassID, not by which
                                         // configuration owns them; if nothing matches, the result
                                         // is an empty list, not null.
                                         var jobs = db.ConfigurationsSettings.Where(c => c.ClassID == Job.ConfigurationSettingClassID).ToList();
                                         jobList.AddRange(jobs.Select(ToJob));
                                     });
            }

            return jobList;
        }

        public Job GetJob(Guid id)
        {
            Job returnJob = null;
            using (var db = new ConfigurationDatabase())
            {
                db.RunWithDeadlockRepeat(5, () =>
                                     {
                                         // The lookup matches on ID alone, so a row of another
                                         // class with this ID is still passed to LoadSetting and
                                         // cast to Job; if no row matches, the method returns
                                         // null.
                                         var job = (from item in db.ConfigurationsSettings
                                                    where item.ID == id
                                                    select item).FirstOrDefault();
                                         if (job != null)
                                         {
                                             returnJob = (Job)ConfigurationItemSetting.LoadSetting(job, typeof(Job));
                                         }
                                     });
            }

            return returnJob;
        }

        public void SaveJob(Job job)
        {
            // Add puts the collection's configuration item on the job, and SaveSettings then
            // writes only this job, inserting a row and giving the job the new row's ID if no row
            // matches.
            _ciJobStorage.JobSettings.Add(job);
            _ciJobStorage.JobSettings.SaveSettings(job);
        }

        public void RemoveJob(Job job)
        {
            _ciJobStorage.JobSettings.Delete(job);
        }

        #region Overrides of ManagerBase

        public override void ConfigFileChanged()
        {
            // ignore
        }

        #endregion

        #region Helpers

        private static Job ToJob(ConfigurationsSettings settings)
        {
            return (Job)ConfigurationItemSetting.LoadSetting(settings, typeof(Job));
        }

        #endregion
    }
}
