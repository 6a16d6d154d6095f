using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Server.Configuration.Batch
{
    /// <summary>
    /// Jobb för Batchköraren
    /// </summary>
    [Serializable]
    public class Job : ConfigurationItemSetting
    {
        /// <summary>
        /// Identifierare för jobbet
        /// 
        /// Ska ej ändras
        /// </summary>
        public string Id;

        /// <summary>
        /// Namn på jobbet
        /// </summary>
        public string Name;

        /// <summary>
        /// Uppgifter som ska bearbetas som en del av detta jobbet.
        /// </summary>
        public List<JobTask> Tasks;

        /// <summary>
        /// Inställningar för uppskriptningsjobbet
        /// </summary>
        public JobSettings Settings;

        /// <summary>
        /// Is this job persisted to the database or is this a new job not yet saved.
        /// </summary>
        private bool _persisted;

        [XmlIgnore]
        public bool Persisted { get { return _persisted; } set { _persisted = value; } }

        /// <summary>
        /// Skapare av jobbet
        /// </summary>
        public Job()
        {
            // The parameterless constructor is the one XML deserialization uses, so a loaded job
            // starts out marked as persisted.
            Tasks = new List<JobTask>();
            Persisted = true;
        }

        /// <summary>
        /// Skapare av jobbet, markeringsflaggan talar om att jobbet skapats från Batchköraregränssnittet
        /// </summary>
        public Job(bool guiCreated)
            : this()
        {
            // A job made in the batch-runner interface counts as unsaved until it is stored.
            Persisted = !guiCreated;
        }

        public override Guid ClassID
        {
            get { return ConfigurationSettingClassID; }
        }

        /// <summary>
        /// Stored as ClassID on each row; BatchJobManager.GetAllJobs filters on it, so changing the
        /// value hides jobs that are already stored.
        /// </summary>
        public static Guid ConfigurationSettingClassID = new Guid("{07F4AD09-370A-46FD-8676-687A07900DE3}");
    }
}
