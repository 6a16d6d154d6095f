/*
 * Holds the mail server settings used for sending email: server address, port, the login in
 * AuthenticationSettings, and the sender's name and address, with attributes giving each property
 * a display name and description. Clone copies the strings and clones the authentication, and
 * ToSummaryText reduces the settings to server and port.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
	/// <summary>
	/// Stödjer epostlogik - smtp mm
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(SettingsConverter<EmailSettings>))]
	[Description("Inloggningsuppgifter.")]
	public class EmailSettings : ConfigurationItemSetting, ICloneable
	{
		/// <summary>
		/// Strings start empty rather than null and the port defaults to "25", the standard SMTP
		/// port; the port is kept as text and not checked here.
		/// </summary>
		public EmailSettings()
		{
			serverAddress = String.Empty;
			port = "25";
			authentication = new AuthenticationSettings();
			senderName = String.Empty;
			senderEmailAdress = String.Empty;
		}

		private string serverAddress;
		[DisplayName("Server")]
		[Description("Adress till epostservern som skall användas.")]
		public string ServerAddress
		{
			get { return serverAddress; }
			set { serverAddress = value; }
		}
		private string port;
		[DisplayName("Port")]
		[Description("Port som användas av epostservern.")]
		public string Port
		{
			get { return port; }
			set { port = value; }
		}

		AuthenticationSettings authentication;
		[DisplayName("Användarinställningar")]
		[Description("Ange en användare som har tillgång till epostservern.")]
		public AuthenticationSettings Authentication
		{
			get { return authentication; }
			set { authentication = value; }
		}

		private string senderName;
		[DisplayName("Avsändare")]
		[Description("Vem som står avsändare.")]
		public string SenderName
		{
			get { return senderName; }
			set { senderName = value; }
		}
		private string senderEmailAdress;
		[DisplayName("Avsändarens epostadress")]
		[Description("Ange avsändarens epostadress.")]
		public string SenderEmailAddress
		{
			get { return senderEmailAdress; }
			set { senderEmailAdress = value; }
		}

		public object Clone()
		{
			// Authentication is copied through its own Clone; a null Authentication makes this
			// throw NullReferenceException.
			return new EmailSettings() { Authentication = Authentication.Clone(), Port = Port, SenderEmailAddress = SenderEmailAddress, SenderName = SenderName, ServerAddress = ServerAddress };
		}

		public override string ToSummaryText()
		{
			return String.Format("Server: {0}, Port: {1}", ServerAddress, Port);
		}

		#region ICfgObj Members
		/// <summary>
		/// Builds a new Guid from the same fixed string on each call, so the value never changes.
		/// </summary>
		public override Guid ClassID { get { return new Guid("{46024719-73BB-415A-BE7F-2A6C2D551FE9}"); } }

		#endregion
	}
}
