using System;
using System.Runtime.Serialization;

namespace Cydemex.TalroZa.Server.Common.Exceptions
{
	/// <summary>
	/// Base of the exceptions the server sends to its clients over remoting
	/// </summary>
	[Serializable]
	public class CydemexServerException : Exception
	{
		public CydemexServerException() : base() { }

		public CydemexServerException(string message) : base(message) { }

		public CydemexServerException(string message, Exception innerException) : base(message, innerException) { }

		protected CydemexServerException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// The kind of business validation that failed
	/// </summary>
	public enum ValideringsExceptionType
	{
		Ospecificerad,
		Fel,
		Varning
	}

	/// <summary>
	/// A transaction chosen as deadlock victim that the repeater gave up on
	/// </summary>
	[Serializable]
	public class DeadlockVicitimRepeaterException : CydemexServerException
	{
		public DeadlockVicitimRepeaterException() : base() { }

		public DeadlockVicitimRepeaterException(string message) : base(message) { }

		public DeadlockVicitimRepeaterException(string message, Exception innerException) : base(message, innerException) { }

		protected DeadlockVicitimRepeaterException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
