/*
 * Holds per-connection settings for operations cost reporting: a flag saying whether the
 * connection is reported and an array of company names excluded from it. It also provides a
 * one-line summary and a clone for the settings UI, and a fixed ClassID identifies the class.
 */
using System;
using System.ComponentModel;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable]
    [Description(@"Inställningar Driftsrapportering")]
    [TypeConverter(typeof(SettingsConverter<DriftRapporteringsSettings>))]
    public class DriftRapporteringsSettings : ConfigurationItemSetting, ICloneable
    {
        /// <summary>
        /// Defaults to true, so a new connection is reported until it is switched off.
        /// </summary>
        bool m_UseInRapportering = true;

        [DisplayName("Rapportera för anslutningen")]
        [Description("Ange om driftsrapporteringen ska rapportera kostnad till Cydemex Lön AB.")]
        public bool UseInDriftsRapportering
        {
            get
            {
                return m_UseInRapportering;
            }
            set
            {
                m_UseInRapportering = value;
            }
        }

        /// <summary>
        /// Starts as an empty array, so the summary joins to an empty list instead of failing on
        /// null.
        /// </summary>
        string[] _CompaniesToIgnore = new string[0];

        [Description("Ange företag på anslutningen som ska undantas driftsrapportering.")]
        [DisplayName("Undantagna företag")]
        public string[] CompaniesToIgnore
        {
            get
            {
                return _CompaniesToIgnore;
            }
            set
            {
                _CompaniesToIgnore = value;
            }
        }

        #region ICloneable Members

        public object Clone()
        {
            // The clone refers to the same CompaniesToIgnore array as the source, since only the
            // array reference is assigned.
            return new DriftRapporteringsSettings()
            {
                CompaniesToIgnore = this.CompaniesToIgnore
                ,
                UseInDriftsRapportering = this.UseInDriftsRapportering
            };
        }

        #endregion

        public override string ToSummaryText()
        {
            // Example: true with companies A and B gives "Rapportera: True, Undantagna företag:
            // A,B".
            return string.Concat("Rapportera: ", this.UseInDriftsRapportering, ", Undantagna företag: ", string.Join(",", this.CompaniesToIgnore));
        }

        #region IConfigurationBase Members

        public override Guid ClassID
        {
            get { return new Guid("EEDF9808-638F-49A0-8B20-C63B92D0ED16"); }
        }

        #endregion
    }
}
