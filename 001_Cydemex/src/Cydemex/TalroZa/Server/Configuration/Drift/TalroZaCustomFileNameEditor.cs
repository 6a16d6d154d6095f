using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Cydemex.TalroZa.Server.Configuration.Drift
{
    /// <summary>
    /// Represents a custom type editor that displays in the property grid and allows to setting the specific varsionpath.
    /// </summary>
    /// <remarks>
    /// This class supports the infrastructure and is not intended to be used directly from your code.
    /// </remarks>
    public class TalroZaCustomFileNameEditor : FileNameEditor
    {
        #region Overrides of FileNameEditor

        /// <summary>
        /// Shows the open-file dialog as FileNameEditor does on .NET; Mono's FileNameEditor throws
        /// NotImplementedException from EditValue and InitializeDialog.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null && provider.GetService(typeof(IWindowsFormsEditorService)) != null)
            {
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    InitializeDialog(openFileDialog);
                    if (value is string)
                        openFileDialog.FileName = (string)value;
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                        value = openFileDialog.FileName;
                }
            }
            return value;
        }

        /// <summary>
        /// The filter limits the choice to a file named exactly TalroZa.exe.
        /// </summary>
        protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
        {
            openFileDialog.Filter = "TalroZa.exe|TalroZa.exe";
            openFileDialog.Title = "Ange filen TalroZa.exe för vald version";
        }

        #endregion
    }
}
