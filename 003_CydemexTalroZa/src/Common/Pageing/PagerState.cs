using System;

namespace Cydemex.TalroZa.Common.Pageing
{
    /// <summary>
    /// Use this class to store infomation in your own session state.
    /// Recommendation: use a derived class. Note also that all contents
    /// of this class and all classes referenced in that content must be serializable!
    /// </summary>
    public class PagerState<T>
    {
        #region private members

        private readonly IPager<T> pager;
        private IPage<T> currentPage;
        private PagerStateInfo pagerInfo;
        #endregion

        #region public structs

        /// <summary>
        /// Holds the state of the underlying Pager.
        /// </summary>
        public struct PagerStateInfo
        {
            /// <summary>
            /// Current page.
            /// </summary>
            public int PageIndex;
            /// <summary>
            /// Pages per pager.
            /// </summary>
            public int PageCount;
            /// <summary>
            /// Page size.
            /// </summary>
            public int PageSize;
        }

        #endregion

        #region ctors and public methods

        /// <summary>
        /// Constructs a new PagerState.
        /// </summary>
        /// <param name="pager"></param>
        public PagerState(IPager<T> pager)
        {
            if (pager == null)
                throw new ArgumentNullException("pager");

            this.pager = pager;
        }


        /// <summary>
        /// Gets Pager.
        /// </summary>
        public IPager<T> Pager
        {
            get { return pager; }
        }

        /// <summary>
        /// Gets or sets CurrentPage.
        /// </summary>
        public IPage<T> CurrentPage
        {
            get
            {
                // Defaults lazily to the first page when the pager has any pages. It stays null
                // for an empty pager.
                if (currentPage == null && Pager.PageCount > 0)
                {
                    currentPage = Pager[0];
                }
                return currentPage;
            }
            set { currentPage = value; }
        }

        /// <summary>
        /// Gets or sets PagerInfo.
        /// </summary>
        public PagerStateInfo PagerInfo
        {
            // PageCount and PageSize always come from the pager. PageIndex is -1 when no page is
            // selected. A value given to the setter is overwritten on the next read.
            get
            {
                pagerInfo.PageCount = pager.PageCount;
                pagerInfo.PageSize = pager.PageSize;
                // Reads the field, not CurrentPage, so reading PagerInfo does not select the first
                // page.
                pagerInfo.PageIndex = currentPage == null ? -1 : currentPage.PageNumber;
                return pagerInfo;
            }
            set { pagerInfo = value; }
        }

        /// <summary>
        /// Will set the current page in the pager.
        /// </summary>
        /// <param name="page">Page to be shown.</param>
        public void SetPage(int page)
        {
            // Valid page numbers depend on the pager's indexer.
            CurrentPage = Pager[page];
        }

        #endregion
    }
}
