using System;
using System.Runtime.Serialization;

namespace Cydemex.TalroZa.Server.CommonClasses
{
	/// <summary>
	/// An object whose references ReleaseHelper can clear
	/// </summary>
	public interface IReleasable
	{
		bool ReleaseVisited { get; set; }
		void ReleaseReferences(bool recursive);
	}

	/// <summary>
	/// Thrown when a MarshalByRefObject that is not white listed is sent over remoting
	/// </summary>
	[Serializable]
	public class DiscriminatoryMarshalByRefObjectException : Exception
	{
		public DiscriminatoryMarshalByRefObjectException(string message) : base(message) { }

		protected DiscriminatoryMarshalByRefObjectException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
