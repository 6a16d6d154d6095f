/*
 * Holds one task of a batch job as plain string properties, each backed by its own private field,
 * with no checks, so null and empty values pass through unchanged. Name, UniqueIdentifier and
 * OwnerPlugin carry explicit XmlElement names; the connection properties use their own property
 * names. OwnerPlugin is stored in _ownerPluginMethod and Username in _user.
 */
using static Cydemex.TalroZa.Common.InterfaceDefinedExtractor;
using System.Xml.Serialization;

namespace Cydemex.TalroZa.Server.Configuration.Batch
{
    /// <summary>
    /// Union class describing any batchjob
    /// </summary>
    public class JobTask : IJobTaskInfo, IExtractDefinition
    {
        private string _name;
        private string _ownerPluginMethod;
        private string _uniqueIdentifier;
        private string _server;
        private string _database;
        private string _user;
        private string _password;
        private string _hostheader;

        [XmlElement("Name")]
        public string Name { get { return _name; } set { _name = value; } }

        [XmlElement("UniqueIdentifier")]
        public string UniqueIdentifier { get { return _uniqueIdentifier; } set { _uniqueIdentifier = value; } }

        [XmlElement("OwnerPlugin")]
        public string OwnerPlugin { get { return _ownerPluginMethod; } set { _ownerPluginMethod = value; } }

        public string Server { get { return _server; } set { _server = value; } }

        public string Database { get { return _database; } set { _database = value; } }

        public string Username { get { return _user; } set { _user = value; } }

        public string Password { get { return _password; } set { _password = value; } }

        public string Hostheader { get { return _hostheader; } set { _hostheader = value; } }
    }
}
