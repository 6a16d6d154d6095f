/*
 * Abstract pager base: subclasses supply page size, page and item counts, the page indexer and
 * position lookup. The base enumerates pages by calling the indexer for numbers 0 through
 * PageCount - 1, reading PageCount again on every step.
 */
using System.Collections.Generic;

namespace Cydemex.TalroZa.Common.Pageing
{
	public abstract class BasePager<ENTITY> : IPager<ENTITY>
	{
		public abstract int PageSize
		{
			get;
		}

		public abstract int PageCount
		{
			get;
		}

		public abstract int Count
		{
			get;
		}

		public abstract IPage<ENTITY> this[int PageNumber]
		{
			get;
		}

		public abstract PagePosition GetPagePosition(ENTITY ObjectToFind);
		public abstract PagePosition GetPagePosition(string UniqueID);


		public virtual void Dispose()
		{
		}


		#region Implementation of IEnumerable

		public System.Collections.Generic.IEnumerator<IPage<ENTITY>> GetEnumerator()
		{
			for (int i = 0; i < this.PageCount; i++)
			{
				yield return this[i];
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			for (int i = 0; i < this.PageCount; i++)
			{
				yield return this[i];
			}
		}
		#endregion

	}
}
