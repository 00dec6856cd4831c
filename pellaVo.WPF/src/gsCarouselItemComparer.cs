/*
 * Sorts carousel items by ascending Order through int.CompareTo; neither item may be null.
 */
using System;
using System.Collections.Generic;

namespace pellaVo.WPF
{
    public class gsCarouselItemComparer : IComparer<gsCarouselItem>
    {
        public gsCarouselItemComparer()
        {
        }

        public int Compare(gsCarouselItem x, gsCarouselItem y)
        {
            return x.Order.CompareTo(y.Order);
        }
    }
}
