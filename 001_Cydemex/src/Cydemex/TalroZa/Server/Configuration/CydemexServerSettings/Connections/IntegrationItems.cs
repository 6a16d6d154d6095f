/*
 * A list of IntegrationItem settings tied to one ConfigurationItem, shown in the UI through its
 * own converter and collection editor. Adding goes through ConfigurationSettingList.Add, which
 * stamps each item with the list's ConfigurationItem.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;
using Cydemex.TalroZa.Server.Configuration.UI.Editors;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable]
    [Description(@"Integrationsuppgifter.")]
    [TypeConverter(typeof(IntegrationItemConverter))]
    [Editor(typeof(IntegrationItemsEditor), typeof(UITypeEditor))]
    public class IntegrationItems : ConfigurationSettingList<IntegrationItem>
    {
        internal static Guid ClassIdentifier = new Guid("D63FD3C9-5383-46B2-B980-0C240CD60543");

        public IntegrationItems()
            :base()
        {
        }

        public IntegrationItems(ConfigurationItem item)
            : base(item)
        {
        }

        /// <summary>
        /// Capacity and Count are redeclared only to attach XmlIgnore and Browsable(false), which
        /// keeps these List members out of XML output and the property grid.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public new int Capacity
        {
            get { return base.Capacity; }
            set { base.Capacity = value; }
        }

        [XmlIgnore, Browsable(false)]
        public new int Count
        {
            get { return base.Count; }
        }

        public IntegrationItems Clone()
        {
            // The copy is bound to the same ConfigurationItem, and Add stamps each cloned item
            // with it.
            var returnValue = new IntegrationItems(this.ConfigurationItem);
            foreach (var item in this)
            {
                returnValue.Add(item.Clone());
            }

            return returnValue;
        }

        #region IConfigurationBase Members

        public override Guid ClassID
        {
            get { return ClassIdentifier; }
        }

        #endregion

    }
}
