/*
 * Defines configuration item settings for connections. ConnectionDefaultSettings carries a
 * scheduler settings object. ConnectionSchedulerSettings is a scheduler settings subtype whose
 * RunScheduler flag lives on the owning connection item. ConnectionFilePaths is a set of four file
 * paths. The two ConfigurationItemSetting types identify themselves through a fixed ClassID.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using Cydemex.TalroZa.Server.Configuration.Management;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
	#region ConnectionDefaultSettings
	[Serializable]
	public class ConnectionDefaultSettings : ConfigurationItemSetting
	{
		SchedulerSettings schedulerSettings;

		public ConnectionDefaultSettings() 
		{
			// Each instance starts with its own new SchedulerSettings, so the property is non-null
			// unless a caller sets it to null.
			this.SchedulerSettings = new SchedulerSettings();
		}

		public SchedulerSettings SchedulerSettings
		{
			get { return schedulerSettings;}
			set { schedulerSettings = value; }
		}

		#region IConfigurationItemSetting Members
		
		/// <summary>
		/// A new Guid is built on each read but always from the same text, so every call returns an
		/// equal value.
		/// </summary>
		public override Guid ClassID
		{
			get{ return new Guid("{9D871D95-6229-4F2B-99F9-C5B7B5C59FA7}"); }
		}
		#endregion IConfigurationItemSetting Members
	}
	#endregion ConnectionDefaultSettings

	#region ConnectionSchedulerSettings
	[Serializable]
	[Description("Inställningar för schemaläggaren.")]
	[DisplayName("Schemaläggaren")]
	public class ConnectionSchedulerSettings: SchedulerSettings
	{
		public ConnectionSchedulerSettings() 
		{
	
		}
		/// <summary>
		/// Resolves the owning ConfigurationItem, which must be a ConnectionSettings; any other
		/// type throws ConfigurationException naming both types.
		/// </summary>
		ConnectionSettings SchedulerConfiguration
		{
			get
			{
				ConnectionSettings settings = null;
				if(this.ConfigurationItem is ConnectionSettings)
				{
					settings = (ConnectionSettings)this.ConfigurationItem;
				}
				else
				{
					throw new ConfigurationException(String.Format("{0} är inte av typen {1}", this.ConfigurationItem.GetType(),  typeof(ConnectionSettings).FullName));
				}
				return settings;
			}
		}

		/// <summary>
		/// Excluded from XML because reads and writes pass straight through to the owning
		/// ConnectionSettings, which holds the value.
		/// </summary>
		[XmlIgnore]
		public override bool RunScheduler
		{
			get
			{
				return this.SchedulerConfiguration.RunScheduler;
			}
			set
			{
				this.SchedulerConfiguration.RunScheduler = value;
			}
		}
	}
	#endregion ConnectionSchedulerSettings

	#region ConnectionFilePaths
	[Serializable]
	public class ConnectionFilePaths : ConfigurationItemSetting
	{
		#region Public properties - Xml seriailized setup/config values
		/// <summary>
		/// All four paths start as null, since the constructor sets none.
		/// </summary>
		string logFilePath;
		public string LogFilePath
		{
			get{ return logFilePath;}
			set{ logFilePath = value; }
		}
		string inlFilePath;
		public string INLFilePath
		{
			get{ return inlFilePath;}
			set{ inlFilePath = value; }
		}
		string bflFilePath;
		public string BFLFilePath
		{
			get{ return bflFilePath;}
			set{ bflFilePath = value; }
		}
		string tflFilePath;
		public string TFLFilePath
		{
			get{ return tflFilePath;}
			set{ tflFilePath = value; }
		}
		#endregion Public properties

		
		#region Construction / Clone
		public ConnectionFilePaths() {}
		#endregion Construction / Clone

		#region IConfigurationItemSetting Members
		
		public override Guid ClassID
		{
			get{ return new Guid("{52AE5763-7E7F-4210-BD85-DF03D35AB08E}"); }
		}
		#endregion IConfigurationItemSetting Members
	}
	#endregion ConnectionFilePaths


}
