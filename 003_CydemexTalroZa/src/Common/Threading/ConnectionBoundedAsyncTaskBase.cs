/*
 * Base for tasks tied to one connection: each connection GUID gets its own WindowOperation pool,
 * whose size depends on the active system.
 */
using System;
using Cydemex.TalroZa.Tools.Settings;

namespace Cydemex.TalroZa.Common.Threading
{
	public abstract class ConnectionBoundedAsyncTaskBase : AsyncTaskBase
	{
		protected EnumAktivtSystem m_AktivtSystem;
		/// <summary>
		/// Part of QueueKeyPart, so tasks built with the same GUID share one pool.
		/// </summary>
		protected Guid m_ConnectionGuid;

		public ConnectionBoundedAsyncTaskBase(string Name, EnumAktivtSystem AktivtSystem, Guid ConnectionGuid, string MetaData, OnTaskStartDelegate targetdelegate, ThreadPoolManager.TaskCostDelegate costdelegate):
			this(Name, AktivtSystem, ConnectionGuid, MetaData, targetdelegate, null, costdelegate)
		{
		}

		public ConnectionBoundedAsyncTaskBase(string Name, EnumAktivtSystem AktivtSystem, Guid ConnectionGuid, string MetaData, OnTaskStartDelegate targetdelegate, OnTaskCompletedDelegate callbackdelegate, ThreadPoolManager.TaskCostDelegate costdelegate):
			base(Name, MetaData, targetdelegate, callbackdelegate, costdelegate)
		{
			m_AktivtSystem = AktivtSystem;
			m_ConnectionGuid = ConnectionGuid;
		}

		/// <summary>
		/// Read only when the pool for this connection's key is first created: 10 threads, or 2
		/// when the active system is Test.
		/// </summary>
		protected override int GetNumberOfThreads()
		{
			if (m_AktivtSystem != EnumAktivtSystem.Test)
			{
				return 10;
			}
			return 2;
		}

		protected override QueueType GetQueue()
		{
			return QueueType.WindowOperation;
		}

		protected override string QueueKeyPart
		{
			// Guid.ToString() uses its default hyphenated format, so the full key reads
			// WindowOperation.ConnectionBoundedTask@ followed by that text.
			get { return string.Format("ConnectionBoundedTask@{0}", m_ConnectionGuid.ToString()); }
		}
	}
}
