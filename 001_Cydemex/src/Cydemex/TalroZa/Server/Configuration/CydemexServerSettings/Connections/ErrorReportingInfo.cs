/*
 * Carries the three values that decide error reporting for a connection: the customer ID from
 * CustomerSettings and the two flags from ConnectionSettings. Values are ordered by that ID.
 */
using System;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    /// <summary>
    /// Provide objects that can be used to view an existing configuration of connection arguments.
    /// </summary>
    [Serializable]
    public struct ErrorReportingInfo
    {
        public string CustomerID;
        public bool ReportErrorToCydemex;
        public bool CydemexTester;

        public ErrorReportingInfo(ConnectionSettings settings, CustomerSettings customerSettings)
        {
            this.CustomerID = customerSettings.CustomerID;
            this.ReportErrorToCydemex = settings.ReportErrorToCydemex;
            this.CydemexTester = settings.CydemexTester;
        }

        /// <summary>
        /// Case-insensitive under the current culture. A default struct has a null CustomerID,
        /// which sorts before any string, and two nulls compare as 0.
        /// </summary>
        public static int CompareInfo(ErrorReportingInfo x, ErrorReportingInfo y)
        {
            return string.Compare(x.CustomerID, y.CustomerID, true);
        }

        /// <summary>
        /// Returns null for a default-constructed value.
        /// </summary>
        public override string ToString()
        {
            return this.CustomerID;
        }
    }
}
