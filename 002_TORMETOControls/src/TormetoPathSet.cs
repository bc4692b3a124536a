/*
 * Combines a TormetoTextBox and a TormetoRefButton into one path field. Path is simply the text
 * box's text. Every text change, whether typed, assigned through Path or written back from a
 * dialog, raises PathChanged. The button's Click and the text box's F8Press both call
 * ShowPathDialog. It opens a FolderBrowserDialog, SaveFileDialog or OpenFileDialog according to
 * InputMode, and stores the result only when the user confirms. OnLayout gives the button a square
 * the height of the control at the right edge, and the text box takes the rest of the width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// ファイル・フォルダのパスを入力するコントロールです（テキストボックスと参照ボタン）。
    /// 参照ボタン（または F8 キー）で InputMode に応じたダイアログを開きます。
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    [DefaultProperty("Path"), DefaultEvent("PathChanged")]
    public class TormetoPathSet : UserControl
    {
        #region フィールド

        private TormetoTextBox m_TextPath;
        private TormetoRefButton m_ButtonRefer;
        private PathInputMode m_InputMode = PathInputMode.FileOpen;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// TormetoPathSet クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TormetoPathSet()
        {
            m_TextPath = new TormetoTextBox();
            m_TextPath.LimitLength = 259;
            // OnLayout sets the text box bounds, so its own font-based sizing is turned off.
            m_TextPath.AutoTextSize = false;
            m_TextPath.TabIndex = 0;
            // Forwarding TextChanged means a cancelled dialog, which leaves the text alone, raises
            // no PathChanged.
            m_TextPath.TextChanged += (sender, e) => this.OnPathChanged(EventArgs.Empty);
            // F8 in the text box and a click on the button lead to the same dialog.
            m_TextPath.F8Press += (sender, e) => this.ShowPathDialog();
            m_ButtonRefer = new TormetoRefButton();
            m_ButtonRefer.TabIndex = 1;
            m_ButtonRefer.Click += (sender, e) => this.ShowPathDialog();
            this.Controls.Add(m_TextPath);
            this.Controls.Add(m_ButtonRefer);
            // The default size is 300x20. OnLayout then splits it into a 280-wide text box and a
            // 20x20 button.
            this.Size = new Size(300, 20);
        }

        #endregion

        #region イベント

        /// <summary>
        /// パスが変わったときに発生します。
        /// </summary>
        [Category("TORMETO")]
        public event EventHandler PathChanged;

        #endregion

        #region プロパティ

        /// <summary>
        /// パスを取得または設定します。
        /// </summary>
        [Category("TORMETO")]
        [DefaultValue("")]
        public string Path
        {
            get { return m_TextPath.Text; }
            // Assigning goes through the text box, so it raises PathChanged like typing does.
            set { m_TextPath.Text = value; }
        }

        /// <summary>
        /// パスの入力方式（保存するファイル・開くファイル・フォルダ）を取得または設定します。
        /// </summary>
        [Category("TORMETO")]
        [DefaultValue(PathInputMode.FileOpen)]
        public PathInputMode InputMode
        {
            get { return m_InputMode; }
            set { m_InputMode = value; }
        }

        /// <summary>
        /// ファイルダイアログの種類の指定（例: "CSV (*.csv)|*.csv"）。
        /// </summary>
        [Category("TORMETO")]
        [DefaultValue("")]
        public string Filter { get; set; } = string.Empty;

        #endregion

        #region メソッド

        /// <summary>
        /// パスの文字列をすべて選択します。
        /// </summary>
        public void SelectAllPathText()
        {
            m_TextPath.SelectAll();
        }

        /// <summary>
        /// InputMode に応じたダイアログでパスを選びます。
        /// </summary>
        public void ShowPathDialog()
        {
            if (m_InputMode == PathInputMode.FolderSelect)
            {
                // Folder mode ignores Filter. The current path seeds the dialog's starting folder.
                using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = this.Path })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        this.Path = dialog.SelectedPath;
                    }
                }
                // The return keeps folder mode from also opening a file dialog.
                return;
            }
            // FileSave uses a save dialog. FileOpen and any other value fall through to an open
            // dialog.
            using (FileDialog dialog = (m_InputMode == PathInputMode.FileSave) ? new SaveFileDialog() : new OpenFileDialog())
            {
                dialog.FileName = this.Path;
                // The Filter string must be "description|pattern" pairs. FileDialog.Filter throws
                // ArgumentException for a malformed value, and an empty string shows no file type
                // filter.
                dialog.Filter = this.Filter;
                // Path changes only on OK, so cancelling keeps the earlier text.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.Path = dialog.FileName;
                }
            }
        }

        #endregion

        #region オーバーライド

        /// <summary>
        /// PathChanged イベントを発生させます。
        /// </summary>
        protected virtual void OnPathChanged(EventArgs e)
        {
            if (this.PathChanged != null)
            {
                this.PathChanged(this, e);
            }
        }

        /// <summary>
        /// テキストボックスと参照ボタンを並べます。
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // The button is square, with its width equal to the control's height.
            int buttonWidth = this.ClientSize.Height;
            // Math.Max keeps the text box width from going negative when the control is narrower
            // than it is tall. The button then starts at 0.
            m_TextPath.Bounds = new Rectangle(0, 0, Math.Max(0, this.ClientSize.Width - buttonWidth), this.ClientSize.Height);
            m_ButtonRefer.Bounds = new Rectangle(m_TextPath.Right, 0, buttonWidth, this.ClientSize.Height);
        }

        #endregion
    }
}
