namespace Cydemex.TalroZa.Common.Pageing
{
	using System;
	using System.Collections.Generic;
	
	/// <summary>
	/// Represents a pager that resides in memory.
	/// </summary>
	public class InMemoryPagerBase<OBJECT> : BasePager<OBJECT>
	{
		/// <summary>
		/// Represents a list that provides read indexed access to elements.
		/// </summary>
		/// <typeparam name="T">The element.</typeparam>
		public interface IMemoryPageableAdaptor<T>
		{
			int Count { get; }
			T this[int index] { get; }
		}
		
		/// <summary>
		/// Wraps the list without copying it. Adding or removing items changes Count, PageCount and
		/// page contents on the next read.
		/// </summary>
		protected class GenericListInMemoryPageableAdaptor<T> : IMemoryPageableAdaptor<T>
		{
			private IList<T> _lst;
			public GenericListInMemoryPageableAdaptor(IList<T> List)
			{
				_lst = List;
			}
			
			public int Count
			{
				get { return _lst.Count; }
			}
			
			public T this[int index]
			{
				get { return _lst[index]; }
			}
		}
		
		/// <summary>
		/// Defines a method that is used to compare all elements in this collection for
		/// a specific object.
		/// </summary>
		private delegate bool SuspectPredicate(OBJECT suspect);
		
		private IMemoryPageableAdaptor<OBJECT> _Collection;
		/// <summary>
		/// Must be positive. Zero makes PageCount and every page Count divide by zero.
		/// </summary>
		private int _PageSize = 0;
		private EqualityDelegate<OBJECT> _EqualityDelegate;
		
		public InMemoryPagerBase(IMemoryPageableAdaptor<OBJECT> Collection, int PageSize) : this(Collection, PageSize, null) { }
		
		public InMemoryPagerBase(IMemoryPageableAdaptor<OBJECT> Collection, int PageSize, EqualityDelegate<OBJECT> EqualityDelegate)
		{
			_Collection = Collection;
			_PageSize = PageSize;
			_EqualityDelegate = EqualityDelegate;
		}
		
		public override int PageSize 
		{
			get { return _PageSize; }
		}

		public override int PageCount
		{
			// Rounds up so a partial last page counts. Example: 25 items with page size 10 gives 2
			// + 1 = 3 pages. An empty collection gives 0.
			get { return _Collection.Count / _PageSize + ((_Collection.Count % _PageSize) > 0 ? 1 : 0); }
		}

		public override int Count
		{
			get { return _Collection.Count; }
		}

		public override IPage<OBJECT> this[int PageNumber]
		{
			// A new page object is made on every access and reads the collection live. The page
			// number is not range-checked here.
			get 
			{
				// create a page
				return new InMemoryPage<OBJECT>(_Collection, PageNumber, _PageSize);
			}
		}

		/// <summary>
		/// Method that loops all pages and find the object that matches the delegate.
		/// </summary>
		/// <param name="dlgt">Delegate that matches target object</param>
		/// <returns>Page position of the object, throws Exception if no match was found</returns>
		private PagePosition FindObject(SuspectPredicate  dlgt)
		{
			OBJECT check;
			// Pages are scanned in order and items within each page in order. With duplicates, the
			// earliest position is returned.
			foreach (IPage<OBJECT> page in this)
			{
				for (int i = 0; i < page.Count; i++)
				{
					check = page[i];
					if (dlgt(check))
						return new PagePosition(page.PageNumber, i);
				}
			}
			// A missing object is signalled only by this exception, never by a null result. Slider
			// constructors pass it straight on.
			throw new Exception("Couldn't find the requested object");
		}

		/// <summary>
		/// Gets the page position for a object.
		/// </summary>
		/// <remarks>
		/// This method loops the collection to find the page and the index.
		/// </remarks>
		/// <param name="ObjectToFind">The object to find</param>
		/// <returns>The page position</returns>
		public override PagePosition GetPagePosition(OBJECT ObjectToFind)
		{
			// A supplied equality delegate takes precedence over UniqueID and Equals matching.
			return FindObject(new SuspectPredicate(new ObjectMatcher(ObjectToFind, _EqualityDelegate).Matches));
		}
		
		/// <summary>
		/// Gets the page position for an object with the specified id.
		/// </summary>
		/// <remarks>
		/// This method loops the collection to find the page and the index.
		/// </remarks>
		/// <param name="UniqueID">The object to find</param>
		/// <returns>The page position</returns>
		public override PagePosition GetPagePosition(string UniqueID)
		{
			return FindObject(new SuspectPredicate(new UniqueIdMatcher(UniqueID).Matches));
		}
		
		private class UniqueIdMatcher
		{
			private string _UniqueID;
			
			public UniqueIdMatcher(string UniqueID)
			{
				_UniqueID = UniqueID;
			}
			
			/// <summary>
			/// string.Compare without options is case-sensitive and culture-sensitive, unlike the
			/// == used for IUniqueIdentifyingObject.
			/// </summary>
			public bool Matches(OBJECT suspect)
			{
				// is the object a IUniqueIdentifyingCydemexServerObject
				if (suspect is IUniqueIdentifyingObject)
					return _UniqueID == (suspect as IUniqueIdentifyingObject).UniqueID;
				else 
				{
					// no - then we have to determine what property that equals the UniqueID.
					// Default it's the property that's called UniqueID.
					System.Reflection.PropertyInfo prop = suspect.GetType().GetProperty("UniqueID");
				
					// return false if the property didn't exist
					if (prop == null)
						return false;
					
					// otherwise compare the ids; an item whose id is null matches nothing
					object id = prop.GetValue(suspect, null);
					return id != null && string.Compare(_UniqueID, id.ToString()) == 0;
				}
			}
		}
		
		private class ObjectMatcher
		{
			private OBJECT _ObjectToFind;
			private EqualityDelegate<OBJECT> _EqualityDelegate;
			
			public ObjectMatcher(OBJECT ObjectToFind, EqualityDelegate<OBJECT> EqualityDelegate)
			{
				_ObjectToFind = ObjectToFind;
				_EqualityDelegate = EqualityDelegate;
			}
			
			public bool Matches(OBJECT s)
			{
				// The delegate receives only the candidate. It must capture the target itself,
				// because ObjectToFind is not passed to it.
				if (_EqualityDelegate != null)
					return _EqualityDelegate(s);

				// When the candidate implements IUniqueIdentifyingObject, ObjectToFind is cast
				// too. It must implement the interface, or the cast throws.
				if (s is IUniqueIdentifyingObject)
					return ((IUniqueIdentifyingObject)s).UniqueID == ((IUniqueIdentifyingObject)_ObjectToFind).UniqueID;
				
				return s.Equals(_ObjectToFind);			
			}
		}

		private class InMemoryPage<T> : BasePage<T>
		{
			private int _PageNumber;
			private int _PageSize;
			private IMemoryPageableAdaptor<T> _Collection;

			public InMemoryPage(IMemoryPageableAdaptor<T> collection, int PageNumber, int PageSize)
			{
				_Collection = collection;
				_PageNumber = PageNumber;
				_PageSize = PageSize;
			}

			public override int PageNumber
			{
				get { return _PageNumber; }
			}

			public override T this[int index]
			{
				get
				{
					// the index is relative to the start of this page
					int position = _PageNumber * _PageSize + index;
					// Example: page 2 with size 10 and index 3 reads collection element 23.
					if (position >= _Collection.Count || index < 0)
						throw new IndexOutOfRangeException("indexet ligger utanför sidans gränser");
					return _Collection[position];
				}
			}

			public override int IndexOf(ComparePredicate<T> suspect)
			{
				int start = _PageNumber * _PageSize;
				// Clamped to the collection end so the last, partial page stops early. The result
				// is relative to the page start, ready for this[index].
				int end = Math.Min(_Collection.Count, start + _PageSize);
				for (int i = start; i < end; i++)
				{
					if (suspect(_Collection[i]))
						return i - start;
				}
				return -1;
			}

			public override int Count
			{
				get
				{
					// Example: 25 items with size 10 gives pages 0 and 1 a count of 10 and page 2
					// a count of 25 % 10 = 5.
					int fullPages = _Collection.Count / _PageSize;
					if (_PageNumber < fullPages)
						return _PageSize;
					return _Collection.Count % _PageSize;
				}
			}

			protected override EntityToTransportConverter<T> CreateTransportConverter()
			{
				// The converter reads through an adapter around this page, so it sees only this
				// page's items.
				return new EntityToTransportConverter<T>(new PageToExtractableCollectionAdapter<T>(this));
			}
		}
	}

	// re-usable template class for in memory paging
	public class InMemoryPager<OBJECT> : InMemoryPagerBase<OBJECT>
	{
		/// <summary>
		/// Wraps the list without copying, so the pager follows later changes to it.
		/// </summary>
		public InMemoryPager(IList<OBJECT> List, int PageSize) : this(List, PageSize, null) { }
		
		public InMemoryPager(IList<OBJECT> List, int PageSize, EqualityDelegate<OBJECT> EqualityDelegate) :
			base(new GenericListInMemoryPageableAdaptor<OBJECT>(List), PageSize, EqualityDelegate) { }

		/// <summary>
		/// The array is copied into a new List, so later changes to the array do not reach the
		/// pager.
		/// </summary>
		public InMemoryPager(OBJECT[] list, int PageSize) : this(new List<OBJECT>(list), PageSize) { }
		
		public InMemoryPager(OBJECT[] list, int PageSize, EqualityDelegate<OBJECT> EqualityDelegate) : this(new List<OBJECT>(list), PageSize, EqualityDelegate) {}
	}
}
