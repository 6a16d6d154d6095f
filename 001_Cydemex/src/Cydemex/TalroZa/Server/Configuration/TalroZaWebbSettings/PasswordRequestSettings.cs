/*
 * Limits requests for a forgotten password: by default at most 6 requests are allowed within 1
 * minute, and once the limit is reached the password is not sent. The request count resets after
 * Timeout minutes. Copy carries over both values into a new instance. As the description constant
 * says, changes take effect only after the web application restarts.
 */
namespace Cydemex.TalroZa.Server.Configuration.TalroZaWebbSettings
{
    using System;

    using System.ComponentModel;
    using System.Xml.Serialization;

    using Cydemex.TalroZa.Server.Configuration.UI.TypeConverters;

    [Serializable()]
    [TypeConverter(typeof(ReadonlyExpandableTypeConverter))]
    [DisplayName(TEXT_DISPLAYNAME)]
    [Description(TEXT_RESTART_DESCRIPTION)]
    public class PasswordRequestSettings : ConfigurationItemSetting
    {
        public const string TEXT_DISPLAYNAME = "Glömt lösenordinställningar";
        public const string TEXT_RESTART_DESCRIPTION = "Inställningar gällande förfrågningar av glömt lösenord. Förändringar börjar inte gälla förrän applikationen (TalroZa webb) har startats om."; 

        public PasswordRequestSettings()
        {
            // Reset time in minutes, going by the Timeout property's display name.
            this.Timeout = 1;

            this.MaxNumRequests = 6; //6 requests
        }

        private int maxNumRequests;

        [Category("")]
        [DisplayName("Max antal lösenordsförfrågningar")]
        [Description("Hur många lösenordsförfrågningar som kan göras inom angiven tid. När gränsen är nådd, skickas inte lösenordet.")]
        public int MaxNumRequests
        {
            get { return this.maxNumRequests; }
            set { this.maxNumRequests = value; }
        }

        private int timeout;

        [Category("")]
        [DisplayName("Nollställnings tid (minuter)")]
        [Description("Hur länge antal lösenord förfrågningar ska sparas. När denna tid uppnås nollställs försöken.")]
        public int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }

        /// <summary>
        /// Only the two limits are copied; ID, DateChanged and the owning item start fresh.
        /// </summary>
        internal PasswordRequestSettings Copy()
        {
            return new PasswordRequestSettings()
            { 
                Timeout = this.Timeout,
                MaxNumRequests = this.MaxNumRequests
            };
        }

        public override Guid ClassID
        {
            get { return new Guid("{F70612A9-9184-43B2-AC90-232BA4DF85DC}"); }
        }
    }
}
