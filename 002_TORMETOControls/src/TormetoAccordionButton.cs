/*
 * Draws a filled triangle over the normal TormetoButton paint to show whether an area is open.
 * Expanded decides which way the triangle points, and changing it repaints the button.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// 領域の展開・折りたたみを切り替えるボタンです。状態を矢印（展開中は ◀、折りたたみ中は ▶）で示します。
    /// </summary>
    [ToolboxBitmap(typeof(Button))]
    public class TormetoAccordionButton : TormetoButton
    {
        #region フィールド

        /// <summary>展開しているかどうか</summary>
        private bool m_Expanded = false;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// TormetoAccordionButton クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TormetoAccordionButton()
        {
        }

        /// <summary>
        /// コンテナを指定して初期化します。
        /// </summary>
        public TormetoAccordionButton(IContainer container)
            : this()
        {
            // Adding to the container lets the container dispose this button along with its other
            // components.
            container.Add(this);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 展開しているかどうかを取得または設定します。
        /// </summary>
        [Category("TORMETO")]
        [Description("展開しているかどうか")]
        [DefaultValue(false)]
        public bool Expanded
        {
            get { return m_Expanded; }
            set
            {
                // Invalidate runs only on a real change, so assigning the same value causes no
                // repaint.
                if (m_Expanded != value)
                {
                    m_Expanded = value;
                    this.Invalidate();
                }
            }
        }

        #endregion

        #region オーバーライド

        /// <summary>
        /// ボタンの上に状態を示す矢印を描画します。
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            Rectangle rect = this.ClientRectangle;
            // The triangle scales with the smaller side of the button, with a floor of 3. For
            // example, a 24x24 button gives size 6: a triangle 12 pixels tall and about 6 wide,
            // centred at (12, 12).
            int size = System.Math.Max(3, System.Math.Min(rect.Width, rect.Height) / 4);
            int cx = rect.Left + rect.Width / 2;
            int cy = rect.Top + rect.Height / 2;
            // When expanded, the vertical edge is on the right and the tip points left. When
            // collapsed, it is mirrored to point right. The extra pixel on the tip (-1 or +1)
            // lengthens the point slightly.
            Point[] arrow = m_Expanded
                ? new[] { new Point(cx + size / 2, cy - size), new Point(cx + size / 2, cy + size), new Point(cx - size / 2 - 1, cy) }
                : new[] { new Point(cx - size / 2, cy - size), new Point(cx - size / 2, cy + size), new Point(cx + size / 2 + 1, cy) };
            // A disabled button draws the triangle in GrayText instead of ForeColor.
            using (Brush brush = new SolidBrush(this.Enabled ? this.ForeColor : SystemColors.GrayText))
            {
                pevent.Graphics.FillPolygon(brush, arrow);
            }
        }

        #endregion
    }
}
