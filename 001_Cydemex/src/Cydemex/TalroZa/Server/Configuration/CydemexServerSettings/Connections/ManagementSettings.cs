/*
 * Groups the management settings: security settings, a manager password, e-mail settings and the
 * web subsystem's main settings, each with property-grid categories and XML element names. The
 * constructor fills every nested object so that none starts null, which Clone and DeepCopy rely on
 * when they call Email.Clone and TalroZaWebbMainSettings.Copy. Clone produces a new instance,
 * while DeepCopy overwrites this one from another. CreateInitialConfig returns the
 * default-constructed state.
 */
using System;

using System.ComponentModel;
using System.Xml.Serialization;
using Cydemex.TalroZa.Server.Common;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable]
    [TypeConverter(typeof(SettingsConverter<ManagementSettings>))]
    [Description("Inloggningsuppgifter.")]
    public class ManagementSettings : ConfigurationItemSetting, ICloneable
    {
        #region Fields

        private SecuritySettings _securitySettings;
        private string _ManagerPassword;
        private EmailSettings _Email;
        private Cydemex.TalroZa.Server.Configuration.TalroZaWebbSettings.TalroZaWebbMainSettings _talroZaWebbMainSettings;
        #endregion

        #region Constructors

        public ManagementSettings()
        {
            this.Email = new EmailSettings();

            this.ManagerPassword = String.Empty;

            this.TalroZaWebbMainSettings = new Cydemex.TalroZa.Server.Configuration.TalroZaWebbSettings.TalroZaWebbMainSettings();

            this.SecuritySettings = new SecuritySettings();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The numbered prefixes on the Category names set the order of the groups, because a
        /// property grid sorts categories alphabetically.
        /// </summary>
        [Category("2. Säkerhetsinställningar")]
        public SecuritySettings SecuritySettings
        {
            get { return _securitySettings; }
            set { _securitySettings = value; }
        }

        /// <summary>
        /// Browsable(false) hides this from the property grid. The constructor starts it as an
        /// empty string.
        /// </summary>
        [Browsable(false)]
        public string ManagerPassword
        {
            get { return _ManagerPassword; }
            set { _ManagerPassword = value; }
        }

        [Category("1. Grunduppgifter")]
        [DisplayName("Epostinställningar")]
        [Description("Epostinställningar för distribution....")]
        [XmlElement("EmailSettings")]
        public EmailSettings Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        [Category("3. Standarduppsättning för delsystem")]
        [XmlElement("TalroZaWebbMainSettings")]
        public Cydemex.TalroZa.Server.Configuration.TalroZaWebbSettings.TalroZaWebbMainSettings TalroZaWebbMainSettings
        {
            get { return _talroZaWebbMainSettings; }
            set { _talroZaWebbMainSettings = value; }
        }
        #endregion

        #region Methods


        public object Clone()
        {
            // Starts from a default-constructed instance, so any property not assigned below keeps
            // its constructor value. The nested objects come from their own Clone and Copy
            // methods, so those types decide how deep the copy goes.
            ManagementSettings clone = new ManagementSettings();
            clone.ManagerPassword = this.ManagerPassword;
            clone.Email = (EmailSettings)Email.Clone();
            clone.TalroZaWebbMainSettings =  TalroZaWebbMainSettings.Copy();
            return clone;
        }

        public void DeepCopy(ManagementSettings settings)
        {
            // Overwrites this instance in place from settings. The argument must be non-null and
            // must have non-null Email and TalroZaWebbMainSettings.
            this.ManagerPassword = settings.ManagerPassword;
            Email = (EmailSettings)settings.Email.Clone();
            TalroZaWebbMainSettings = settings.TalroZaWebbMainSettings.Copy();
        }

        public static ManagementSettings CreateInitialConfig()
        {
            return new ManagementSettings();
        }

        #endregion

        #region ConfigurationItemSetting Members

        public override Guid ClassID
        {
            get { return new Guid("{5DCDE088-1AD8-499D-B768-48BFDA6F92A5}"); }
        }

        #endregion
    }
}
