/*
 * Snapshot of a connection's identity and its recruit and tidterminal settings, read field by
 * field from a ConnectionSettings, which can be sorted by name and shows that name as its text.
 */
using System;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    /// <summary>
    /// Provide objects that can be used to view an existing configuration of connection arguments.
    /// </summary>
    [Serializable]
    public class ConnectionNameInfo
    {
        public Guid Guid;
        public string Name;
        public string Description;
        public RecruitSettings RecruitSettings;
        public TidterminalSettings TidterminalSettings;

        /// <summary>
        /// Reads every field from settings, so a null argument throws NullReferenceException.
        /// </summary>
        public ConnectionNameInfo(ConnectionSettings settings)
        {
            this.Guid = settings.Guid;
            this.Name = settings.Name;
            this.Description = settings.Description;
            this.RecruitSettings = settings.RecruitSettings;
            this.TidterminalSettings = settings.TidterminalSettings;
        }

        /// <summary>
        /// Fits the Comparison&lt;ConnectionNameInfo&gt; shape used by List.Sort and compares names
        /// case-insensitively under the current culture, so "abc" and "ABC" give 0 and a null Name
        /// sorts first; a null argument throws.
        /// </summary>
        public static int CompareInfo(ConnectionNameInfo x, ConnectionNameInfo y)
        {
            return string.Compare(x.Name, y.Name, true);
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
