/*
 * Describes remoting server nodes and cluster configurations, and picks the configuration a
 * running client should use. RemoteServer is one node identified by a Guid, and
 * RemoteServerSettings groups nodes under one RemotingVersion (DependentBinPath).
 * RemotingSettingClientManagement holds the active system and subsystem, which must be set with
 * SetAktivtSystem before lookups. It reads the loaded list from RemotingSettings.Instance and
 * filters it through FindRemoteServerSetting: subsystem entries come first, then Alla entries,
 * each group ordered by Priority, and the first match wins. Results are cached per lookup key in a
 * static dictionary that a system change or ReloadConfiguration throws away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cydemex.TalroZa.NLB;
using Cydemex.TalroZa.Server.Diagnostics;

namespace Cydemex.TalroZa.Server.Configuration.RemotingSettings
{
    /// <summary>
    /// One cluster node. Protocol, port and active state default to "tcp", "10101" and true, and
    /// every new instance gets a fresh Guid.
    /// </summary>
    [global::System.Serializable]
    public class RemoteServer : Cydemex.TalroZa.NLB.INLBServer
    {
        public RemoteServer()
        {
        }
        
        /// <summary>
        /// Identity of the node. Equals and GetHashCode use only this value, so two nodes with the
        /// same server and port but different IDs are different.
        /// </summary>
        private Guid id = Guid.NewGuid();
        public Guid ID
        {
            get { return id; }
            set { id = value; }
        }
        
        private string protocol = "tcp";
        public string Protocol
        {
            get { return protocol; }
            set { protocol = value; }
        }
        
        private string server;
        public string Server
        {
            get { return server; }
            set { server = value; }
        }

        private string port = "10101";
        public string Port
        {
            get { return port; }
            set { port = value; }
        }

        private bool active = true;
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        /// <summary>
        /// Field-by-field copy that keeps ID. The copy therefore compares equal to its source,
        /// while later edits to one do not touch the other.
        /// </summary>
        internal global::Cydemex.TalroZa.Server.Configuration.RemotingSettings.RemoteServer Copy()
        {
            return new global::Cydemex.TalroZa.Server.Configuration.RemotingSettings.RemoteServer()
            {
                ID = this.ID,
                Active = this.Active,
                Port = this.Port,
                Protocol = this.Protocol,
                Server = this.Server
            };
        }

        public override string ToString()
        {
            return string.Format("Server={0}, Protocol={1}, Port={2}, Active={3}", Server, Protocol, Port, Active);
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        /// <summary>
        /// Any object that is not a RemoteServer, including null, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is RemoteServer)
            {
                return ID.Equals((obj as RemoteServer).ID);
            }
            return false;
        }
    }
    
    /// <summary>
    /// A cluster configuration: a set of nodes plus the RemotingVersion that decides which clients
    /// it applies to.
    /// </summary>
    [global::System.Serializable]
    public class RemoteServerSettings
    {
        RemoteServer[] servers;
        public RemoteServer[] RemoteServers
        {
            get { return servers; }
            set { servers = value; }
        }
        
        /// <summary>
        /// Default match key for instances built without a version, including those from the three
        /// protocol/server/port factories and constructor below.
        /// </summary>
        RemotingVersion dependentBinPaths = new RemotingVersion("*", "*", "*", RemotingSettings.DelSystem.Alla);
        
        public static RemoteServerSettings CreateDefaultRemoteServerSettings()
        {
            return new RemoteServerSettings("tcp", "localhost", "10101");
        }

        /// <summary>
        /// Builds a single node with empty server and port. Its ID and Active state follow the
        /// RemoteServer defaults.
        /// </summary>
        public static RemoteServerSettings CreateEmptyTcpRemoteServerSettings()
        {
            return new RemoteServerSettings("tcp", "", "");
        }

        public static RemoteServerSettings CreateTcpQuereyServerSettings(string server, string port)
        {
            return new RemoteServerSettings("tcp", server, port);
        }

        public RemoteServerSettings()
        {
        }
        
        public RemoteServerSettings(RemotingVersion version)
        {
            this.dependentBinPaths = version;
        }
        
        
        /// <summary>
        /// Wraps exactly one active node. DependentBinPath keeps the field default.
        /// </summary>
        public RemoteServerSettings(string protocol, string server, string port)
        {
            RemoteServer server1 = new RemoteServer();
            server1.Active = true;
            server1.Protocol = protocol;
            server1.Server = server;
            server1.Port = port;
            RemoteServers = new RemoteServer[]{server1};
        }
        
        public RemotingVersion DependentBinPath
        {
            get { return dependentBinPaths; }
            set { dependentBinPaths = value; }
        }
        
        /// <summary>
        /// Each node is copied with Copy, so IDs are kept and the node objects are new.
        /// DependentBinPath is assigned as it is, and a null node array stays null in the clone.
        /// </summary>
        public RemoteServerSettings Clone()
        {
            RemoteServerSettings cloneRemoteServerSettings= new RemoteServerSettings();
            cloneRemoteServerSettings.DependentBinPath = this.DependentBinPath;
            if(this.RemoteServers != null)
            {
                List<RemoteServer> cloneListRemoteServer = new List<RemoteServer>(this.RemoteServers.Length);
                foreach(RemoteServer remoteServer in this.RemoteServers)
                {
                    cloneListRemoteServer.Add(remoteServer.Copy());    
                }
                cloneRemoteServerSettings.RemoteServers= cloneListRemoteServer.ToArray();
            }
            else
            {
                cloneRemoteServerSettings.RemoteServers = null;
            }
            return cloneRemoteServerSettings;
        }
    }

    /// <summary>
    /// Static lookup and cache for the client side. All state is process-wide and shared by every
    /// caller.
    /// </summary>
    public static class RemotingSettingClientManagement
    {
        /// <summary>
        /// Per-key cache slot. fenceLocker lets lookups for different keys run in parallel, while
        /// callers for the same key wait for the first one to fill or fail. isCached is set only
        /// after a lookup that found nodes.
        /// </summary>
        private class CacheEntry
        {
            public RemoteServerSettings simpleAccessRemoteServerSettings;
            public bool isCached = false;
            public object fenceLocker = new object();
        }

        /// <summary>
        /// Guards the dictionary swap, dictionary access and the read of the current settings
        /// instance. It is held only briefly and is released before an entry's own lock is taken.
        /// </summary>
        static object locker = new object();

        private static Dictionary<String, CacheEntry> simpleData = new Dictionary<string, CacheEntry>();

        /// <summary>
        /// Entries are keyed by what the lookup matches on: the name when looking up by name, else
        /// system, version, machine name and host header. A null version gets a throwaway entry
        /// that is never stored. CleanupCachedSettings replaces the dictionary under the same lock,
        /// so every caller reads and fills the current one.
        /// </summary>
        private static CacheEntry GetFencedData(RemotingVersion remotingVersion, bool getConnectorByName)
        {
            lock (locker)
            {
                if (null != remotingVersion)
                {
                    // For example, a lookup by name for "X" uses the key "Namn:X", while a lookup
                    // by fields joins System, Version, MachineName and Hostheader with "|". The
                    // same RemotingVersion can therefore sit in two slots, one for each lookup
                    // mode.
                    string key = getConnectorByName ? "Namn:" + remotingVersion.Name : string.Join("|", remotingVersion.System, remotingVersion.Version, remotingVersion.MachineName, remotingVersion.Hostheader);
                    if (!simpleData.ContainsKey(key))
                    {//Finns inte RemotingVersion i Dictionary
                        //Sätt referensen i Dictionary'n till en ny class
                        simpleData.Add(key, new RemotingSettingClientManagement.CacheEntry());
                    }
                    //eftersom klassen finns i Dictionary'n så skall denna nu alltid kunna  hämtas med rätt Key
                    return simpleData[key];
                }
                return new RemotingSettingClientManagement.CacheEntry();
            }
        }

        /// <summary>
        /// Both flags stay false until SetAktivtSystem runs. Until then, every path through
        /// CurrentLoadedRemoteSettings throws.
        /// </summary>
        private static bool lSystemInitialized = false;
        private static bool lDelSystemInitialized = false;
        private static RemotingSettings.System system = RemotingSettings.System.Remoting;
        private static RemotingSettings.DelSystem delSystem = RemotingSettings.DelSystem.Alla;
        
        public static RemotingSettings.System AktivtSystem
        {
            get
            {
                if (!lSystemInitialized)
                {
                    throw new Exception("Aktivt system är inte initierat");
                }
                return system;
            }
        }
        
        public static RemotingSettings.DelSystem AktivtDelSystem
        {
            get
            {
                if (!lDelSystemInitialized)
                {
                    throw new Exception("Aktivt delsystem är inte initierat");
                }
                return delSystem;
            }
        }

        /// <summary>
        /// Marks both values initialized even when nothing changes. The cache is flushed only on an
        /// actual change, so a first call with Remoting and Alla, which match the field defaults,
        /// does not reload.
        /// </summary>
        public static void SetAktivtSystem(RemotingSettings.System system, RemotingSettings.DelSystem delSystem)
        {
            lSystemInitialized = lDelSystemInitialized = true;
            if (global::Cydemex.TalroZa.Server.Configuration.RemotingSettings.RemotingSettingClientManagement.system != system ||
                global::Cydemex.TalroZa.Server.Configuration.RemotingSettings.RemotingSettingClientManagement.delSystem != delSystem)
            {
                global::Cydemex.TalroZa.Server.Configuration.RemotingSettings.RemotingSettingClientManagement.system = system;
                global::Cydemex.TalroZa.Server.Configuration.RemotingSettings.RemotingSettingClientManagement.delSystem = delSystem;
                CleanupCachedSettings();
            }
        }

        /// <summary>
        /// Reloads and swaps the dictionary under the same lock GetFencedData uses, so no caller
        /// can add to the old dictionary after the swap. An entry a caller already holds is still
        /// filled but is no longer reachable by key.
        /// </summary>
        private static void CleanupCachedSettings()
        {
            lock (locker)
            {
                RemotingSettings.ReloadSettings();
                simpleData = new Dictionary<string, RemotingSettingClientManagement.CacheEntry>();
            }
        }

        public static RemotingSettings CurrentLoadedRemoteSettings
        {
            get
            {
                lock (locker)
                {
                       // Throws through AktivtSystem or AktivtDelSystem if SetAktivtSystem has not
                       // been called.
                       return RemotingSettings.Instance(AktivtSystem, AktivtDelSystem);
                }
            }
        }

        public static RemotingVersion[] GetDependentBinPaths()
        {
            // Each use of CurrentLoadedRemoteSettings takes the lock and asks
            // RemotingSettings.Instance again. The returned array follows list order, with one
            // DependentBinPath per configuration.
            List<RemotingVersion> temp = new List<RemotingVersion>(CurrentLoadedRemoteSettings.RemoteServerSettingsList.Count);
            for (int i = 0; i < CurrentLoadedRemoteSettings.RemoteServerSettingsList.Count; i++)
            {
                temp.Add(CurrentLoadedRemoteSettings.RemoteServerSettingsList[i].DependentBinPath);
            }
            return temp.ToArray();
        }
        
        public static void ReloadConfiguration()
        {
            CleanupCachedSettings();
        }

        /// <summary>
        /// Get server settings matching a specific DependentBinPath.
        /// </summary>
        public static RemoteServerSettings GetRemoteServerSettings(RemotingVersion DependentBinPath)
        {
            return GetRemoteServerSettings(DependentBinPath, false);
        }
        /// <summary>
        /// Get server settings matching a specific DependentBinPath.
        /// </summary>
        /// <param name="getConnectorByName">if true; matches on the name only; if false; matches on system, version, machine name and host header;</param>
        public static RemoteServerSettings GetRemoteServerSettings(RemotingVersion DependentBinPath, bool getConnectorByName)
        {
            // A null version returns null without taking any lock or touching the cache.
            if (DependentBinPath == null)
                return null;

            CacheEntry fenced = GetFencedData(DependentBinPath, getConnectorByName);

            // Double-checked per key: the first caller searches and fills the entry, and later
            // callers see isCached and return the stored object directly. That object is the one
            // from the loaded list, not a copy.
            lock (fenced.fenceLocker)
            {
                if (!fenced.isCached)
                {
                    // When no settings exist, nothing is searched or thrown. The entry's current
                    // value is returned, which is null for a fresh entry.
                    if (CurrentLoadedRemoteSettings.Exists)
                    {
                        RemoteServerSettings serverTemp = FindRemoteServerSetting(DependentBinPath, CurrentLoadedRemoteSettings.RemoteServerSettingsList, getConnectorByName);
                        if (serverTemp != null)
                        {
                            fenced.isCached = true;
                            fenced.simpleAccessRemoteServerSettings = serverTemp;
                            // A match without a node array is not cached. It is logged and thrown,
                            // and because isCached is false again, the next call searches afresh.
                            if (fenced.simpleAccessRemoteServerSettings.RemoteServers == null)
                            {
                                fenced.isCached = false;
                                Exception e = new Exception(string.Format("Listan över ALB-noder är tom för aktuell DependentBinPath \"{0}\".", DependentBinPath));
                                CydemexEventLog.EventLogWriteError(e.Message);
                                throw e;
                            }
                        }
                        else
                        {
                            Exception e = null;
                            // The error is raised only when the list has at least one entry. It
                            // names the requested key and then every configured key, to show why
                            // nothing matched. With an empty list, null is returned and the entry
                            // stays uncached, so the next call tries again.
                            if (CurrentLoadedRemoteSettings.RemoteServerSettingsList.Count >= 1)
                            {
                                System.Text.StringBuilder message = new System.Text.StringBuilder();
                                message.AppendLine("Klusterkonfigurationen finns inte representerad i fjärrserver uppsättningen");
                                message.AppendLine(DependentBinPath.Name);
                                message.AppendLine(string.Format("{0} {1} {2} {3}", DependentBinPath.System, DependentBinPath.Hostheader, DependentBinPath.MachineName, DependentBinPath.Version));
                                message.AppendLine("====");
                                foreach (var clusterEntry in CurrentLoadedRemoteSettings.RemoteServerSettingsList)
                                {
                                    message.AppendLine(clusterEntry.DependentBinPath.Name);
                                    message.AppendLine(string.Format("{0} {1} {2} {3}", clusterEntry.DependentBinPath.System, clusterEntry.DependentBinPath.Hostheader, clusterEntry.DependentBinPath.MachineName, clusterEntry.DependentBinPath.Version));
                                }
                                e = new Exception(message.ToString());
                            }
                            if (e != null)
                            {
                                fenced.isCached = false;
                                CydemexEventLog.EventLogWriteError(e.Message);
                                throw e;
                            }
                        }
                    }//if(RemotingSetting.Exists)
                }
                return fenced.simpleAccessRemoteServerSettings;
            }
        }

        public static RemoteServerSettings FindRemoteServerSetting(RemotingVersion remotingVersion, List<RemoteServerSettings> remoteServerSettingsList)
        {
            return FindRemoteServerSetting(remotingVersion, remoteServerSettingsList, false);
        }

        /// <summary>Search for a specific connector.</summary>
        /// <param name="getConnectorByName">if true; matches on the name only; if false; matches on system, version, machine name and host header</param>
        public static RemoteServerSettings FindRemoteServerSetting(RemotingVersion remotingVersion, List<RemoteServerSettings> remoteServerSettingsList, bool getConnectorByName)
        {
            if (remotingVersion == null || remoteServerSettingsList == null)
            {
                return null;
            }
            // Two passes over the list, each ordered by Priority: entries for the requested
            // system, and entries for Alla. They are merged so that subsystem entries are always
            // tried before Alla entries.
            var sortedByDelsystem =
                from setting in remoteServerSettingsList
                where setting.DependentBinPath.System.Equals(remotingVersion.System)
                orderby setting.DependentBinPath.Priority
                select setting;
            var sortedByAlla =
                from setting in remoteServerSettingsList
                where setting.DependentBinPath.System.Equals(RemotingSettings.DelSystem.Alla)
                orderby setting.DependentBinPath.Priority
                select setting;
            return FindInSorted(remotingVersion, MergeSortedSettings(sortedByDelsystem, sortedByAlla), getConnectorByName);
        }

        /// <summary>
        /// Runs lazily. For each subsystem entry, Alla entries with an identical Version string are
        /// dropped before anything from the Alla list is yielded. For example, subsystem "2.*" plus
        /// Alla "2.*" and "3.*" yields the subsystem "2.*", then Alla "3.*".
        /// </summary>
        private static IEnumerable<RemoteServerSettings> MergeSortedSettings(
            IEnumerable<RemoteServerSettings> sortedByDelsystem,
            IEnumerable<RemoteServerSettings> sortedByAlla
            )
        {
            List<RemoteServerSettings> delsystemSettings = new List<RemoteServerSettings>(sortedByDelsystem);
            List<RemoteServerSettings> allaSettings = new List<RemoteServerSettings>(sortedByAlla);
            foreach (RemoteServerSettings setting in delsystemSettings)
            {
                //en delsystemsinställning ersätter Alla-inställningar med samma version
                allaSettings.RemoveAll(toBeDeleted => toBeDeleted.DependentBinPath.Version.Equals(setting.DependentBinPath.Version));
                yield return setting;
            }
            foreach (RemoteServerSettings setting in allaSettings)
            {
                yield return setting;
            }
        }

        /// <summary>
        /// Returns the first setting in merged order that matches. In name mode that means an
        /// exact, case-sensitive Name match, with no wildcards. With no match, or an empty
        /// sequence, it returns null.
        /// </summary>
        private static RemoteServerSettings FindInSorted(
            RemotingVersion remotingVersion, 
            IEnumerable<RemoteServerSettings> sortedSettings,
            bool useNameCompare
            )
        {
            foreach (var setting in sortedSettings)
            {
                if (useNameCompare)
                {
                    if (!setting.DependentBinPath.Name.Equals(remotingVersion.Name))
                    {
                        continue;
                    }
                    return setting;                    
                }
                else
                {
                    if (!FindInSortedActivepath(remotingVersion, setting))
                    {
                        continue;
                    }
                    return setting;                    
                }
            }
            return null;
        }

        /// <summary>
        /// All four conditions must hold. The system must match or be Alla, the version must match
        /// with an optional '*' suffix, and the machine name and host header must each match the
        /// configured pattern.
        /// </summary>
        private static bool FindInSortedActivepath(
            RemotingVersion remotingVersion, 
            RemoteServerSettings setting)
        {
            //för varje clusterkonfiguration, acceptera noll eller flera DelSystem och Version från en klusterkonfiguration; detta görs genom OR mellan systeminformationesn 
            return ((setting.DependentBinPath.System.Equals(remotingVersion.System) || setting.DependentBinPath.System.Equals(RemotingSettings.DelSystem.Alla)) // e.g. aktivt #.AVT.# clusterkonfiguration.System
                && EvaluateVersion(remotingVersion.Version, setting.DependentBinPath.Version) // e.g. givet #.AVT.# och körande #.AVT.#; detta görs för att säkra binärkompatibiliteten;
                                                                                   // I körande katalog för .ddl filer kan endast ligga version 1.1.1; givet ett senare version (i &.dll) kan de lagrade .ddl filerna inte lastas
                                                                                   // ! varje clusterkonfiguration skall alltid ha giltig sökväg 
                && EvaluateRemainArgument(remotingVersion.MachineName, setting.DependentBinPath.MachineName) //e.g. givet localhost och localhost; detta görs för att veta vilka webbservrar som konfigurationen fungerar
                && EvaluateRemainArgument(remotingVersion.Hostheader, setting.DependentBinPath.Hostheader) //e.g. givet intranet och intranet; detta görs för att veta vilka webbservrar som konfigurationen fungerar
                );
        }

        /// <summary>
        /// Case-insensitive. A '*' in the configured version turns everything from that position on
        /// into a wildcard, but the running version must have at least one character there. For
        /// example, with "1.1.*" the index is 4, so "1.1.5" (length 5, prefix "1.1.") matches,
        /// while "1.1." (length 4) does not.
        /// </summary>
        private static bool EvaluateVersion(string remotingServerVersion, string clusterVersion)
        {
            string serverVersion = remotingServerVersion.ToLowerInvariant();
            string nodeVersion = clusterVersion.ToLowerInvariant();
            //exit if strings are equal
            if (serverVersion.Equals(nodeVersion))
            {
                return true;
            }
            //if server version is bigger than nodeVersion; and eachother are prefix equal
            int wildcardIndex = nodeVersion.IndexOf('*');
            if ((wildcardIndex != -1) &&
                (serverVersion.Length > wildcardIndex) &&
                (serverVersion.Substring(0, wildcardIndex).Equals(nodeVersion.Substring(0, wildcardIndex))))
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// The configured value is a .NET regular expression, and "*" alone stands for ".*". The
        /// match is not anchored, so "intra" matches "myintranet". A running value of "*" matches
        /// any configuration. A pattern that fails to compile, or a null argument, lands in the
        /// catch and counts as no match.
        /// </summary>
        private static bool EvaluateRemainArgument(string serverValue, string clusterValue)
        {
            try
            {
                String trueValue = clusterValue;

                if (clusterValue.Equals("*"))//C#/.NET Regex
                {
                    trueValue = ".*";
                }
                if (serverValue.Equals("*")) //Remoting evalutation wildcard
                {//running on localhost, on machine name etc
                    return true;
                }

                System.Text.RegularExpressions.Regex regExpression = new System.Text.RegularExpressions.Regex(trueValue);
                return regExpression.IsMatch(serverValue);

            }
            catch (Exception)
            {   //if there is an incorrectly regexp setting; then it is false;
                return false;
            }
        }
    }

}
