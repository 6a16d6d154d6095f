/*
 * Flattens one connection and its customer into a single serializable row of public fields. The
 * constructor takes connection values from ConnectionSettings, including its Authentication and
 * RemotingSettings sub-objects, and takes the customer's identity from CustomerSettings.
 */
using System;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    /// <summary>
    /// Provide objects that can be used to create new connection rows.
    /// </summary>
    [Serializable]
    public class CustomerConnectionSettingsInfo 
    {        
        public Guid ConnectionGuid;
        public string Name;
        public string Description;
        public string Server;
        public string Database;
        public string User;
        public string Password;
        public string CydemexServerVersionName;
        public bool AutostartServerInstance;
        public string MachineName;
        public bool ReportErrorToCydemex;
        public bool CydemexTester;
        public bool RunScheduler;
        public Guid CustomerGuid;
        public string CustomerName;
        public string CustomerID;
        public string HostHeader;
        public string LogFilePath;
        public string INLFilePath;
        public string TFLFilePath;
        public string BFLFilePath;
        public string TalroZaStartupParameters;
        public bool CircumventIEBug;

				public RecruitSettings RecruitSettings;
				public TidterminalSettings TidterminalSettings;

        /// <summary>
        /// Leaves every field at its default: null strings, false flags and Guid.Empty. This is for
        /// callers that set the fields one by one.
        /// </summary>
        public CustomerConnectionSettingsInfo()
        {
        }

        /// <summary>
        /// Both arguments are dereferenced, so a null one throws NullReferenceException.
        /// Authentication and RemotingSettings are also read without any null check.
        /// </summary>
        public CustomerConnectionSettingsInfo(ConnectionSettings connectionSettings, CustomerSettings customerSettings)
        {
            this.ConnectionGuid = connectionSettings.Guid;
            this.Name = connectionSettings.Name;
            this.Description = connectionSettings.Description;
            this.Server = connectionSettings.Server;
            this.Database = connectionSettings.Database;
            // User and Password come from the nested Authentication object, not from
            // ConnectionSettings directly.
            this.User = connectionSettings.Authentication.User;
            this.Password = connectionSettings.Authentication.Password;
            // This value and the next two are read from the RemotingSettings object.
            this.CydemexServerVersionName = connectionSettings.RemotingSettings.CydemexServerVersionName;
            this.AutostartServerInstance = connectionSettings.RemotingSettings.AutostartServerInstance;
            this.MachineName = connectionSettings.RemotingSettings.MachineName;
            this.ReportErrorToCydemex = connectionSettings.ReportErrorToCydemex;
            this.CydemexTester = connectionSettings.CydemexTester;
            this.RunScheduler = connectionSettings.RunScheduler;
            // The four file paths are copied as strings; nothing here checks that they exist or
            // are well formed.
            this.LogFilePath = connectionSettings.LogFilePath;
            this.INLFilePath = connectionSettings.INLFilePath;
            this.BFLFilePath = connectionSettings.BFLFilePath;
            this.TFLFilePath = connectionSettings.TFLFilePath;
            this.TalroZaStartupParameters = connectionSettings.TalroZaStartupParameters;
            this.CircumventIEBug = connectionSettings.CircumventIEBug;
            // Only CustomerGuid, CustomerName and CustomerID come from customerSettings;
            // HostHeader below is still read from the connection.
            this.CustomerGuid = customerSettings.Guid;
            this.CustomerName = customerSettings.CustomerName;
            this.CustomerID = customerSettings.CustomerID;
            this.HostHeader = connectionSettings.HostHeader;
						this.RecruitSettings = connectionSettings.RecruitSettings;
						this.TidterminalSettings = connectionSettings.TidterminalSettings;
        }
    }
}
