using System;
using Cydemex.TalroZa.Server.Diagnostics;

namespace Cydemex.TalroZa.NLB
{
	/// <summary>
	/// A server in a NLB cluster
	/// </summary>
	public interface INLBServer
	{
		bool Active { get; }
	}

	public enum AffinityOption
	{
		NoAffinity,
		SessionAffinity
	}

	public partial class NLB<SESSIONKEY, NLBSERVERLISTENTRY>
	{
		/// <summary>
		/// How long a failing node is left out of the cluster
		/// </summary>
		public static readonly TimeSpan InvalidationTime = TimeSpan.FromMinutes(1);

		/// <summary>
		/// Leaves the node out until validateServers finds its time passed
		/// </summary>
		private void invalidateNode(NLBSERVERLISTENTRY server)
		{
			lock (myLockObject)
			{
				int nodeIndex = Array.IndexOf(myServerList, server);
				if (nodeIndex >= 0)
				{
					CydemexEventLog.EventLogWriteWarning(String.Format("Nod {0} tas ur lastbalanserings-klustret till {1}.", server.ToString(), DateTime.Now.Add(InvalidationTime)));
					InvalidatedServers[nodeIndex] = DateTime.Now.Add(InvalidationTime);
				}
			}
		}
	}
}
