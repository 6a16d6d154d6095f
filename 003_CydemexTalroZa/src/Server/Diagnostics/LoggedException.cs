/*
 * Exception base that writes its message and inner exception to the event log when constructed,
 * filtered by a shared severity mask.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cydemex.TalroZa.Server.Diagnostics
{
	[System.Serializable]
	public class LoggedException : ExceptionBase {
		/// <summary>
		/// Flag mask of enabled severities, shared by every instance; by default Information,
		/// Warning and Error are all logged.
		/// </summary>
		private static EventLogEntryType loggingSeverity 
			= EventLogEntryType.Information | EventLogEntryType.Warning | EventLogEntryType.Error;

		public static EventLogEntryType LoggingSeverity { get { return loggingSeverity; } set { loggingSeverity = value; } }

		private EventLogEntryType entryType;
		public EventLogEntryType EntryType { get { return entryType; } }

		public LoggedException(string message, System.Exception innerException, EventLogEntryType entryType)
			: base(message, innerException)
		{
			this.entryType = entryType;
			// Bitwise test: with the mask set to Error alone, an Information entry gives
			// Information & Error = 0 and is not written.
			if ((this.entryType & loggingSeverity) != 0)
				CydemexEventLog.EventLogWrite(message, entryType, this.InnerException, false);
		}

		public LoggedException(string message, EventLogEntryType entryType) : this(message, null, entryType)
		{
		}

		/// <summary>
		/// Deserialization calls only the base constructor, so no log entry is written.
		/// </summary>
		public LoggedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
