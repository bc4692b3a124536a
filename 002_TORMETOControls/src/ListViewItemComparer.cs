/*
 * Orders two ListView items by the text of one subitem column. The text is compared ordinally, and
 * the result is negated for Descending. Items that lack that column, null subitems and
 * SortOrder.None all compare as equal (0). A new comparer starts at column 0 with no ordering.
 */
using System.Collections;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    internal class ListViewItemComparer : IComparer
    {
        public int ColumnIndex { get; set; }

        public SortOrder Order { get; set; }

        public ListViewItemComparer()
        {
            this.ColumnIndex = 0;
            this.Order = SortOrder.None;
        }

        public int Compare(object x, object y)
        {
            var xItem = (ListViewItem)x;
            var yItem = (ListViewItem)y;
            if (xItem.SubItems.Count <= this.ColumnIndex || yItem.SubItems.Count <= this.ColumnIndex)
                return 0;

            var xSubItem = xItem.SubItems[this.ColumnIndex];
            var ySubItem = yItem.SubItems[this.ColumnIndex];
            if (xSubItem == null || ySubItem == null)
                return 0;

            // Ordinal comparison goes by character codes, so "B" sorts before "a" in Ascending
            // order, and Descending negates that result.
            var result = string.CompareOrdinal(xSubItem.Text, ySubItem.Text);
            switch (this.Order)
            {
                case SortOrder.Descending:
                    return -result;
                case SortOrder.None:
                    return 0;
                case SortOrder.Ascending:
                default:
                    return result;
            }
        }
    }
}
