/*
 * Groups the session, application and alias captcha limits into one setting. The constructor fills
 * all three with their own defaults: 1 attempt and 1440 minutes, 100 and 60, and 25 and 10. Copy
 * builds a new group by copying each part through its own Copy, so the result shares no sub-object
 * with the source. The text constants feed the class attributes and are public, so other code can
 * show the same wording.
 */
namespace Cydemex.TalroZa.Server.Configuration.TalroZaWebbSettings
{
    using System;

    using System.ComponentModel;
    using System.Xml.Serialization;

    using Cydemex.TalroZa.Server.Configuration.UI.TypeConverters;

    [Serializable]
    [TypeConverter(typeof(ReadonlyExpandableTypeConverter))]
    [DisplayName(TEXT_DISPLAYNAME)]
    [Description(TEXT_RESTART_DESCRIPTION)]
    public class CaptchaSettings : ConfigurationItemSetting
    {
        /// <summary>
        /// These are const because attribute arguments must be compile-time constants; the
        /// description says changes take effect only after the web application restarts.
        /// </summary>
        public const string TEXT_DISPLAYNAME = "Bildkods inställningar";
        public const string TEXT_RESTART_DESCRIPTION = "Inställningar gällande bildkod vid inloggningstillfället. Förändringar börjar inte gälla förrän applikationen (TalroZa webb) har startats om.";

        public CaptchaSettings()
        {
            this.Session = new SessionCaptchaSetting();

            this.Application = new ApplicationCaptchaSetting();

            this.Alias = new AliasCaptchaSetting();
        }

        private SessionCaptchaSetting session;

        public SessionCaptchaSetting Session
        {
            get { return this.session; }
            set { this.session = value; }
        }

        private ApplicationCaptchaSetting application;

        public ApplicationCaptchaSetting Application
        {
            get { return this.application; }
            set { this.application = value; }
        }

        private AliasCaptchaSetting alias;

        public AliasCaptchaSetting Alias
        {
            get { return this.alias; }
            set { this.alias = value; }
        }

        /// <summary>
        /// Throws NullReferenceException if any of the three parts has been set to null.
        /// </summary>
        internal CaptchaSettings Copy()
        {
            return new CaptchaSettings()
            {
                Session = this.Session.Copy(),
                Application = this.Application.Copy(),
                Alias = this.Alias.Copy()
            };
        }

        public override Guid ClassID
        {
            get { return new Guid("{4C5B18FC-0A50-41B3-8F9E-16CA818D6551}"); }
        }

    }


}
