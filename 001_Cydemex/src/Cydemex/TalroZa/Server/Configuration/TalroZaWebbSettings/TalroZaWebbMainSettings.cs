/*
 * Main web settings: the full captcha group (session, application and alias) plus the
 * forgotten-password request limits. The constructor creates both with their defaults. Copy
 * deep-copies each part through its own Copy. The alias entry inside CaptchaSettings is a separate
 * object from the one held by TalroZaWebbAliasSettings.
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
    public class TalroZaWebbMainSettings : ConfigurationItemSetting
    {
        public TalroZaWebbMainSettings()
        {
            this.CaptchaSettings = new CaptchaSettings();

            this.PasswordRequestSettings = new PasswordRequestSettings();
        }

        private CaptchaSettings captchaSettings;

        public CaptchaSettings CaptchaSettings
        {
            get { return this.captchaSettings; }
            set { this.captchaSettings = value; }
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
        internal TalroZaWebbMainSettings Copy()
        {
            return new TalroZaWebbMainSettings()
            {
                CaptchaSettings = this.CaptchaSettings.Copy(),
                PasswordRequestSettings = this.PasswordRequestSettings.Copy()
            };
        }

        public override Guid ClassID
        {
            get { return new Guid("{535D1269-4C8B-4760-BAD3-5602B90DCAC4}"); }
        }
    }

}
