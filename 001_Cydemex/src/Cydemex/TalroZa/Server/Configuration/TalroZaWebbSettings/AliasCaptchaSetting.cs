/*
 * Captcha limits applied when new database connections are created: by default the image code
 * appears after 25 failed login attempts, and the count resets after 10 minutes. Copy carries over
 * only the two limits.
 */
namespace Cydemex.TalroZa.Server.Configuration.TalroZaWebbSettings
{
    using System;

    using System.ComponentModel;
    using System.Xml.Serialization;

    [Serializable()]
    [DisplayName("Databasanslutning")]
    [Description("Bildkods inställning när nya databasanslutningar skapas.")]
    public class AliasCaptchaSetting : CaptchaSetting
    {
        public AliasCaptchaSetting()
            : base()
        {
            this.Timeout = 10;

            this.MaxNumFailedLoginAttempts = 25;
        }

        /// <summary>
        /// Only the two limits are copied; ID, DateChanged and the owning item start fresh.
        /// </summary>
        internal AliasCaptchaSetting Copy()
        {
            return new AliasCaptchaSetting()
            {
                MaxNumFailedLoginAttempts = this.MaxNumFailedLoginAttempts,
                Timeout = this.Timeout
            };
        }

        public override Guid ClassID
        {
            get { return new Guid("{4C5B18FC-0A50-41B3-8F9E-16CA818D6552}"); }
        }
    }
}
