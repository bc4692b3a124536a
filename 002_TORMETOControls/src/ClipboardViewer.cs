/*
 * Tracks the Windows clipboard for a form by joining the clipboard viewer chain. When the form's
 * handle is created, it subclasses that handle and registers as a viewer. When the handle is
 * destroyed, it unlinks itself and releases the handle. WM_DRAWCLIPBOARD refreshes the cached text
 * and is passed down the chain, while WM_CHANGECBCHAIN keeps the next-viewer handle current.
 * HasText and Text read only the cache, so they reflect the last notification rather than querying
 * the clipboard.
 */
using System;
using System.Windows.Forms;
using TORMETO.BaseFramework.PInvoke;

namespace TORMETO.Controls
{
    public sealed class ClipboardViewer : NativeWindow
    {
        /// <summary>チェインの次ハンドル</summary>
        private IntPtr m_NextHandle;
        /// <summary>
        /// Cached clipboard text, set on each WM_DRAWCLIPBOARD and null when the clipboard held no
        /// text.
        /// </summary>
        private string m_Text;

        #region プロパティ

        /// <summary>クリップボードに文字列があるかどうか</summary>
        public bool HasText
        {
            get;
            private set;
        }
        /// <summary>クリップボードの文字列</summary>
        public string Text
        {
            get
            {
                if(HasText == false)
                {
                    return string.Empty;
                }
                // Returns empty both when no text was seen and when the cache is null, so callers
                // never get null.
                return m_Text ?? string.Empty;
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>初期化を行う</summary>
        /// <param name="form"></param>
        internal ClipboardViewer(Form form)
        {
            // ウィンドウを作成したらハンドルを取得
            form.HandleCreated += OnHandleCreated;
            // ウィンドウを破棄したらチェインから削除
            form.HandleDestroyed += OnHandleDestroyed;
        }

        #endregion

        #region イベント処理

        private void OnHandleCreated(object sender, EventArgs e)
        {
            // Subclassing must come before SetClipboardViewer so that WndProc already receives the
            // WM_DRAWCLIPBOARD that registration triggers.
            AssignHandle(((Form)sender).Handle);
            // クリップボードビューワーに追加
            m_NextHandle = Win32Native.SetClipboardViewer(Handle);
        }
        private void OnHandleDestroyed(object sender, EventArgs e)
        {
            // クリップボードビューワーから削除
            Win32Native.ChangeClipboardChain(Handle, m_NextHandle);

            // The handle is released only after leaving the chain, so the viewer stops seeing the
            // form's messages.
            ReleaseHandle();
        }
        /// <summary>ウィンドウプロシージャ</summary>
        protected override void WndProc(ref Message m)
        {
            switch((Win32Native.Message)m.Msg)
            {
                case Win32Native.Message.WM_DRAWCLIPBOARD:
                    HasText = Clipboard.ContainsText();
                    if(HasText)
                        m_Text = Clipboard.GetText();
                    else
                        m_Text = null;

                    // 次に通知
                    if(m_NextHandle != IntPtr.Zero)
                        Win32Native.SendMessage(m_NextHandle, (uint)m.Msg, m.WParam, m.LParam);
                    break;
                case Win32Native.Message.WM_CHANGECBCHAIN:
                    // When the window being removed is our direct successor, we link to its
                    // successor in LParam instead of forwarding the message.
                    if(m.WParam == m_NextHandle)
                    {
                        m_NextHandle = m.LParam;
                    }
                    else
                    {
                        // 次に通知
                        if(m_NextHandle != IntPtr.Zero)
                            Win32Native.SendMessage(m_NextHandle, (uint)m.Msg, m.WParam, m.LParam);
                    }
                    break;
           }
            // Every message, handled or not, continues to the form's own window procedure.
            base.WndProc(ref m);
        }        

        #endregion       
    }
}
