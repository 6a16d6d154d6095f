/*
 * Rebuilds configuration settings from stored records and gives each one a fixed class GUID, its
 * runtime class name, a change date and a link to the ConfigurationItem that owns it. LoadSetting
 * deserializes the record's ClassContext into the requested type. It then copies the record's ID
 * and change date onto the new object. Any failure along the way is rethrown as a
 * ConfigurationException.
 */
namespace Cydemex.TalroZa.Server.Configuration
{
    #region Usings
    using System;
    using System.Collections.Generic;

    using System.Xml.Serialization;
    using Cydemex.TalroZa.Server.Configuration.Utilities;
    using System.ComponentModel;
    using Cydemex.TalroZa.Server.Configuration.Data.Model;

    #endregion

    [System.Serializable()]
    public abstract class ConfigurationItemSetting : ConfigurationBase, IConfigurationSetting
    {
        #region Fields

        private DateTime dateChangedField;

        #endregion

        #region Properties

        /// <summary>
        /// Each concrete subclass returns one constant GUID here, and XmlIgnore keeps it out of the
        /// serialized XML.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public abstract Guid ClassID { get; }

        [XmlIgnore]
        [Browsable(false)]
        public virtual string ClassName
        {
            // GetType gives the runtime type, so an AuthenticationSettings instance reports
            // "AuthenticationSettings" with no namespace.
            get { return this.GetType().Name; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public DateTime DateChanged
        {
            get { return this.dateChangedField; }
            set { this.dateChangedField = value; }
        }

        /// <summary>
        /// Back reference to the owning item; the public property is XmlIgnore, so it is never
        /// written with the setting.
        /// </summary>
        private ConfigurationItem parent;

        [XmlIgnore]
        [Browsable(false)]
        public ConfigurationItem ConfigurationItem
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        #endregion

        /// <summary>
        /// If the deserialized object does not implement IConfigurationSetting, the `as` cast
        /// yields null and setting ID throws; the catch below then wraps that too.
        /// </summary>
        internal static IConfigurationSetting LoadSetting(ConfigurationsSettings setting, Type fullType)
        {
            try
            {
                Cydemex.TalroZa.Server.Configuration.IConfigurationSetting newItem
                    = Cydemex.TalroZa.Server.Configuration.Utilities.SerializeUtilities
                    .DeSerialize(setting.ClassContext, fullType) as Cydemex.TalroZa.Server.Configuration.IConfigurationSetting;

                newItem.ID = setting.ID;
                // A stored null date becomes DateTime.MinValue.
                newItem.DateChanged = setting.DateChanged.GetValueOrDefault();
                return newItem;
            }
            catch (Exception ex)
            {
                // The message names the stored class name, class ID, record ID and target type,
                // and the original exception is kept as the inner exception.
                throw new ConfigurationException(string.Format("Det gick inte att deserializera classen {0} (ClassID: {1}, ID {2}) till en {3} instans.",
                        setting.ClassName,
                        setting.ClassID,
                        setting.ID,
                        fullType.FullName
                        ), ex);
            }
        }

    }

    
}
