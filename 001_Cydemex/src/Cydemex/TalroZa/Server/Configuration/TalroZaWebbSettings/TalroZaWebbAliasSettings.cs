/*
 * Web settings for an alias: the alias captcha limits plus the forgotten-password request limits.
 * The constructor creates both with their defaults (25 attempts and 10 minutes, and 6 requests per
 * minute). Copy builds a new object through each part's own Copy, so the copy shares no sub-object
 * with the source.
 */
namespace Cydemex.TalroZa.Server.Configuration.TalroZaWebbSettings
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    using Cydemex.TalroZa.Server.Configuration.UI.TypeConverters;

    [Serializable()]
    [TypeConverter(typeof(ReadonlyExpandableTypeConverter))]
    [DisplayName("Inställningar TalroZa webb")]
    [Description("Inställningar TalroZa webb.")]
    public class TalroZaWebbAliasSettings : ConfigurationItemSetting
    {
        public TalroZaWebbAliasSettings()
        {
            this.AliasCaptchaSetting = new AliasCaptchaSetting();

            this.PasswordRequestSettings = new PasswordRequestSettings();
        }

        private AliasCaptchaSetting aliasCaptchaSetting;

        [DisplayName("Bildkods inställningar")]
        [Description("Visar en bildkod, i TalroZa webb, när X antal misslyckade inloggningar har uppnåtts. Bilkoden försvinner igen när nollställningstiden har uppnåtts.")]
        public AliasCaptchaSetting AliasCaptchaSetting
        {
            get { return this.aliasCaptchaSetting; }
            set { this.aliasCaptchaSetting = value; }
        }

        private PasswordRequestSettings passwordRequestSettings;

        public PasswordRequestSettings PasswordRequestSettings
        {
            get { return this.passwordRequestSettings; }
            set { this.passwordRequestSettings = value; }
        }

        /// <summary>
        /// Throws NullReferenceException if either part has been set to null.
        /// </summary>
        internal TalroZaWebbAliasSettings Copy()
        {
            return new TalroZaWebbAliasSettings() 
            {
                AliasCaptchaSetting = this.AliasCaptchaSetting.Copy(),
                PasswordRequestSettings = this.PasswordRequestSettings.Copy()
            };
        }

        public override Guid ClassID
        {
            get { return new Guid("{E873923F-40EF-47D1-9216-4C519D20B82C}"); }
        }
    }

}
