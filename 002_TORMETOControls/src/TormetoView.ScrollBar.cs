/*
 * Applies vertical and horizontal scroll values that IsSafeRange accepts. When invalidateBody is
 * set and neither bar would change, it repaints the body itself so the body is still redrawn
 * without a scroll.
 */
using System.Windows.Forms;

namespace TORMETO.Controls
{
    partial class TormetoView
    {
        protected void SetScrollValues(int vScrollValue, int hScrollValue, bool invalidateBody)
        {
            bool vMoves = VScrollBar.IsSafeRange(vScrollValue) && VScrollBar.Value != vScrollValue;
            bool hMoves = HScrollBar.IsSafeRange(hScrollValue) && HScrollBar.Value != hScrollValue;
            if (invalidateBody && !vMoves && !hMoves)
            {
                InvalidateHelper(ViewBodyRectangle);
            }
            if (VScrollBar.IsSafeRange(vScrollValue))
            {
                VScrollBar.Value = vScrollValue;
            }
            if (HScrollBar.IsSafeRange(hScrollValue))
            {
                HScrollBar.Value = hScrollValue;
            }
        }
    }
}
