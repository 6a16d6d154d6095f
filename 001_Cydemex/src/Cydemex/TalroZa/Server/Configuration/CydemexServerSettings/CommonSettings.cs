/*
 * Holds the remoting timing values of the server configuration. CommunicationSettings keeps three
 * TimeSpans plus a server version name and writes them to XML through string mirror properties.
 * CommunicationSettingsInfo is a plain value copy of the three TimeSpans; ToInfo makes it, and
 * ConfigurationManager.GetCommunicationSettings returns it. The defaults are five, two and two
 * minutes, and Clone copies all four values into a new instance.
 */
using System;
using System.Xml.Serialization;



namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
	#region CommunicationSettingsInfo

	/// <summary>
	/// Value snapshot of the three timings only; the version name is not copied, and a default
	/// instance has all three at TimeSpan.Zero.
	/// </summary>
	[Serializable]
	public struct CommunicationSettingsInfo
	{
		public TimeSpan RemotingLeaseTime;
		public TimeSpan RemotingRenewOnCallTime;
		public TimeSpan RemotingSponsorshipTimeout;
		
		public CommunicationSettingsInfo(CommunicationSettings settings)
		{
			this.RemotingLeaseTime = settings.RemotingLeaseTime;
			this.RemotingRenewOnCallTime = settings.RemotingRenewOnCallTime;
			this.RemotingSponsorshipTimeout = settings.RemotingSponsorshipTimeout;
		}
	}
	#endregion CommunicationSettingsInfo

	#region CommunicationSettings

	[Serializable]
	public class CommunicationSettings
	{
		#region Default constants

		/// <summary>
		/// TimeSpan(hours, minutes, seconds), so (0, 5, 0) is five minutes and (0, 2, 0) is two
		/// minutes.
		/// </summary>
		public static readonly TimeSpan DefaultRemotingLeaseTime = new TimeSpan(0, 5, 0); 
		public static readonly TimeSpan DefaultRemotingRenewOnCallTime = new TimeSpan(0, 2, 0);
		public static readonly TimeSpan DefaultRemotingSponsorshipTimeout = new TimeSpan(0, 2, 0); // two minutes
		#endregion Default Constants

		TimeSpan remotingLeaseTime;
		TimeSpan remotingRenewOnCallTime;
		TimeSpan remotingSponsorshipTimeout;
		#region (NON XML) Properties
		/// <summary>
		/// The TimeSpan values are kept out of the XML here and are written instead through the
		/// matching Xml string properties below, which share the same backing fields.
		/// </summary>
		[XmlIgnore]
		public TimeSpan RemotingLeaseTime
		{
			get { return remotingLeaseTime; }
			set { remotingLeaseTime = value; }
		}
		[XmlIgnore]
		public TimeSpan RemotingRenewOnCallTime
		{
			get { return remotingRenewOnCallTime; }
			set { remotingRenewOnCallTime = value; }
		}
		[XmlIgnore]
		public TimeSpan RemotingSponsorshipTimeout
		{
			get { return remotingSponsorshipTimeout;}
			set { remotingSponsorshipTimeout = value; }
		}
		#endregion Properties

		#region XML ElementProperties

		string cydemexServerVersionName;

		/// <summary>
		/// Written as TimeSpan.ToString text (five minutes becomes "00:05:00") and read back with
		/// TimeSpan.Parse; text that Parse cannot read makes deserialization fail.
		/// </summary>
		[XmlElement("RemotingLeaseTime", DataType="duration")]
		public string RemotingLeaseTimeXml
		{
			get { return remotingLeaseTime.ToString();}
			set { remotingLeaseTime = TimeSpan.Parse(value ); }
		}

		[XmlElement("RemotingRenewOnCallTime", DataType="duration")]
		public string RemotingRenewOnCallTimeXml
		{
			get { return remotingRenewOnCallTime.ToString();}
			set { remotingRenewOnCallTime = TimeSpan.Parse(value); }
		}

		[XmlElement("RemotingSponsorshipTimeout", DataType="duration")]
		public string RemotingSponsorshipTimeoutXml
		{
			get { return remotingSponsorshipTimeout.ToString();}
			set { remotingSponsorshipTimeout = TimeSpan.Parse(value); }
		}

		[XmlElement("CydemexServerVersionName")]
		public string CydemexServerVersionName
		{ 
			get{ return cydemexServerVersionName;}
			set{ cydemexServerVersionName = value; }
		}
		#endregion XML ElementProperties

		#region Constructors / Clone
		/// <summary>
		/// XmlSerializer also uses this parameterless constructor before it fills in the elements,
		/// so a file that lacks an element keeps that default value.
		/// </summary>
		public CommunicationSettings() : this(DefaultRemotingLeaseTime, DefaultRemotingRenewOnCallTime, DefaultRemotingSponsorshipTimeout){}
		public CommunicationSettings(TimeSpan remotingLeaseTime, TimeSpan renewOnCallTime, TimeSpan sponsorshipTimeout)
		{
			this.remotingLeaseTime = remotingLeaseTime;
			this.remotingRenewOnCallTime = renewOnCallTime;
			this.remotingSponsorshipTimeout = sponsorshipTimeout;
			this.cydemexServerVersionName = String.Empty;
		}
		#endregion Constructors

		public CommunicationSettingsInfo ToInfo()
		{
			return new CommunicationSettingsInfo(this);
		}


		public CommunicationSettings Clone()
		{
			return new CommunicationSettings 
			{
				RemotingLeaseTime = this.RemotingLeaseTime,
				RemotingRenewOnCallTime = this.RemotingRenewOnCallTime,
				RemotingSponsorshipTimeout = this.RemotingSponsorshipTimeout,
				CydemexServerVersionName = this.CydemexServerVersionName
			};
		}
	}
	#endregion CommunicationSettings
}
