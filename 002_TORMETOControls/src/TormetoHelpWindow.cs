/*
 * A tool window that shows help HTML loaded by HelpResourceReader for a contents ID. The
 * constructor picks a WebBrowser, or, on Mono or if creating the browser throws, a read-only
 * multiline TextBox. SetHelpContents then sends the loaded text to whichever control was created.
 * On the fallback path the raw HTML source is shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// TormetoHelpButton が表示するヘルプのウィンドウです。HelpResourceReader が読んだ HTML を表示します。
    /// </summary>
    [ToolboxItem(false)]
    public class TormetoHelpWindow : Form
    {
        #region フィールド

        /// <summary>
        /// Each window has its own reader, which SetHelpContents uses for every lookup.
        /// </summary>
        private readonly HelpResourceReader m_Reader = new HelpResourceReader();

        /// <summary>HTML を表示するブラウザ（使えない環境では null）</summary>
        private WebBrowser m_Browser;

        /// <summary>ブラウザが使えない環境で HTML のソースを表示するテキスト</summary>
        private TextBox m_Source;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// TormetoHelpWindow クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TormetoHelpWindow()
        {
            this.Text = "ヘルプ";
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.ShowInTaskbar = false;
            try
            {
                // Mono の WebBrowser はエンジンがなく、例外も出さずに何も表示しないため、テキスト表示にする
                if (Type.GetType("Mono.Runtime") != null)
                {
                    // Throwing here sends Mono to the same catch path as an environment where the
                    // browser cannot be created.
                    throw new PlatformNotSupportedException();
                }
                // With navigation and the context menu disabled, the browser shows only the HTML
                // it is given.
                m_Browser = new WebBrowser { Dock = DockStyle.Fill, AllowNavigation = false, IsWebBrowserContextMenuEnabled = false };
                this.Controls.Add(m_Browser);
            }
            catch (Exception)
            {
                // ブラウザのエンジンがない環境（Mono など）
                m_Browser = null;
                // After the constructor, exactly one of m_Browser and m_Source is set, and
                // SetHelpContents relies on that.
                m_Source = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
                this.Controls.Add(m_Source);
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// コンテンツ ID のヘルプを表示します。
        /// </summary>
        public void SetHelpContents(string contentsId)
        {
            // The loaded text is shown unchanged: rendered by the browser, or shown as source in
            // the text box.
            string html = m_Reader.LoadHelpResource(contentsId);
            if (m_Browser != null)
            {
                m_Browser.DocumentText = html;
            }
            else
            {
                m_Source.Text = html;
            }
        }

        #endregion
    }
}
