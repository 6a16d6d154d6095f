/*
 * Moves a cursor over the elements of an IPager one at a time, tracking a page number and an
 * in-page index. The start position comes from the pager's GetPagePosition, by object or by unique
 * id. Next, Previous, First and Last change that position, while the Peek methods work on a clone.
 * Each move reads the element back through the pager's page indexer.
 */
namespace Cydemex.TalroZa.Common.Pageing
{
    /// <summary>
    /// Represents a in-page navigator.
    /// 
    /// NOTE: THIS IS STATIFULL!
    /// </summary>
    /// <typeparam name="OBJECT"></typeparam>
    public class Slider<OBJECT>
    {
        private IPager<OBJECT> _Pager;
        private PagePosition _pagePosition;

        /// <summary>
        /// The pager and position stay null here and the fields are private, so a subclass using
        /// this constructor must override the members it calls.
        /// </summary>
        protected Slider()
        { 
        }

        private Slider(IPager<OBJECT> Pager)
        {
            _Pager = Pager;
        }

        public Slider(IPager<OBJECT> Pager, OBJECT StartObject) : this(Pager)
        {
            SetPosition(StartObject);
        }

        public Slider(IPager<OBJECT> Pager, string UniqueID) : this(Pager)
        {
            SetPosition(UniqueID);
        }

        /// <summary>
        /// A null start object leaves the position as it was, which is null right after
        /// construction.
        /// </summary>
        public virtual void SetPosition(OBJECT StartObject)
        {
            if (StartObject != null)
                _pagePosition = _Pager.GetPagePosition(StartObject);
        }

        public virtual void SetPosition(string UniqueID)
        {
            _pagePosition = _Pager.GetPagePosition(UniqueID);
        }

        /// <summary>
        /// Advances within the page up to index PageSize - 1, then moves to index 0 of the next
        /// page. With page size 10, position (0, 9) becomes (1, 0), and the element is then read
        /// through the pager's indexer.
        /// </summary>
        public virtual OBJECT Next()
        {
            // increase the position
            if (_pagePosition.PageIndex < _Pager.PageSize - 1)
                _pagePosition.PageIndex++;
            else if (_pagePosition.PageNumber < _Pager.PageCount)
            {
                _pagePosition.PageIndex = 0;
                _pagePosition.PageNumber++;
            }
            return _Pager[_pagePosition.PageNumber][_pagePosition.PageIndex];
        }

        /// <summary>
        /// Applies the same step as Next to a clone, so the slider's own position does not move.
        /// </summary>
        public virtual OBJECT PeekNext()
        {
            // clone the position
            PagePosition position = _pagePosition.Clone();

            // increase the position
            if (position.PageIndex < _Pager.PageSize - 1)
            {
                position.PageIndex++;
            }
            else if (position.PageNumber < _Pager.PageCount)
            {
                position.PageIndex = 0;
                position.PageNumber++;
            }
            return _Pager[position.PageNumber][position.PageIndex];
        }

        /// <summary>
        /// Steps back one index, or to the last index of the previous page when at index 0. With
        /// page size 10, (2, 0) becomes (1, 9), and at (0, 0) the position stays and the first
        /// element is returned.
        /// </summary>
        public virtual OBJECT Previous()
        {
            // decrease the position
            if (_pagePosition.PageIndex == 0)
            {
                if (_pagePosition.PageNumber > 0)
                {
                    _pagePosition.PageNumber--;
                    _pagePosition.PageIndex = _Pager.PageSize - 1;
                }
            }
            else
                _pagePosition.PageIndex--;

            return _Pager[_pagePosition.PageNumber][_pagePosition.PageIndex];
        }

        public virtual OBJECT PeekPrevious()
        {
            // clone the position
            PagePosition position = _pagePosition.Clone();

            // decrease the position
            if (position.PageIndex == 0)
            {
                if (position.PageNumber > 0)
                {
                    position.PageNumber--;
                    position.PageIndex = _Pager.PageSize - 1;
                }
            }
            else
                position.PageIndex--;

            return _Pager[position.PageNumber][position.PageIndex];
        }

        /// <summary>
        /// True on any page before the last. On the last page the remaining count is Count minus
        /// the items on earlier pages: with Count 23, page size 10 and page 2 that is 3, so only
        /// indexes 0 and 1 have a successor.
        /// </summary>
        public virtual bool HasNext()
        {
            // if we still got more pages, then the answer is yes
            if (_pagePosition.PageNumber < _Pager.PageCount - 1)
                return true;

            // get the count for the current page
            int pageCount = _Pager.Count - (_pagePosition.PageNumber * _Pager.PageSize);
            
            // return true if more elements on the current page
            if (_pagePosition.PageIndex < pageCount - 1)
                return true;

            // otherwise it's false
            return false;
        }

        /// <summary>
        /// Only position (0, 0) has no predecessor.
        /// </summary>
        public virtual bool HasPrevious()
        {
            return _pagePosition.PageNumber > 0 || _pagePosition.PageIndex > 0;
        }

        public virtual bool HasFirst()
        {
            return !HasPrevious();
        }

        public virtual bool HasLast()
        {
            return !HasNext();
        }

        /// <summary>
        /// With Count 23, page size 10 and PageCount 3, the last page holds 23 - 2 * 10 = 3
        /// elements and the position becomes (2, 2).
        /// </summary>
        public virtual OBJECT Last()
        {
            // get the count for the last page
            int lastPageCount = _Pager.Count - (_Pager.PageCount - 1) * _Pager.PageSize;

            // creat an new position
            _pagePosition.PageIndex = lastPageCount - 1;
            _pagePosition.PageNumber = _Pager.PageCount - 1;

            return _Pager[_Pager.PageCount - 1][lastPageCount - 1];
        }

        public virtual OBJECT First()
        {
            // creat an new position
            _pagePosition.PageIndex = 0;
            _pagePosition.PageNumber = 0;

            return _Pager[0][0];
        }

        public virtual int Count
        {
            get { return _Pager.Count; }
        }

        public virtual OBJECT ActivePosition
        {
            get { return _Pager[_pagePosition.PageNumber][_pagePosition.PageIndex]; }
        }
    }
}
