/*
 * Task for system work on the SystemTask queue with an empty key part, so these tasks share one
 * pool of 5 threads; the only constructor requires a log level.
 */
using System;
using Cydemex.TalroZa.Server.Tools.Common;

namespace Cydemex.TalroZa.Common.Threading
{
	/// <summary>
	/// Special ThreadPoolPriority för system process
	/// </summary>
	public class SystemAsyncTask : AsyncTaskBase
	{
		protected override int GetNumberOfThreads()
		{
				return 5;
		}

		protected override QueueType GetQueue()
		{
			return QueueType.SystemTask;
		}

		public SystemAsyncTask(String Name, string Description, OnTaskStartDelegate targetdelegate, ThreadPoolManager.TaskCostDelegate costdelegate, TaskInformationLogLevel logLevel)
			: base(Name, Description, targetdelegate, costdelegate, logLevel)
		{
		}
	}
}
