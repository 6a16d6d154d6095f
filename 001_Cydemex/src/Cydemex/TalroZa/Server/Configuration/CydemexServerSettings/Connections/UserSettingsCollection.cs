/*
 * A serializable list of UserSettings built on ConfigurationSettingList. One constructor passes a
 * ConfigurationItem to the base list, and a fixed ClassGuid is reported as the list's ClassID.
 */
using System;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable]
    public class UserSettingsCollection : ConfigurationSettingList<UserSettings>
    {
		
		#region Constructors

		public UserSettingsCollection() 
		{
		}
				
		public UserSettingsCollection(ConfigurationItem item)
			: base(item)
		{ 
		}

        internal static Guid ClassGuid = new Guid("{709AA4D8-60B0-4ADC-B83B-74F1833DA43C}");


        #endregion

        #region ConfigurationItemSetting Members

        public override Guid ClassID
        {
            get { return ClassGuid; }
        }

        #endregion
    }
}
