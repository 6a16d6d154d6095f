using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    /// <summary>
    /// Collection editor for IntegrationItems. The grid receives a clone of the edited result
    /// instead of the instance that was edited.
    /// </summary>
    public class IntegrationItemsEditor : CollectionEditor
    {
        public IntegrationItemsEditor(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Returning a new object makes the grid see the value as changed. The result must be an
        /// IntegrationItems, or the cast fails.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // invoke the base class and store the results in an object
            object obj = base.EditValue(context, provider, value);
            // return a clone of the edited collection
            return ((IntegrationItems)obj).Clone();
        }

        /// <summary>
        /// Label in the editor's list. A null IntegrationID shows as "nytt id". An empty ID is not
        /// null, so it shows as blank.
        /// </summary>
        protected override string GetDisplayText(Object value)
        {
            return ((IntegrationItem)value).IntegrationID ?? "nytt id";
        }
    }

}
