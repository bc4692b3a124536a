/*
 * Provides the vertical scroll bar of a grid view, whose range runs from zero to the total row
 * height. UpdateBounds pins the bar to the right edge of the parent and stretches it over the body
 * rectangle's height. UpdateLargeChange uses that height as the page size and shows the bar when
 * content overflows, or when AlwaysVisible is set.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace TORMETO.Controls
{
    internal class TormetoVScrollBar : VScrollBar
    {
        #region コンストラクタ
        public TormetoVScrollBar()
            : base()
        {
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// Keeps the bar shown even when all rows fit.
        /// </summary>
        private bool m_AlwaysVisible;
        #endregion

        #region プロパティ
        public bool AlwaysVisible
        {
            get { return (this.m_AlwaysVisible); }
            set { this.m_AlwaysVisible = value; }
        }
        #endregion

        #region メソッド
        public void Initialize(int totalRowHeight)
        {
            this.Dock = DockStyle.None;
            this.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.Minimum = 0;
            this.Maximum = totalRowHeight;
        }

        public void UpdateBounds(Rectangle parentRectangle, Rectangle bodyRectangle)
        {
            Rectangle rect = parentRectangle;
            rect.X = rect.Right - this.Width;
            rect.Y = bodyRectangle.Top;
            // A body taller than nothing is required for a real bar, so a negative height is
            // clamped to zero.
            rect.Height = Math.Max(bodyRectangle.Height, 0);
            rect.Width = this.Width;

            this.Bounds = rect;
        }

        public void UpdateLargeChange(int totalRowHeight)
        {
            // The page always equals the bar height. For example, a height of 400 against a total
            // of 1000 shows the bar, while a total of 300 leaves visibility to AlwaysVisible.
            this.LargeChange = this.Height;
            if (this.Height < totalRowHeight)
            {
                this.Visible = true;
            }
            else
            {
                this.Visible = this.AlwaysVisible;
            }
        }

        /// <summary>
        /// Returns true only for values inside Minimum to Maximum, which is the span Initialize set
        /// from zero to the total row height.
        /// </summary>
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
