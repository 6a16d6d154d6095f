/*
 * RemotingVersion is a value-like key that identifies a group of remote servers: Migreraraden
 * groups servers by it, and UppgraderaNr5 builds one for each converted entry. Every constructor
 * chains to the six-argument one, which fills in a default name and priority. Equality compares
 * six properties, and the hash code is built from the same six. Version fills itself lazily from
 * the assembly version.
 */
using System;

namespace Cydemex.TalroZa.Server.Configuration.RemotingSettings
{
    [Serializable]
    public class RemotingVersion
    {
        private string _Name;
        private string _Version;
        private string _MachineName;
        private string _HostHeader;
        private RemotingSettings.DelSystem _System;
        private int _Priority;

        /// <summary>
        /// Defaults: hostheader "*", the current machine name, version "*", part system Alla and
        /// priority int.MaxValue.
        /// </summary>
        public RemotingVersion()
            : this("Ej namnsatt", "*", Environment.MachineName, "*", RemotingSettings.DelSystem.Alla)
        {

        }

        /// <summary>
        /// The arguments go in the order hostheader, machine name, version; UppgraderaNr5 passes
        /// the old bin path text as the version.
        /// </summary>
        public RemotingVersion(string hostheader, string machineName, string version, RemotingSettings.DelSystem system)
            : this("Ej namnsatt", hostheader, machineName, version, system)
        {

        }

        /// <summary>
        /// Keys without an explicit priority get int.MaxValue.
        /// </summary>
        public RemotingVersion(string name, string hostheader, string machineName, string version, RemotingSettings.DelSystem system)
            :
            this(name, hostheader, machineName, version,system, int.MaxValue)
        {

        }

        public RemotingVersion(string hostheader, string machineName, string version, RemotingSettings.DelSystem system, int priority)
            : this("Ej namnsatt", hostheader, machineName, version, system, priority)
        {

        }

        public RemotingVersion(string name, string hostheader, string machineName, string version, RemotingSettings.DelSystem system, int priority)
        {
            _Name = name;
            _HostHeader = hostheader;
            _MachineName = machineName;
            _System = system;
            _Version = version;
            _Priority = priority;
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Hostheader
        {
            get 
            { return _HostHeader; }
            set { _HostHeader = value; }
                    }

        public string MachineName
        {
            get 
            { return _MachineName; }
            set { _MachineName = value; }
        }


        public string Version
        {
            get {
                if (string.IsNullOrEmpty(_Version))
                {
                    var remotingVersion = this.GetType().Assembly.GetName().Version;
                    _Version = remotingVersion.Major + "." + remotingVersion.Minor + ".*";
                }
                return _Version; 
            }
            set { _Version = value; }
        }

        public RemotingSettings.DelSystem System
        {
            get 
            { return _System; }
            set { _System = value; }
        }


        public int Priority
        {
            get 
            { return _Priority; }
            set { _Priority = value; }
        }

        public override string ToString()
        {
            return this.Name;
        }

        public override bool Equals(Object obj)
        {
            // Any DBNull counts as equal. Null and any other non-RemotingVersion argument are
            // not equal.
            if (obj is DBNull)
                return true;

            var peer = obj as RemotingVersion;
            if (peer == null)
                return false;

            // Version is read through its getter, so an empty stored version compares as the
            // assembly pattern.
            return
            Name.Equals(peer.Name)
            &&
            Hostheader.Equals(peer.Hostheader)
            &&
            MachineName.Equals(peer.MachineName)
            &&
            System.Equals(peer.System)
            &&
            Version.Equals(peer.Version)
            &&
            Priority.Equals(peer.Priority);
        }

        public override int GetHashCode()
        {
            // Concatenates the same six values that Equals compares, so equal keys hash alike.
            return (Name + Hostheader + MachineName + Version.ToString() + System.ToString() + Priority.ToString()).GetHashCode();
        }

        public bool Valid
        {
            get 
            {
            
                return true;
            }
        }

        public RemotingVersion Clone()
        {
            // A shallow copy is enough because every field is a string, an enum or an int.
            return (RemotingVersion)MemberwiseClone();
        }
    }
}
