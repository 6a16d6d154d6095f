/*
 * Plain holder of an alias's connection and reporting values, all kept as public strings.
 */
using System;

namespace Cydemex.TalroZa.Server.Configuration.ServerMonitor
{
    public class TAliasInfo
    {
        public String Name;
        public String AliasID;
        
        /// <summary>
        /// Serializers that honour this attribute accept older data without Guid and leave it null.
        /// </summary>
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        public String Guid;
        public String ServerName;
        public String DatabaseName;
        public String UserName;
        public String Password;
        public String CydemexTester;
        public String ObjectTimer;
        public String ReportErrorToCydemex;
        public String KundNummer;
    }
}
