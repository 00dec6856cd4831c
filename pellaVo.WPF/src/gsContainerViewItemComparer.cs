/*
 * Orders gsGridViewItem objects ascending by ItemOrder, so sorting with this comparer follows that
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System;

namespace pellaVo.WPF
{
    public class gsContainerViewItemComparer : System.Collections.Generic.IComparer<gsGridViewItem>
    {
        public int Compare(gsGridViewItem x, gsGridViewItem y)
        {
            return x.ItemOrder.CompareTo(y.ItemOrder);
        }
    }
}
