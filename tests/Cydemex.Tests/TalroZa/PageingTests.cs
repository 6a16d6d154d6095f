using System.Collections.Generic;
using System.Linq;
using Cydemex.TalroZa.Common.Pageing;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class PageingTests
    {
        [Fact]
        public void PagesAListAndSlidesAcrossAPageBoundary()
        {
            List<int> items = Enumerable.Range(0, 25).ToList();
            IPager<int> pager = new CachedPager<int>(new InMemoryPager<int>(items, 10));

            Assert.Equal(3, pager.PageCount);
            Assert.Equal(5, pager[2].Count);
            PagePosition position = pager.GetPagePosition(23);
            Assert.Equal(2, position.PageNumber);
            Assert.Equal(3, position.PageIndex);

            Slider<int> slider = new Slider<int>(pager, 9);
            Assert.Equal(10, slider.Next());
        }
    }
}
