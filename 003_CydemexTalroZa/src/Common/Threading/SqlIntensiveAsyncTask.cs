/*
 * Connection-bound task for SQL-heavy work. It keeps the connection GUID in its key but uses the
 * SQLIntensiveNotMemoryIntensive queue, so each connection also gets a pool separate from its
 * window-operation pool.
 */
using Cydemex.TalroZa.Tools.Settings;

namespace Cydemex.TalroZa.Common.Threading
{
	public class SqlIntensiveAsyncTask : ConnectionBoundedAsyncTaskBase
	{
		public SqlIntensiveAsyncTask(string Name, EnumAktivtSystem AktivtSystem, System.Guid ConnectionGuid, string MetaData, OnTaskStartDelegate targetdelegate, ThreadPoolManager.TaskCostDelegate costdelegate) :
			this(Name, AktivtSystem, ConnectionGuid, MetaData, targetdelegate, null, costdelegate)
		{
		}

		public SqlIntensiveAsyncTask(string Name, EnumAktivtSystem AktivtSystem, System.Guid ConnectionGuid, string MetaData, OnTaskStartDelegate targetdelegate, OnTaskCompletedDelegate callbackdelegate, ThreadPoolManager.TaskCostDelegate costdelegate) :
			base(Name, AktivtSystem, ConnectionGuid, MetaData, targetdelegate, callbackdelegate, costdelegate)
		{
		}

		/// <summary>
		/// 20 threads per connection pool, or 2 on the Test system; read only when the pool is
		/// first created.
		/// </summary>
		protected override int GetNumberOfThreads()
		{
			if (m_AktivtSystem != EnumAktivtSystem.Test)
			{
				return 20;
			}
			return 2;
		}

		protected override QueueType GetQueue()
		{
			return QueueType.SQLIntensiveNotMemoryIntensive;
		}

		protected override string QueueKeyPart
		{
			// The prefix differs from the base key part, so the same GUID yields a distinct pool
			// key.
			get { return string.Format("SQLIntensive@{0}", m_ConnectionGuid.ToString()); }
		}
	}
}
