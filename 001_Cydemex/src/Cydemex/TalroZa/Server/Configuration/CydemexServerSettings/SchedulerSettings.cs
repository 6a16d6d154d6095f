using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml.Serialization;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
	// Summary:
	//     Represents a Scheduler for TalroZa 
	[Serializable]
	[TypeConverter(typeof(SettingsConverter<SchedulerSettings>))]
	[Description(@"Inställningar för schemaläggaren.")]
    [DisplayName(@"Schemaläggaren")]
    public class SchedulerSettings : ConfigurationItemSetting
	{			
        // Defines settings for the scheduler tasks used in TalroZa. (Named scheduler tasks - New tasks must be added here
        private SchedulerTaskSettings m_schedulerTaskSettings;
        // Defines whether the scheduler should be enabled at startup of the application server.
        private bool m_RunScheduler = true;

		// Summary:
		//     Initializes a new instance of the CydemexServer.SchedulerSettings class.
		public SchedulerSettings()
        {
            // Creates the task settings up front so the grid and ToSummaryText never meet a null.
            // The setter still accepts null.
            this.SchedulerTaskSettings = new SchedulerTaskSettings();
		}

        // Summary:
        //     Gets or sets a value indicating the scheduler should be executed on startup of TalroZa server.
        [XmlIgnore]
        [DisplayName(@"Kör schemaläggaren vid start")]
        [Description(@"Anger om schemaläggaren ska köra vid uppstart av applikationsserver.")]
        public virtual bool RunScheduler
        {
            // Defaults to true through the field initializer. The property is XmlIgnore, so it is
            // not written to XML.
            get { return m_RunScheduler; }
            set { m_RunScheduler = value; }
        }

        public SchedulerTaskSettings SchedulerTaskSettings
        {
            get { return m_schedulerTaskSettings; }
            set { m_schedulerTaskSettings = value; }
        }

        /// <summary>
        /// Shows only the startup flag, for example "Kör schemaläggaren vid start: True". Task
        /// windows are not included.
        /// </summary>
        public override string ToSummaryText()
        {
            return string.Format("Kör schemaläggaren vid start: {0}", RunScheduler);
        }

        public override Guid ClassID
        {
            get { return new Guid("769D6FF7-3422-4AD7-A9AF-6CE5DEAC6EA1"); }
        }
	}
}
