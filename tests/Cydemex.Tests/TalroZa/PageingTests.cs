/*
 * Covers the paging classes. InMemoryPager splits a list into fixed-size pages, and CachedPager
 * wraps another pager and returns the same page object on repeat lookups. Slider walks item by
 * item across page boundaries, and PagerState tracks which page is current. Item and Row are
 * minimal types for lookups by UniqueID: Item through IUniqueIdentifyingObject, Row only through a
 * property of that name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cydemex.TalroZa.Common;
using Cydemex.TalroZa.Common.Pageing;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class PageingTests
    {
        class Item : IUniqueIdentifyingObject
        {
            public string UniqueID { get; set; }
        }

        class Row
        {
            public int UniqueID { get; set; }
        }

        [Fact]
        public void PagesAListAndSlidesAcrossAPageBoundary()
        {
            List<int> items = Enumerable.Range(0, 25).ToList();
            IPager<int> pager = new CachedPager<int>(new InMemoryPager<int>(items, 10));

            // 25 items in pages of 10 give three pages, holding 0 to 9, 10 to 19 and 20 to 24, so
            // the last page has 5 items.
            Assert.Equal(3, pager.PageCount);
            Assert.Equal(5, pager[2].Count);
            // Item 23 is on page 2 at index 3, since 23 = 2 * 10 + 3.
            PagePosition position = pager.GetPagePosition(23);
            Assert.Equal(2, position.PageNumber);
            Assert.Equal(3, position.PageIndex);

            // A slider placed at 9, the last slot of page 0, steps to 10, the first item of page
            // 1.
            Slider<int> slider = new Slider<int>(pager, 9);
            Assert.Equal(10, slider.Next());
        }

        [Fact]
        public void SliderStepsBackAcrossPagesAndStopsAtBothEnds()
        {
            // Starting at 20, the first slot of page 2, the peeks report the neighbours without
            // moving. Previous then crosses back to 19 on page 1 and does move the active
            // position.
            var slider = new Slider<int>(new InMemoryPager<int>(Enumerable.Range(0, 25).ToArray(), 10), 20);

            Assert.Equal(21, slider.PeekNext());
            Assert.Equal(19, slider.PeekPrevious());
            Assert.Equal(19, slider.Previous());
            Assert.Equal(19, slider.ActivePosition);
            // Last and First jump to the ends, 24 and 0. HasLast and HasFirst stay true even when
            // already at that end, unlike HasNext. At the first item Previous returns 0 again
            // instead of moving past the start.
            Assert.Equal(24, slider.Last());
            Assert.False(slider.HasNext());
            Assert.True(slider.HasLast());
            Assert.Equal(0, slider.First());
            Assert.True(slider.HasFirst());
            Assert.Equal(0, slider.Previous());

            // Exact multiple of the page size: the last item is the last slot of a full page.
            var full = new Slider<int>(new InMemoryPager<int>(Enumerable.Range(0, 20).ToArray(), 10), 18);
            // With 20 items the last page is full, so from 18 Next reaches 19, and only then does
            // HasNext turn false.
            Assert.True(full.HasNext());
            Assert.Equal(19, full.Next());
            Assert.False(full.HasNext());
            Assert.Equal(19, full.Last());
        }

        [Fact]
        public void FindsPositionsByUniqueIdOrEqualityDelegate()
        {
            var items = Enumerable.Range(0, 12).Select(i => new Item { UniqueID = "id" + i }).ToList();
            var pager = new InMemoryPager<Item>(items, 5);

            // With pages of 5, id11 is the twelfth item and lies on page 2 at index 1, since 11 =
            // 2 * 5 + 1.
            PagePosition p = pager.GetPagePosition("id11");
            Assert.Equal(2, p.PageNumber);
            Assert.Equal(1, p.PageIndex);
            // An equal UniqueID on another instance finds the item; the comparison is case-sensitive.
            Assert.Equal(3, pager.GetPagePosition(new Item { UniqueID = "id8" }).PageIndex);
            Assert.Throws<Exception>(() => pager.GetPagePosition("ID8"));
            // A Slider can also be positioned by a UniqueID string; the item after id6 is id7.
            Assert.Equal("id7", new Slider<Item>(pager, "id6").Next().UniqueID);

            // Objects without the interface are matched through a UniqueID property of any type.
            var rows = new InMemoryPager<Row>(new[] { new Row { UniqueID = 4 }, new Row { UniqueID = 7 } }, 1);
            // Row keys are ints, yet the string 7 finds the row, which with one item per page lies
            // on page 1.
            Assert.Equal(1, rows.GetPagePosition("7").PageNumber);

            // A supplied equality delegate wins over UniqueID matching.
            var byDelegate = new InMemoryPager<Item>(items, 5, s => s.UniqueID == "id3");
            // The delegate matches only id3, so a search item with id9 still resolves to index 3
            // on page 0.
            Assert.Equal(3, byDelegate.GetPagePosition(new Item { UniqueID = "id9" }).PageIndex);
        }

        [Fact]
        public void PagesFollowTheListAndRejectIndexesOutsideThePage()
        {
            var items = Enumerable.Range(0, 25).ToList();
            var pager = new CachedPager<int>(new InMemoryPager<int>(items, 10));

            // Page 2 holds 5 items, so index 5 is past its end and -1 is before its start; both
            // throw IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => pager[2][5]);
            Assert.Throws<IndexOutOfRangeException>(() => pager[0][-1]);
            // IndexOf returns the index within the page, 3 for item 23, and -1 when no item on
            // that page matches.
            Assert.Equal(3, pager[2].IndexOf(s => s == 23));
            Assert.Equal(-1, pager[2].IndexOf(s => s == 3));
            Assert.Equal(new[] { 20, 21, 22, 23, 24 }, pager[2].ToArray());
            Assert.Same(pager[1], pager[1]);

            // Adding six items to the same list shows that the pager reads the list live, even
            // through the cache: 31 items now make four pages, and page 3 starts at item 30.
            items.AddRange(Enumerable.Range(25, 6));
            Assert.Equal(4, pager.PageCount);
            Assert.Equal(30, pager[3][0]);

            // A new PagerState reports page index -1 in its info, while CurrentPage already
            // resolves to page 0. After SetPage(3) the info follows the chosen page.
            var state = new PagerState<int>(pager);
            Assert.Equal(-1, state.PagerInfo.PageIndex);
            Assert.Equal(0, state.CurrentPage.PageNumber);
            state.SetPage(3);
            Assert.Equal(3, state.PagerInfo.PageIndex);
            Assert.Equal(4, state.PagerInfo.PageCount);
            Assert.Equal(10, state.PagerInfo.PageSize);

            // For an empty list there are no pages, and CurrentPage is null rather than an empty
            // page.
            var empty = new PagerState<int>(new InMemoryPager<int>(new List<int>(), 10));
            Assert.Equal(0, empty.Pager.PageCount);
            Assert.Null(empty.CurrentPage);
        }
    }
}
