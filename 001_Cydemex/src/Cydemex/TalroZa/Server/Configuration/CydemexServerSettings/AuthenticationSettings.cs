/*
 * Holds a user name and password pair and serializes it to XML with both values encrypted through
 * EncryptionHelper. Reading decrypts the values and tolerates errors: a User or Password element
 * that fails to read or decrypt becomes an empty string, and a failure on the outer element is
 * swallowed. The converter at the end shows the pair as text with the password replaced by stars.
 */
namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
	#region Usings

	using System;
    using System.Xml;
    using System.Text;
    using System.Xml.Serialization;
    using System.ComponentModel;
	using Cydemex.TalroZa.Server.Common;

	#endregion

    [Serializable()]
    [TypeConverter(typeof(SettingsConverter<AuthenticationSettings>))]
    [Description("Inloggningsuppgifter.")]
    public class AuthenticationSettings : ConfigurationItemSetting, IXmlSerializable
    {
        #region Member Variables
        
        /// <summary>
        /// The authentication source; user name for SQL authentication.
        /// </summary>
        protected string m_User=null;
        
        /// <summary>
        /// The authentication source; password for SQL authentication.
        /// </summary>
        protected string m_Password=null;

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets the authentication source; user name for SQL authentication.
        /// </summary>
        [Description("Användarnamn till databasen.")]
        [DisplayName("Användarnamn")]
        public virtual string User
        {
            get { return m_User; }
            set { m_User = value; }
        }

        /// <summary>
        /// Gets or sets the authentication source; password for SQL authentication.
        /// </summary>
        [DisplayName("Lösenord")]
        [Description("Lösenord till databasen.")]
        [PasswordPropertyText(true)]
        public virtual string Password
        {
            get { return m_Password; }
            set {  m_Password = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
		/// Initializes a new instance of the <see cref="AuthenticationSettings"/> class.
		/// </summary>
        public AuthenticationSettings() : this(string.Empty, string.Empty)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthenticationSettings"/> class
        /// and sets the user name and password.
		/// </summary>
        /// <param name="user">User name.</param>
        /// <param name="password">Password.</param>
        public AuthenticationSettings(string user, string password)
		{
            m_User = user;
            m_Password = password;
		}
        
        #endregion

        #region Methods

        protected void ReadXmlInternal(System.Xml.XmlReader reader, string header)
		{
			// Any exception escapes only as far as the empty outer catch, so reading never throws
			// and the fields keep whatever values they had if the outer element cannot be read.
			try
			{
                // The outer element's name is the runtime type name when the reader is on such an
                // element; otherwise header is used. For example, ReadXml on a property element
                // named "Authentication" falls back to that header.
                string s = this.GetType().Name;
                if (reader.Name != s)
                {
                    s = header;
                }

				// ReadStartElement throws when the current element has a different name; that
				// lands in the outer catch and leaves both fields untouched.
				reader.ReadStartElement(s);
				try
				{
                    //User
                    try
                    {
                        // Any error while reading or decrypting User sets m_User to empty, and
                        // reading goes on with Password from the reader's current position.
                        reader.ReadStartElement("User");
                        try
                        {
                            m_User = EncryptionHelper.GetEncryptionHelper().DeCrypt(reader.ReadString());
                        }
                        finally
                        {
                            reader.ReadEndElement();
                        }
                    }
                    catch { m_User = string.Empty; }
                    //Password
					try
					{
						// Password is expected after User, which is the order WriteXml writes them
						// in.
						reader.ReadStartElement("Password");
						try
						{
                            m_Password = EncryptionHelper.GetEncryptionHelper().DeCrypt(reader.ReadString());
						}
						finally
						{
							reader.ReadEndElement();
						}
					}
                    catch { m_Password = string.Empty; }
				}
				finally
				{
					// Runs even when an inner read failed, so the reader still moves past this
					// setting's end tag.
					reader.ReadEndElement();
				}
			}
			catch{}
		}

		/// <summary>
		/// Clones the settings object and returns the new instance.
		/// </summary>
		/// <returns>A new <see cref="AuthenticationSettings"/> instance.</returns>
		public AuthenticationSettings Clone()
		{
            // Only User and Password are copied; ID, DateChanged and the owning item are not.
            return new AuthenticationSettings()
            {
                User = this.User,
                Password = this.Password
            };
		}
        
        #region IXmlSerializable Members

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            // Returning null from GetSchema is what IXmlSerializable implementations are expected
            // to do.
            return null;
        }
		
        public virtual void ReadXml(System.Xml.XmlReader reader)
		{
			// "Authentication" is the fallback outer element name for a setting stored as a
			// property of that name.
			ReadXmlInternal(reader, "Authentication");
		}
		
		/// <summary>
		/// Only the child elements are written; XmlSerializer writes the enclosing element itself
		/// for IXmlSerializable types.
		/// </summary>
		public virtual void WriteXml(System.Xml.XmlWriter writer)
		{
            writer.WriteStartElement("User");
            writer.WriteString(EncryptionHelper.GetEncryptionHelper().EnCrypt(m_User));
            writer.WriteEndElement();

            writer.WriteStartElement("Password");
            writer.WriteString(EncryptionHelper.GetEncryptionHelper().EnCrypt(m_Password));
            writer.WriteEndElement();
		}

        #endregion

        public override string ToSummaryText()
        {
            string sUser = "Användare:";
            string sPass = "Lösenord:";
            // The labels read "User:" and "Password:" in Swedish; the password is shown only as
            // TextUtilities.PasswordEncode renders it.
            return sUser + User + ", " + sPass + Cydemex.TalroZa.Server.Configuration.Utilities.TextUtilities.PasswordEncode(Password);
        }

        #endregion

        #region Properties

        public override Guid ClassID
        {
            get { return new Guid("{122173D4-49AC-40A6-88A5-115240170156}"); }
        }
        #endregion
    }


    /// <summary>
    /// Type converter for AuthenticationSettings and its subclasses; the new() constraint lets
    /// GetNewItem create a default instance.
    /// </summary>
    public class AuthenticationSettingsConverter<T> : ExpandableObjectConverter where T : AuthenticationSettings, new()
    {
        protected virtual T GetNewItem()
		{
			return new T();
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// Only string conversions of a T value are handled here; everything else goes to
			// ExpandableObjectConverter.
			if (destinationType == typeof(string) && value is T)
			{
				T setting = (T)value;
				string sUser = "Användare:";
				string sPass = "Lösenord:";
				return sUser + setting.User + ", " + sPass + GetPasswordStars(setting.Password);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		private string GetPasswordStars(string pass)
		{
			// Writes one star per character, so "abc" becomes "***" and an empty password gives an
			// empty string.
			StringBuilder sb = new StringBuilder(pass.Length);
			for (int i = 0; i < pass.Length; i++)
			{
				sb.Append('*');
			}
			return sb.ToString();
		}

    }
}
