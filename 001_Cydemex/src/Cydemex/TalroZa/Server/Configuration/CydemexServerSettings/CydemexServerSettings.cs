/*
 * Represents the root server configuration file: a config version attribute plus the communication
 * settings. One shared XmlSerializer moves it to and from disk. Load reads the file, raises an
 * older version number to the current one and writes it back, and creates and saves defaults when
 * the file is missing. SaveToFile overwrites the file in ISO-8859-1.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;
using Cydemex.TalroZa.Server.Configuration.TalroZaServicesSettings;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
	[Serializable]
	public class CydemexServerSettings
	{
		public const string FileName = "CydemexServer.config";

		#region Internal classvaribles (xmlserialized)
		CommunicationSettings communicationSettings;
		#endregion Internal classvaribles

		#region Public properties - Xml seriailized setup/config values
		[XmlAttribute]
		public int ConfigVersion
		{
			get{ return configVersion;}
			set{ configVersion = value; }
		}
		public CommunicationSettings CommunicationSettings
		{
			get{ return communicationSettings;}
			set{ communicationSettings = value; }
		}
		#endregion Public properties

		#region Constructors / Clone
		public CydemexServerSettings() :this( new CommunicationSettings() ) {	}
		
		/// <summary>
		/// Starts at 1; a file without the attribute deserializes with this value, and Load
		/// upgrades it if the current version is higher.
		/// </summary>
		private int configVersion=1;
		public CydemexServerSettings( CommunicationSettings communicationSettings)
		{
			this.communicationSettings = communicationSettings;
		}
		#endregion Constructors

		#region Public static functions
		public static CydemexServerSettings CreateInitialConfig()
		{
			return  new CydemexServerSettings( new CommunicationSettings( 
					CommunicationSettings.DefaultRemotingLeaseTime
					,CommunicationSettings.DefaultRemotingRenewOnCallTime
					,CommunicationSettings.DefaultRemotingSponsorshipTimeout) )
			{ ConfigVersion=TalroZaServicesSettings.TalroZaServicesSettings.CurrentConfigVersion }; 
		}
		#endregion Public static functions

		#region Internal static functions and its support functions

		/// <summary>
		/// Shared by SaveToFile and Load, which both lock on it, so their serialization calls
		/// through it do not overlap within the process.
		/// </summary>
		static XmlSerializer serializer = new XmlSerializer(typeof(CydemexServerSettings));
		internal void SaveToFile (string filePath)
		{
			using( StreamWriter sw = new StreamWriter(filePath, false, System.Text.Encoding.GetEncoding("iso-8859-1")) )
			{
				lock(CydemexServerSettings.serializer) 
				{
					CydemexServerSettings.serializer.Serialize(sw,this);
				}
			}
		}

		internal static CydemexServerSettings Load(string filePath)
		{
			CydemexServerSettings deserializedSettings;
			try
			{
	
				using( FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read) )
				{
					lock(CydemexServerSettings.serializer) 
					{
						deserializedSettings = CydemexServerSettings.serializer.Deserialize(fs) as CydemexServerSettings;
					}
				}

				// Upgrade configversion if needed
				if( deserializedSettings.ConfigVersion < TalroZaServicesSettings.TalroZaServicesSettings.CurrentConfigVersion ){
					// no need to do magic another than just upgrade versionno and save
					deserializedSettings.ConfigVersion= TalroZaServicesSettings.TalroZaServicesSettings.CurrentConfigVersion;
					// A file at version 1 with a higher current version is rewritten with only the
					// version number changed.
					deserializedSettings.SaveToFile(filePath);
				}
			}
			catch(System.IO.FileNotFoundException)
			{
				// Fallback to default if no config file was found
				deserializedSettings = CreateInitialConfig();
				// A missing file yields the defaults from CreateInitialConfig, which are saved so
				// the next Load finds a file.
				deserializedSettings.SaveToFile(filePath);
			}
			catch(Exception ex)
			{
				// Any other failure is wrapped with the path and message, such as invalid XML, or
				// a root that is not CydemexServerSettings (the as-cast gives null and reading the
				// version throws).
				throw new ManagementException(
					String.Format("Inläsning av filen {0} misslyckades! {1}", filePath, ex.Message));
			}

			return deserializedSettings;
		}
		#endregion Internal static functions and its support functions

		#region Public functions

		public CydemexServerSettings Clone()
		{
			// CommunicationSettings is cloned too, so changes made on the copy do not reach the
			// original.
			return new CydemexServerSettings 
			{
				ConfigVersion = this.ConfigVersion,
				CommunicationSettings = this.CommunicationSettings.Clone()
			};
		}
		#endregion Public functions

	}
}
