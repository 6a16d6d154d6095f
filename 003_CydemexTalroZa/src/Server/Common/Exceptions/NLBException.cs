using System;
using System.Runtime.Serialization;

namespace Cydemex.TalroZa.Server.Common.Exceptions
{
	/// <summary>
	/// Exception for handling clusters in a NLB environment
	/// </summary>
	[Serializable]
    public class NLBException : CydemexServerException
    {
        /// <summary>
        /// A basic, trunk-version constructor
        /// </summary>
        public NLBException()
            : base()
        {
        }

        /// <summary>
        /// A constructor for the basic Exception Class
        /// </summary>
        /// <param name="message">The exception message</param>
        public NLBException(string message)
            : base(message)
        {
        }

		/// <summary>
		/// Constructor required by Serialize
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Streaming context</param>
		protected NLBException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
    }
}
