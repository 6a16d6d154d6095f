/*
 * Groups the time windows for scheduled jobs. It holds one window, TidAnalys, for the time
 * analysis job, and the grid shows it read-only and expandable.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using Cydemex.TalroZa.Server.Configuration.UI.Editors;
using Cydemex.TalroZa.Server.Configuration.UI.TypeConverters;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
    [Serializable]
    [TypeConverter(typeof(ReadonlyExpandableTypeConverter))]
    [Description(@"Specifika inställingar för schemalagda jobb.")]
    [DisplayName(@"Inställningar distrubution")]
    public class SchedulerTaskSettings
    {
        private TidAnalysSchedulerTaskTimeRestriction m_tidAnalysSchedulerTaskTimeRestriction;

        public SchedulerTaskSettings()
        {
            // A new instance starts with a TidAnalys window that has the base class defaults of
            // 00:01 to 06:00.
            this.TidAnalys = new TidAnalysSchedulerTaskTimeRestriction();
        }

        public TidAnalysSchedulerTaskTimeRestriction TidAnalys
        {
            get { return this.m_tidAnalysSchedulerTaskTimeRestriction; }
            set { this.m_tidAnalysSchedulerTaskTimeRestriction = value; }
        }
    }
}
