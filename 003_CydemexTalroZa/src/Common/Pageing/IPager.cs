using System.Collections.Generic;

namespace Cydemex.TalroZa.Common.Pageing
{
	public delegate bool ComparePredicate<T>(T suspect);

	public delegate bool EqualityDelegate<T>(T suspect);

	/// <summary>
	/// One page of a pager; the indexer is relative to the page start.
	/// </summary>
	public interface IPage<ENTITY> : IEnumerable<ENTITY>
	{
		ENTITY this[int index] { get; }
		int Count { get; }
		int PageNumber { get; }
		int IndexOf(ComparePredicate<ENTITY> suspect);
	}

	public interface IPager<ENTITY> : IEnumerable<IPage<ENTITY>>
	{
		int PageSize { get; }
		int PageCount { get; }
		int Count { get; }
		IPage<ENTITY> this[int PageNumber] { get; }
		PagePosition GetPagePosition(ENTITY ObjectToFind);
		PagePosition GetPagePosition(string UniqueID);
	}
}
