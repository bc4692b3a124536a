/*
 * Describes one rectangular region of a chart: its bounds, colours, font, margins and border
 * style, each held in a plain field behind a get/set property. Draw is the rendering path. It
 * skips an invisible area, forces a white background and black text for monochrome, fills the
 * rectangle, and calls DrawShadow only for the Shadow border style. The Graphics given to the
 * constructor is stored and used by every draw call, so it must still be valid when Draw runs.
 * GraphArea overrides Draw and calls the base first so that its background is painted.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// 図面全体の領域を管理するクラス
    /// </summary>
    public abstract class AreaBase
    {
        #region フィールド

        private Graphics m_TargetGraphics;                      // 描画処理を行うためのコンバス情報

        /// <summary>
        /// C# does not allow assigning a member of a struct returned by a property, so the Width,
        /// Height, X, Y and Location setters below change this field directly instead of going
        /// through AreaRectangle.
        /// </summary>
        private RectangleF m_AreaRectangle;                     // グラフ表示領域のサイズと位置を持たせる構造体

        private Color m_BackColor = Color.Transparent;          // 領域の背景色

        private Font m_StandardFont = new Font("ＭＳ ゴシック", 10);       // 標準のフォント

        /// <summary>
        /// An alpha of 0x7F makes this a half-transparent black, and BorderColor below has the same
        /// default.
        /// </summary>
        private Color m_StandardFontColor = Color.FromArgb(0x7F, Color.Black); //標準の文字色

        /// <summary>
        /// Both margin and padding default to 3 on every side, and GraphArea adds them into its
        /// plot-area layout arithmetic.
        /// </summary>
        private Padding m_AreaMargin = new Padding(3);          // 領域の外周マージン
        private Padding m_AreaPadding = new Padding(3);         // 領域の内周マージン

        private Color m_BorderColor = Color.FromArgb(0x7f, Color.Black);    // 領域を区切る線の色

        private AreaBorderStyle m_BorderStyle;                  // 領域の境界線種類

        private GraphColorType m_ColorType;                     // グラフの色を指定する

        private bool m_Visible = true;                          // 表示検査

        #endregion

        #region プロパティ

        /// <summary>
        /// 描画処理を行うためのコンバス情報
        /// </summary>
        public Graphics TargetGraphics
        {
            get { return m_TargetGraphics; }
            set { m_TargetGraphics = value; }
        }

        /// <summary>
        /// グラフ表示領域のサイズと位置を持たせる構造体
        /// </summary>
        public RectangleF AreaRectangle
        {
            get { return m_AreaRectangle; }
            set { m_AreaRectangle = value; }
        }

        /// <summary>
        /// 横幅
        /// </summary>
        public float Width
        {
            get { return m_AreaRectangle.Width; }
            // Only the size changes and X and Y stay fixed, so the area grows or shrinks from its
            // top-left corner.
            set { m_AreaRectangle.Width = value; }
        }

        /// <summary>
        /// 高さ
        /// </summary>
        public float Height
        {
            get { return m_AreaRectangle.Height; }
            set { m_AreaRectangle.Height = value; }
        }

        /// <summary>
        /// 表示位置
        /// </summary>
        public PointF Location
        {
            get { return new PointF(m_AreaRectangle.X, m_AreaRectangle.Y); }
            // Moves the area to a new top-left point without changing its size.
            set { m_AreaRectangle.X = value.X; m_AreaRectangle.Y = value.Y; }
        }

        /// <summary>
        /// X軸の表示位置
        /// </summary>
        public float X
        {
            get { return m_AreaRectangle.X; }
            set { m_AreaRectangle.X = value; }
        }

        /// <summary>
        /// Y軸の表示位置
        /// </summary>
        public float Y
        {
            get { return m_AreaRectangle.Y; }
            set { m_AreaRectangle.Y = value; }
        }

        /// <summary>
        /// 領域の背景色
        /// </summary>
        public Color BackColor
        {
            get { return m_BackColor; }
            set { m_BackColor = value; }
        }

        /// <summary>
        /// 標準のフォント
        /// </summary>
        public Font StandardFont
        {
            get { return m_StandardFont; }
            set { m_StandardFont = value; }
        }

        /// <summary>
        /// 標準の文字色
        /// </summary>
        public Color StandardFontColor
        {
            get { return m_StandardFontColor; }
            set { m_StandardFontColor = value; }
        }

        /// <summary>
        /// 領域の外周マージン
        /// </summary>
        public Padding AreaMargin
        {
            get { return m_AreaMargin; }
            set { m_AreaMargin = value; }
        }

        /// <summary>
        /// 領域の内周マージン
        /// </summary>
        public Padding AreaPadding
        {
            get { return m_AreaPadding; }
            set { m_AreaPadding = value; }
        }

        /// <summary>
        /// 領域の境界線種類
        /// </summary>
        public AreaBorderStyle BorderStyle
        {
            get { return m_BorderStyle; }
            set { m_BorderStyle = value; }
        }

        /// <summary>
        /// 領域を区切る線の色
        /// </summary>
        public Color BorderColor
        {
            get { return m_BorderColor; }
            set { m_BorderColor = value; }
        }

        /// <summary>
        /// 表示の有無
        /// </summary>
        public bool Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; }
        }

        /// <summary>
        /// グラフの色を指定する
        /// </summary>
        public GraphColorType ColorType
        {
            get { return m_ColorType; }
            set { m_ColorType = value; }
        }
        #endregion

        /// <summary>
        /// 図面全体の領域を管理するクラス
        /// </summary>
        /// <param name="graphics">描画処理を行うためのコンバス情報</param>
        public AreaBase(Graphics graphics)
        {
            // Only the Graphics is set here, and the rectangle stays all zero until a caller
            // assigns AreaRectangle or its parts.
            this.m_TargetGraphics = graphics;
        }

        /// <summary>
        /// 図形全体を描画する処理
        /// </summary>
        public virtual void Draw()
        {
            // An invisible area draws nothing at all, not even its background or shadow.
            if (!m_Visible) return;


            // Monochrome overwrites the stored BackColor and StandardFontColor rather than only
            // affecting this draw, so reading them later returns white and black even after
            // ColorType is changed back.
            if (m_ColorType == GraphColorType.Monochrome)
            {
                BackColor = Color.White;
                StandardFontColor = Color.Black;
            }

            //単純な四角形の背景描画
            using (var brush = new SolidBrush(this.m_BackColor))
            {
                // The background is filled before the shadow so that the shadow and outline lines
                // are painted over it.
                m_TargetGraphics.FillRectangle(brush, m_AreaRectangle);
            }

            //影付きの場合には、影を描画
            if (m_BorderStyle == AreaBorderStyle.Shadow) DrawShadow();

        }

        /// <summary>
        /// First draws a 2-pixel, half-alpha line along the bottom and right edges, 2 pixels
        /// outside them and starting 3 pixels in from the corners. Then it draws a 1-pixel outline
        /// in BorderColor. For a rectangle at (10,10) sized 100×50, the shadow runs (13,62) →
        /// (112,62) → (112,13). Because Draw calls this only for Shadow, no other style gets any
        /// border from this class.
        /// </summary>
        protected virtual void DrawShadow()
        {
            //右下に影をつける表示のための設定
            using (var pen = new Pen(Color.FromArgb(0x7f, this.BorderColor), 2f))
            {
                m_TargetGraphics.DrawLines(pen, new[]{
                        new PointF(m_AreaRectangle.X + 3, m_AreaRectangle.Y + m_AreaRectangle.Height + 2) ,
                        new PointF(m_AreaRectangle.X + m_AreaRectangle.Width  + 2  , m_AreaRectangle.Y + m_AreaRectangle.Height + 2),
                        new PointF(m_AreaRectangle.X + m_AreaRectangle.Width + 2, m_AreaRectangle.Y + 3),
                    });
            }

            //背景の四角形描画
            using (var pen = new Pen(this.BorderColor, 1.0f))
            {
                // The outline uses the full BorderColor, while the shadow above uses the same
                // colour at half alpha.
                m_TargetGraphics.DrawRectangle(pen, m_AreaRectangle.X, m_AreaRectangle.Y, m_AreaRectangle.Width, m_AreaRectangle.Height);
            }
        }

    }

}
