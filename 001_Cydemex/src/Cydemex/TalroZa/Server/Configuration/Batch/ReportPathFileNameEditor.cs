using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms.Design;

namespace Cydemex.TalroZa.Server.Configuration.Batch
{
    /// <summary>
    /// Represents a custom type editor that displays in the property grid and allows to setting the specific report path.
    /// </summary>
    /// <remarks>
    /// This class supports the infrastructure and is not intended to be used directly from your code.
    /// </remarks>
    public class ReportPathFileNameEditor : FileNameEditor
    {
        #region Overrides of FileNameEditor

        /// <summary>
        /// The filter accepts only a file named Uppdateringsrapport.html.
        /// </summary>
        protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
        {
            base.InitializeDialog(openFileDialog);

            openFileDialog.Filter = "Uppdateringsrapport.html|Uppdateringsrapport.html";
            openFileDialog.Title = "Ange sökväg till Uppdateringsrapport.html";
        }

        #endregion
    }
}
