/*
 * Runs named work items on shared thread pools, one pool per key built from the subclass's queue
 * type and optional key part, created on first use and kept in a static dictionary. Start queues a
 * task once, and internalwork on the pool thread moves it through the started, running and
 * completed flags, read and written under the global lock from Locking. While the target runs, the
 * task is recorded per thread in CurrentAsyncTask and the global lock is blacklisted on that
 * thread. The work therefore can neither create another task nor take the global lock.
 */
using System;
using System.Collections.Generic;
using Cydemex.TalroZa.Tools.Settings;
using Cydemex.TalroZa.Server.Tools.Common;
using System.Threading;

namespace Cydemex.TalroZa.Common.Threading
{
	public abstract class AsyncTaskBase
	{
		public enum QueueType
		{
			MemoryIntensive,
			SQLIntensiveNotMemoryIntensive,
			WindowOperation,
			SystemTask
		}

		//Stupid delegate only to fix language support.
		//In Visual Basic 2008 you don't have function delegates (combination of lambda functions and delegates), and can't force the implementationtype for the delegates.
		//Therefor I need the following delegates to make interop between C# 2.0 and Vb2008 better.
		public delegate void OnTaskCompletedDelegate(ThreadPoolManager.Task t, Exception e);
		public delegate void OnTaskStartDelegate();

		protected string m_Description;
		/// <summary>
		/// Medium unless the constructor taking a log level replaces it; passed to the pool on each
		/// Start.
		/// </summary>
		protected TaskInformationLogLevel m_LogLevel = TaskInformationLogLevel.medium;

		protected bool m_isRunning;
		protected bool m_IsCompleted;
		protected bool m_IsStarted;
		/// <summary>
		/// Set by internalwork when the target throws or its thread is aborted; read through Error.
		/// </summary>
		protected AsyncTaskException m_error;

		/// <summary>
		/// Pool work item created by the last Start; Abort, Join and TaskUniqueID all go through
		/// it.
		/// </summary>
		protected ThreadPoolManager.Task m_Task;
		[NonSerialized]
		readonly OnTaskStartDelegate m_Targetdelegate;

		[NonSerialized]
		readonly OnTaskCompletedDelegate m_Callbackdelegate;

		[NonSerialized]
		protected ThreadPoolManager.TaskCostDelegate m_costdelegate;

		/// <summary>
		/// Supplies the first part of the pool key in GetThreadPoolManager.
		/// </summary>
		protected abstract QueueType GetQueue();

		readonly object m_CurrentProgressTextSynchronization = new object();

		private string m_CurrentProgressText = string.Empty;

		private String m_Name;

		public String Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		/// <summary>
		/// 50 IIS-trådar som mest
		/// </summary>
		protected virtual int GetNumberOfThreads()
		{
			return 50;
		}

		/// <summary>
		/// Optional suffix of the pool key; empty means all tasks of one queue type share a single
		/// pool.
		/// </summary>
		protected virtual string QueueKeyPart
		{
			get { return string.Empty; }
		}

		protected ThreadPoolManager GetThreadPoolManager()
		{
			string key = null;

			// For example, WindowOperation with key part ConnectionBoundedTask@<guid> gives
			// WindowOperation.ConnectionBoundedTask@<guid>, while an empty key part gives just
			// WindowOperation.
			if (!string.IsNullOrEmpty(QueueKeyPart))
			{
				key = string.Format("{0}.{1}", GetQueue().ToString(), QueueKeyPart);
			}
			else
			{
				key = GetQueue().ToString();
			}

			using (new Locking.GlobalAbortableLockScope()) //Redundans, men för att vara helt säker
			{
				// The thread count is read only when a key is first seen, so a later task with the
				// same key but a different GetNumberOfThreads reuses the existing pool and its
				// size.
				if (!s_ThreadPools.ContainsKey(key))
				{
					s_ThreadPools.Add(key, new ThreadPoolManager(key, GetNumberOfThreads(), s_cs));
				}
				return s_ThreadPools[key];
			}
		}

		/// <summary>
		/// Throws when called on a thread whose CurrentAsyncTask is set, that is, from inside a
		/// running task's work; the cost delegate is required, while Name and Description are not
		/// checked.
		/// </summary>
		protected AsyncTaskBase(String Name, string Description, ThreadPoolManager.TaskCostDelegate costdelegate)
		{
			if (CurrentAsyncTask != null)
			{
				throw new AsyncTaskException("Det går inte att skapa/starta ett AsyncTask från ett annat AsyncTask");
			}

			if (costdelegate == null)
			{
				throw new Exception("En kostnad måste anges för arbetet som ska utföras");
			}
			m_costdelegate = costdelegate;
			this.Name = Name;
			m_Description = Description;
		}

		public AsyncTaskBase(String Name, string Description, OnTaskStartDelegate targetdelegate, ThreadPoolManager.TaskCostDelegate costdelegate, TaskInformationLogLevel logLevel)
			: this(Name, Description, targetdelegate, null, costdelegate)
		{
			m_LogLevel = logLevel;
		}

		public AsyncTaskBase(String Name, string Description, OnTaskStartDelegate targetdelegate, OnTaskCompletedDelegate callbackdelegate, ThreadPoolManager.TaskCostDelegate costdelegate)
			: this(Name, Description, costdelegate)
		{
			if (targetdelegate == null)
			{
				throw new NullReferenceException("delegate för asynkrona task måste anges. Är null för tillfället");
			}
			m_Targetdelegate = targetdelegate;
			m_Callbackdelegate = callbackdelegate;
		}

		public AsyncTaskBase(String Name, string Description, OnTaskStartDelegate targetdelegate, ThreadPoolManager.TaskCostDelegate costdelegate)
			: this(Name, Description, targetdelegate, null, costdelegate)
		{
		}

		public bool IsCompleted
		{
			get
			{
				using (new Locking.GlobalAbortableLockScope())
				{
					return m_IsCompleted;
				}
			}
		}

		public bool IsRunning
		{
			get
			{
				using (new Locking.GlobalAbortableLockScope())
				{
					return m_isRunning;
				}
			}
		}

		public bool IsStarted
		{
			get
			{
				using (new Locking.GlobalAbortableLockScope())
				{
					return m_IsStarted;
				}
			}
		}

		/// <summary>
		/// Checked in the order completed, running, started, each under its own lock; a task that
		/// has never been started matches none and keeps the initial Completed value.
		/// </summary>
		public AsyncTaskStatus Status
		{
			get
			{
				AsyncTaskStatus ret = AsyncTaskStatus.Completed;

				if (IsCompleted)
				{
					ret = AsyncTaskStatus.Completed;
				}
				else if (IsRunning)
				{
					ret = AsyncTaskStatus.Running;
				}
				else if (IsStarted)
				{
					ret = AsyncTaskStatus.Queued;
				}
				return ret;
			}
		}

		public AsyncTaskException Error
		{
			get
			{
				using (new Locking.GlobalAbortableLockScope())
				{
					return m_error;
				}
			}
		}

		/// <summary>
		/// If the pool's Abort returns false for a started task, the task is marked completed and
		/// not running here; otherwise the flags are left as they are.
		/// </summary>
		public void Abort()
		{
			using (new Locking.GlobalAbortableLockScope())
			{
				if (m_IsStarted && !m_Task.Abort())
				{
					m_isRunning = false;
					m_IsCompleted = true;
				}
			}
		}

		/// <summary>
		/// m_Task is copied under the global lock and joined outside it, so the lock is not held
		/// while waiting; a task that is not started, including one already finished, returns true
		/// at once.
		/// </summary>
		public bool Join()
		{
			ThreadPoolManager.Task WorkItem = null;
			using (new Locking.GlobalAbortableLockScope())
			{
				if (IsStarted && m_Task != null)
				{
					WorkItem = m_Task;
				}
			}
			if (WorkItem != null)
			{
				WorkItem.Join();
			}
			return true;
		}

		/// <summary>
		/// Returns the pool task's result for the timeout, or true when there is nothing started to
		/// wait for.
		/// </summary>
		public bool Join(int millisecondsTimeout)
		{
			ThreadPoolManager.Task WorkItem = null;
			using (new Locking.GlobalAbortableLockScope())
			{
				if (IsStarted && m_Task != null)
				{
					WorkItem = m_Task;
				}
			}
			if (WorkItem != null)
			{
				return WorkItem.Join(millisecondsTimeout);
			}
			else
			{
				return true;
			}
		}

		private void internalwork()
		{
			// The inner catch also sees a ThreadAbortException, but the runtime raises it again
			// when that catch ends. The middle handler therefore replaces m_error with an
			// AsyncTaskAbortException and calls ResetAbort, so the thread continues past the
			// finally block to the rethrow of m_error.
			try
			{
				try
				{
					try
					{
						// Flags and CurrentAsyncTask are set before the blacklist scope opens,
						// since taking the global lock is refused once it is active.
						using (new Locking.GlobalAbortableLockScope())
						{
							m_isRunning = true;
							CurrentAsyncTask = this;
						}
						//Ensure that this code is run in a synchronous way, or we will get a deadlock.
						using (new Locking.BlackListGlobalLockAcquiringScope())
						{
							m_Targetdelegate();
						}
					}
					catch (Exception ex)
					{
						m_error = new AsyncTaskException(ex.Message, ex);
					}
				}
				catch (ThreadAbortException ex)
				{
					Thread.ResetAbort();
					m_error = new AsyncTaskAbortException(ex.Message, ex);
				}
			}
			finally
			{
				// Reset in every outcome; m_IsStarted returns to false, so a finished task can be
				// started again and IsStarted means queued or running.
				using (new Locking.GlobalAbortableLockScope())
				{
					m_IsStarted = false;
					m_isRunning = false;
					m_IsCompleted = true;
					CurrentAsyncTask = null;
				}
				if (m_Callbackdelegate != null)
				{
					m_Callbackdelegate(m_Task, m_error);
				}
			}
			if (m_error != null)
			{
				throw m_error;
			}
		}

		public virtual Guid Start()
		{
			// The unlocked check is only a shortcut; the check repeated under the lock decides
			// whether to queue.
			if (!m_IsStarted)
			{
				using (new Locking.GlobalAbortableLockScope())
				{
					// A caller that waited here for another Start finds the task started and queues nothing.
					if (!m_IsStarted)
					{
						m_IsStarted = true;
						m_Task = GetThreadPoolManager().RunWorkNoBlocking(this.Name, this.m_Description, internalwork, m_costdelegate, m_LogLevel);
					}
				}
			}
			return m_Task.UniqueID;
		}

		//Available for all users, since it enforce the cancellation of work that "may" have been accessed by the user
		public static void AbortTasks(IEnumerable<Guid> m_SessionDependentBackgroundWork)
		{
			// Passes the same ID list to every pool created so far, while holding the global lock.
			using (new Locking.GlobalAbortableLockScope())
			{
				foreach (ThreadPoolManager item in s_ThreadPools.Values)
				{
					item.AbortWork(m_SessionDependentBackgroundWork);
				}
			}
		}

		public Guid TaskUniqueID
		{
			get { return m_Task.UniqueID; }
		}

		/// <summary>
		/// Backed by a thread-static field, so it names only the task running on the calling
		/// thread.
		/// </summary>
		public static AsyncTaskBase CurrentAsyncTask {
			get { return s_CurrentAsyncTask; }
			protected set { s_CurrentAsyncTask = value; }
		}

		/// <summary>
		/// Guarded by its own lock object rather than the global lock, so the work delegate can
		/// update it while the blacklist is active.
		/// </summary>
		public string ProgressText {
			get {
				string ret;
				lock (m_CurrentProgressTextSynchronization) {
					ret = m_CurrentProgressText;
				}
				return ret;
			}
			set {
				lock (m_CurrentProgressTextSynchronization) {
					m_CurrentProgressText = value;
				}
			}
		}

		#region "Statiska fält"

		//A distinct threadpool in each app-domain
		static readonly Dictionary<string, ThreadPoolManager> s_ThreadPools = new Dictionary<string, ThreadPoolManager>();

		//Since we do not have a session depended on this object,
		//this is safe to put as a static.
		[System.ThreadStatic()]
		private static AsyncTaskBase s_CurrentAsyncTask = null;

		//En speciell kopia för att snabba upp processen

		private static ThreadPoolManager.CultureSetting s_cs = null;
		#endregion

		/// <summary>
		/// Captures the current and UI culture of the thread that first touches the type and hands
		/// that setting to every pool created.
		/// </summary>
		static AsyncTaskBase()
		{
			s_cs = new ThreadPoolManager.CultureSetting(Thread.CurrentThread.CurrentCulture, Thread.CurrentThread.CurrentUICulture);
		}
	}
}
