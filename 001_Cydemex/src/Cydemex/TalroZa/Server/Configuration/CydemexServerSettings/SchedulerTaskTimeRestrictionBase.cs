/*
 * Defines a daily time window for a scheduled job: a start time and an end time that are checked
 * against each other once both have been assigned. It also checks whether the current time of day
 * falls inside the window. Setting the times compares full DateTime values, while the window check
 * compares only the time-of-day parts.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using Cydemex.TalroZa.Server.Configuration.UI.Editors;
using Cydemex.TalroZa.Server.Configuration.UI.TypeConverters;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
    [Serializable]
    [TypeConverter(typeof(ReadonlyExpandableTypeConverter))]
    public abstract class SchedulerTaskTimeRestrictionBase
    {
        /// <summary>
        /// The defaults give a window from 00:01 to 06:00 on the day the instance is created.
        /// </summary>
        private DateTime m_starttime = DateTime.Now.Date.AddMinutes(1);
        private DateTime m_endtime = DateTime.Now.Date.AddHours(6);
        private bool m_startSet;
        private bool m_endSet;

        public SchedulerTaskTimeRestrictionBase()
        {
        }

        [Editor(typeof(NoEditor), typeof(UITypeEditor))]
        [Description("Anger den starttid inom vilket jobbet har tillåtelse att köra.")]
        [TypeConverter(typeof(TimeTypeConverter))]
        [DisplayName("1. Starttid")]
        public DateTime StartTime
        {
            get { return m_starttime; }
            // Checks against the other end before assigning, once that end has been set, so
            // a window read from XML is not compared with the default end. A value that throws
            // is not stored.
            set
            {
                if (m_endSet)
                    ValidateDate(value, m_endtime);
                m_starttime = value;
                m_startSet = true;
            }
        }

        [Editor(typeof(NoEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(TimeTypeConverter))]
        [DisplayName("2. Sluttid")]
        [Description("Anger den sluttid inom vilket jobbet har tillåtelse att köra.")]
        public DateTime EndTime
        {
            get { return m_endtime; }
            set
            {
                // Once both ends are set, the order of assignment matters. To move 01:00–06:00 to
                // 07:00–09:00, set EndTime first, because setting StartTime to 07:00 first fails
                // against the old end of 06:00.
                if (m_startSet)
                    ValidateDate(m_starttime, value);
                m_endtime = value;
                m_endSet = true;
            }
        }

        private void ValidateDate(DateTime startTime, DateTime endTime)
        {
            // Equal times are rejected as well, so a validated window has a positive length.
            if (startTime >= endTime)
                throw new ConfigurationException("Från tiden får inte vara större än till tiden.");
        }

        public bool EvaluateTimeRestriction()
        {
            TimeSpan currentTime = DateTime.Now.TimeOfDay;
            TimeSpan startTime = this.StartTime.TimeOfDay;
            TimeSpan endTime = this.EndTime.TimeOfDay;

            // Both ends are inclusive: with 00:01–06:00, 03:00 and 06:00 pass and 06:01 does not.
            return currentTime >= startTime && currentTime <= endTime;
        }
    }
}
