using System;

namespace Cydemex.TalroZa.Server.CommonClasses
{
	/// <summary>
	/// A MarshalByRefObject that can release it's 
	/// references its self
	/// </summary>
	public class ReleasableMarshalByRefObject : DiscriminatoryMarshalByRefObject, IReleasable
	{
		/// <summary>
		/// Flag denoting whether this object has been visited for release or not
		/// </summary>
		private bool releaseVisited = false;

		/// <summary>
		/// Releases the references
		/// </summary>
		public virtual void ReleaseReferences(bool recursive)
		{
			ReleaseHelper.ReleaseReferences(recursive, this);
		}		
		
		/// <summary>
		/// Denotes whether this object has been visited for release or not 
		/// </summary>
		public virtual bool ReleaseVisited
		{
			get
			{
				return releaseVisited;
			}
			set
			{
				// ReleaseHelper sets this before releasing, so later calls do nothing until it is
				// set back to false.
				releaseVisited = value;
			}
		}
	}
}
