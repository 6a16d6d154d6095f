namespace Cydemex.TalroZa.Server.Configuration
{
    #region Usings

    using System;

    using System.Xml;
    using System.Xml.Serialization;
    using System.ComponentModel;

    #endregion

    /// <summary>
    /// Defines the core that all configuration related classes must
    /// implement.
    /// </summary>
    [Serializable()]
    public abstract class ConfigurationBase
    {
        #region Properties

        /// <summary>
        /// Excluded from XML; LoadSetting fills it from the stored setting record.
        /// </summary>
        private Guid idField;

        [XmlIgnore]
        [Browsable(false)]
        public Guid ID 
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a string representation of the object's values.
        /// </summary>
        public virtual string ToSummaryText()
        {
            return string.Empty;
        }

        /// <summary>
        /// Default reports the element as not handled.
        /// </summary>
        internal virtual bool SerializerHandleUnknownElement(XmlElement element)
        {
            return false;
        }

        #endregion

    }
}
