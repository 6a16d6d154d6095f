/*
 * Property grid editor that opens a modal folder picker and writes the chosen path into the
 * property, keeping the old value when the picker is cancelled. Subclasses replace the dialog step
 * by overriding ShowDialog, and a null result from it makes EditValue keep the current value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;

namespace Cydemex.TalroZa.Server.Configuration.UI.Editors
{
    public class FolderBrowserDialogEditor : System.Drawing.Design.UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        protected virtual string ShowDialog()
        {
            string returnValue = null;
            using (FolderBrowserDialog saveDialog = new FolderBrowserDialog())
            {
                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    returnValue = saveDialog.SelectedPath;
                }
            }

            return returnValue;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object returnValue = ShowDialog();
            if (returnValue != null)
                return returnValue;
            else
                return value;
        }
    }
}
