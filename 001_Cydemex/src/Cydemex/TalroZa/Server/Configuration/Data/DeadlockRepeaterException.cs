/*
 * Declares a serializable exception type with no state of its own; each of its constructors hands
 * its arguments to the matching constructor of the base exception type.
 */
namespace Cydemex.TalroZa.Server.Configuration.Data
{
    //region - Using Directives -

    using System;
    using System.Runtime.Serialization;

    // Project References
    using Cydemex.TalroZa.Server.Common.Exceptions;

    //endregion

    [Serializable]
    public class DeadlockRepeaterException : DeadlockVicitimRepeaterException
    {
        public DeadlockRepeaterException()
        {
        }

        public DeadlockRepeaterException(string message)
            : base(message)
        {
        }

        public DeadlockRepeaterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor, which the runtime calls to rebuild this exception from the
        /// data in SerializationInfo.
        /// </summary>
        protected DeadlockRepeaterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
