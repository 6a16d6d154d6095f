/*
 * Exception that, once constructed, is written to the event log at Information severity if that
 * severity is enabled.
 */
using System.Diagnostics;

namespace Cydemex.TalroZa.Server.Diagnostics
{
	public class InformationException : LoggedException
	{
		public InformationException(string message) : this(message, null)
		{
		}

		public InformationException(string message, System.Exception innerException)
			: base(message, innerException, EventLogEntryType.Information)
		{
		}
	}
}
