/*
 * A TormetoButton showing "…" for opening a lookup, with two additions. F8 raises F8Press when
 * someone has subscribed, and otherwise goes to normal key handling. Shrink1Pixel makes
 * SetBoundsCore subtract one pixel from every height it is given. The height last asked for is
 * kept in m_RequestedHeight, so toggling the option can assign that height again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// 参照（検索）ボタンです。F8 キーで F8Press イベントを発生させます。
    /// </summary>
    [ToolboxBitmap(typeof(Button))]
    public class TormetoRefButton : TormetoButton
    {
        #region フィールド

        /// <summary>高さを 1 ピクセル小さくするかどうか</summary>
        private bool m_Shrink1Pixel = false;

        /// <summary>指定された高さ（Shrink1Pixel を反映する前）</summary>
        private int m_RequestedHeight = 0;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// TormetoRefButton クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TormetoRefButton()
        {
            // 大きさは配置する側が決める
            this.AutoTextSize = false;
            this.MaxTextLength = 2;
            this.Text = "…";
        }

        #endregion

        #region イベント

        /// <summary>
        /// ボタンにフォーカスがあるときに F8 キーが押されると発生します。
        /// </summary>
        [Category("TORMETO")]
        [Description("F8 キーが押されたときに発生するイベントです。")]
        public event EventHandler F8Press;

        #endregion

        #region プロパティ

        /// <summary>
        /// ボタンの高さを 1 ピクセル小さくするかどうかを取得または設定します。
        /// </summary>
        [Category("TORMETO")]
        [Description("ボタンの高さを1ピクセル小さくするかどうか")]
        [DefaultValue(false)]
        public bool Shrink1Pixel
        {
            get { return m_Shrink1Pixel; }
            set
            {
                if (m_Shrink1Pixel != value)
                {
                    // The last requested height, or the current height if none has been recorded,
                    // is assigned again through Height so that SetBoundsCore can apply the new
                    // setting.
                    m_Shrink1Pixel = value;
                    // 指定済みの高さに反映し直す
                    this.Height = (m_RequestedHeight > 0) ? m_RequestedHeight : this.Height;
                }
            }
        }

        #endregion

        #region オーバーライド

        /// <summary>
        /// F8 キーで F8Press を発生させます。
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // F8 is taken only when a handler is attached. With no subscriber it falls through to
            // normal processing.
            if (e.KeyData == Keys.F8 && this.F8Press != null)
            {
                this.F8Press(this, EventArgs.Empty);
                // Marking the key handled stops further processing of this F8.
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// 高さの指定に Shrink1Pixel を反映します。
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Only calls that set the height update the stored request. Moves and width-only
            // changes keep the earlier value.
            if ((specified & BoundsSpecified.Height) != 0)
            {
                m_RequestedHeight = height;
                // For example, a requested height of 21 with Shrink1Pixel set gives an actual
                // height of 20, while m_RequestedHeight keeps 21.
                height -= m_Shrink1Pixel ? 1 : 0;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        #endregion
    }
}
