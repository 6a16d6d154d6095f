/*
 * An abstract stored item that carries its change time and a settings collection bound to itself.
 * Subclasses supply Save and Delete, which decide how their rows are written or removed.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Server.Configuration
{
    /// <summary>
    /// An item stored as a Configurations row, with its settings as rows under the same ID.
    /// </summary>
    [Serializable]
    public abstract class ConfigurationItem : ConfigurationBase
    {
        private DateTime dateChanged;
        private ConfigurationSettingItems configurationSettings;

        protected ConfigurationItem()
        {
            // The collection gets this item as its owner before any subclass constructor body
            // runs, so subclasses can register setting types in their own constructors.
            this.configurationSettings = new ConfigurationSettingItems(this);
        }

        [XmlIgnore]
        [Browsable(false)]
        public DateTime DateChanged
        {
            get { return this.dateChanged; }
            set { this.dateChanged = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public ConfigurationSettingItems ConfigurationSettings
        {
            get { return this.configurationSettings; }
            set { this.configurationSettings = value; }
        }

        protected internal abstract void Save();

        protected internal abstract void Delete();
    }
}
