/*
 * Runs the export of a new authentication token certificate from the property grid. It explains
 * the step in a message box, then lets the user pick a folder through the base folder dialog. It
 * writes the generated certificate text to a fixed file name in that folder and confirms the full
 * path. It returns null on every path, so the inherited EditValue leaves the edited property value
 * unchanged, and the only result of the action is the file on disk.
 */
using System.IO;
using Cydemex.TalroZa.Utilities.Security;
using Cydemex.TalroZa.Server.Configuration.UI.Editors;
using System.Text;
using System.Windows.Forms;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    public class AuthenticationTokenCerticicateExportDirectoryDialogEditor : FolderBrowserDialogEditor
    {
        protected override string ShowDialog()
        {
            var returnValue = default(string);

            var message = new StringBuilder();
            message.AppendLine("Du har valt att exportera ett Authentication Token Certifikat. Detta måste kopieras ut till de program du önskar utökad säkerhet på.");
            message.AppendLine("");
            message.AppendLine("De program som stöds är:");
            message.AppendLine("- Cydemex Rekryt");
            message.AppendLine("- Cydemex Tidterminal");
            message.AppendLine("");
            message.AppendLine("Det är viktigt att klienten och servern, för varje program ovan, har identisk certifikatfil.");
            message.AppendLine("Du kan skapa olika certifikatfiler per program.");
            message.AppendLine("Filen ska placeras i någon av följande programmapp, beroende på vilket operativ system du använder.");
            message.AppendLine("- C:\\Documents and Settings\\All Users\\Application Data\\Cydemex\\TalroZa");
            message.AppendLine("- C:\\ProgramData\\Cydemex\\TalroZa");
            message.AppendLine("");
            message.AppendFormat("Välj {0} för att skapa ett nytt certifikat eller {1} för att avbryta.", System.Windows.Forms.DialogResult.OK, System.Windows.Forms.DialogResult.Cancel);

            var result = MessageBox.Show(message.ToString(), "Authentication Token Certifikat export", MessageBoxButtons.OKCancel);

            // Only Cancel stops the export; with OKCancel buttons, closing the box also yields
            // Cancel.
            if (result != System.Windows.Forms.DialogResult.Cancel)
            {
                // Returns the chosen folder, or null when the folder dialog is not confirmed, in
                // which case nothing is written.
                var exportPath = base.ShowDialog();

                if (!string.IsNullOrEmpty(exportPath))
                {
                    exportPath = Path.Combine(exportPath, "AuthenticationToken.certificate");

                    var content = AuthenticationTokenCertificate.CreateCertificateContent();
                    // WriteAllText replaces an existing file of the same name, so a second export
                    // into the same folder overwrites the earlier certificate.
                    File.WriteAllText(exportPath, content, Encoding.Unicode);

                    MessageBox.Show(string.Format("Authentication Token Certifikat är exporterat till {0}.", exportPath));
                }
            }

            return returnValue;
        }
    }
}
