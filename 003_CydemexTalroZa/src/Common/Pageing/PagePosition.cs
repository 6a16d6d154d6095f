/*
 * Pairs a page number with an index inside that page, and Clone returns an independent copy for
 * callers to change.
 */
namespace Cydemex.TalroZa.Common.Pageing
{
	public class PagePosition
	{
		public PagePosition() { }
		public PagePosition(int PageNumber, int PageIndex)
		{
			this.PageNumber = PageNumber;
			this.PageIndex = PageIndex;
		}

		public int PageNumber;
		public int PageIndex;
		
		public PagePosition Clone()
		{
			return new PagePosition(PageNumber, PageIndex);
		}
	}
}
