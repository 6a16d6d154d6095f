using System;

namespace Cydemex.TalroZa.Common.Threading
{
	public enum AsyncTaskStatus
	{
		Completed,
		Running,
		Queued
	}

	/// <summary>
	/// Wraps what a task body threw.
	/// </summary>
	[Serializable]
	public class AsyncTaskException : Exception
	{
		public AsyncTaskException(string message) : base(message) { }

		public AsyncTaskException(string message, Exception innerException) : base(message, innerException) { }
	}

	/// <summary>
	/// The task body was aborted.
	/// </summary>
	[Serializable]
	public class AsyncTaskAbortException : AsyncTaskException
	{
		public AsyncTaskAbortException(string message, Exception innerException) : base(message, innerException) { }
	}
}
