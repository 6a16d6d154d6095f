using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Cydemex.TalroZa.Server.Configuration.Batch
{
    /// <summary>
    /// Represents a custom type editor that displays in the property grid and allows to setting the specific varsionpath.
    /// </summary>
    /// <remarks>
    /// This class supports the infrastructure and is not intended to be used directly from your code.
    /// </remarks>
    public class VersionPathFileNameEditor : FileNameEditor
    {
        #region Overrides of FileNameEditor

        /// <summary>
        /// The base dialog setup is kept, and only the filter and title are replaced. The filter
        /// accepts only a file with this exact name.
        /// </summary>
        protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
        {
            base.InitializeDialog(openFileDialog);

            openFileDialog.Filter = "CydemexServerVersion.xml|CydemexServerVersion.xml";
            openFileDialog.Title = "Ange sökväg till CydemexServerVersion.xml";
        }

        #endregion
    }
}
