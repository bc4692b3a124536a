/*
 * Provides the horizontal scroll bar of a grid view, whose range runs from zero to the total
 * column width. Initialize sets that range. UpdateBounds places the bar along the bottom of the
 * parent area, between the fixed left and right columns and clear of a visible vertical bar.
 * UpdateLargeChange then reads the width that UpdateBounds produced to set the page size and
 * decide whether the bar is shown.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace TORMETO.Controls
{
    internal class TormetoHScrollBar : HScrollBar
    {
        #region コンストラクタ
        public TormetoHScrollBar() : base()
        {
        }
        #endregion

        #region メソッド
        public void Initialize(int totalColumnWidth)
        {
            this.Dock = DockStyle.None;
            this.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.Minimum = 0;
            this.Maximum = totalColumnWidth;
        }

        public void UpdateBounds(Rectangle parentRectangle, TormetoVScrollBar vScrollBar, int fixBeginColumnWidth, int fixEndColumnWidth)
        {
            Rectangle rect = parentRectangle;

            // Keeps the bar's own height and moves it to the bottom edge of the parent rectangle.
            rect.Y = rect.Bottom - this.Height;
            rect.Height = this.Height;
            // Reads the vertical bar's current visibility, which that bar's UpdateLargeChange
            // sets, so the two bars do not overlap in the corner.
            if (vScrollBar.Visible == true)
            {
                rect.Width = rect.Width - vScrollBar.Width;
            }

            // VScrollBarがcontrols上の上に表示されないように

            // 左端固定
            rect.X = rect.X + fixBeginColumnWidth;
            rect.Width = rect.Width - fixBeginColumnWidth;
            // 右端固定 
            rect.Width = rect.Width - fixEndColumnWidth;
            // Wide fixed columns can push the width below zero, so it is clamped to an empty bar.
            rect.Width = Math.Max(rect.Width, 0);

            this.Bounds = rect;
        }

        public void UpdateLargeChange(int totalColumnWidth)
        {
            // For example, a width of 300 against a total of 1000 gives a page of 300 and shows
            // the bar, while a width of 1200 gives a page of 1000 and hides it.
            if (this.Width < totalColumnWidth)
            {
                this.LargeChange = this.Width;
                this.Visible = true;
            }
            else
            {
                this.LargeChange = totalColumnWidth;
                this.Visible = false;
            }
        }

        public bool IsSafeRange(int scrollValue)
        {
            if (scrollValue < 0)
            {
                return (false);
            }

            return (this.Minimum <= scrollValue && scrollValue <= this.Maximum);
        }
        #endregion

    }
}
