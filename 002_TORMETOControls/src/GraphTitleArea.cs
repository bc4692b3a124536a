/*
 * Sizes and draws a single-label chart title. Each setter for text, direction, font and colour
 * updates the label and recomputes the area size as the text size plus padding. Draw places the
 * label at the area location offset by the top-left padding before drawing it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// グラフのタイトルエリアクラス
    /// </summary>
    public class GraphTitleArea : AreaBase
    {
        #region フィールド
        /// <summary>タイトルラベル</summary>
        private GraphLabel m_TitleLabel = new GraphLabel();
        #endregion

        #region プロパティ
        /// <summary>タイトル文字列</summary>
        public string TitleText
        {
            get { return m_TitleLabel.Text; }
            set 
            { 
                m_TitleLabel.Text = value;
                // Padding is read here, so it must be set before the text for the size to include
                // it.
                CreateRectangle();
            }
        }
        /// <summary>縦向き文字列フラグ</summary>
        public bool IsDirectionVertical
        {
            // The flag is tested and changed on the label's StringFormat; clearing it with a
            // negated mask leaves the other format flags untouched.
            get { return (m_TitleLabel.TextFormat.FormatFlags & StringFormatFlags.DirectionVertical) != 0; }
            set 
            {
                if (value)
                {
                    //反映する
                    m_TitleLabel.TextFormat.FormatFlags |= StringFormatFlags.DirectionVertical;
                }
                else
                {
                    //否定値を使って、縦向きフラグを削除する。
                    m_TitleLabel.TextFormat.FormatFlags &= ~StringFormatFlags.DirectionVertical;
                }

                //再計算させる
                CreateRectangle();
            }
        }
        /// <summary>フォント</summary>
        public new Font StandardFont
        {
            // These members hide the base ones with new, so assigning through an AreaBase-typed
            // reference changes only the base value and skips the label update and resize.
            get { return base.StandardFont; }
            set 
            {
                base.StandardFont = value;
                m_TitleLabel.TextFont = StandardFont;
                //再計算させる
                CreateRectangle();
            }
        }
        /// <summary>フォントの色</summary>
        public new Color StandardFontColor
        {
            get { return base.StandardFontColor; }
            set 
            { 
                base.StandardFontColor = value;
                // The colour setter also triggers a resize, although a colour change leaves the
                // text size as it was.
                m_TitleLabel.TextColor = StandardFontColor; 
                //再計算させる
                CreateRectangle();
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GraphTitleArea(Graphics graphics)
            : base(graphics)
        {
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// サイズを計算する
        /// </summary>
        private void CreateRectangle()
        {
            // The current X and Y are kept; only width and height follow the label.
            AreaRectangle = new RectangleF(
                AreaRectangle.X, 
                AreaRectangle.Y, 
                m_TitleLabel.TextRectangle.Width + AreaPadding.Left + AreaPadding.Right,
                m_TitleLabel.TextRectangle.Height + AreaPadding.Top + AreaPadding.Bottom);
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// 描画する
        /// </summary>
        public override void Draw()
        {
            base.Draw();

            if (Visible == false)
            {
                return;
            }

            //位置を更新
            m_TitleLabel.Location = new PointF(this.Location.X + AreaPadding.Left, this.Location.Y + AreaPadding.Top);

            // タイトル
            GraphViewTools.DrawLabel(TargetGraphics, new List<GraphLabel>() { m_TitleLabel });
        }
        #endregion
    }
}
