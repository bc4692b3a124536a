/*
 * Shows tabs down the left side with owner-drawn items, and recalculates the strip size from a
 * size-unit object when the handle is created, when the font changes and when MaxTabLength
 * changes. Because the tabs are left-aligned, ItemSize.Width serves as each tab's vertical height
 * and ItemSize.Height as the strip's width throughout the drawing code. When visual styles are
 * supported, UserPaint is turned on and OnPaint draws, in order, the strip background, every tab,
 * the page container, the selected tab and its border. Without visual styles, OnDrawItem draws the
 * same pieces when an item is drawn. Every drawing step positions tab i at Y = ItemSize.Width × i.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using TORMETO.BaseFramework;

using VisualStyles = System.Windows.Forms.VisualStyles;

namespace TORMETO.Controls
{
    /// <summary>
    /// 左側にタブを配置するタブコントロールです。
    /// </summary>
    [ToolboxBitmap(typeof(TabControl))]
    public class TormetoLeftTabControl : TormetoTabControl
    {
        /// <summary>
        /// Null until OnHandleCreated runs; UpdateLayout does nothing while it is null.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;//標準サイズ

        /// <summary>
        /// Tab text capacity in half-width characters, which UpdateLayout converts into the strip
        /// width.
        /// </summary>
        private int m_MaxTabLength = 20;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public TormetoLeftTabControl()
        {
            this.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.SizeMode = TabSizeMode.Fixed;
            // Starting size, used until UpdateLayout replaces it once a size unit is available.
            this.ItemSize = new Size(0x17, 120);

            if (VisualStyles.VisualStyleRenderer.IsSupported)
            {
                // With UserPaint on, OnPaint does the drawing, and OnDrawItem skips its own
                // drawing under visual styles.
                this.SetStyle(ControlStyles.UserPaint, true);
                this.UpdateStyles();
            }
        }

        /// <summary>
        /// 左タブの表示可能な文字数を設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("左タブの表示可能な文字数を設定します。(半角ベース)")]
        [DefaultValue(typeof(Int32), "20")]
        public int MaxTabLength
        {
            get { return m_MaxTabLength; }
            set
            {
                // Rejects 0 and negative values without changing anything.
                if (value < 1) { throw new ArgumentOutOfRangeException(); }
                if (m_MaxTabLength != value) 
                {
                    m_MaxTabLength = value;
                    // Recomputes the strip width first, then repaints with the new value.
                    UpdateLayout();
                    Invalidate(); 
                }
            }
        }

        #region サイズ調整

        //ハンドルが作成されたときに呼び出されます。
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            m_SizeUnit = new ControlSizeUnit(this);
            // The unit now exists, so the strip can be sized for the first time.
            UpdateLayout();
        }

        //フォントが変わった時に発生します。
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Recomputes the strip from the size unit after the font changes.
            UpdateLayout();
        }

        /// <summary>
        /// 書式に関する情報を提供します。
        /// </summary>
        private void UpdateLayout()
        {
            // Before the handle exists there is no unit, so ItemSize keeps its current value.
            if (null == m_SizeUnit) { return; }
            // If both base dimensions are zero, ItemSize is left unchanged.
            if (0 == m_SizeUnit.BaseWidth && 0 == m_SizeUnit.BaseHeight) { return; }

            // Tab height is the control height plus 3, so a control height of 20 gives 23; the
            // strip width is the unit's width for MaxTabLength characters.
            ItemSize = new Size(3 + m_SizeUnit.ControlHeight, m_SizeUnit.GetControlWidth(m_MaxTabLength));
        }

        #endregion

        #region 描画

        /// <summary>
        /// 表示部分を描画します。
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (VisualStyles.VisualStyleRenderer.IsSupported)
            {
                //エッジの描画は(Win32)OnPaintでしか正確にできない
                Graphics g = e.Graphics;

                //ページ背景の描画
                PaintTabBackground(g);

                //ノタブの描画
                for (int index = 0; index < this.TabCount; index++)
                {
                    // The order matters: the selected tab is drawn after all tabs and the
                    // container so it covers its neighbours, and the border is drawn last.
                    this.PaintTab(g, index);
                }

                //格納コンテナの背景を描画
                PaintPageContainer();

                //選択ノタブの描画
                if (0 <= SelectedIndex && SelectedIndex <= TabPages.Count - 1)
                {
                    // Accepts only indexes from 0 to Count-1, so a SelectedIndex of -1 (nothing
                    // selected) draws no selected tab.
                    PaintSelectedTab(g, SelectedIndex);
                }

                //選択ページの境界をペイントし直す
                this.PaintSelectedTabBorder();
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// OwnerDraw時、コントロールの項目が描画されます。
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Draws only without visual styles, because OnPaint already does the full drawing when
            // they are supported.
            if (!VisualStyles.VisualStyleRenderer.IsSupported)
            {
                Graphics g = e.Graphics;

                //ページ背景の描画
                PaintTabBackground(g);

                //ノタブの描画
                for (int index = 0; index < this.TabCount; index++)
                {
                    this.PaintTab(g, index);
                }

                //格納コンテナの背景を描画
                PaintPageContainer();

                //選択ノタブの描画
                if (SelectedIndex == e.Index)
                {
                    // The selected tab is redrawn only when the item being drawn is the selected
                    // one.
                    this.PaintSelectedTab(g, e.Index);
                }
            }

            base.OnDrawItem(e);
        }

        /// <summary>
        /// ウィンドウズメッセージの定義
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == 15 && !VisualStyles.VisualStyleRenderer.IsSupported)
            {
                this.PaintSelectedTabBorder();
            }
        }

        /// <summary>
        /// TabPage背景を描画
        /// </summary>
        private void PaintTabBackground(Graphics g)
        {
            if (!TabRenderer.IsSupported) { return; }
            Rectangle pageRect = this.ClientRectangle;
            // Starts 2px up and to the left of the client area, spans the strip width plus 9 and
            // the client height plus 6; a 120px strip gives a width of 129.
            pageRect.X -= 2;
            pageRect.Y -= 2;
            pageRect.Width = ItemSize.Height + 9;
            pageRect.Height += 6;

            //TabRendererTabPageを描画
            TabRenderer.DrawTabPage(g, pageRect);

            // Fills the rendered area with the parent's background colour, or SystemColors.Control
            // when there is no parent; a transparent colour skips the fill and leaves the renderer
            // output visible.
            Color parentColor = SystemColors.Control;
            if (null != Parent) { parentColor = Parent.BackColor; }
            if (parentColor != Color.Transparent)
            {
                using (Brush foreBackBrush = new SolidBrush(parentColor))
                {
                    g.FillRectangle(foreBackBrush, pageRect);
                }
            }
        }

        /// <summary>
        /// ノタブを描画
        /// </summary>
        private void PaintTab(Graphics g, int index)
        {
            // Without visual styles, only the text is drawn here.
            if (!VisualStyles.VisualStyleRenderer.IsSupported)
            {
                PaintTabText(g, index);
                return;
            }

            Rectangle tabRect = this.ClientRectangle;
            Color tabColor = Color.WhiteSmoke;
            tabRect.X += 3;
            // Tab i starts at ItemSize.Width × i, so with a height of 23, tab 2 starts at Y 46; it
            // is inset 3px from the left and is as wide as the strip.
            tabRect.Y = ItemSize.Width * index;
            tabRect.Width = ItemSize.Height;
            tabRect.Height = ItemSize.Width;
            // Horizontal gradient from WhiteSmoke to ControlTool.ToDark of it with 12.
            using (Brush tabBack = new LinearGradientBrush(tabRect,
                                                           tabColor,
                                                           ControlTool.ToDark(tabColor, 12),
                                                           LinearGradientMode.Horizontal))
            {
                g.FillRectangle(tabBack, tabRect);
            }

            using (Pen tabBorderPen = new Pen(SystemColors.ControlDark))
            {
                g.DrawRectangle(tabBorderPen, tabRect);
            }

            //文字が上に来るように、先に背景を描画する。
            PaintTabText(g, index);
        }

        /// <summary>
        /// ノタブ文字を描画
        /// </summary>
        private void PaintTabText(Graphics g, int index)
        {
            //タブ文字描画用Rect
            Rectangle strRect = this.ClientRectangle;
            // The text box is inset 10px, and is 3px taller than the tab so the centred text sits
            // slightly lower.
            strRect.X += 10;
            strRect.Y = ItemSize.Width * index;
            strRect.Width = ItemSize.Height;
            strRect.Height = ItemSize.Width + 3;
            using (Brush strBrush = new SolidBrush(this.ForeColor))
            {
                StringFormat strFormat = new StringFormat();
                strFormat.LineAlignment = StringAlignment.Center;
                strFormat.Alignment = StringAlignment.Near;
                // The index must lie below TabCount, as every caller's loop or guard ensures.
                g.DrawString(TabPages[index].Text, this.Font, strBrush, strRect, strFormat);
            }
        }

        /// <summary>
        /// 選択されたノタブを描画
        /// </summary>
        private void PaintSelectedTab(Graphics g, int index)
        {
            Rectangle selRect = this.ClientRectangle;

            Color selColor = VisualStyles.VisualStyleRenderer.IsSupported ? Color.WhiteSmoke : SystemColors.Control;
            selRect.Y = ItemSize.Width * index;
            // The selected area starts at client X 0, is 3px wider than the strip and 2px taller
            // than a tab, so it covers the normal tab's 3px inset and its border.
            selRect.Width = ItemSize.Height + 3;
            selRect.Height = ItemSize.Width + 2;
            // Without visual styles the right-edge line is shifted 1px left; with them it stays at
            // selRect.Right.
            int adjustX = -1;
            if (VisualStyles.VisualStyleRenderer.IsSupported)
            {
                //選択タブを塗りつぶし
                using (Brush selBack = new SolidBrush(ControlTool.ToDark(selColor, -5)))
                {
                    g.FillRectangle(selBack, selRect);
                }
                adjustX = 0;

                //フォーカス描画
                Rectangle focusRect = this.ClientRectangle;
                focusRect.X += 5;
                focusRect.Y = ItemSize.Width * index + 3;
                focusRect.Width = ItemSize.Height - 4;
                focusRect.Height = ItemSize.Width - 3;
                // The dotted focus rectangle, inset 5px from the left and 3px from the top, is
                // drawn only while this control itself has focus.
                if (this.Focused)
                {
                    using (Pen pen = new Pen(Color.Black))
                    {
                        pen.DashStyle = DashStyle.Dot;
                        g.DrawRectangle(pen, focusRect);
                    }
                }
            }

            //右端の描画
            using (Pen selPen = new Pen(selColor))
            {
                // Paints over the selected tab's right edge in its fill colour at X = strip width
                // + 3 + adjustX, for example 123 for a 120px strip with visual styles.
                g.DrawLine(selPen, new Point(selRect.Right + adjustX, selRect.Top), new Point(selRect.Right + adjustX, selRect.Bottom - 1));
            }

            //文字描画
            PaintTabText(g, index);
        }


        /// <summary>
        /// 選択されたノタブの枠線を描画
        /// </summary>
        private void PaintSelectedTabBorder()
        {
            // Nothing is drawn without visual styles or when SelectedIndex is -1.
            if (!VisualStyles.VisualStyleRenderer.IsSupported) { return; }
            if (0 > this.SelectedIndex) { return; }

            // Draws on a Graphics created from the window handle and disposed here, rather than on
            // paint event arguments, which lets WndProc call it too.
            using (Graphics ctrlGraphics = Graphics.FromHwnd(this.Handle))
            {
                Rectangle selRect = this.ClientRectangle;
                selRect.Y = ItemSize.Width * SelectedIndex;
                selRect.Width = ItemSize.Height + 3;
                // The height is 3 more than a tab here, against 2 in PaintSelectedTab, so the
                // bottom line sits one pixel below the fill.
                selRect.Height = ItemSize.Width + 3;
                //上線
                using (Pen selBorderPen = new Pen(SystemColors.ControlDark))
                {
                    ctrlGraphics.DrawLine(selBorderPen, new Point(selRect.Left + 2, selRect.Top), new Point(selRect.Right, selRect.Top));
                }
                //下線
                using (Pen selBorderPen = new Pen(SystemColors.ControlDark))
                {
                    ctrlGraphics.DrawLine(selBorderPen, new Point(selRect.Left + 2, selRect.Bottom), new Point(selRect.Right, selRect.Bottom));
                }
                //左線
                using (Pen selBorderPen = new Pen(Color.Orange, 2))
                {
                    // A 2px orange accent at X+2, plus a SandyBrown line at X that is inset 2px at
                    // the top and bottom.
                    ctrlGraphics.DrawLine(selBorderPen, new Point(selRect.Left + 2, selRect.Top + 1), new Point(selRect.Left + 2, selRect.Bottom));
                }
                using (Pen selBorderPen = new Pen(Color.SandyBrown))
                {
                    ctrlGraphics.DrawLine(selBorderPen, new Point(selRect.Left, selRect.Top + 2), new Point(selRect.Left, selRect.Bottom - 2));
                }
            }
        }

        /// <summary>
        /// ページコンテナの描画
        /// </summary>
        private void PaintPageContainer()
        {
            Rectangle pageRect = this.ClientRectangle;
            // The container starts right of the strip and takes the remaining width; a client
            // width of 500 and a 120px strip give X 123 and a width of 377.
            pageRect.X = pageRect.X + (ItemSize.Height + 3);
            pageRect.Width =  pageRect.Width - (ItemSize.Height + 3);
            if (TabRenderer.IsSupported)
            {
                // Like the border, this draws on a Graphics taken from the handle and disposed
                // after use.
                using (Graphics ctrlGraphics = Graphics.FromHwnd(this.Handle))
                {
                    //TabRendererTabPageを描画
                    TabRenderer.DrawTabPage(ctrlGraphics, pageRect);
                }
            }
        }

        #endregion     

      
    }
}
