/*
 * Provides a control for entering a hyphen-separated license key in three text boxes of 6, 6 and 5
 * letters or digits, preceded by a heading label. The Text property joins the trimmed boxes with
 * hyphens, and setting it spreads a matching key over the boxes. Filling a box by typing moves
 * focus to the next box, and any box change raises the control's own TextChanged. On handle
 * creation, a NativeWindow hook is attached to each box's WM_PASTE, so that a full key on the
 * clipboard fills all three boxes at once. UpdateLayout lines everything up left to right whenever
 * the handle, font or size changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    public partial class TormetoLicenseBox : UserControl
    {
        /// <summary>
        /// Keeps the paste hooks referenced; InitializeNativeWindow adds three entries each time
        /// the handle is created.
        /// </summary>
        private List<WMPasteHookWindow> m_WindowList = new List<WMPasteHookWindow>();

        private bool m_ReadOnly = false;

        public TormetoLicenseBox()
        {
            // Must run first, because the later steps configure the child controls it creates.
            InitializeComponent();
            InitilizeTextBox();
            InitializeNameLabel();
            Margin = new Padding(0);
        }

        [Category("TORMETO")]
        [Description("ライセンスが変更された時に発行します。")]
		public new event EventHandler TextChanged;

		[Category("TORMETO")]
		[Description("見出しラベルに表示するテキストを設定します。")]
		[DefaultValue(typeof(string), "TormetoLicenseBox")]
		public string LabelText
        {
			get
			{
				return NameLabel.Text;
			}
			set
			{
				NameLabel.Text = value;
			}
		}

		[Category("TORMETO")]
		[Description("見出しラベルの表示可能最大文字数を設定します。")]
		[DefaultValue(typeof(int), "20")]
		public int MaxLabelTextLength
        {
			get
			{
				return NameLabel.MaxTextLength;
			}
			set
			{
				NameLabel.MaxTextLength = value;
				this.UpdateLayout();
			}
		}

        [Browsable(false)]
		public new string Text
        {
			get
			{
				// Empty boxes still get their hyphens, so a blank control returns "--".
				StringBuilder sb = new StringBuilder();
				sb.Append(this.TextBoxLeft.Text.Trim());
				sb.Append("-");
				sb.Append(this.TextBoxMiddle.Text.Trim());
				sb.Append("-");
				sb.Append(this.TextBoxRight.Text.Trim());
				return sb.ToString();
			}
			set
			{
				// Example: "ABC123-DEF456-GH789" matches and fills the boxes; "ABC-123" fails and
				// leaves every box unchanged.
				if (!ValidateLicenseKey(value))
				{
					return;
				}

				string[] licenseArray = SplitByHyphen(value);
				SetLicenseKey(licenseArray);
			}
		}

        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            get
            {
                return base.Margin;
            }
            set
            {
                base.Margin = value;
            }
        }

        [Category("TORMETO")]
        [Description("テキストボックスを読み取り専用にするかどうか設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public new bool ReadOnly
        {
            get
            {
                return m_ReadOnly;
            }
            set
            {
                if (m_ReadOnly != value)
                {
                    m_ReadOnly = value;
                    TextBoxLeft.ReadOnly = m_ReadOnly;
                    TextBoxMiddle.ReadOnly = m_ReadOnly;
                    TextBoxRight.ReadOnly = m_ReadOnly;
                }
            }
        }

		/// <summary>
		/// 各テキストボックスの入力が完了しているかどうかを取得します
		/// </summary>
        [Browsable(false)]
		public bool Valid
        {
			get
			{
				// True only when each box holds exactly its LimitLength characters (6, 6 and 5 as
				// set in the designer).
				if (TextBoxLeft.TextLength != TextBoxLeft.LimitLength)
                {
					return false;
				}

				if (TextBoxMiddle.TextLength != TextBoxMiddle.LimitLength)
                {
					return false;
				}

				if (TextBoxRight.TextLength != TextBoxRight.LimitLength)
                {
					return false;
				}

				return true;
			}
		}

		void InitializeNameLabel()
        {
			this.NameLabel.ForeColor = DefaultLabelStyle.ForeColor;
			this.NameLabel.BackColor = DefaultLabelStyle.BackColor;
			this.NameLabel.BorderStyle = DefaultLabelStyle.BorderStyle;
			this.NameLabel.GradientMode = DefaultLabelStyle.GradientMode;
			this.NameLabel.TopAlign = false;
		}

        void InitilizeTextBox()
        {
			// All three boxes share one setup: letters and digits allowed, the Hankaku filter
			// applied, and input shown uppercased.
			AllowTextFlags allowFlags = AllowTextFlags.Number | AllowTextFlags.LowerLetter | AllowTextFlags.UpperLetter;
			AllowTextFlags filterFlags = (AllowTextFlags.Hankaku);
			Action<TormetoTextBox> act = textBox =>
            {
                textBox.AllowTextFlags = allowFlags;
                textBox.FilterTextFlags = filterFlags;
                textBox.CharacterCasing = CharacterCasing.Upper;
            };
			act(TextBoxLeft);
			act(TextBoxMiddle);
			act(TextBoxRight);
		}

		void InitializeNativeWindow()
        {
			// Reading Handle creates each text box's window if needed, so the hooks have a real
			// target to attach to.
			WMPasteHookWindow leftTextBoxWindow = new WMPasteHookWindow(this, TextBoxLeft.Handle);
			WMPasteHookWindow middleTextBoxWindow = new WMPasteHookWindow(this, TextBoxMiddle.Handle);
			WMPasteHookWindow rightTextBoxWindow = new WMPasteHookWindow(this, TextBoxRight.Handle);
			m_WindowList.Add(leftTextBoxWindow);
			m_WindowList.Add(middleTextBoxWindow);
			m_WindowList.Add(rightTextBoxWindow);
		}

		string[] SplitByHyphen(string text)
		{
			return text.Split(new[] { "-" }, StringSplitOptions.None);
		}

		void SetLicenseKey(string[] licenseArray)
		{
			// Only the first three parts are used; with fewer parts, the remaining boxes keep
			// their old text.
			for (int i = 0; i < licenseArray.Length; i++)
			{
				if (i == 0)
				{
					TextBoxLeft.Text = licenseArray[0];
				}
				else if (i == 1)
				{
					TextBoxMiddle.Text = licenseArray[1];
				}
				else if (i == 2)
				{
					TextBoxRight.Text = licenseArray[2];
				}
			}
		}

		void PasteLicenseText()
        {
			// Does not validate the text itself; WndProc calls this only after CanBulkPaste has
			// accepted the clipboard.
			var pasteText = GetPasteText();
			if (string.IsNullOrEmpty(pasteText))
			{
				return;
			}

			var licenseArray = SplitByHyphen(pasteText);
			SetLicenseKey(licenseArray);
			// Leaves the caret at the end of the last box, as though the whole key had been typed.
			TextBoxRight.Focus();
			TextBoxRight.SelectionStart = TextBoxRight.Text.Length;
		}

		bool CanBulkPaste()
        {
			string pasteText = GetPasteText();
			if (string.IsNullOrEmpty(pasteText))
			{
				return false;
			}

			return ValidateLicenseKey(pasteText);
		}

		bool ValidateLicenseKey(string value)
		{
			//6文字-6文字-5文字 半角英数
			Regex regex = new Regex(@"^[a-zA-Z0-9]{6}-[a-zA-Z0-9]{6}-[a-zA-Z0-9]{5}$");
			// The pattern is anchored, so leading or trailing text fails; GetPasteText trims the
			// clipboard text beforehand.
			return regex.IsMatch(value);
		}

		string GetPasteText()
		{
			// Returns the trimmed Unicode clipboard text, or an empty string when there is none.
			IDataObject ido = ClipboardHelper.GetDataObject(true);
			if (ido == null || !ido.GetDataPresent(DataFormats.UnicodeText))
			{
				return string.Empty;
			}

			string value = (string)ido.GetData(DataFormats.UnicodeText);
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			return value.Trim();
		}

		void UpdateLayout()
        {
			NameLabel.Top = 0;
			NameLabel.Left = 0;

			// Each element starts at the right edge of the previous one, so a wider NameLabel (for
			// example after MaxLabelTextLength changes) shifts every box right.
			TextBoxLeft.Left = NameLabel.Right;
			TextBoxLeft.Top = 0;

			LabelLeft.Top = 0;
			LabelLeft.Left = TextBoxLeft.Right;

			TextBoxMiddle.Top = 0;
			TextBoxMiddle.Left = LabelLeft.Right;

			LabelRight.Top = 0;
			LabelRight.Left = TextBoxMiddle.Right;

			TextBoxRight.Top = 0;
			TextBoxRight.Left = LabelRight.Right;

            // The control is resized to fit exactly: as high as the heading label and as wide as
            // the right box's right edge.
            this.Height = NameLabel.Height;
            this.Width = TextBoxRight.Right;
		}

		protected void OnTextChangedChanged(EventArgs e)
        {
			if (TextChanged != null)
            {
				TextChanged(this, e);
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			// The hooks are created before base.OnHandleCreated because that call raises
			// HandleCreated, which each hook handles by attaching to its text box.
			InitializeNativeWindow();
            base.OnHandleCreated(e);
			UpdateLayout();
		}

		protected override void OnFontChanged(EventArgs e)
        {
			base.OnFontChanged(e);
			UpdateLayout();
		}

		protected override void OnSizeChanged(EventArgs e)
        {
			base.OnSizeChanged(e);
			UpdateLayout();
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			// BeginInvoke defers the focus change until the current enter processing finishes, so
			// focus lands on the left box even if another child was being focused.
			BeginInvoke((Action)(() =>
			{
				TextBoxLeft.Focus();
			}));
		}

		void TextBoxLeft_TextChanged(object sender, EventArgs e)
		{
			// Advances only when the box is full and the caret is at its end. Example: typing a
			// sixth character at position 6 moves focus to the middle box, but editing inside a
			// full box does not.
			if (TextBoxLeft.LimitLength <= TextBoxLeft.Text.Length
				&& TextBoxLeft.SelectionStart == TextBoxLeft.LimitLength)
			{
				TextBoxMiddle.Focus();
			}

			this.OnTextChangedChanged(EventArgs.Empty);
		}

		void TextBoxMiddle_TextChanged(object sender, EventArgs e)
		{
			if (TextBoxMiddle.LimitLength <= TextBoxMiddle.Text.Length
				&& TextBoxMiddle.SelectionStart == TextBoxMiddle.LimitLength)
			{
				TextBoxRight.Focus();
			}

			this.OnTextChangedChanged(EventArgs.Empty);
		}

		void TextBoxRight_TextChanged(object sender, EventArgs e)
		{
			// The right box is last, so it only raises the event.
			OnTextChangedChanged(EventArgs.Empty);
		}

		private void NameLabel_Click(object sender, EventArgs e)
		{
			TextBoxLeft.Focus();
		}

        /// <summary>
        /// Subclasses one text box's window to intercept paste messages, attaching when the
        /// parent's handle is created and detaching when it is destroyed.
        /// </summary>
        class WMPasteHookWindow : NativeWindow
        {
			IntPtr m_Target;
            TormetoLicenseBox m_Parent;

            public WMPasteHookWindow(TormetoLicenseBox parent, IntPtr target)
            {
                m_Target = target;
				m_Parent = parent;
				m_Parent.HandleCreated += m_Parent_HandleCreated;
				m_Parent.HandleDestroyed += m_Parent_HandleDestroyed;
			}

			private void m_Parent_HandleDestroyed(object sender, EventArgs e)
			{
				ReleaseHandle();
			}

			private void m_Parent_HandleCreated(object sender, EventArgs e)
			{
				AssignHandle(m_Target);
			}

			protected override void WndProc(ref Message m)
            {
                const int WM_PASTE = 0x0302;

                // A paste is taken over only when the clipboard holds a complete valid key;
                // returning without calling base.WndProc suppresses the normal single-box paste,
                // and any other clipboard text pastes as usual.
                if (m.Msg == WM_PASTE && m_Parent.CanBulkPaste())
                {
					m_Parent.PasteLicenseText();
					return;
                }

                base.WndProc(ref m);
            }
        }
	}
}
