/*
 * Serializable exception for the SQL Server CE layer, deriving from the server's common exception
 * base. Two overloads take a flag that, when true, also passes the message to
 * CydemexEventLog.EventLogWriteError at construction.
 */
namespace Cydemex.TalroZa.SqlServerCe
{
    [System.Serializable]
    public class SqlCeRuntimeException : Cydemex.TalroZa.Server.Common.Exceptions.CydemexServerException
    {
        public SqlCeRuntimeException()
        {
        }

        public SqlCeRuntimeException(string message)
            : base(message)
        {
        }

        public SqlCeRuntimeException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor, which lets the exception be rebuilt after serialization.
        /// </summary>
        public SqlCeRuntimeException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// The logging runs when the object is built, even if it is never thrown; passing false
        /// behaves like the message-only overload.
        /// </summary>
        public SqlCeRuntimeException(string message, bool cydemexEventLog)
            : base(message)
        {
            if (cydemexEventLog)
            {
                Cydemex.TalroZa.Server.Diagnostics.CydemexEventLog.EventLogWriteError(message);
            }
        }

        public SqlCeRuntimeException(string message, System.Exception innerException, bool cydemexEventLog)
            : base(message, innerException)
        {
            if (cydemexEventLog)
            {
                Cydemex.TalroZa.Server.Diagnostics.CydemexEventLog.EventLogWriteError(message, innerException);
            }
        }

        /// <summary>
        /// The class has no fields of its own, so this only defers to the base; a new field must be
        /// added here and read back in the serialization constructor.
        /// </summary>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
