/*
 * Holds two strings, Data and Log, as a plain serializable pair; the public parameterless
 * constructor lets XmlSerializer create it, and both values stay null until set.
 */
namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
    using System;
    using System.Xml.Serialization;
    [Serializable]
    public class AdministrationDatabaseFilesSettings
    {
        #region Properties

        private string dataField;

        public string Data 
        {
            get { return this.dataField; }
            set { this.dataField = value; }
        }

        private string logField;

        public string Log 
        {
            get { return this.logField; }
            set { this.logField = value; }
        }

        #endregion

        #region Constructor
        
        public AdministrationDatabaseFilesSettings()
		{
		}

        #endregion
    }
}
