/*
 * Describes the service configuration file: a service TCP port, a bind IP and a list of version
 * entries, each with a name, GUID, base directory, port and bind IP. LoadSettings reads the file
 * with XmlSerializer; when the file does not exist, it builds an initial configuration and writes
 * it back. Both loading and saving run ValidateSettings, which rejects two versions sharing a GUID
 * or a name. Clone gives a deep copy whose version list can change on its own.
 */
namespace Cydemex.TalroZa.Server.Configuration.TalroZaServicesSettings
{

	public class TalroZaServicesSettings
	{
		
		/// <summary>
		/// Stays 1 when a loaded file has no ConfigVersion attribute; CreateInitialConfig stamps
		/// CurrentConfigVersion instead.
		/// </summary>
		private int configVersionField = 1;
		
		private int serviceTcpPortField;

        private string serviceBindToIPField = string.Empty;
		
		/// <summary>
		/// Every constructor sets this to a new empty list, so it is not null after construction.
		/// </summary>
		private System.Collections.Generic.List<VersionSettings> versionSettingsListField;

        #region Propeties

        /// <summary>
        /// Written as an attribute on the root element rather than as a child element.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public int ConfigVersion 
        {
            get { return this.configVersionField; }
            set { this.configVersionField = value; }
        }
		
		public int ServiceTcpPort 
        {
			get { return this.serviceTcpPortField; }
            set { this.serviceTcpPortField = value; }
		}

        public string ServiceBindToIP
        {
            get { return this.serviceBindToIPField; }
            set { this.serviceBindToIPField = value; }
        }

		
		public System.Collections.Generic.List<VersionSettings> VersionSettingsList 
        {
			get { return this.versionSettingsListField; }
            set { this.versionSettingsListField = value; }
		}

        #endregion

        #region ExtraMembers

        /// <summary>
        /// ValidateSettings repeats this file name as literal text in its error messages.
        /// </summary>
        public const string FileName = "TalroZaService.config";

        public static readonly int CurrentConfigVersion = 200920;

        /// <summary>
        /// Static but neither const nor readonly, so changing it affects every instance created
        /// afterwards with the parameterless constructor.
        /// </summary>
        public static int DefaultServiceTcpPort = 10100;

        /// <summary>
        /// XmlIgnore because the value is looked up from the list, not stored in it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public VersionSettings DefaultInstanceVersionSettings
        {
            get
            {
                // Returns the first entry whose Name equals DefaultInstanceName (ordinal,
                // case-sensitive) or null when none does.
                foreach (VersionSettings vSettings in this.versionSettingsListField)
                {
                    if (Management.DefaultInstanceConstraints.DefaultInstanceName == vSettings.Name)
                    {
                        return vSettings;
                    }
                }
                return null;
            }
        }

        #endregion

        #region Constructors

        public TalroZaServicesSettings(int serviceTcpPort)
		{
			this.serviceTcpPortField = serviceTcpPort;
            this.versionSettingsListField = new System.Collections.Generic.List<VersionSettings>();
		}

		/// <summary>
		/// The parameterless constructor is the one XmlSerializer uses, and it gives port 10100
		/// from DefaultServiceTcpPort.
		/// </summary>
		public TalroZaServicesSettings()
            : this(DefaultServiceTcpPort)
		{
		}
        
        #endregion

        #region Methods

        public static TalroZaServicesSettings CreateInitialConfig()
        {
            TalroZaServicesSettings talroZaServicesSettings = new TalroZaServicesSettings();

            // Overrides the 10100 set by the constructor, so a new initial file stores port 0.
            talroZaServicesSettings.ServiceTcpPort = 0;

            // The base directory is the executing assembly's folder joined with the default
            // instance name.
            string DefaultWebsitePhysicalpath = System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                Management.DefaultInstanceConstraints.DefaultInstanceName);

            // The one initial version gets port 10101 from VersionSettings.DefaultTcpPort and a
            // new random GUID from VersionSettings' field initializer.
            talroZaServicesSettings.VersionSettingsList.Add(
                new VersionSettings(
                    Management.DefaultInstanceConstraints.DefaultInstanceName,
                    DefaultWebsitePhysicalpath,
                    VersionSettings.DefaultTcpPort)
            );

            talroZaServicesSettings.ConfigVersion = TalroZaServicesSettings.CurrentConfigVersion;

            return talroZaServicesSettings;
        }

        /// <summary>
        /// The file is overwritten in ISO-8859-1 encoding. Validation runs first, so settings with
        /// duplicate names or GUIDs throw and leave the file as it was.
        /// </summary>
        public void SaveSettings(string filename)
        {
            ValidateSettings(this);

            // Passing false for append truncates any existing file.
            using (System.IO.StreamWriter wResults = new System.IO.StreamWriter(filename, false, System.Text.Encoding.GetEncoding("iso-8859-1")))
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(TalroZaServicesSettings));
                serializer.Serialize(wResults, this);
            }
        }

        public static TalroZaServicesSettings LoadSettings(string filename)
        {
            TalroZaServicesSettings talroZaServicesSettings = null;

            try
            {
                // FileMode.Open throws FileNotFoundException for a missing file; a missing
                // directory raises a different exception and goes to the general catch.
                using (System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(TalroZaServicesSettings));
                    talroZaServicesSettings = (TalroZaServicesSettings)serializer.Deserialize(fs);
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                // If saving the new default file fails, that exception is thrown from inside this
                // catch and is not wrapped by the catch below.
                talroZaServicesSettings = CreateInitialConfig();
                talroZaServicesSettings.SaveSettings(filename);
            }
            catch (System.Exception ex)
            {
                // Only ex.Message goes into the new exception; the original is not attached as the
                // inner exception.
                throw new Configuration.CydemexServerSettings.ManagementException("Inläsning av filen " + filename + " misslyckades! " + ex.Message);
            }

            // Runs on both a loaded and a newly created configuration, throwing
            // ManagementException when a duplicate is found.
            ValidateSettings(talroZaServicesSettings);

            return talroZaServicesSettings;
        }

        /// <summary>
        /// Every setting is copied, and each version is cloned, so the clone's list can change on
        /// its own.
        /// </summary>
        public TalroZaServicesSettings Clone()
        {
            TalroZaServicesSettings talroZaServicesSettings = new TalroZaServicesSettings();
            talroZaServicesSettings.ConfigVersion = this.ConfigVersion;
            talroZaServicesSettings.ServiceTcpPort = this.ServiceTcpPort;
            talroZaServicesSettings.ServiceBindToIP = this.ServiceBindToIP;
            // A new list is assigned so the clone does not share the source's list.
            talroZaServicesSettings.VersionSettingsList = new System.Collections.Generic.List<VersionSettings>();
            
            foreach (VersionSettings vSettings in this.VersionSettingsList)
            {
                talroZaServicesSettings.VersionSettingsList.Add(vSettings.Clone());
            }

            return talroZaServicesSettings;
        }

        /// <summary>
        /// Compares every ordered pair i≠j and throws at the first clash: for versions A and B with
        /// the same GUID, the GUID message naming A and B is thrown. Names are compared with
        /// Equals, which is case-sensitive, so "a" and "A" pass.
        /// </summary>
        public static void ValidateSettings(TalroZaServicesSettings settings)
        {
            VersionSettings[] tempList1 = settings.VersionSettingsList.ToArray();
            VersionSettings[] tempList2 = settings.VersionSettingsList.ToArray();
            
            for (int i = 0; i < tempList1.Length; i++)
            {
                for (int j = 0; j < tempList2.Length; j++)
                {
                    // The GUID is checked before the name, so a pair sharing both reports the
                    // GUID.
                    if(i != j && tempList1[i].Guid.Equals(tempList2[j].Guid))
                    {
                        throw new Configuration.CydemexServerSettings.ManagementException("Valideringsfel. Versionerna " + tempList1[i].Name + " och " + tempList2[j].Name + " har samma GUID i filen TalroZaService.config");
                    }
                    else if (i != j && tempList1[i].Name.Equals(tempList2[j].Name))
                    {
                        throw new Configuration.CydemexServerSettings.ManagementException("Valideringsfel. Versionerna " + tempList1[i].Name + " och " + tempList2[j].Name + " har samma namn i filen TalroZaService.config");
                    }
                }
            }
        }

        #endregion

    }

    /// <summary>
    /// One version entry of the service configuration.
    /// </summary>
    [System.Serializable]
    public class VersionSettings
    {
        /// <summary>
        /// Each instance gets a new random GUID; when deserializing, a file entry without a Guid
        /// element keeps that random value, so it changes on every load.
        /// </summary>
        private System.Guid guidField = System.Guid.NewGuid();

        #region Properties

        public System.Guid Guid 
        {
            get { return this.guidField; }
            set { this.guidField = value; }
        }

        private string nameField;

        public string Name 
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }

        private string baseDirectoryField;

        public string BaseDirectory 
        {
            get { return this.baseDirectoryField; }
            set { this.baseDirectoryField = value; }
        }

        private int tcpPortField;

        public int TcpPort 
        {
            get { return this.tcpPortField; }
            set { this.tcpPortField = value; }
        }

        private string bindToIPField = string.Empty;

        public string BindToIP
        {
            get { return this.bindToIPField; }
            set { this.bindToIPField = value; }
        }
        #endregion

        #region ExtraMembers

        public static readonly string DefaultIpcPortName = "localhost:";

        /// <summary>
        /// Default port for a version, one above DefaultServiceTcpPort.
        /// </summary>
        public static readonly int DefaultTcpPort = 10101;

        #endregion

        #region Constructors

        public VersionSettings(string name, string baseDirectory, int tcpPort)
        {
            this.nameField = name;
            this.baseDirectoryField = baseDirectory;
            this.tcpPortField = tcpPort;
        }

        public VersionSettings(string name, string baseDirectory, int tcpPort, string bindToIP)
            : this(name, baseDirectory, tcpPort)
        {
            this.bindToIPField = bindToIP;
        }

        /// <summary>
        /// Used by XmlSerializer and by Clone; starts with empty strings and port 10101.
        /// </summary>
        public VersionSettings()
            : this(string.Empty, string.Empty, VersionSettings.DefaultTcpPort)
        {
        }
        
        #endregion

        #region Methods

        public VersionSettings Clone()
        {
            // The Guid is copied as well, so the clone and its source would fail ValidateSettings
            // if both were placed in the same list.
            return new VersionSettings() { BaseDirectory = this.BaseDirectory, Guid = this.Guid, Name = this.Name, TcpPort = this.TcpPort, BindToIP = this.BindToIP };
        }

        #endregion

    }
}
