/*
 * Concrete connection-bound task with no overrides, so it runs in the connection's WindowOperation
 * pool with the base class's thread counts.
 */
namespace Cydemex.TalroZa.Common.Threading {
	public class ForegroundTask : ConnectionBoundedAsyncTaskBase {

		public ForegroundTask(string Name, Cydemex.TalroZa.Tools.Settings.EnumAktivtSystem AktivtSystem, System.Guid ConnectionGuid, string MetaData, OnTaskStartDelegate targetdelegate, ThreadPoolManager.TaskCostDelegate costdelegate):
			this(Name, AktivtSystem, ConnectionGuid, MetaData, targetdelegate, null, costdelegate) {
		}

		/// <summary>
		/// A null callback is allowed; the target and cost delegate are checked by AsyncTaskBase.
		/// </summary>
		public ForegroundTask(string Name, Cydemex.TalroZa.Tools.Settings.EnumAktivtSystem AktivtSystem, System.Guid ConnectionGuid, string MetaData, OnTaskStartDelegate targetdelegate, OnTaskCompletedDelegate callbackdelegate, ThreadPoolManager.TaskCostDelegate costdelegate):
			base(Name, AktivtSystem, ConnectionGuid, MetaData, targetdelegate, callbackdelegate, costdelegate) {
			m_AktivtSystem = AktivtSystem;
			m_ConnectionGuid = ConnectionGuid;
		}
	}
}
