namespace Cydemex.TalroZa.Server.Tools.Common
{
	/// <summary>
	/// How much a background task writes to the event log; a message is written when the task's
	/// level is at or above the message's level.
	/// </summary>
	public enum TaskInformationLogLevel
	{
		low,
		medium,
		high
	}
}
