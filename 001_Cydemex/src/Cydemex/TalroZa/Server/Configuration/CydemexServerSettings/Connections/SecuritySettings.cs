/*
 * Holds security options for a connection; its one property, read-only in the grid, is the hook
 * for the certificate export editor. Pressing the editor button runs the export, and because that
 * editor returns null the stored string stays unchanged.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.Utilities;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable]
    [DisplayName(@"Säkerhetsinställningar")]
    [TypeConverter(typeof(UI.TypeConverters.ReadonlyExpandableTypeConverter))]
    [Description(@"Diverse säkerhetsinställningar.")]
    public class SecuritySettings : ConfigurationItemSetting
    {
        private string m_authCertificateFileExport;

        public SecuritySettings()
        {
        }

        /// <summary>
        /// PasswordPropertyText masks whatever text the property holds when it is shown in the
        /// grid.
        /// </summary>
        [Editor(typeof(AuthenticationTokenCerticicateExportDirectoryDialogEditor), typeof(UITypeEditor))]
        [Description("Ett Authentication Token Certifikat är en krypterings fil som användas " +
            "för att ytterligare säkra upp anrop mellan webservices. Denna måste kopieras ut till " +
            "de system som ska säkras.\n\nKlicka på knappen för att exportera ett certifikat.")]
        [DisplayName("Authentication Token Certifikat")]
        [PasswordPropertyText(true)]
        [ReadOnly(true)]
        public string ExporteraAuthenticationTokenCerticicate 
        {
            get { return m_authCertificateFileExport; }
            set { m_authCertificateFileExport = value; }
        }

        public override Guid ClassID
        {
            get { return new Guid("34794D73-DF2B-4623-A9D3-16713271E381"); }
        }
    }
}
