/*
 * Captcha limits per session: by default the image code appears after a single failed login
 * attempt, and the count is kept for 1440 minutes (24 hours). Copy carries over just these two
 * values.
 */
namespace Cydemex.TalroZa.Server.Configuration.TalroZaWebbSettings
{
    using System;

    using System.ComponentModel;
    using System.Xml.Serialization;

    [Serializable()]
    [DisplayName("Session")]
    [Description("Bildkods inställningar per session")]
    public class SessionCaptchaSetting : CaptchaSetting
    {
        public SessionCaptchaSetting()
            : base()
        {
            this.Timeout = 1440;

            this.MaxNumFailedLoginAttempts = 1;
        }

        /// <summary>
        /// Only the two limits are copied; ID, DateChanged and the owning item start fresh.
        /// </summary>
        internal SessionCaptchaSetting Copy()
        {
            return new SessionCaptchaSetting() 
            {
               MaxNumFailedLoginAttempts = this.MaxNumFailedLoginAttempts,
               Timeout = this.Timeout
            };
        }

        public override Guid ClassID
        {
            get { return new Guid("{4C5B18FC-0A50-41B3-8F9E-16CA818D6554}"); }
        }
    }
  
}
