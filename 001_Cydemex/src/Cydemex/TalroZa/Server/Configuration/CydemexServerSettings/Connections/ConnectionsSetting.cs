/*
 * Defines the settings that tune ACL rebuilding and how a property grid shows them.
 * ACLSettingsItemsTalroZa holds an interval in seconds, per-client record limits for two queues, a
 * client cap and a sleep time for forced builds. ACLSettingsItemsPSService inherits all of it but
 * fixes the client cap at int.MaxValue and hides it from the grid. ACLSettingsConverter summarizes
 * an ACLSettings object by reading its SettingsTalroZa and SettingsPSSerive members, and
 * ACLSettingsItemsBaseConverter summarizes a single item; both convert only to text, never back.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    #region ACLSettingsConverter
    /// <summary>
    /// Shows a one-line summary in the property grid, pairing each TalroZa value with its
    /// PSService value as "x/y".
    /// </summary>
    public class ACLSettingsConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Only a string target with an ACLSettings value gets the custom text; every other case
        /// falls back to the base converter. If both items hold the defaults, the result is
        /// "Intervall: 60/60 Antal poster kö 1: 30/30 Antal poster kö 2: 30/30".
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ACLSettings)
            {
                ACLSettings t = (ACLSettings)value;
                return string.Format("Intervall: {0}/{1} Antal poster kö 1: {2}/{3} Antal poster kö 2: {4}/{5}",
                    t.SettingsTalroZa.Intervall, t.SettingsPSSerive.Intervall,
                    t.SettingsTalroZa.MaxRecordsQue1, t.SettingsPSSerive.MaxRecordsQue1,
                    t.SettingsTalroZa.MaxRecordsQue2, t.SettingsPSSerive.MaxRecordsQue2);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Adds nothing to the base behaviour, so the summary line cannot be typed back into an
        /// object; edits go through the expanded properties instead.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }
    }

    #endregion

    #region ACLSettingsItemsTalroZa
    [Serializable]
    [TypeConverter(typeof(SettingsConverter<ACLSettingsItemsTalroZa>))]
    [Description("TalroZa")]
    public class ACLSettingsItemsTalroZa : ConfigurationItemSetting
    {
        /// <summary>
        /// Chains to the four-argument constructor with 60, 30, 30 and 10, which match the field
        /// initializers; Que1Sleeptime is not a parameter and keeps 200.
        /// </summary>
        public ACLSettingsItemsTalroZa() : this(60, 30, 30, 10) { }

        int m_Intervall = 60;
        int m_MaxRecordsQue1 = 30;
        int m_MaxRecordsQue2 = 30;
        /// <summary>
        /// Protected so that ACLSettingsItemsPSService can set int.MaxValue directly in its
        /// constructor.
        /// </summary>
        protected int m_MaxClients = 10;
        int m_Que1Sleeptime = 200;

        /// <summary>
        /// Stores the values as given, with no range checks, so zero or negative numbers are
        /// accepted.
        /// </summary>
        public ACLSettingsItemsTalroZa(int interval, int maxRecordsQue1, int maxRecordsQue2, int maxClients)
        {
            m_Intervall = interval;
            m_MaxRecordsQue1 = maxRecordsQue1;
            m_MaxRecordsQue2 = maxRecordsQue2;
            m_MaxClients = maxClients;
        }

        [DisplayName("Intervall")]
        [Description("Hur ofta behörigheten ska kontrolleras efter förändringar. Tid i sekunder")]
        public int Intervall
        {
            get { return m_Intervall; }
            set { m_Intervall = value; }
        }

        [Description("Max antal poster som varje klient ska hantera per intervall i kö 1.")]
        [DisplayName("Kö 1 max antal poster att hantera")]
        public int MaxRecordsQue1
        {
            get { return m_MaxRecordsQue1; }
            set { m_MaxRecordsQue1 = value; }
        }

        [Description("Max antal poster som varje klient ska hantera per intervall i kö 2.")]
        [DisplayName("Kö 2 max antal poster att hantera")]
        public int MaxRecordsQue2
        {
            get { return m_MaxRecordsQue2; }
            set { m_MaxRecordsQue2 = value; }
        }

        [Description("Hur många klienter som får bygga om behörigheten.")]
        [DisplayName("Max antal klienter")]
        public virtual int MaxClients
        {
            get { return m_MaxClients; }
            set { m_MaxClients = value; }
        }

        [Description("Vid forcerad byggning, vänta x antal ms mellan varje överflyttning. Ett högre värde ger mer kraft åt andra operationer än acl ombyggning.")]
        [DisplayName("Väntetid vid forcerad byggning")]
        public virtual int Que1Sleeptime
        {
            get { return m_Que1Sleeptime; }
            set { m_Que1Sleeptime = value; }
        }

        /// <summary>
        /// Builds a new instance from the four constructor values, read through the public
        /// properties.
        /// </summary>
        public ACLSettingsItemsTalroZa Clone()
        {
            return new ACLSettingsItemsTalroZa(Intervall, MaxRecordsQue1, MaxRecordsQue2, MaxClients);
        }

        /// <summary>
        /// Leaves out MaxClients and Que1Sleeptime; with the defaults the text is "Intervall: 60
        /// Antal poster kö 1: 30 Antal poster kö 2: 30".
        /// </summary>
        public override string ToSummaryText()
        {
            return string.Format("Intervall: {0} Antal poster kö 1: {1} Antal poster kö 2: {2}",
                Intervall, MaxRecordsQue1, MaxRecordsQue2);
        }

        /// <summary>
        /// A new Guid is parsed from the same literal on each get, so the value is fixed for the
        /// type.
        /// </summary>
        public override Guid ClassID { get { return new Guid("{84E44666-235A-4F15-8FA8-6A637102C267}"); } }
    }
    #endregion

    #region ACLSettingsItemsPSService
    [Serializable]
    [Description("PSService")]
    public class ACLSettingsItemsPSService : ACLSettingsItemsTalroZa
    {
        /// <summary>
        /// The base default constructor runs first and sets 60, 30, 30 and 10; the client cap is
        /// then raised to int.MaxValue.
        /// </summary>
        public ACLSettingsItemsPSService()
        {
            this.m_MaxClients = int.MaxValue;
        }

        /// <summary>
        /// Takes the same route as the parameterless constructor but with chosen values: the cap is
        /// passed to the base as int.MaxValue.
        /// </summary>
        public ACLSettingsItemsPSService(int interval, int maxRecordsQue1, int maxRecordsQue2)
            : base(interval, maxRecordsQue1, maxRecordsQue2, int.MaxValue)
        {
        }

        /// <summary>
        /// Browsable(false) hides the cap from the property grid, but code can still set it.
        /// </summary>
        [Description("Hur många klienter som får bygga om behörigheten.")]
        [DisplayName("Max antal klienter")]
        [System.ComponentModel.Browsable(false)]
        public override int MaxClients
        {
            get { return m_MaxClients; }
            set { m_MaxClients = value; }
        }

        /// <summary>
        /// Uses new rather than override, so calling Clone through an ACLSettingsItemsTalroZa
        /// reference returns the base type.
        /// </summary>
        public new ACLSettingsItemsPSService Clone()
        {
            return new ACLSettingsItemsPSService(Intervall, MaxRecordsQue1, MaxRecordsQue2);
        }

        /// <summary>
        /// This differs from the TalroZa ClassID so the two setting kinds can be told apart.
        /// </summary>
        public override Guid ClassID { get { return new Guid("{84F73F62-5966-4110-8648-514E80DFA4A2}"); } }
    }
    #endregion

    #region ACLSettingsItemsBaseConverter
    /// <summary>
    /// Produces the same text as ToSummaryText. Because the test is "is ACLSettingsItemsTalroZa",
    /// PSService items are formatted the same way.
    /// </summary>
    public class ACLSettingsItemsBaseConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ACLSettingsItemsTalroZa)
            {
                ACLSettingsItemsTalroZa t = (ACLSettingsItemsTalroZa)value;
                return string.Format("Intervall: {0} Antal poster kö 1: {1} Antal poster kö 2: {2}",
                    t.Intervall, t.MaxRecordsQue1, t.MaxRecordsQue2);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }
    }
    #endregion
}
