/*
 * Describes one user entry by name, SID, a one-character type and an identifier stored in the base
 * class's ID. The constructors chain down to the three-argument one, which sets Type to 'U'. The
 * shorter constructors generate a new Guid and default the name and SID to empty strings. Clone
 * and DeepCopy copy the identifier, name, SID and type.
 */
using System;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
	[Serializable]
    public class UserSettings : ConfigurationItemSetting
    {
        #region Fields

        private Guid _guid;
        private Guid _parentGuid ;
        private string _name;
        private string _sid;
        private char _type;

		#endregion

        #region Constructors
		public UserSettings()
			: this(string.Empty, string.Empty)
		{
		}

		public UserSettings(string name, string sid)
			: this(Guid.NewGuid(), name, sid)
		{
		}

		public UserSettings(Guid guid, string name, string sid)
		{
			this.Guid = guid;
			this._name = name;
			this._sid = sid;
			this._type = 'U';
		}

		#endregion

        #region Properties

        /// <summary>
        /// Reads and writes base.ID, so Guid and the inherited ID are the same value.
        /// </summary>
        public Guid Guid
        {
            get { return base.ID; }
            set { base.ID = value; }
        }

        /// <summary>
        /// XmlIgnore keeps this out of XML serialization, so after a load it is Guid.Empty until
        /// set in code.
        /// </summary>
        [XmlIgnore]
        public Guid ParentGuid
        {
            get { return _parentGuid; }
            set { _parentGuid = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Sid
        {
            get { return _sid; }
            set { _sid = value; }
        }

	    public Char Type
	    {
		    get { return _type;}
		    set { _type = value;}
	    }
		
		#endregion

        #region Methods


        public UserSettings Clone()
        {
            // The default constructor draws a fresh Guid, which is replaced on the next line, so
            // the clone carries the same identity as the original.
            UserSettings clone = new UserSettings();
            clone.Guid = this.Guid;
            clone.Name = this.Name;
            clone.Sid = this.Sid;
            clone.Type = this.Type;
            return clone;
        }

        public void DeepCopy(UserSettings settings)
        {
            this.Guid = settings.Guid;
            this.Name = settings.Name;
            this.Sid = settings.Sid;
            this.Type = settings.Type;
        }

        #endregion

        #region ConfigurationItemSetting Members

        internal static Guid ClassGuid = new Guid("{0FEF6CF1-A1C5-4666-A7A2-6642A6A9BAAB}");
        public override Guid ClassID
        {
            get { return ClassGuid; }
        }

        #endregion
    }
}
