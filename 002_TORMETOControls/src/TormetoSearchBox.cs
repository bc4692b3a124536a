/*
 * A TormetoTextBox for search terms. After each WM_PAINT it draws OverlayText over the box when
 * the box is empty and unfocused. Gaining or losing focus invalidates the box so the overlay
 * appears or disappears. Esc raises StopSearch when a handler is attached. StartSearch is raised
 * only by PerformSearch, which no key in this class calls, so the owner decides when to search.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// 検索語を入力するテキストボックスです。未入力でフォーカスがないときは OverlayText を表示します。
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    public class TormetoSearchBox : TormetoTextBox
    {
        #region 定数

        /// <summary>
        /// WM_PAINT is the Windows paint message that WndProc watches for.
        /// </summary>
        private const int WM_PAINT = 0x000F;

        #endregion

        #region フィールド

        /// <summary>未入力時に表示する文字列</summary>
        private string m_OverlayText = string.Empty;

        #endregion

        #region イベント

        /// <summary>
        /// 検索の開始を要求されたときに発生します（PerformSearch）。
        /// </summary>
        [Category("TORMETO")]
        [Description("検索の開始を要求されたときに発生するイベントです。")]
        public event EventHandler StartSearch;

        /// <summary>
        /// 検索の中止を要求されたときに発生します（Esc キー）。
        /// </summary>
        [Category("TORMETO")]
        [Description("検索の中止を要求されたときに発生するイベントです。")]
        public event EventHandler StopSearch;

        #endregion

        #region プロパティ

        /// <summary>
        /// 未入力でフォーカスがないときに表示する文字列を取得または設定します。
        /// </summary>
        [Category("TORMETO")]
        [Description("未入力時に表示する文字列")]
        [DefaultValue("")]
        public string OverlayText
        {
            get { return m_OverlayText; }
            set
            {
                // Null becomes an empty string so that the Length test in WndProc always has a
                // string to check. The box then repaints with the new text.
                m_OverlayText = value ?? string.Empty;
                this.Invalidate();
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 検索を開始します（StartSearch を発生させます）。
        /// </summary>
        public void PerformSearch()
        {
            if (this.StartSearch != null)
            {
                this.StartSearch(this, EventArgs.Empty);
            }
        }

        #endregion

        #region オーバーライド

        /// <summary>
        /// Esc キーで StopSearch を発生させます。
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Esc is taken only when StopSearch has a handler. Otherwise the key goes to the base
            // text box as usual.
            if (e.KeyData == Keys.Escape && this.StopSearch != null)
            {
                this.StopSearch(this, EventArgs.Empty);
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// フォーカスが移ったら表示を更新します（OverlayText の表示・非表示）。
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // The overlay test in WndProc depends on Focused, so the box repaints to drop or
            // restore the overlay.
            this.Invalidate();
        }

        /// <summary>
        /// フォーカスが外れたら表示を更新します（OverlayText の表示・非表示）。
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.Invalidate();
        }

        /// <summary>
        /// 通常の描画の後、未入力なら OverlayText を重ねて描画します。
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // The base paint runs first, so the overlay lands on top of the normal drawing.
            // OverWriteString from the base class does the drawing.
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && this.TextLength == 0 && !this.Focused && m_OverlayText.Length > 0)
            {
                this.OverWriteString(m_OverlayText);
            }
        }

        #endregion
    }
}
