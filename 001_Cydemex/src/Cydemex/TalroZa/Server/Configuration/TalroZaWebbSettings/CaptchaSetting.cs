/*
 * Abstract base for a captcha limit pair: failed attempts before an image code is shown, and
 * minutes before that count resets. Subclasses set their defaults in their constructors and add
 * Copy and ClassID; the read-only expandable converter shows them as nested entries in property
 * editors.
 */
namespace Cydemex.TalroZa.Server.Configuration.TalroZaWebbSettings
{
    using System;

    using System.ComponentModel;
    using System.Xml.Serialization;

using Cydemex.TalroZa.Server.Configuration.UI.TypeConverters;

    [Serializable]
    [TypeConverter(typeof(ReadonlyExpandableTypeConverter))]
    [Description("Bildkods inställningar")]
    public abstract class CaptchaSetting : ConfigurationItemSetting
    {
        public CaptchaSetting()
        {}

        /// <summary>
        /// Number of failed login attempts after which the image code is shown.
        /// </summary>
        private int maxNumFailedLoginAttempts;

        [Category("")]
        [DisplayName("Max antal misslyckade inloggningsförsök")]
        [Description("Hur många misslyckade inloggningsförsök som krävs tills bildkod visas.")]
        public int MaxNumFailedLoginAttempts
        {
            get { return this.maxNumFailedLoginAttempts; }
            set { this.maxNumFailedLoginAttempts = value; }
        }

        /// <summary>
        /// Time in minutes, going by the display name, after which the failed-attempt count is
        /// reset.
        /// </summary>
        private int timeout;

        [Category("")]
        [DisplayName("Nollställnings tid (minuter)")]
        [Description("Hur länge antal misslyckade inloggningsförsök ska sparas. När denna tid uppnås nollställs försöken.")]
        public int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }

    }
}
