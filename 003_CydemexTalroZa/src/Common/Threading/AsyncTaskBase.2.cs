/*
 * Adds a typed argument and a typed result to the base task. Start(argument) queues a bound
 * wrapper on the pool the base class picks, and internalwork runs the target delegate on a pool
 * thread and records any failure. It then resets the state flags under the global lock and hands
 * the result and error to the optional callback. These tasks reuse the base class's flags, m_Task,
 * m_error and CurrentAsyncTask, but keep their own target and callback delegates, so the base
 * class's parameterless target stays unset.
 */
using System;
using System.Threading;

namespace Cydemex.TalroZa.Common.Threading
{
	public abstract class AsyncTaskBase<RESULT, ARGUMENT> : AsyncTaskBase
	{
		public delegate void OnTaskCompletedDelegate<T>(ThreadPoolManager.Task task, T result, Exception e);
		public delegate T OnTaskStartDelegate<T, S>(S argument);
		//Private delegate helt begravt i klassen, så att visual basic users inte ska hantera detta (Dom har en simpel funktion)

		private delegate void InternalWorkDelegate(ARGUMENT argument);

		[NonSerialized]
		readonly OnTaskStartDelegate<RESULT, ARGUMENT> m_Targetdelegate;
		[NonSerialized]
		readonly OnTaskCompletedDelegate<RESULT> m_Callbackdelegate;

		/// <summary>
		/// Only the target is required; a null callback is allowed, and then the computed result is
		/// not kept anywhere.
		/// </summary>
		public AsyncTaskBase(String Name, string Description, OnTaskStartDelegate<RESULT, ARGUMENT> targetdelegate, OnTaskCompletedDelegate<RESULT> callbackdelegate, ThreadPoolManager.TaskCostDelegate costdelegate):
			base(Name, Description, costdelegate)
		{
			if (targetdelegate == null)
			{
				throw new NullReferenceException("delegate för asynkrona task måste anges. Är null för tillfället");
			}
			m_Targetdelegate = targetdelegate;
			m_Callbackdelegate = callbackdelegate;
		}

		public AsyncTaskBase(String Name, string Description, OnTaskStartDelegate<RESULT, ARGUMENT> targetdelegate, ThreadPoolManager.TaskCostDelegate costdelegate):
			this(Name, Description, targetdelegate, null, costdelegate)
		{
		}

		private void internalwork(ARGUMENT startArgument)
		{
			// Stays default(RESULT) if the target throws or the thread is aborted, and that
			// default is what the callback then receives.
			RESULT Result = default(RESULT);
			try
			{
				// Same error handling as the base class's internalwork: an abort is cancelled and
				// recorded as an AsyncTaskAbortException, and any other failure is recorded as an
				// AsyncTaskException.
				try
				{
					try
					{
						using (new Locking.GlobalAbortableLockScope())
						{
							m_isRunning = true;
							AsyncTaskBase.CurrentAsyncTask = this;
						}
						//Ensure that this code is run in a synchronous way, or we will get a deadlock.
						using (new Locking.BlackListGlobalLockAcquiringScope())
						{
							// Runs with the blacklist raised, so anything in the target that takes
							// GlobalAbortableLockScope on this thread throws instead of waiting on
							// the lock.
							Result = m_Targetdelegate(startArgument);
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
				using (new Locking.GlobalAbortableLockScope())
				{
					m_IsStarted = false;
					m_isRunning = false;
					m_IsCompleted = true;
					AsyncTaskBase.CurrentAsyncTask = null;
				}
				// The callback runs after the flags are reset and outside both scopes, so it may
				// read the task's state through the locked properties.
				if (m_Callbackdelegate != null)
				{
					m_Callbackdelegate(m_Task, Result, m_error);
				}
			}
			// The error is rethrown on the pool thread after the callback has already received it.
			if (m_error != null)
			{
				throw m_error;
			}
		}

		public override Guid Start()
		{
			// The parameterless Start inherited from the base class queues the work with
			// default(ARGUMENT).
			return Start(default(ARGUMENT));
		}

		public Guid Start(ARGUMENT StartArgument)
		{
			if (!m_IsStarted)
			{
				using (new Locking.GlobalAbortableLockScope())
				{
					// A caller that waited here for another Start finds the task started and queues nothing.
					if (!m_IsStarted)
					{
						m_IsStarted = true;
						StartArgumentGeneratedAnonymousMethodHolderClass wrapper = new StartArgumentGeneratedAnonymousMethodHolderClass(StartArgument, new InternalWorkDelegate(internalwork));
						m_Task = GetThreadPoolManager().RunWorkNoBlocking(this.Name, this.m_Description, wrapper.callbackFunction, m_costdelegate, m_LogLevel);
					}
				}
			}
			// While the task is queued or running, later calls queue nothing and return the ID of
			// the pool task already created.
			return m_Task.UniqueID;
		}

		/// <summary>
		/// Binds the start argument to internalwork so the work can be queued as a parameterless
		/// method, the same shape the base class hands to RunWorkNoBlocking.
		/// </summary>
		private class StartArgumentGeneratedAnonymousMethodHolderClass
		{
			private ARGUMENT m_startArgument;
			private InternalWorkDelegate m_WorkToDo;

			public StartArgumentGeneratedAnonymousMethodHolderClass(ARGUMENT StartArgument, InternalWorkDelegate InternalWorkDelegate)
			{
				m_startArgument = StartArgument;
				m_WorkToDo = InternalWorkDelegate;
			}

			public void callbackFunction()
			{
				m_WorkToDo(m_startArgument);
			}
		}
	}
}
