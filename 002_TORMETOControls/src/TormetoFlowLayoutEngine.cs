/*
 * A LayoutEngine with one shared instance. It arranges a TormetoFlowLayoutPanel's children in
 * rows, from the left edge or, for RightToLeft, from the right edge, and wraps when WrapContents
 * is set. Each child after the first in a row is pulled back by EdgeOverSize.Width, and each new
 * row is pulled up by EdgeOverSize.Height, so borders overlap. A child's TopBlank count times the
 * standard control height is added above it. Layout reads all settings from the panel at call time
 * and keeps no state of its own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// TormetoFlowLayoutPanel のレイアウトエンジンです。
    /// 子コントロールを左から右（RightToLeft なら右から左）へ並べ、入りきらなければ折り返します。
    /// 隣り合うコントロールは EdgeOverSize だけ重ね、TopBlank の行数 × 標準高さの空白を上に置きます。
    /// </summary>
    internal class TormetoFlowLayoutEngine : LayoutEngine
    {
        #region フィールド

        /// <summary>唯一のインスタンス</summary>
        private static readonly TormetoFlowLayoutEngine m_Instance = new TormetoFlowLayoutEngine();

        #endregion

        #region プロパティ

        /// <summary>
        /// 唯一のインスタンスを取得します。
        /// </summary>
        public static TormetoFlowLayoutEngine Instance
        {
            get { return m_Instance; }
        }

        #endregion

        #region オーバーライド

        /// <summary>
        /// 子コントロールを配置します。
        /// </summary>
        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            TormetoFlowLayoutPanel panel = container as TormetoFlowLayoutPanel;
            if (panel == null)
            {
                // For any other container, nothing is arranged and no parent relayout is
                // requested.
                return false;
            }
            // 標準高さ（ハンドル作成前はフォントから求める）
            ControlSizeUnit sizeUnit = panel.SizeUnit ?? new ControlSizeUnit(panel);
            // The usable area is the display rectangle shrunk by the panel's Padding on every
            // side.
            Rectangle area = panel.DisplayRectangle;
            area = new Rectangle(area.Left + panel.Padding.Left, area.Top + panel.Padding.Top,
                area.Width - panel.Padding.Horizontal, area.Height - panel.Padding.Vertical);
            bool rightToLeft = panel.FlowDirection == FlowDirection.RightToLeft;
            Size overSize = panel.EdgeOverSize;

            // x is the distance from the row's starting edge (left or right), not a screen
            // coordinate. y is the top of the current row.
            int x = 0;
            int y = area.Top;
            int rowHeight = 0;
            bool firstInRow = true;
            foreach (Control child in panel.Controls)
            {
                // Hidden children are skipped only when IgnoreNotVisible is set and the handle
                // exists. Before that, they still take up space.
                if (panel.IgnoreNotVisible && panel.IsHandleCreated && !child.Visible)
                {
                    continue;
                }
                // For example, TopBlank 1 with ControlHeight 20 puts 20 empty pixels above the
                // child. The blank counts toward the row height and shifts the child down.
                int blank = panel.GetTopBlank(child) * sizeUnit.ControlHeight;
                int width = child.Margin.Horizontal + child.Width;
                int height = child.Margin.Vertical + child.Height + blank;

                // 入りきらなければ折り返す（行頭は必ず置く）
                if (!firstInRow && panel.WrapContents && area.Width < x + width - overSize.Width)
                {
                    // The new row starts rowHeight minus EdgeOverSize.Height lower. For example,
                    // rows 22 tall with an overlap of 1 start 21 pixels apart. The first child of
                    // a row is always placed, even if it is wider than the area.
                    y += rowHeight - overSize.Height;
                    x = 0;
                    rowHeight = 0;
                    firstInRow = true;
                }
                if (!firstInRow)
                {
                    // For example, with EdgeOverSize.Width 1 and a first child 100 wide with no
                    // margin, the second child starts at x 99, on the first child's edge.
                    x -= overSize.Width;
                }
                // In right-to-left mode, x is measured back from area.Right, so the first child
                // sits at the right edge with its right margin.
                int left = rightToLeft
                    ? area.Right - x - child.Margin.Right - child.Width
                    : area.Left + x + child.Margin.Left;
                child.Location = new Point(left, y + child.Margin.Top + blank);

                x += width;
                // The row height is the tallest child in the row, including its margins and top
                // blank.
                rowHeight = Math.Max(rowHeight, height);
                firstInRow = false;
            }
            // Returning AutoSize asks the parent to lay out again only when the panel sizes itself
            // to its contents.
            return panel.AutoSize;
        }

        #endregion
    }
}
