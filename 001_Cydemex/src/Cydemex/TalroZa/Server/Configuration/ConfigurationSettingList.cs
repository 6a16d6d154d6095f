using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Server.Configuration
{
    /// <summary>
    /// Indicates a generic list for ConfigurationSettings.
    /// </summary>
    [Serializable]
    public abstract class ConfigurationSettingList<T> : List<T>, IConfigurationSetting
        where T : IConfigurationSetting

    {
        /// <summary>
        /// The list carries its own ID, change date and owning item next to its elements.
        /// </summary>
        private Guid m_id;
        private DateTime m_DateChanged;
        private ConfigurationItem m_configurationItem;

        /// <summary>
        /// Each concrete list supplies its own class identity, which is hidden from the grid and
        /// from XML.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [XmlIgnore]
        public abstract Guid ClassID
        {
            get;
        }

        public ConfigurationSettingList()
        {
        }

        /// <summary>
        /// The owner is assigned before any item is added, so each item added later picks it up.
        /// </summary>
        public ConfigurationSettingList(ConfigurationItem item)
        {
            this.ConfigurationItem = item;
        }

        /// <summary>
        /// Items given to this constructor go through List&lt;T&gt;'s constructor and skip the new
        /// Add. They do not get ConfigurationItem set.
        /// </summary>
        public ConfigurationSettingList(ConfigurationItem item, IEnumerable<T> collection)
            : base(collection)
        {
            this.ConfigurationItem = item;
        }

        #region IConfigurationSetting Members

        /// <summary>
        /// Gets the unique iD to a configuration instance.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public Guid ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        [XmlIgnore, Browsable(false)]
        public virtual string ClassName
        {
            get
            {
                return this.GetType().Name;
            }
        }

        ///<summary>
        /// Indicates the data set was last changed in database context.
        /// </summary>        
        [Browsable(false)]
        [XmlIgnore]
        public DateTime DateChanged
        {
            get { return m_DateChanged; }
            set { m_DateChanged = value; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public ConfigurationItem ConfigurationItem
        {
            get { return m_configurationItem; }
            set { m_configurationItem = value; }
        }

        #endregion

        /// <summary>
        /// Adds a setting to the list.
        /// </summary>
        /// <param name="setting"></param>
        public new void Add(T setting)
        {
            // Sets the owning item on the setting before it joins the list, replacing any owner it
            // had.
            setting.ConfigurationItem = this.ConfigurationItem;
            base.Add(setting);
        }

        /// <summary>
        /// Adds a range of settings to the list.
        /// </summary>
        /// <param name="settings"></param>
        public new void AddRange(IEnumerable<T> settings)
        {
            foreach (var setting in settings)
            {
                // Items go through Add one at a time so each one gets the owner. A null sequence
                // throws before anything is added.
                Add(setting);
            }
        }
    }
}
