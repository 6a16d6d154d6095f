using System;
using System.Collections.Generic;
using Cydemex.TalroZa.Server.Diagnostics;

namespace Cydemex.TalroZa.NLB
{
	/// <summary>
	/// Represents a NLB list
	/// </summary>
	public partial class NLB<SESSIONKEY, NLBSERVERLISTENTRY>
		where NLBSERVERLISTENTRY : INLBServer
	{
		/// <summary>
		/// A generic delegate for handling the creation of a proxy
		/// </summary>
		/// <typeparam name="PROXY"></typeparam>
		/// <param name="ConnectorSettings">The connector settings for the NLB element</param>
		/// <returns></returns>
		public delegate PROXY ProxyConnectorDelegate<PROXY>(NLBSERVERLISTENTRY ConnectorSettings);

		/// <summary>
		/// A lock object for synchronizing 
		/// </summary>
		private object myLockObject;

		/// <summary>
		/// The session affinity bindings
		/// </summary>
		private Dictionary<SESSIONKEY, NLBSERVERLISTENTRY> SessionAffinityBindings;

		/// <summary>
		/// A counter that holds the next server to use.
		/// This will server as the round-robin counter
		/// </summary>
		private int myCurrentServer;

		/// <summary>
		/// An array with all servers in the cluster.
		/// </summary>
		private NLBSERVERLISTENTRY[] myServerList;

		/// <summary>
		/// Flag indicating the supported affinity option
		/// </summary>
		private AffinityOption SupportedAffinity;

		/// <summary>
		/// Random generator
		/// </summary>
		private Random RandomNumberGenerator;

		/// <summary>
		/// Keeps track of the node and date of all invalidated nodes
		/// </summary>
		private Dictionary<int, DateTime> InvalidatedServers;

		/// <summary>
		/// Initializes a new instance of the NLB class
		/// </summary>
		/// <param name="affinityOption">The affinity option to use</param>
		/// <param name="servers"></param>
		public NLB(AffinityOption affinityOption, NLBSERVERLISTENTRY[] servers)
		{
			// All state is guarded by myLockObject. NEXT, validateServers and invalidateNode take
			// it reentrantly, so calling one from inside another does not deadlock.
			myLockObject = new object();
			SessionAffinityBindings = new Dictionary<SESSIONKEY, NLBSERVERLISTENTRY>();
			RandomNumberGenerator = new Random();
			InvalidatedServers = new Dictionary<int, DateTime>();

			if (servers == null || servers.Length < 1)
			{
				throw new Exception("Det går inte att koppla upp sig mot en fjärrserver då inga fjärrservrar finns angivna");
			}
			this.SupportedAffinity = affinityOption;
			// The array is kept by reference, not copied. InvalidatedServers keys and
			// myCurrentServer index into it, so its length and order must stay fixed after
			// construction.
			this.myServerList = servers;
		}
		
		/// <summary>
		/// Gets the next remote server.
		/// NOTE: Will return the next available
		/// </summary>
		/// <returns>The next remote server</returns>
		private NLBSERVERLISTENTRY NEXT(SESSIONKEY key)
		{
			this.assertKey(key);

			lock (myLockObject)
			{
				//Check if session affinity is enabled
				if(SupportedAffinity == AffinityOption.SessionAffinity)
				{
					// An existing binding is returned as is, without checking Active or
					// invalidation. A failed connect in aquireProxy removes it, so the next call
					// picks again.
					if (SessionAffinityBindings.ContainsKey(key))
						return SessionAffinityBindings[key];
				}

				//First step, update invalidated servers
				this.validateServers();

				//Second step, do we have any invalidated servers
				NLBSERVERLISTENTRY TargetServer = default(NLBSERVERLISTENTRY);

				// Only reached when every node is invalidated. One is then picked at random and
				// readmitted early instead of failing outright.
				if (InvalidatedServers.Count == myServerList.Length)
				{
					if (InvalidatedServers.Count > 0)
					{
						CydemexEventLog.EventLogWriteWarning("Det finns inga giltiga NLB-servrar. Systemet försöker med en av de invaliderade noderna.");

						//Step 3A: Targeting
						int[] invalidatedNodes = new int[InvalidatedServers.Keys.Count];
						InvalidatedServers.Keys.CopyTo(invalidatedNodes, 0);

						// Random.Next() is never negative, so the modulo always gives a valid
						// position. For example, Next() = 17 with 3 entries gives 2.
						int nodeIndex = invalidatedNodes[RandomNumberGenerator.Next() % invalidatedNodes.Length];

						InvalidatedServers.Remove(nodeIndex);
						TargetServer = myServerList[nodeIndex];
					}
					else
					{
						throw new Exception("Fel uppstod då antalet servrar var 0");
					}
				}

				if (TargetServer == null)
				{
					//Third step, find the next available
					int rememberCounter = myCurrentServer;
					// Round robin from myCurrentServer that skips invalidated and inactive nodes.
					// After one full cycle back to the start it throws rather than looping
					// forever.
					while (InvalidatedServers.ContainsKey(myCurrentServer) ||
							!this.myServerList[myCurrentServer].Active)
					{
						myCurrentServer = (myCurrentServer + 1) % this.myServerList.Length;

						//We have tried all servers, but none was available
						if (myCurrentServer == rememberCounter)
						{
							throw new Exception("Det finns inga aktiva NLB-hosts tillgängliga.");
						}
					}
					TargetServer = myServerList[myCurrentServer];
				}

				//If session affinity is enabled, then add the session binding
				if (SupportedAffinity == AffinityOption.SessionAffinity)
				{
					// Add cannot meet a duplicate here, because a bound key already returned early
					// under the same lock.
					SessionAffinityBindings.Add(key, TargetServer);
				}

				// The counter advances after every pick, including the random fallback. For
				// example, 2 of 3 wraps to 0.
				myCurrentServer = (myCurrentServer + 1) % this.myServerList.Length;
				
				return TargetServer;
			}
		}

		/// <summary>
		/// Looks for any invalidated servers that can be made readily available once again
		/// </summary>
		private void validateServers()
		{
			lock (myLockObject)
			{
				// Due nodes are collected first and removed afterwards, because removing from a
				// Dictionary while enumerating its Keys throws.
				List<int> nodesToReValidate = new List<int>();

				//Step 1: Check for node validations.
				foreach (int nodeindex in InvalidatedServers.Keys)
				{
					if (DateTime.Now >= InvalidatedServers[nodeindex])
						nodesToReValidate.Add(nodeindex);
				}

				//Step 2: Remove the node
				foreach (int nodeindex in nodesToReValidate)
				{
					CydemexEventLog.EventLogWriteInformation(String.Format("Nod {0} används igen i lastbalanserings-klustret.", myServerList[nodeindex].ToString()));
					InvalidatedServers.Remove(nodeindex);
				}
			}
		}

		/// <summary>
		/// Verifies is a session is present
		/// </summary>
		/// <param name="key">The session key</param>
		/// <returns>True/False depending on the session</returns>
		private bool isSessionPresent(SESSIONKEY key)
		{
			bool ret;
			lock (myLockObject)
			{
				ret = SessionAffinityBindings.ContainsKey(key);
			}
			return ret;
		}

		/// <summary>
		/// Removes a sesson binding from the session.
		/// </summary>
		/// <param name="key"></param>
		public void UnBindSession(SESSIONKEY key)
		{
			lock (myLockObject)
			{
				SessionAffinityBindings.Remove(key);
			}
		}
		
		/// <summary>
		/// Aquires a proxyconnector
		/// </summary>
		/// <typeparam name="PROXY">The type of proxy to use</typeparam>
		/// <param name="ProxyConnector">The proxy connector</param>
		/// <param name="key">The session key</param>
		/// <returns></returns>
		private PROXY aquireProxy<PROXY>(ProxyConnectorDelegate<PROXY> ProxyConnector, SESSIONKEY key, bool retryConnect, bool invalidateOnFailure)
		{
			// On failure the binding is dropped and the node invalidated. If retryConnect is set,
			// one more attempt follows with retry off, so at most two connects happen.
			NLBSERVERLISTENTRY TargetNode = NEXT(key);

			try
			{
				PROXY ret = ProxyConnector(TargetNode);

				if (SupportedAffinity == AffinityOption.SessionAffinity)
				{
					// invalidateOnFailure only decides whether a successful bind is logged. A
					// failed node is invalidated either way.
					if (invalidateOnFailure)
						CydemexEventLog.EventLogWriteInformation(string.Format("Session {0} erhöll uppkoppling mot server {1}.", key.ToString(), TargetNode.ToString()));
				}
				return ret;
			}
			catch (Exception ex)
			{
				//Bug 7681: Checking catch statement (null reference exception)
				//This was included to avoid the thread terminated exception
				//from being thrown...
				if (ex is System.Threading.ThreadAbortException)
				{
					// Cancels the pending abort so the thread goes on to invalidation and retry
					// instead of ending here.
					System.Threading.Thread.ResetAbort();
				}

				lock (myLockObject)
				{
					if (SupportedAffinity == AffinityOption.SessionAffinity)
						SessionAffinityBindings.Remove(key);

					//Invalidate the node
					invalidateNode(TargetNode);
				}

				if (retryConnect)
				{
					CydemexEventLog.EventLogWriteError(String.Format("Fel vid anslutning till host [{0}].\nFelmeddelande: {1}.\nGör ett nytt försök...",
					TargetNode.ToString(),
					ex.Message));
					
					return aquireProxy<PROXY>(ProxyConnector, key, false, invalidateOnFailure);
				}
				else
				{
					CydemexEventLog.EventLogWriteError(ex.Message);
					throw ex;
				}
			}
		}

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
					// Invalidating an already invalidated node pushes its expiry out again. For
					// example, a failure at 10:00:00 keeps the node out until the first NEXT call
					// at or after 10:01:00.
					InvalidatedServers[nodeIndex] = DateTime.Now.Add(InvalidationTime);
				}
			}
		}
		
		/// <summary>
		/// Aquires a proxy for the specified session key
		/// </summary>
		/// <typeparam name="PROXY">The proxy to return</typeparam>
		/// <param name="ProxyConnector">The proxy connector</param>
		/// <param name="key">The session key</param>
		/// <returns></returns>
		public PROXY AquireProxy<PROXY>(ProxyConnectorDelegate<PROXY> ProxyConnector, SESSIONKEY key)
		{
			assertKey(key);

			bool hasSession = false;
			
			if (SupportedAffinity == AffinityOption.SessionAffinity)
			{
				hasSession = isSessionPresent(key);
			}

			// A key that is already bound gets no retry. New keys, and every key without session
			// affinity, get one retry through a fresh pick.
			return aquireProxy<PROXY>(ProxyConnector, key, !hasSession, !hasSession);
		}
		
		/// <summary>
		/// Asserts the key type
		/// </summary>
		/// <param name="key">The key</param>
		private void assertKey(SESSIONKEY key)
		{
		}
	}
}
