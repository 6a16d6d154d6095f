/*
 * Wraps an IPage so it can serve as an extractable, uniquely identifying collection. Enumeration
 * is passed straight to the page, the entity type is the generic argument, and lookup by id scans
 * only the wrapped page.
 */
namespace Cydemex.TalroZa.Common.Pageing
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	
	/// <summary>
	/// Adapter that exposes a page as an IExtracableCollection.
	/// NOTE: This is statefull!
	/// </summary>
	/// <typeparam name="OBJECT"></typeparam>
	public class PageToExtractableCollectionAdapter<OBJECT> : 
		IExtractableCollection<OBJECT>, IUniqueIdentifyingCollection
	{
		private IPage<OBJECT> _Page;
		
		public PageToExtractableCollectionAdapter(IPage<OBJECT> Page)
		{
			_Page = Page;
		}
		
		/// <summary>
		/// Adding entities is not supported, so every call throws NotImplementedException.
		/// </summary>
		public OBJECT AddEntity(string UniqueID)
		{
			throw new NotImplementedException("Att lägga till ett element till en in-memory-page är inte implementerat");
		}
		
		public Type GetEntityClassDefinition()
		{
			return typeof(OBJECT);
		}
		
		public bool IncludeUnmarkedProperties
		{
			get { return false; }
		}

		public IEnumerator GetEnumerator()
		{
			return _Page.GetEnumerator();
		}
		
		public IUniqueIdentifyingObject FindReferenceByUniqueID(string UniqueID)
		{
			// Other element types throw before any scan, because the predicate below casts each
			// element to IUniqueIdentifyingObject.
			if (!typeof(IUniqueIdentifyingObject).IsAssignableFrom(typeof(OBJECT)))
				throw new NotImplementedException("Denna operation är bara implementerad för IUniqueIdentifyingCydemexServerObject");
			
			// IndexOf gives an index relative to the page, or -1, and that same index is then used
			// with the page indexer.
			int index = _Page.IndexOf(delegate (OBJECT suspect)
			                          {
			                          	return ((IUniqueIdentifyingObject)suspect).UniqueID == UniqueID;
			                          });
			if (index != -1)
			{
				return (IUniqueIdentifyingObject)_Page[index];
			}
			return null;
		}
	}
}
