using System.ComponentModel;
using System.Drawing.Design;

namespace Cydemex.TalroZa.Server.Configuration.UI.Editors
{
    /// <summary>
    /// Offers no editing dialog or drop-down; the value is typed through its type converter.
    /// </summary>
    public class NoEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }
    }
}
