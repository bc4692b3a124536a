/*
 * Holds one piece of chart text with its font, colour, format and top-left position, and measures
 * its own size on demand. The size in TextRectangle is recomputed on every read through a
 * temporary PictureBox graphics, while the Location setter stores only the position. GraphArea
 * reads these sizes to decide where the plot area goes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// グラフ表示するためのラベル情報を管理するクラス
    /// </summary>
    public class GraphLabel
    {

        string m_Text = string.Empty;
        Font m_TextFont = new Font("ＭＳ ゴシック", 10.0f);
        /// <summary>
        /// Half-transparent black here, but every constructor overwrites it, with Black unless a
        /// colour is passed.
        /// </summary>
        Color m_TextColor = Color.FromArgb(0x7F, Color.Black);
        RectangleF m_TextRectangle;
        StringFormat m_TextFormat = new StringFormat();

        #region プロパティ

        /// <summary>
        /// 表示する文字列
        /// </summary>
        public string Text
        {
            get
            {
                return m_Text;
            }

            set
            {
                m_Text = value;
            }
        }

        /// <summary>
        /// 文字列表示領域の領域情報を設定する
        /// </summary>
        public RectangleF TextRectangle
        {
            get
            {
                //描画オブジェクトのためだけのコントロールを用意
                var ctr = new PictureBox();
                using (var g = ctr.CreateGraphics())
                {
                    // Keeps the stored position and replaces the size with the measured text size,
                    // wrapping text at a layout width of 1000.
                    m_TextRectangle = new RectangleF(m_TextRectangle.Location, g.MeasureString(m_Text, m_TextFont, 1000, m_TextFormat));
                }
                ctr.Dispose();
                return m_TextRectangle;
            }
        }

        /// <summary>
        /// 文字列描画に使用するFontを設定する。
        /// </summary>
        public Font TextFont
        {
            get
            {
                return m_TextFont;
            }

            set
            {
                m_TextFont = value;
            }
        }

        /// <summary>
        /// 文字列描画に使用する文字色を設定する
        /// </summary>
        public Color TextColor
        {
            get
            {
                return m_TextColor;
            }

            set
            {
                m_TextColor = value;
            }
        }

        /// <summary>
        /// 表示する文字列の位置を場所を左上の座標で設定する
        /// </summary>
        public PointF Location
        {
            set
            {
                // Stores only the position, leaving the size for the TextRectangle getter to
                // measure.
                m_TextRectangle.Location = value;
            }
            get
            {
                // Reads through TextRectangle, so getting the location also re-measures the text.
                return TextRectangle.Location;
            }
        }

        /// <summary>
        /// 文字列の描画形式を設定します
        /// </summary>
        public StringFormat TextFormat
        {
            get
            {
                return m_TextFormat;
            }
            set
            {
                m_TextFormat = value;
            }
        }

        #endregion

        public GraphLabel()
            : this(null, null, Color.Black)
        { }

        public GraphLabel(string text)
            : this(text, null, Color.Black)
        { }

        public GraphLabel(string text, Font font)
            : this(text, font, Color.Black)
        { }

        public GraphLabel(string text, Font font, Color color)
        {
            // Null text becomes empty. A null font keeps the default font, which is already set
            // because field initialisers run before this constructor body.
            if (text == null) text = string.Empty;
            if (font == null) font = m_TextFont;

            m_Text = text;
            m_TextFont = font;
            m_TextColor = color;
        }

        public GraphLabel Clone()
        {
            // Copies only the text, font and colour, so position and TextFormat start fresh, and
            // the copy shares the same Font object.
            return new GraphLabel(this.Text, this.TextFont, this.TextColor);
        }
    }
}
