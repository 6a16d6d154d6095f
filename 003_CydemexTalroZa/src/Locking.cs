/*
 * Scoped locking helpers used through using blocks. AbortableLockScope enters a Monitor and counts
 * nested scopes per thread, GlobalAbortableLockScope applies it to one static lock object, and
 * BlackListGlobalLockAcquiringScope forbids a thread from taking that global lock. Scopes must be
 * disposed in reverse order of creation, or Dispose throws.
 */
using System;

internal class Locking {
	public Locking() {
	}

	/// <summary>
	/// A thread-static depth counter. While it is above zero, constructing an AbortableLockScope
	/// that checks the blacklist, such as GlobalAbortableLockScope, on this thread throws.
	/// </summary>
	public class BlackListGlobalLockAcquiringScope : IDisposable {
		[ThreadStatic()]
		private static int BlackListedCount = 0;
		public static bool Blacklisted {
			get { return BlackListedCount > 0; }
		}
		int msTackDummy;

		public BlackListGlobalLockAcquiringScope() {
			// Stores the depth before the increment: an outer scope going 0 to 1 keeps 0, and an
			// inner one going 1 to 2 keeps 1. Disposing the outer first drops 2 to 1, which
			// differs from 0 and throws.
			msTackDummy = BlackListedCount++;
		}

		public void Dispose() {
			BlackListedCount -= 1;
			if (msTackDummy != BlackListedCount) {
				throw new Exception("Felaktig mängd dispose i BlackListGlobalLockAcquiringScopes");
			}
		}
	}

	public class AbortableLockScope : IDisposable {

		[ThreadStatic()]
		private static int m_Count = 0;

		public static bool HasLock {
			get { return m_Count > 0; }
		}

		private object m_SynchObject2;
		private int m_stackCounter;
		private bool m_AboutDisposed;

		public AbortableLockScope(object m_SynchObject): this(m_SynchObject, false) {
		}

		public AbortableLockScope(object m_SynchObject, bool CheckStaticLockBlackList) {
			if (CheckStaticLockBlackList && BlackListGlobalLockAcquiringScope.Blacklisted) {
				throw new Exception("Att ta det globala asynctask-låset kan resultera i bästa fall i seriella aynkrona uppgifter, i värsta fall deadlock.");
			}
			m_SynchObject2 = m_SynchObject;
			// Entering the monitor and counting inside a finally block keeps a thread abort from
			// landing between acquiring the lock and recording it.
			try { } finally {
				// mark the synchronization primitive as being in use immediately after being acquired.
				System.Threading.Monitor.Enter(m_SynchObject);
				// The count is thread-static and shared by scopes on every lock object, so nesting
				// across different locks must also unwind in order.
				m_stackCounter = m_Count += 1;
				if (m_Count <= 0) {
					throw new Exception("Omöjligt värde på AbortableLockScope.m_Count");
				}

				m_AboutDisposed = true;
			}
		}

		public void Dispose() {
			// The flag makes a second Dispose do nothing instead of exiting the monitor twice.
			if (m_AboutDisposed) {
				if (m_Count != m_stackCounter) {
					throw new Exception("Vitlistning har inte lika många scope som antalet dispose!");
				}
				m_Count -= 1;
				System.Threading.Monitor.Exit(m_SynchObject2);
				m_AboutDisposed = false;
				if (m_Count < 0) {
					//Detta bör inte inträffa!
					throw new Exception("Omöjligt (negativt) värde på AbortableLockScope.m_Count");
				}
			}
		}

	}

	public class GlobalAbortableLockScope : AbortableLockScope {
		private static object s_SynchObject = new object();

		/// <summary>
		/// Passes true so creation throws while the thread is blacklisted; a Monitor is reentrant,
		/// so nested global scopes on one thread do not block each other.
		/// </summary>
		public GlobalAbortableLockScope(): base(s_SynchObject, true) {
		}
	}
}
