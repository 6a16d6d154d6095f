using System;
using System.Runtime.Serialization;

namespace Cydemex.TalroZa.Server.Configuration
{
    /// <summary>
    /// A fault in the configuration or in how it is stored.
    /// </summary>
    [Serializable]
    public class ConfigurationException : Exception
    {
        public ConfigurationException(string message) : base(message) { }

        public ConfigurationException(string message, Exception innerException) : base(message, innerException) { }

        protected ConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
