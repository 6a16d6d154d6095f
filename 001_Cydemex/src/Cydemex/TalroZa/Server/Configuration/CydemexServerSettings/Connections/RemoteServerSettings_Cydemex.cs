/*
 * Holds the server-instance settings: which instance name to use, whether the instance starts
 * automatically, and the machine name. Clone builds a new copy and DeepCopy overwrites this
 * instance, both working over the same three values. A property grid summarizes the object through
 * SettingsConverter, which calls ToSummaryText. RemoteSettingsConverter builds the same text from
 * the same fields, so the two formats must be changed together to stay alike.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable]
    [Description("Inställningar TalroZa Services."), TypeConverter(typeof(SettingsConverter<RemoteSettings>))]
    public class RemoteSettings : ConfigurationItemSetting
    {
        /// <summary>
        /// The type has no constructor of its own, so both strings start null and the flag starts
        /// false. String.Concat in the summary turns null into empty text.
        /// </summary>
        private string _cydemexServerVersionName;
        [Description("Anger instansnamn för vilken instans som skall användas för schemaläggning."), DisplayName("Schemläggningsinstans")]
        public string CydemexServerVersionName
        {
            get { return _cydemexServerVersionName; }
            set { _cydemexServerVersionName = value; }
        }

        private bool _autostartServerInstance;
        [Description("Anger om servern skall starta automatiskt vid start av Windows."), DisplayName("Autostarta schemaläggning")]
        public bool AutostartServerInstance
        {
            get { return _autostartServerInstance; }
            set { _autostartServerInstance = value; }
        }

        private string _machineName;
        [Description("Anger namnet på den dator som kör remoting tjänsterna."), DisplayName("Datornamn")]
        public string MachineName
        {
            get { return _machineName; }
            set { _machineName = value; }
        }

        #region Methods

        /// <summary>
        /// A new instance with the three values copied. No nested objects are involved, so this is
        /// a full copy.
        /// </summary>
        public RemoteSettings Clone()
        {
            RemoteSettings clone = new RemoteSettings();
            clone.CydemexServerVersionName = this.CydemexServerVersionName;
            clone.AutostartServerInstance = this.AutostartServerInstance;
            clone.MachineName = this.MachineName;
            return clone;
        }

        /// <summary>
        /// Overwrites this instance from settings, which must be non-null.
        /// </summary>
        public void DeepCopy(RemoteSettings settings)
        {
            this.CydemexServerVersionName = settings.CydemexServerVersionName;
            this.AutostartServerInstance = settings.AutostartServerInstance;
            this.MachineName = settings.MachineName;
        }

        #endregion

        #region Overriden Methods

        public override string ToSummaryText()
        {
            // For MachineName "SRV1", instance "Main" and autostart on, this yields "Datornamn:
            // SRV1, Instans: Main, Autostart: True". The bool is written as True or False.
            return String.Concat("Datornamn: ", MachineName, ", Instans: ", CydemexServerVersionName, ", Autostart: ", AutostartServerInstance);
        }

        #endregion

        public override Guid ClassID
        {
            get { return new Guid("{EF18C95D-E7FE-41DE-AC17-1CAADDE803BB}"); }
        }

        
    }

    public class RemoteSettingsConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is RemoteSettings)
            {
                RemoteSettings o = ((RemoteSettings)value);
                return String.Concat("Datornamn: ", o.MachineName, ", Instans: ", o.CydemexServerVersionName, ", Autostart: ", o.AutostartServerInstance);

            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Adds nothing over the base converter; the same holds for ConvertFrom below.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }
    }
}
