/*
 * Wraps another pager and keeps its pages by page number, while sizes, counts and position lookups
 * go straight to the source on every call.
 */
using System.Collections.Generic;

namespace Cydemex.TalroZa.Common.Pageing
{
    public class CachedPager<OBJECT> : BasePager<OBJECT>
    {
        private IPager<OBJECT> fSourcePager;
        /// <summary>
        /// Pages fetched so far. Entries are never removed, so a page once read is returned as the
        /// same object for this pager's lifetime, even if the source would now return a different
        /// one.
        /// </summary>
        private Dictionary<int, IPage<OBJECT>> Cache;


        public CachedPager(IPager<OBJECT> SourcePager)
        {
            this.Cache = new Dictionary<int, IPage<OBJECT>>();
            this.fSourcePager = SourcePager;
        }


        public override int PageSize
        {
            get { return this.fSourcePager.PageSize; }
        }

        public override int PageCount
        {
            get { return this.fSourcePager.PageCount; }
        }

        public override int Count
        {
            get { return this.fSourcePager.Count; }
        }

        public override IPage<OBJECT> this[int PageNumber]
        {
            get
            {
                // Fetching only on a miss means the source's indexer runs at most once per page
                // number.
                if (!this.Cache.ContainsKey(PageNumber))
                {
                    this.Cache.Add(PageNumber, this.fSourcePager[PageNumber]);
                }

                return this.Cache[PageNumber];
            }
        }

        public override PagePosition GetPagePosition(OBJECT ObjectToFind)
        {
            return this.fSourcePager.GetPagePosition(ObjectToFind);
        }
        public override PagePosition GetPagePosition(string UniqueID)
        {
            return this.fSourcePager.GetPagePosition(UniqueID);
        }
    }
}
