/*
 * Collects a five-part, hyphen-separated license key through five text boxes, with dash labels
 * between them and a heading label on the left. Reading Text joins the trimmed boxes with hyphens.
 * Setting Text or pasting a whole key is accepted only when it matches five groups of five
 * uppercase letters or digits, and it is then split back across the boxes. Once the control's
 * handle exists, a NativeWindow hook on each box turns a paste of a complete valid key into a fill
 * of all five boxes. Focus moves forward as boxes fill, and every box change raises the control's
 * own TextChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using System.Text.RegularExpressions;


namespace TORMETO.Controls
{
    public partial class TormetoProductLicenseBox: System.Windows.Forms.UserControl
    {

        /// <summary>
        /// InitializeComponent must run first, because both initializers below use the label and
        /// boxes it creates.
        /// </summary>
        public TormetoProductLicenseBox()
        {
            InitializeComponent();
            InitilizeTextBox();
            InitializeNameLabel();

            //Marginデフォルト値を設定
            this.Margin = new Padding(0);
        }

        /// <summary>
        /// Raised through OnTextChangedChanged from each box's handler, so one Text set or bulk
        /// paste that changes several boxes raises it several times.
        /// </summary>
        [Category("TORMETO")]
        [Description("ライセンスが変更された時に発行します。")]
        new public event EventHandler TextChanged;

        [Category("TORMETO")]
        [Description("見出しラベルに表示するテキストを設定します。")]
        [DefaultValue(typeof(string), "TormetoLicenseBox")]
        public string LabelText
        {
            get { return NameLabel.Text; }
            set { NameLabel.Text = value; }
        }

        [Category("TORMETO")]
        [Description("見出しラベルの表示可能最大文字数を設定します。")]
        [DefaultValue(typeof(Int32), "20")]
        public int MaxLabelTextLength
        {
            get { return NameLabel.MaxTextLength;}
            // The heading label may get a new width, so the boxes are chained again from its Right
            // edge.
            set { NameLabel.MaxTextLength = value; UpdateLayout(); }
        }

        [Browsable(false)]
        public string Text
        {
            get 
            {
                // Empty boxes still add their hyphen, so the result always has four hyphens; for
                // example, boxes "ABCDE", "12345" and three empty ones give "ABCDE-12345---".
                StringBuilder licenseKey = new StringBuilder();

                licenseKey.Append(TextBox1st.Text.Trim());
                licenseKey.Append("-");

                licenseKey.Append(TextBox2nd.Text.Trim());
                licenseKey.Append("-");

                licenseKey.Append(TextBox3rd.Text.Trim());
                licenseKey.Append("-");

                licenseKey.Append(TextBox4th.Text.Trim());
                licenseKey.Append("-");

                licenseKey.Append(TextBox5th.Text.Trim());

                return licenseKey.ToString();
            }
            set
            {
                // An invalid value is ignored silently and the boxes keep their text. The pattern
                // is case-sensitive and the value is not trimmed, so a lowercase or space-padded
                // key is rejected here.
                if ( ValidateLicenseKey(value) == false ) return;

                string [] licenseArray = SplitByHyphen(value);

                SetLicenseKey(licenseArray);
            }

        }

        /// <summary>
        /// Redeclared so the designer default matches the zero padding set in the constructor.
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        new public Padding Margin 
        {
            get { return base.Margin; }
            set { base.Margin = value; }
        }

        [Category("TORMETO")]
        [Description("テキストボックスを読み取り専用にするかどうか設定します。")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set
            {
                // The five boxes are updated only when the value actually changes.
                if (m_ReadOnly != value)
                {
                    m_ReadOnly = value;
                    TextBox1st.ReadOnly = m_ReadOnly;
                    TextBox2nd.ReadOnly = m_ReadOnly;
                    TextBox3rd.ReadOnly = m_ReadOnly;
                    TextBox4th.ReadOnly = m_ReadOnly;
                    TextBox5th.ReadOnly = m_ReadOnly;
                }
            }
        }


        private bool m_ReadOnly = false;

        [Browsable(false)]
        public bool Valid
        {
            get
            {
                // This checks only that each box holds exactly LimitLength characters, not that
                // the joined text matches the key pattern.
                if (TextBox1st.TextLength != TextBox1st.LimitLength) return false;
                if (TextBox2nd.TextLength != TextBox2nd.LimitLength) return false;
                if (TextBox3rd.TextLength != TextBox3rd.LimitLength) return false;
                if (TextBox4th.TextLength != TextBox4th.LimitLength) return false;
                if (TextBox5th.TextLength != TextBox5th.LimitLength) return false;
                return true;
            }
        }

        public void ClearText()
        {
            TextBox1st.Text = string.Empty;
            TextBox2nd.Text = string.Empty;
            TextBox3rd.Text = string.Empty;
            TextBox4th.Text = string.Empty;
            TextBox5th.Text = string.Empty;
        }

        private void InitializeNameLabel()
        {
            NameLabel.ForeColor = DefaultLabelStyle.ForeColor;
            NameLabel.BackColor = DefaultLabelStyle.BackColor;
            NameLabel.BorderStyle = DefaultLabelStyle.BorderStyle;
            NameLabel.GradientMode = DefaultLabelStyle.GradientMode;
            NameLabel.TopAlign = false;
        }

        /// <summary>
        /// The lambda gives all five boxes the same allowed-character flags and upper-case casing,
        /// so typed letters fit the uppercase-only pattern that ValidateLicenseKey checks.
        /// </summary>
        private void InitilizeTextBox()
        {
            //許容文字の指定
            AllowTextFlags allowFlags = AllowTextFlags.Number | AllowTextFlags.LowerLetter | AllowTextFlags.UpperLetter;

            //制限文字　半角、全角
            AllowTextFlags filterFlags = AllowTextFlags.Hankaku;

            Action<TormetoTextBox> initTextBox = (textBox) => 
            {
                textBox.AllowTextFlags = allowFlags;
                textBox.FilterTextFlags = filterFlags;
                textBox.CharacterCasing = CharacterCasing.Upper;
            };

            initTextBox(TextBox1st);
            initTextBox(TextBox2nd);
            initTextBox(TextBox3rd);
            initTextBox(TextBox4th);
            initTextBox(TextBox5th);
        }



        /// <summary>
        /// Subclasses one text box's window. The hook attaches to the handle captured at
        /// construction when the parent's handle is created and releases it when the parent's
        /// handle is destroyed.
        /// </summary>
        class WMPasteHookWindow : NativeWindow
        {
            private IntPtr m_Target = IntPtr.Zero;

            private TormetoProductLicenseBox m_Parent = null;
            public WMPasteHookWindow(TormetoProductLicenseBox parent, IntPtr target)
            {
                m_Target = target;
                m_Parent = parent;

                m_Parent.HandleCreated += new EventHandler(m_Parent_HandleCreated);
                m_Parent.HandleDestroyed += new EventHandler(m_Parent_HandleDestroyed);
            }

            void m_Parent_HandleDestroyed(object sender, EventArgs e)
            {
                this.ReleaseHandle();
            }

            void m_Parent_HandleCreated(object sender, EventArgs e)
            {  
                this.AssignHandle(m_Target);
            }


            /// <summary>
            /// Returning without calling base suppresses the box's own paste. When the clipboard
            /// does not hold a complete valid key, the message falls through and the box pastes
            /// normally.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                // 貼り付け処理
                if (m.Msg == (int)WinMessage.WM_PASTE && m_Parent.CanBulkPaste())
                {
                    m_Parent.PasteLicenseText();
                    return;
                }

                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Keeps every hook made by InitializeNativeWindow referenced for the life of the control.
        /// </summary>
        List<WMPasteHookWindow> m_WindowList = new List<WMPasteHookWindow>();

        private void InitializeNativeWindow()
        {
            // Reading Handle creates each box's window if needed, so a real handle is captured for
            // its hook.
            var hook1st = new WMPasteHookWindow(this, TextBox1st.Handle);
            var hook2nd = new WMPasteHookWindow(this, TextBox2nd.Handle);
            var hook3rd = new WMPasteHookWindow(this, TextBox3rd.Handle);
            var hook4th = new WMPasteHookWindow(this, TextBox4th.Handle);
            var hook5th = new WMPasteHookWindow(this, TextBox5th.Handle);

            // GCの回収対策
            m_WindowList.Add(hook1st);
            m_WindowList.Add(hook2nd);
            m_WindowList.Add(hook3rd);
            m_WindowList.Add(hook4th);
            m_WindowList.Add(hook5th);

        }

        private string [] SplitByHyphen(string text)
        {
            // "AB-CD" gives ["AB", "CD"]; text with no hyphen gives one element.
            return text.Split(new char[] { '-' } );
        }


        private void SetLicenseKey(string[] licenseArray)
        {

            // Fills boxes in order from the first. Parts beyond the fifth are ignored, and fewer
            // parts leave the later boxes unchanged; "ABCDE-FGHIJ" sets only boxes 1 and 2.
            for (int index = 0; index < licenseArray.Length; index++)
            {
                if (index == 0) TextBox1st.Text = licenseArray[0];
                else if (index == 1) TextBox2nd.Text = licenseArray[1];
                else if (index == 2) TextBox3rd.Text = licenseArray[2];
                else if (index == 3) TextBox4th.Text = licenseArray[3];
                else if (index == 4) TextBox5th.Text = licenseArray[4];
                
            }
        }

        /// <summary>
        /// Reached from the hook only after CanBulkPaste has accepted the clipboard text, which is
        /// read again here.
        /// </summary>
        private void PasteLicenseText()
        {
            string pasteText = GetPasteText();

            if (string.IsNullOrEmpty(pasteText)) return;

            string[] licenseArray = SplitByHyphen(pasteText);

            SetLicenseKey(licenseArray);

            TextBox5th.Focus();
            // Leaves the caret after the last character so the user can keep editing at the end.
            TextBox5th.SelectionStart = TextBox5th.Text.Length;
        }


        private bool CanBulkPaste()
        {
            string pasteText = GetPasteText();

            if( string.IsNullOrEmpty(pasteText) ) return false;

            return ValidateLicenseKey(pasteText);
        }

        private bool ValidateLicenseKey(string value)
        {
            // Requires exactly 29 characters: five groups of five, joined by four hyphens.
            // "ABCDE-12345-FGHIJ-67890-KLMNO" matches, but "abcde-..." fails.
            Regex regex = new Regex("^[A-Z0-9]{5}-[A-Z0-9]{5}-[A-Z0-9]{5}-[A-Z0-9]{5}-[A-Z0-9]{5}$");

            return regex.IsMatch(value);
        }

        private string GetPasteText()
        {
            IDataObject data = Clipboard.GetDataObject();

            // Non-text clipboard content gives an empty string, which both callers treat as
            // "nothing to paste".
            if (data.GetDataPresent(DataFormats.UnicodeText) == false) return string.Empty;
            
            
            String result = (string)data.GetData(DataFormats.UnicodeText);

            if (string.IsNullOrEmpty(result)) return string.Empty;

            // Surrounding whitespace is removed, so a copied key with a trailing newline still
            // validates.
            return result.Trim();
        }

        /// <summary>
        /// Chains each control to the previous one's Right edge. This overrides the designer's
        /// locations and the one-pixel gaps: with a 120-pixel label and 36-pixel boxes, box 1 spans
        /// 120–156 and the first dash starts at 156.
        /// </summary>
        private void UpdateLayout()
        {
            NameLabel.Top = 0;
            NameLabel.Left = 0;

            TextBox1st.Left = NameLabel.Right;
            TextBox1st.Top = 0;

            Label1st.Top = 0;
            Label1st.Left = TextBox1st.Right;

            TextBox2nd.Top = 0;
            TextBox2nd.Left = Label1st.Right;
            
            Label2nd.Top = 0;
            Label2nd.Left = TextBox2nd.Right;

            TextBox3rd.Top = 0;
            TextBox3rd.Left = Label2nd.Right;

            Label3rd.Top = 0;
            Label3rd.Left = TextBox3rd.Right;       

            TextBox4th.Top = 0;
            TextBox4th.Left = Label3rd.Right;

            Label4th.Top = 0;
            Label4th.Left = TextBox4th.Right;

            TextBox5th.Top = 0;
            TextBox5th.Left = Label4th.Right;
            
            // Setting the size raises OnSizeChanged, which calls this method again. The second
            // pass computes the same values, so it stops there.
            Height = NameLabel.Height;
            Width = TextBox5th.Right;
        }
      
        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void OnTextChangedChanged(EventArgs e)
        {
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
        }

        #region オーバーライド

        protected override void OnHandleCreated(EventArgs e)
        {
            // Runs before base.OnHandleCreated, so the new hooks subscribe to HandleCreated before
            // it is raised and attach in this same pass.
            InitializeNativeWindow();

            base.OnHandleCreated(e);
            UpdateLayout();
        }

   

        /// フォント変更時の処理です。
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateLayout();      
        }

        /// <summary>
        /// Any resize snaps back to the label's height and the last box's right edge.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateLayout();         
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            // Deferred until the focus change that raised Enter has finished, so that the first
            // box is the one left with focus.
            this.BeginInvoke(new Action(() =>
            {
                TextBox1st.Focus();

            }));

        }

        #endregion

        #region テキストボックス

        private void TextBox1st_TextChanged(object sender, EventArgs e)
        {
            //最大文字数制限に達した時、次のテキストボックスへ
            if (TextBox1st.LimitLength <= TextBox1st.Text.Length && TextBox1st.SelectionStart == TextBox1st.LimitLength)
            {
                TextBox2nd.Focus();
            }
            OnTextChangedChanged(EventArgs.Empty);
        }

        private void TextBox2nd_TextChanged(object sender, EventArgs e)
        {
            //最大文字数制限に達した時、次のテキストボックスへ
            if (TextBox2nd.LimitLength <= TextBox2nd.Text.Length && TextBox2nd.SelectionStart == TextBox2nd.LimitLength)
            {
                TextBox3rd.Focus();
            }
            OnTextChangedChanged(EventArgs.Empty);
        }

        private void TextBox3rd_TextChanged(object sender, EventArgs e)
        {
            //最大文字数制限に達した時、次のテキストボックスへ
            if (TextBox3rd.LimitLength <= TextBox3rd.Text.Length && TextBox3rd.SelectionStart == TextBox3rd.LimitLength)
            {
                TextBox4th.Focus();
            }
            OnTextChangedChanged(EventArgs.Empty);
        }

        private void TextBox4th_TextChanged(object sender, EventArgs e)
        {
            //最大文字数制限に達した時、次のテキストボックスへ
            if (TextBox4th.LimitLength <= TextBox4th.Text.Length && TextBox4th.SelectionStart == TextBox4th.LimitLength)
            {
                TextBox5th.Focus();
            }
            OnTextChangedChanged(EventArgs.Empty);
        }

        private void TextBox5th_TextChanged(object sender, EventArgs e)
        {
            // The last box has no next box, so it only forwards the change.
            OnTextChangedChanged(EventArgs.Empty);
        }

        #endregion

        private void NameLabel_Click(object sender, EventArgs e)
        {
            // Clicking the heading acts like a label bound to the first box.
            TextBox1st.Focus();
        }

    
      
    }
}
