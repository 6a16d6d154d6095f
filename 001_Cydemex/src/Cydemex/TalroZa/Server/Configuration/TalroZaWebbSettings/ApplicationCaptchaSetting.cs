/*
 * Captcha limits for the web application as a whole: by default the image code appears after 100
 * failed login attempts, and the count resets after 60 minutes. Copy carries over only these two
 * values.
 */
namespace Cydemex.TalroZa.Server.Configuration.TalroZaWebbSettings
{
    using System;

    using System.ComponentModel;
    using System.Xml.Serialization;

    [Serializable()]
    [DisplayName("Applikation (TalroZa webb)")]
    [Description("Bildkods inställningar för applikationen.")]
    public class ApplicationCaptchaSetting : CaptchaSetting
    {
        public ApplicationCaptchaSetting()
            : base()
        {
            this.Timeout = 60; //1 hour..

            this.MaxNumFailedLoginAttempts = 100;
        }

        /// <summary>
        /// Only the two limits are copied; ID, DateChanged and the owning item start fresh.
        /// </summary>
        internal ApplicationCaptchaSetting Copy()
        {
            return new ApplicationCaptchaSetting()
            {
                MaxNumFailedLoginAttempts = this.MaxNumFailedLoginAttempts,
                Timeout = this.Timeout
            };
        }

        public override Guid ClassID
        {
            get { return new Guid("{4C5B18FC-0A50-41B3-8F9E-16CA818D6553}"); }
        }
     
    }
}
