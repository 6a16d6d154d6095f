/*
 * Writes entries to the "TalroZa Server" event log on the local machine under the "CydemexServer"
 * source. Every overload ends in the four-argument EventLogWrite, which appends each message in
 * the exception chain and, when asked, the outermost stack trace. The StackFrame overloads first
 * put the caller's location in front of the message through CydemexDebug.CreateMessage. Failures
 * while building or writing the entry are swallowed, so logging never throws to the caller.
 */
using System;
using System.Text;
using System.Diagnostics;

using Cydemex.TalroZa.Server.Common.Exceptions;

namespace Cydemex.TalroZa.Server.Diagnostics
{
    public static class CydemexEventLog
    {
        public static void EventLogWrite(
            string message, EventLogEntryType entryType, 
            Exception exception, bool appendStackTrace = false)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                string stackTrace = string.Empty;
                // The stack trace is read before the loop, because the loop moves exception down
                // to its innermost cause.
                if (appendStackTrace && null != exception)
                    stackTrace = exception.StackTrace;

                // Each message in the chain gets a "; " prefix, so message "M" with exception "A"
                // wrapping "B" gives "M; A; B".
                while (null != exception)
                {
                    sb.Append("; ");
                    sb.Append(exception.Message);
                    exception = exception.InnerException;
                }
                // The trace is appended directly after the last message, followed by a line break;
                // with no trace nothing is added.
                if (stackTrace != string.Empty)
                    sb.AppendLine(stackTrace);

                // Writing requires that the "CydemexServer" source already exists, or that the
                // process has the rights to create it.
                using (EventLog EL = new EventLog("TalroZa Server",
                    System.Environment.MachineName, "CydemexServer"))
                    EL.WriteEntry(message + sb.ToString(), entryType);
            }
            catch
            {
                // What can we do here?
            }
        }

        /// <summary>
        /// Writes with no exception and no stack trace.
        /// </summary>
        public static void EventLogWrite(string message, EventLogEntryType entryType)
        {
            EventLogWrite(message, entryType, null, false);
        }

        /// <summary>
        /// Same as EventLogWriteError, but also appends the outermost exception's stack trace.
        /// </summary>
        public static void EventLogWriteErrorWithCompleteStackTrace(
            string message, Exception exception)
        {
            EventLogWrite(message, EventLogEntryType.Error, exception, true);
        }

        public static void EventLogWriteError(string message, Exception exception)
        {
            EventLogWrite(message, EventLogEntryType.Error, exception, false);
        }

        public static void EventLogWriteError(string message)
        {
            EventLogWriteError(message, (Exception)null);
        }

        /// <summary>
        /// Puts the frame's type, file, line and method, as built by CydemexDebug.CreateMessage, in
        /// front of the message.
        /// </summary>
        public static void EventLogWriteError(string message, StackFrame stackFrame, Exception exception)
        {
            EventLogWriteError(CydemexDebug.CreateMessage (message, stackFrame), exception);
        }

        public static void EventLogWriteError(string message, StackFrame stackFrame)
        {
            EventLogWriteError(message, stackFrame, null);
        }
        public static void EventLogWriteWarning(string message, Exception exception)
        {
            EventLogWrite(message, EventLogEntryType.Warning, exception, false);
        }

        public static void EventLogWriteWarning(string message)
        {
            EventLogWriteWarning(message, (Exception)null);
        }

        public static void EventLogWriteWarning(string message, StackFrame stackFrame, Exception exception)
        {
            EventLogWriteWarning(CydemexDebug.CreateMessage(message, stackFrame), exception);
        }

        public static void EventLogWriteWarning(string message, StackFrame stackFrame)
        {
            EventLogWriteWarning(message, stackFrame, null);
        } 

        public static void EventLogWriteInformation(string message, Exception exception)
        {
            EventLogWrite(message, EventLogEntryType.Information, exception, false);
        }

        public static void EventLogWriteInformation(string message)
        {
            EventLogWriteInformation(message, (Exception)null);
        }


        public static void EventLogWriteInformation(string message, StackFrame stackFrame, Exception exception)
        {
            EventLogWriteInformation(CydemexDebug.CreateMessage (message, stackFrame), exception);
        }


        public static void EventLogWriteInformation(string message, StackFrame stackFrame)
        {
            EventLogWriteInformation(message, stackFrame, null);
        }
    }
}
