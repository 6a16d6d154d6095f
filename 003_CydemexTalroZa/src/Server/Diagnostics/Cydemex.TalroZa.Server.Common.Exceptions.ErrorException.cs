/*
 * Exception type that passes its message, and an optional inner exception, to LoggedException with
 * EventLogEntryType.Error as the entry type.
 */
using System;
using System.Diagnostics;

namespace Cydemex.TalroZa.Server.Diagnostics
{
    public class ErrorException : LoggedException
    {
        public ErrorException(String message)
            : base(message, EventLogEntryType.Error)
        {
        }

        public ErrorException(String message, Exception innerException)
            : base(message, innerException, EventLogEntryType.Error)
        {
        }
    }
}
