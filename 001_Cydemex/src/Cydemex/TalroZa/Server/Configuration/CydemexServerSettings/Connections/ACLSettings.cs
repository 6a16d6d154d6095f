/*
 * Holds two access-control setting sets, one for TalroZa and one for the service, behind a
 * property-grid type converter, and formats their paired values into a one-line summary. Both sets
 * are created together, copied together by Clone, and picked by kind through GetSettings.
 */
using System.ComponentModel;
using System;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable()]
    [TypeConverter(typeof(SettingsConverter<ACLSettings>))]
    [Description("Behörighetsunderhåll.")]
    public class ACLSettings : ConfigurationItemSetting
    {
        /// <summary>
        /// Selects which of the two item sets GetSettings returns.
        /// </summary>
        public enum ACLSettingsTypeEnum
        {
            TalroZa,
            PSService
        }
        private ACLSettingsItemsTalroZa _SettingsTalroZa;
        private ACLSettingsItemsPSService _SettingsPSService;

        /// <summary>
        /// Starts with a fresh default item set for each kind by chaining to the private
        /// constructor.
        /// </summary>
        public ACLSettings() : this(new ACLSettingsItemsTalroZa(), new ACLSettingsItemsPSService()) { }

        private ACLSettings(ACLSettingsItemsTalroZa talroZa, ACLSettingsItemsPSService psService)
        {
            _SettingsTalroZa = talroZa;
            _SettingsPSService = psService;
        }

        [DisplayName("TalroZa inställningar")]
        [Description("TalroZa inställningar")]
        public ACLSettingsItemsTalroZa SettingsTalroZa
        {
            get { return _SettingsTalroZa; }
            set { _SettingsTalroZa = value; }
        }
        [DisplayName("TalroZa Services inställningar")]
        [Description("TalroZa Services inställningar")]
        public ACLSettingsItemsPSService SettingsPSSerive
        {
            get { return _SettingsPSService; }
            set { _SettingsPSService = value; }
        }
        public override string ToSummaryText()
        {
            // Each figure pairs the TalroZa value with the service value, so intervals of 30 and
            // 60 print as "Intervall: 30/60". Both item sets must be non-null here.
            return String.Format(
                "Intervall: {0}/{1} Antal poster kö 1: {2}/{3} Antal poster kö 2: {4}/{5}",
                SettingsTalroZa.Intervall,
                SettingsPSSerive.Intervall,
                SettingsTalroZa.MaxRecordsQue1,
                SettingsPSSerive.MaxRecordsQue1,
                SettingsTalroZa.MaxRecordsQue2,
                SettingsPSSerive.MaxRecordsQue2);
        }
        public ACLSettings Clone()
        {
            // Passes each item set's Clone result, not the current instances, so the copy gets its
            // own item objects.
            return new ACLSettings(_SettingsTalroZa.Clone(), _SettingsPSService.Clone());
        }

        /// <summary>
        /// Any value other than TalroZa, including undefined enum values, returns the service set.
        /// </summary>
        public ACLSettingsItemsTalroZa GetSettings(ACLSettingsTypeEnum settingsType)
        {
            switch (settingsType)
            {
                case ACLSettingsTypeEnum.TalroZa:
                    return SettingsTalroZa;
                default:
                    return SettingsPSSerive;
            }
        }

        public override Guid ClassID
        {
            // Builds a new Guid from the same constant on every call, so all calls return equal
            // values.
            get { return new Guid("{C3C83710-F128-4AF1-AC30-83552408C184}"); }
        }
    }
}
