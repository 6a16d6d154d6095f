/*
 * Task types for the memory-intensive queue with an empty key part. Both the plain and the generic
 * BackgroundTask therefore land in the single pool keyed MemoryIntensive, sized by the base
 * class's default of 50 threads. The plain type runs a parameterless target, while the generic one
 * passes a typed argument and hands a typed result to its callback.
 */
using Cydemex.TalroZa.Server.Tools.Common;
namespace Cydemex.TalroZa.Common.Threading
{
    /// <summary>
    /// A long running background task that returns no result.
    /// </summary>
    public class BackgroundTask : AsyncTaskBase
    {
        protected override QueueType GetQueue()
        {
            return QueueType.MemoryIntensive;
        }

        /// <summary>
        /// Returning empty keeps the pool key to the queue name alone.
        /// </summary>
        protected override string QueueKeyPart
        {
            get { return string.Empty; }
        }

        public BackgroundTask(string Name, string Description, OnTaskStartDelegate targetdelegate, ThreadPoolManager.TaskCostDelegate costdelegate)
            : base(Name, Description, targetdelegate, costdelegate)
        {
        }

        /// <summary>
        /// Only this overload sets a log level; the others keep the base default of medium.
        /// </summary>
        public BackgroundTask(string Name, string Description, OnTaskStartDelegate targetdelegate, ThreadPoolManager.TaskCostDelegate costdelegate, TaskInformationLogLevel LogLevel)
            : base(Name, Description, targetdelegate, costdelegate, LogLevel)
        {
        }

        public BackgroundTask(string Name, string Description, OnTaskStartDelegate targetdelegate, OnTaskCompletedDelegate callbackdelegate, ThreadPoolManager.TaskCostDelegate costdelegate)
            : base(Name, Description, targetdelegate, callbackdelegate, costdelegate)
        {
        }
    }

    /// <summary>
    /// A long running background task that calculates a result of "RESULT".
    /// </summary>
    public class BackgroundTask<RESULT, ARGUMENT> : AsyncTaskBase<RESULT, ARGUMENT>
    {
        /// <summary>
        /// Same queue and key as the plain type, and the pool dictionary is static on
        /// AsyncTaskBase, so both types share one pool.
        /// </summary>
        protected override QueueType GetQueue()
        {
            return QueueType.MemoryIntensive;
        }

        protected override string QueueKeyPart
        {
            get { return string.Empty; }
        }

        public BackgroundTask(string Name, string Description, OnTaskStartDelegate<RESULT, ARGUMENT> targetdelegate, ThreadPoolManager.TaskCostDelegate costdelegate)
            : base(Name, Description, targetdelegate, costdelegate)
        {
        }

        public BackgroundTask(string Name, string Description, OnTaskStartDelegate<RESULT, ARGUMENT> targetdelegate, OnTaskCompletedDelegate<RESULT> callbackdelegate, ThreadPoolManager.TaskCostDelegate costdelegate)
            : base(Name, Description, targetdelegate, callbackdelegate, costdelegate)
        {
        }
    }
}
