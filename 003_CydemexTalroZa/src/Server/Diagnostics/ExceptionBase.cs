using System;
using System.Runtime.Serialization;

namespace Cydemex.TalroZa.Server.Diagnostics
{
	/// <summary>
	/// Base of the server's own serializable exceptions.
	/// </summary>
	[Serializable]
	public class ExceptionBase : Exception
	{
		public ExceptionBase(string message, Exception innerException) : base(message, innerException) { }

		protected ExceptionBase(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
