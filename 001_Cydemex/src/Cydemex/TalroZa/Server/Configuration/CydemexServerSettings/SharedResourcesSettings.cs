/*
 * Holds a Windows account name and password, edited in a property grid and written to XML through
 * its own IXmlSerializable code. WriteXml encrypts each value with EncryptionHelper before writing
 * it, and ReadXml decrypts them back, falling back to empty strings when a value cannot be read.
 * The nested converter shows the account name with a fixed mask in place of the password, and
 * Clone copies both strings.
 */
using System;
using Cydemex.TalroZa.Server.Common;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
    [Serializable]
	[TypeConverter(typeof(SharedResourcesSettings.SharedResourcesSettingsConverter))]
    public class SharedResourcesSettings : ConfigurationItemSetting, IXmlSerializable
    {
        #region Fields

        private string _WindowsLoginName;
        private string _WindowsLoginPassword;

        #endregion

        #region Properties

        [DisplayName("Användarnamn")]
        [Description("Användarkonto med domän-access till aktuella nätverksresurser. Observera att användarens rättigheter ska vara så små som möjligt för att hålla IT-infrastrukturen säker")]
        public string WindowsLoginName
        {
            get { return _WindowsLoginName; }
            set { _WindowsLoginName = value; }
        }

        /// <summary>
        /// PasswordPropertyText makes a property grid show this value masked.
        /// </summary>
        [Description("Lösenord till användarkontot")]
        [PasswordPropertyText(true)]
        [DisplayName("Lösenord")]
        public string WindowsLoginPassword
        {
            get { return _WindowsLoginPassword; }
            set { _WindowsLoginPassword = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The defaults are empty strings, not null, and they remain when ReadXml cannot read even
        /// the wrapper element.
        /// </summary>
        public SharedResourcesSettings()
            : this(String.Empty, String.Empty)
        {
        }

        public SharedResourcesSettings(string windowsLoginName, string windowsLoginPassword)
        {
            this._WindowsLoginName = windowsLoginName;
            this._WindowsLoginPassword = windowsLoginPassword;
        }

        #endregion

        #region Methods

        public SharedResourcesSettings Clone()
        {
            SharedResourcesSettings clone = new SharedResourcesSettings();
            clone.WindowsLoginName = this.WindowsLoginName;
            clone.WindowsLoginPassword = this.WindowsLoginPassword;
            return clone;
        }



        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Returns no schema; only ReadXml and WriteXml define the element layout.
        /// </summary>
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }
        void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            // Every exception from reading is swallowed here, so a malformed document never fails
            // the load. Fields set before the failure keep their values.
            try
            {
                // The wrapper element is matched by the class name, or otherwise by
                // "SharedResourceSettings". If the current element is neither, ReadStartElement
                // throws and the outer catch leaves both fields unchanged.
                string name = this.GetType().Name;
                if (reader.Name != name)
                    name = "SharedResourceSettings";

                reader.ReadStartElement(name);
                try
                {
                    // Each field has its own try, so a missing or undecryptable login name becomes
                    // empty while the password is still read. The two elements must appear in this
                    // order.
                    try
                    {
                        reader.ReadStartElement("WindowsLoginName");
                        // The finally consumes the end tag even when decryption throws, which
                        // keeps the reader positioned for the password element.
                        try
                        {
                            this._WindowsLoginName = EncryptionHelper.GetEncryptionHelper().DeCrypt(reader.ReadString());
                        }
                        finally
                        {
                            reader.ReadEndElement();
                        }

                    }
                    catch
                    {
                        this._WindowsLoginName = String.Empty;
                    }

                    try
                    {
                        reader.ReadStartElement("WindowsLoginPassword");
                        try
                        {
                            this._WindowsLoginPassword = EncryptionHelper.GetEncryptionHelper().DeCrypt(reader.ReadString());
                        }
                        finally
                        {
                            reader.ReadEndElement();
                        }
                    }
                    catch
                    {
                        this._WindowsLoginPassword = String.Empty;
                    }
                }
                finally
                {
                    // Closes the wrapper element whatever happened to the two fields.
                    reader.ReadEndElement();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes only the two child elements. The serializer writes the wrapper element itself,
        /// which is why ReadXml must read and close it while WriteXml does not.
        /// </summary>
        void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("WindowsLoginName");
            writer.WriteString(EncryptionHelper.GetEncryptionHelper().EnCrypt(_WindowsLoginName));
            writer.WriteEndElement();

            writer.WriteStartElement("WindowsLoginPassword");
            writer.WriteString(EncryptionHelper.GetEncryptionHelper().EnCrypt(_WindowsLoginPassword));
            writer.WriteEndElement();

        }

		#endregion

		#region ConfigurationItemSetting Members

		public override Guid ClassID
		{
			get { return new Guid("{026B7063-731D-45E5-B5AF-D66DEF86CA66}"); }
		}

		#endregion

		private class SharedResourcesSettingsConverter : ExpandableObjectConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(string) && value is SharedResourcesSettings)
				{
					SharedResourcesSettings o = ((SharedResourcesSettings)value);
					// The asterisk count is fixed, so the display does not depend on the
					// password's length.
					return "Användarkonto: " + o.WindowsLoginName + ", lösenord: *************";
				}

				return base.ConvertTo(context, culture, value, destinationType);
			}

			/// <summary>
			/// Only defers to the base converter, as does ConvertFrom below.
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
	}
}
