/*
 * Draws an approval-seal box as a Label that does all its own painting. An optional caption strip
 * sits either on the left, with its text drawn vertically, or along the top. The rest of the box
 * shows either a stamped circle with a title, the date and the approver name, or a single large
 * gray character when no stamp is set. Property setters store the new value and call Invalidate,
 * and setters that change geometry also call UpdateLayout. UpdateLayout resizes the control from a
 * ControlSizeUnit that is only built in OnHandleCreated, so layout does nothing until the handle
 * exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using System.Drawing.Drawing2D;

namespace TORMETO.Controls
{
    /// <summary>
    /// PCAオリジナルのApprovalコントロールです。
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.Label))]
    [Designer(typeof(System.Windows.Forms.Design.ControlDesigner))]
    public class TormetoApproval : Label
    {
        #region メンバー変数

        /// <summary>
        /// Created by InitializeComponent and disposed in Dispose when disposing is true.
        /// </summary>
        private Container components;

        private bool m_ApprovalStamp;
        private bool m_AutoTextSize = true;
        private bool m_CaptionVisible = true;
        private CalendarStyle m_CalendarStyle;
        private DateTime m_ApprovalDate = DateTime.Now;
        private string m_UserName = "承認者";
        /// <summary>
        /// Side length of the square stamp area, counted in multiples of the unit's BaseWidth;
        /// UpdateLayout reads it only while AutoTextSize is true.
        /// </summary>
        private int m_AcrossTextLength = 12;
        /// <summary>
        /// Holds at most one character, or null when there is nothing to draw behind an unstamped
        /// box.
        /// </summary>
        private string m_BackText;
        private string m_CaptionText = "承 認 印";
        private bool m_CaptionTopAlign;
        private string m_StampTitle = "承 認";
        private Color m_StampColor = Color.Red;
        /// <summary>
        /// Built from this control in OnHandleCreated and null before then; UpdateLayout returns
        /// early while it is null, and the paint code takes every width and height from its
        /// BaseWidth and BaseHeight.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TormetoApproval()
        {
            InitializeComponent();

            // Label auto-sizing is turned off so it cannot override the bounds computed by
            // UpdateLayout; Text is emptied because OnPaint draws all content; Margin is zeroed to
            // match the DefaultValue declared on the Margin property.
            AutoSize = false;
            this.Text = string.Empty;
            this.Margin = new Padding();
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // The container exists only after InitializeComponent, so the null check covers
            // disposal of a partly constructed control.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// コンポーネントの初期化
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }

        /// <summary>
        /// 承認印の状態が変更されたときに発生します。
        /// </summary>
        [Category("TORMETO"), Description("承認印の状態が変更されたときに発生します。")]
        public event EventHandler ApprovalStampChanged;

        #region プロパティ

        /// <summary>
        /// このコントロールのサイズを自動的に調整するかどうかを取得/設定します。
        /// </summary>
        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTextSize
        {
            get { return m_AutoTextSize; }
            set
            {
                // Setting the same value again skips both the repaint and the resize.
                if (m_AutoTextSize != value)
                {
                    m_AutoTextSize = value;
                    Invalidate();
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 承認印が押されているかどうかを取得/設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("承認印が押されているかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool ApprovalStamp
        {
            get { return m_ApprovalStamp; }
            set
            {
                if (m_ApprovalStamp != value)
                {
                    m_ApprovalStamp = value;

                    // Raised only on a real change and after the field is updated, so handlers
                    // read the new state; the repaint then switches between the stamp and the back
                    // text.
                    if (ApprovalStampChanged != null)
                        ApprovalStampChanged(this, EventArgs.Empty);

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// キャプション(左側の承認印)を表示するかどうかを取得/設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("キャプション(左側の承認印)を表示するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool CaptionVisible
        {
            get { return m_CaptionVisible; }
            set
            {
                if (m_CaptionVisible != value)
                {
                    m_CaptionVisible = value;
                    UpdateLayout();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 暦（西暦、和暦）の表示形式を取得/設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("暦（西暦、和暦）の表示形式")]
        [DefaultValue(typeof(CalendarStyle), "Seireki")]
        public CalendarStyle CalendarStyle
        {
            get { return m_CalendarStyle; }
            set
            {
                if (m_CalendarStyle != value)
                {
                    m_CalendarStyle = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 承認日付を取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("承認日付")]
        [DefaultValue(typeof(DateTime), "DateTime.Now")]
        public DateTime ApprovalDate
        {
            get { return m_ApprovalDate; }
            set
            {
                if (m_ApprovalDate != value)
                {
                    m_ApprovalDate = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 承認者名を取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("承認者名")]
        [DefaultValue(typeof(string), "承認者")]
        public string UserName
        {
            get { return m_UserName; }
            set
            {
                if (m_UserName != value)
                {
                    m_UserName = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 固定文字幅に対する文字数で表す直径を取得/設定します。
        /// AutoTextSizeが有効の場合のみ利用します。
        /// </summary>
        [Category("PCA配置")]
        [Description("固定文字幅に対する文字数で表す直径\nAutoTextSizeが有効の場合のみ利用します。")]
        [DefaultValue(typeof(int), "12")]
        
        public int AcrossTextLength
        {
            get { return m_AcrossTextLength; }
            set 
            { 
                // Zero and negative values throw before anything is stored, because the value
                // multiplies BaseWidth to give the control's side length and would leave it with
                // no size.
                if(value <= 0)
                    throw new TormetoArgumentException();

                if (m_AcrossTextLength != value)
                {
                    m_AcrossTextLength = value;
                    Invalidate();
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 外部とのスペースを取得/設定します。
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            // Redeclared only so the designer default can be all-zero padding, matching what the
            // constructor sets; reads and writes pass straight to the base Margin.
            get { return base.Margin; }
            set
            {
                base.Margin = value;
            }
        }

        /// <summary>
        /// 承認印が押されていない場合に表示する文字を取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("承認印が押されていない場合に表示する文字")]
        [DefaultValue(typeof(string), null)]
        public string BackText
        {
            get { return m_BackText; }
            set
            {
                if (m_BackText != value)
                {
                    // Only the first character is kept, so "ab" is stored as "a"; null and empty
                    // both become null, which PaintBackText treats as nothing to draw.
                    if (!string.IsNullOrEmpty(value) && 1 <= value.Length)
                        m_BackText = value.Substring(0, 1);
                    else
                        m_BackText = null;

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// キャプション文字列を取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("キャプション文字列")]
        [DefaultValue(typeof(string), "承 認 印")]
        public string CaptionText
        {
            get { return m_CaptionText; }
            set
            {
                if (m_CaptionText != value)
                {
                    m_CaptionText = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// キャプションをコントロール上部に表示するかどうかを取得/設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("キャプションをコントロール上部に表示するかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool CaptionTopAlign
        {
            get { return m_CaptionTopAlign; }
            set
            {
                if (m_CaptionTopAlign != value)
                {
                    m_CaptionTopAlign = value;
                    UpdateLayout();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 承認印のタイトル文字列を取得/設定します。
        /// </summary>
        [Category("PCAデータ")]
        [Description("承認印のタイトル文字列")]
        [DefaultValue(typeof(string), "承 認")]
        public string StampTitle
        {
            get { return m_StampTitle; }
            set
            {
                if (m_StampTitle != value)
                {
                    m_StampTitle = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 承認印の色を取得/設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("承認印の色")]
        [DefaultValue(typeof(Color), "Color.Red")]
        public Color StampColor
        {
            get { return m_StampColor; }
            set
            {
                if (m_StampColor != value)
                {
                    m_StampColor = value;
                    Invalidate();
                }
            }
        }
        #endregion

        #region オーバーライドしたメソッド

        /// <summary>
        /// EVENT ： ハンドル作成後の処理
        /// </summary>
        /// <param name="e">引数</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Set again here, before the size unit exists and before the first layout pass that
            // fixes the control's bounds.
            AutoSize = false;
            // From this point UpdateLayout can size the control and OnPaint can take unit widths.
            m_SizeUnit = new ControlSizeUnit(this);

            UpdateLayout();
        }

        /// <summary>
        /// EVENT ： フォント変更後の処理
        /// </summary>
        /// <param name="e">引数</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // Layout is re-run so the control's size follows the current BaseWidth and BaseHeight.
            UpdateLayout();
        }

        /// <summary>
        /// EVENT ： コントロールサイズ変更後の処理
        /// </summary>
        /// <param name="e">引数</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // UpdateLayout assigns Bounds, which raises SizeChanged again; that second pass
            // computes the same bounds, so it changes nothing further.
            UpdateLayout();
        }

        /// <summary>
        /// EVENT ： 描画時の処理
        /// </summary>
        /// <param name="pevent">引数</param>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            Graphics graph = pevent.Graphics;
            Rectangle rect = this.ClientRectangle;

            // The caption strip is three BaseWidths thick, for example 24 pixels when BaseWidth is
            // 8; only one of the two offsets is non-zero, depending on whether the caption sits on
            // the left or the top.
            int captionLeft = (CaptionVisible && !CaptionTopAlign) ? m_SizeUnit.BaseWidth * 3 : 0;
            int captionTop = (CaptionVisible && CaptionTopAlign) ? m_SizeUnit.BaseWidth * 3 : 0;

            #region 外枠描画
            // White lines on the top, the left and the caption separator, together with dark gray
            // lines one pixel inside the bottom, the right and the separator, give the box its
            // etched border.
            using (Pen pen = new Pen(Color.White))
            {
                graph.DrawLine(pen, 0, 0, rect.Width, 0);
                if (!CaptionTopAlign)
                    graph.DrawLine(pen, captionLeft, 0, captionLeft, rect.Height);
                else
                    graph.DrawLine(pen, 0, captionTop, rect.Width, captionTop);
                graph.DrawLine(pen, 0, 0, 0, rect.Height);
            }
            using (Pen pen = new Pen(Color.DarkGray))
            {
                graph.DrawLine(pen, 0, rect.Height - 1, rect.Width, rect.Height - 1);
                if (!CaptionTopAlign)
                    graph.DrawLine(pen, captionLeft - 1, 0, captionLeft - 1, rect.Height);
                else
                    graph.DrawLine(pen, 0, captionTop - 1, rect.Width, captionTop - 1);
                graph.DrawLine(pen, rect.Width - 1, 0, rect.Width - 1, rect.Height);
            }
            #endregion

            if (CaptionVisible)
            {
                using (Brush brush = new SolidBrush(this.ForeColor))
                {
                    StringFormat sFormat = new StringFormat();
                    sFormat.Alignment = StringAlignment.Center;
                    sFormat.LineAlignment = StringAlignment.Center;
                    Rectangle captionArea = this.ClientRectangle;

                    // A left caption is drawn as vertical text limited to the strip's width; a top
                    // caption keeps horizontal text limited to the strip's height.
                    if (!CaptionTopAlign)
                    {
                        sFormat.FormatFlags = StringFormatFlags.DirectionVertical;
                        captionArea.Width = captionLeft;
                    }
                    else
                    {
                        captionArea.Height = captionTop;
                    }

                    graph.DrawString(CaptionText, Font, brush, captionArea, sFormat);
                }
            }

            // Antialiasing is turned on only after the border lines and caption are drawn, so only
            // the stamp or back text is smoothed.
            graph.SmoothingMode = SmoothingMode.AntiAlias;

            // The drawing area is the part right of or below the caption, moved one pixel past the
            // white line. For a 120x96 client area with a 24-pixel left caption this gives (25, 1,
            // 96, 95).
            if (!CaptionTopAlign)
                rect = new Rectangle(captionLeft + 1, rect.Top + 1, rect.Width - captionLeft, rect.Height - 1);
            else
                rect = new Rectangle(rect.Left + 1, captionTop + 1, rect.Width, rect.Bottom - captionTop - 1);

            // Exactly one of the two is drawn: the stamp when ApprovalStamp is true, otherwise the
            // back text, which may be nothing.
            if (m_ApprovalStamp)
                PaintStamp(graph, rect);
            else
                PaintBackText(graph, rect, m_BackText);
        }
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// Sizes the control to a square stamp area plus the caption strip. With BaseWidth 8 and
        /// AcrossTextLength 12, calcSize is 96. A left caption gives 120 wide by 96 high, a top
        /// caption gives 96 wide by 120 high, and no caption gives 96 by 96. When AutoTextSize is
        /// false, the size set by the user is left alone.
        /// </summary>
        private void UpdateLayout()
        {
            if (m_SizeUnit == null)
                return;

            // A unit with both sizes zero would collapse the control, so layout waits until real
            // measurements are available.
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
                return;

            if (!AutoTextSize)
                return;

            Rectangle bounds = this.Bounds;

            // 横幅、高さ計算
            int calcSize = m_SizeUnit.BaseWidth * AcrossTextLength;
            // This height is kept as is when there is no caption; the branches below only set the
            // caption cases.
            bounds.Height = calcSize;

            if (CaptionVisible)
            {
                if (!CaptionTopAlign)
                {
                    bounds.Width = calcSize + m_SizeUnit.BaseWidth * 3;   // 横+キャプション
                    bounds.Height = calcSize;
                }
                else
                {
                    bounds.Width = calcSize;
                    bounds.Height = calcSize + m_SizeUnit.BaseWidth * 3;  // 縦+キャプション
                }
            }
            else
            {
                bounds.Width = calcSize;
            }

            this.Bounds = bounds;
        }

        private void PaintStamp(Graphics graph, Rectangle rect)
        {
            int unitHeight, unitWidth;

            unitWidth = m_SizeUnit.BaseWidth;
            unitHeight = m_SizeUnit.BaseHeight;

            // The circle is made 3 pixels narrower and 2 pixels shorter than the area, so its
            // right and bottom edges stay inside the dark gray border lines.
            int x = rect.Left, y = rect.Top, X = rect.Width - 3, Y = rect.Height - 2;
            
            // 描画ゾーン
            Rectangle ellipseRect = new Rectangle(x, y, X, Y);
            Rectangle apDateRect;
            // The date band is 1.5 unit heights tall and centered in the area. The area's height
            // does not include the top caption, but y is measured from the client top, so in that
            // case the band is moved down by the caption's three BaseWidths. With unitHeight 16
            // and height 95 and no top caption, the band spans 35 to 59, the title spans 11 to 35,
            // and the user name spans 59 to 83.
            if (CaptionVisible && CaptionTopAlign)
                apDateRect = new Rectangle(rect.Left, rect.Height / 2 - unitHeight * 3 / 4 + m_SizeUnit.BaseWidth * 3, rect.Width, unitHeight * 3 / 2);
            else
                apDateRect = new Rectangle(rect.Left, rect.Height / 2 - unitHeight * 3 / 4, rect.Width, unitHeight * 3 / 2);
            Rectangle titleRect = new Rectangle(rect.Left, apDateRect.Top - unitHeight * 3 / 2, rect.Width, unitHeight * 3 / 2);
            Rectangle userRect = new Rectangle(rect.Left, apDateRect.Bottom, rect.Width, unitHeight * 3 / 2);

            // 描画
            using (Pen pen = new Pen(StampColor))
            {
                graph.DrawEllipse(pen, ellipseRect);
            }

            using (Pen pen = new Pen(StampColor))
            {
                // Rules are drawn along the top and bottom of the date band, inset a quarter
                // BaseWidth from the circle's bounding box on each side, to frame the date like a
                // date seal.
                graph.DrawLine(pen, ellipseRect.Left + unitWidth / 4, apDateRect.Top, ellipseRect.Right - unitWidth / 4, apDateRect.Top);
                graph.DrawLine(pen, ellipseRect.Left + unitWidth / 4, apDateRect.Bottom, ellipseRect.Right - unitWidth / 4, apDateRect.Bottom);
            }

            using (Brush brush = new SolidBrush(StampColor))
            {
                StringFormat sFormat = new StringFormat();
                sFormat.Alignment = StringAlignment.Center;
                sFormat.LineAlignment = StringAlignment.Center;

                // タイトル描画
                graph.DrawString(StampTitle, this.Font, brush, titleRect, sFormat);

                // 承認日付描画
                if (ApprovalDate != DateTime.MinValue)
                {
                    // The year text comes from the TORMETO extension methods, as a four-digit
                    // pattern for Seireki and a two-digit pattern otherwise. Month and day are
                    // right-aligned to width 2, so March becomes " 3". Parts are joined by commas.
                    // A DateTime.MinValue date leaves the band empty.
                    string apDateString;

                    if (CalendarStyle == CalendarStyle.Seireki)
                        apDateString = string.Format("{0},{1 , 2},{2 , 2}"
                                                    , ApprovalDate.ToSeirekiString("yyyy")
                                                    , ApprovalDate.Month
                                                    , ApprovalDate.Day);
                    else
                        apDateString = string.Format("{0},{1 , 2},{2 , 2}"
                                                    , ApprovalDate.ToWarekiString("yy")
                                                    , ApprovalDate.Month
                                                    , ApprovalDate.Day);

                    graph.DrawString(apDateString, this.Font, brush, apDateRect, sFormat);
                }

                // 承認者名描画
                if (!string.IsNullOrEmpty(UserName))
                {
                    // A null or empty name leaves the lower band blank while the title and date
                    // still appear.
                    graph.DrawString(UserName, this.Font, brush, userRect, sFormat);
                }
            }            
        }

        /// <summary>
        /// Draws the single back character large and gray, centered in the stamp area; it returns
        /// at once when BackText was cleared to null.
        /// </summary>
        private void PaintBackText(Graphics graph, Rectangle rect, string backText)
        {
            if (backText == null)
                return;

            // The font is 16 points larger than the control font, so a 9-point font gives a
            // 25-point character; only the family is reused, so style is not carried over.
            float size = (this.Font.Size + 16f);

            using (Font signFont = new Font(this.Font.FontFamily, size))
            {
                // This uses the same inset as the stamp circle, so the character is centered in
                // the same region the stamp would fill.
                Rectangle drawRect = new Rectangle(rect.Left, rect.Top, rect.Width - 3, rect.Height - 2);

                // SystemColors.ControlDarkDark makes the placeholder follow the system theme
                // instead of StampColor, so it never looks like a real stamp.
                using (Brush brush = new SolidBrush(SystemColors.ControlDarkDark))
                {
                    StringFormat sFormat = new StringFormat();
                    sFormat.Alignment = StringAlignment.Center;
                    sFormat.LineAlignment = StringAlignment.Center;

                    graph.DrawString(backText, signFont, brush, drawRect, sFormat);
                }
            }
        }
        #endregion
    }
}
