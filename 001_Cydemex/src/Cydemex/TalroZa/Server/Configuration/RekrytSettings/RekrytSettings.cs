using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Server.Configuration.RekrytSettings
{
    /// <summary>
    /// Base class for CydemexRekryt settings.
    /// </summary>
    [Serializable]
    public class AllRekrytSettings : CustomConfigurationItem
    {

        /// <summary>
        /// Constructor - Creates a new instance of AllRekrytSettings.
        /// </summary>
        public AllRekrytSettings()
        {
            // Registers the child setting type that holds the actual data exposed by the
            // properties below.
            base.ConfigurationSettings.Add(typeof(AllRekrytSettingsConfigurationSetting));
        }

        AllRekrytSettingsConfigurationSetting ChildConfigurationSettings
        {
            get
            {
                // All public properties delegate to this child, so the child is what gets stored.
                return ConfigurationSettings.GetSetting<AllRekrytSettingsConfigurationSetting>();

            }
        }


        /// <summary>
        /// Gets or Sets RekrytSettings
        /// </summary>
        public RekrytSettings[] RekrytSettings
        {
            get
            {
                return ChildConfigurationSettings.RekrytSettings;
            }
            set
            {
                ChildConfigurationSettings.RekrytSettings = value;
            }
        }

        /// <summary>
        /// Gets or Sets ConfigVersion
        /// </summary>
        [XmlAttribute]
        public int ConfigVersion
        {
            get
            {
                return ChildConfigurationSettings.ConfigVersion;
            }
            set
            {
                ChildConfigurationSettings.ConfigVersion = value;
            }
        }

        /// <summary>
        /// Fixed identifier passed to ConfigHelper.UsesConfigurationItemStorage and returned by ID;
        /// changing it detaches stored configuration.
        /// </summary>
        internal static readonly Guid ConfigurationId = new Guid("{2B96DD64-1789-4C28-8B2F-79EB4465FE50}");
        /// <summary>
        /// Gets the ID of the settings block
        /// </summary>
        public override Guid ID
        {
            get { return ConfigurationId; }
        }


        /// <summary>
        /// AllRekrytSettings ConfigurationItemSetting
        /// </summary>
        [Serializable]
        public class AllRekrytSettingsConfigurationSetting : ConfigurationItemSetting
        {

            RekrytSettings[] _RekrytSettings;
            int _ConfigVersion;


            /// <summary>
            /// Constructor - Creates a new instance of AllRekrytSettingsConfigurationSetting
            /// </summary>
            public AllRekrytSettingsConfigurationSetting()
            {
                // Starts with an empty array, not null, so the Length checks in the manager work
                // on fresh objects.
                this.RekrytSettings = new RekrytSettings[0];
                // Default version stamp for newly created settings.
                ConfigVersion = 200920;
            }

            /// <summary>
            /// Gets or Sets RekrytSettings
            /// </summary>
            public RekrytSettings[] RekrytSettings
            {
                get { return _RekrytSettings; }
                set { _RekrytSettings = value; }
            }

            /// <summary>
            /// Gets or Sets ConfigVersion
            /// </summary>
            public int ConfigVersion
            {
                get { return _ConfigVersion; }
                set { _ConfigVersion = value; }
            }

            /// <summary>
            /// Gets ClassID
            /// </summary>
            public override Guid ClassID
            {
                // Fixed class identifier; a new Guid per call but always the same value.
                get { return new Guid("{6CC4F96E-4EB0-4747-833F-23EACAE8D468}"); }
            }

        }
    }

    /// <summary>
    /// Base class for the CydemexRekryt settings
    /// </summary>
    [Serializable]
    public class RekrytSettings : ConfigurationItemSetting
    {
        private string _CompleteUrl;
        private TechnicalSettings _TechnicalSettings = new TechnicalSettings();
        private ContentSettings _ContentSettings = new ContentSettings();

        /// <summary>
        /// Constructor - Creates a new instance of RekrytSettings
        /// </summary>
        public RekrytSettings()
        {
        }

        /// <summary>
        /// Gets or Sets the complete url for the CydemexRekryt-instance.
        /// </summary>
        [Browsable(false)]
        public string CompleteUrl
        {
            get
            {
                return _CompleteUrl;
            }
            set
            {
                _CompleteUrl = value;
            }
        }

        /// <summary>
        /// Gets or Sets the technical settings for the CydemexRekryt-instance. Technical settings contains settings such as RMAuthority, timeout, etc.
        /// </summary>
        [Category("Inställningar")]
        [Description("Innehåller inställningar som rör uppkopplingen till TalroZa databas samt andra tekniska inställningar.")]
        [TypeConverter(typeof(TechnicalSettingsConverter))]
        [DisplayName("Tekniska inställningar")]
        public TechnicalSettings TechnicalSettings
        {
            get
            {
                return _TechnicalSettings;
            }
            set
            {
                _TechnicalSettings = value;
            }
        }

        /// <summary>
        /// Gets or Sets the content settings for the CydemexRekryt-instance. Content settings contains settings that has significance for the design and look of the CydemexRekryt.
        /// </summary>
        [Category("Inställningar")]
        [Description("Innehåller inställningar som rör innehåll i CydemexRekryt. Du kan direkt välja att mata in titel följt av \"ej vald-text i flerval\". Inmatningen är kommaseparerad. Alternativt kan du expandera gruppen och förändra fler egenskaper.")]
        [TypeConverter(typeof(ContentSettingsConverter))]
        [DisplayName("Innehåll")]
        public ContentSettings ContentSettings
        {
            get
            {
                return _ContentSettings;
            }
            set
            {
                _ContentSettings = value;
            }
        }

        /// <summary>
        /// Gets ClassID
        /// </summary>
        public override Guid ClassID
        {
            // Fixed class identifier, like the other ClassID values, and must stay stable.
            get { return new Guid("{0F5A06F6-64DB-434C-BC3A-EAF38C3C5492}"); }
        }
    }


}
