/*
 * Shows a guide message as a system icon followed by text, inside a user control that sizes itself
 * to its content. A flow layout panel holds a picture box and a TormetoLabel. Text, MaxLine and
 * related settings are forwarded to the label. The icon chosen by IconType becomes a bitmap, is
 * scaled by ResizeBmp and is shown in the picture box. Changes to Text, MaxLine, Padding,
 * AutoSize, ShrinkHeightMode, the font and any child size all run UpdateLayout, which sets margins
 * and offsets, resizes the control through GetPreferredSize and then sizes the label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// PCAアプリケーションで使用するラベルコントロールです。
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.Label))]
    [Designer(typeof(System.Windows.Forms.Design.ControlDesigner))]
    public class TormetoGuideLabel : System.Windows.Forms.UserControl
    {
        #region proeprty
        private Icons m_IconType;
        /// <summary>
        /// アイコンの種類
        /// </summary>
        [Category("TORMETO")]
        [Description("アイコンの種類")]
        [DefaultValue(typeof(Icons), "Information")]
        public Icons IconType
        {
            get { return m_IconType; }
            set
            {
                // Setting Other leaves the current icon in place, because SetIcon(Icons) returns
                // at once for Other. A custom icon is then supplied through Icon.
                m_IconType = value;
                SetIcon(value);
            }
        }

        private Icon m_Icon;
        /// <summary>
        /// 表示されるアイコン
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Icon Icon
        {
            get { return m_Icon; }
            set
            {
                // The icon can be replaced only while IconType is Other; otherwise the assignment
                // is dropped without notice, so set IconType to Other first and then Icon.
                if (IconType != Icons.Other)
                {
                    return;
                }
                SetIcon(value);
            }
        }

        private Image m_Image;
        /// <summary>
        /// Holds the scaled bitmap shown in the picture box. Assigning a non-null image resizes the
        /// box to it, which raises PictureBox_SizeChanged and so re-runs UpdateLayout. A null image
        /// leaves the box at its previous size.
        /// </summary>
        private Image Image
        {
            get { return m_Image; }
            set
            {
                m_Image = value;
                PictureBox.Image = value;
                if (value != null)
                {
                    PictureBox.Size = value.Size;
                }
            }
        }

        private string m_Text;
        /// <summary>
        /// 文字列
        /// </summary>
        [Category("TORMETO")]
        [Description("文字列")]
        [DefaultValue(typeof(string), "Text")]
        [Browsable(true)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return m_Text; }
            set
            {
                m_Text = value;
                LabelText.Text = value;
                // New text can change the label and panel size, so layout is redone after the
                // label takes it.
                UpdateLayout();
            }
        }

        private int m_MaxLine = 1;
        /// <summary>
        /// 行数
        /// </summary>
        [Category("TORMETO")]
        [Description("行数")]
        [DefaultValue(typeof(int), "1")]
        [Browsable(true)]
        public int MaxLine
        {
            get { return m_MaxLine; }
            set
            {
                m_MaxLine = value;
                LabelText.MaxLine = value;
                UpdateLayout();
            }
        }

        private int m_MaxTextLength = 20;
        /// <summary>
        /// 表示可能なテキスト文字数（半角ベース）
        /// </summary>
        /// <remarks>
        /// <para>全角文字は半角2文字に置き換えて評価されます。</para>
        /// <para>アプリケーションの基本フォントが変更された場合、テキスト幅の表示領域に合わせて実際の文字数が変動します。</para>
        /// </remarks>
        [Category("TORMETO")]
        [Description("表示可能なテキスト文字数（半角ベース）")]
        [DefaultValue(typeof(int), "20")]
        public int MaxTextLength
        {
            get { return m_MaxTextLength; }
            set
            {
                m_MaxTextLength = value;
                LabelText.MaxTextLength = value;
            }
        }

        private ShrinkHeightMode m_ShrinkHeightMode = ShrinkHeightMode.None;
        /// <summary>
        /// 高さを縮小するモードを取得または設定します。
        /// </summary>
        [Category("TORMETO")]
        [Description("コントロールの高さ調整動作を設定します。")]
        [DefaultValue(ShrinkHeightMode.None)]
        public ShrinkHeightMode ShrinkHeightMode
        {
            get { return m_ShrinkHeightMode; }
            set
            {
                if (m_ShrinkHeightMode != value)
                {
                    m_ShrinkHeightMode = value;
                    // HeightOffset is 1 for both shrink modes and 0 for None. UpdateLayout and
                    // GetPreferredSize both read it, so it is set before the relayout.
                    HeightOffset = (value == ShrinkHeightMode.None) ? 0 : 1;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// コントロールの内部余白を設定します。
        /// </summary>
        public new Padding Padding
        {
            get { return base.Padding; }
            set
            {
                // Declared with new, so only sets made through a TormetoGuideLabel reference reach
                // UpdateLayout. A set through a Control reference changes the padding without
                // relayout.
                base.Padding = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// ユーザーが {Tab} キーでコントロールにフォーカスを移動できるかどうかを取得または設定します。
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(false)]
        [Browsable(false)]
        public new bool TabStop {
            // Always reports false and ignores assignment. With ControlStyles.Selectable cleared
            // in the constructor, the control does not take focus.
            get { return false; }
            set { }
        }

        /// <summary>
        /// コントロールの外余白を設定します。
        /// </summary>
        [DefaultValue(typeof(Padding), "0,3,0,3")]
        public new Padding Margin
        {
            get { return base.Margin; }
            set
            {
                // テキストボックスの方針にあわせてリサイズ時のマージン値調整動作を無視する
                if (this.ShrinkHeightMode == ShrinkHeightMode.HeightAndMargin)
                {
                    // AdjustMargin writes base.Margin directly as 0,1,0,1 on every layout pass in
                    // this mode.
                    return;
                }
                base.Margin = value;
            }
        }

        private bool m_AutoTextSize = true;
        /// <summary>
        /// このコントロールのサイズを自動的に調整するかどうかを設定します。
        /// </summary>
        [Category("TORMETO")]
        [Description("このコントロールのサイズを自動的に調整するかどうかを設定します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTextSize
        {
            get { return m_AutoTextSize; }
            set
            {
                if (m_AutoTextSize != value)
                {
                    m_AutoTextSize = value;
                    // Only forwarded; this setter does not call UpdateLayout, though
                    // GetPreferredSize reads the flag on the next layout pass.
                    LabelText.AutoTextSize = m_AutoTextSize;
                }
            }
        }

        /// <summary>
        /// オートサイズ調整を行うかどうかを取得または設定します。
        /// </summary>
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Created in the constructor after InitializeComponent, so it is still null during that
        /// call. GetPreferredSize and ResizeBmp check for null because setting Size there raises
        /// OnSizeChanged and starts a layout pass.
        /// </summary>
        private TORMETO.BaseFramework.ControlSizeUnit m_SizeUnit;

        /// <summary>
        /// Each value except Other selects the SystemIcons icon of the same name in SetIcon. Other
        /// means the icon comes from the Icon property.
        /// </summary>
        public enum Icons
        {
            Application,
            Asterisk,
            Error,
            Exclamation,
            Hand,
            Information,
            Question,
            Shield,
            Warning,
            WinLogo,
            Other
        }
        #endregion

        #region designer field
        private System.ComponentModel.IContainer components = null;
        private TormetoLabel LabelText;
        private System.Windows.Forms.PictureBox PictureBox;
        private TormetoFlowLayoutPanel PanelBase;
        #endregion

        #region constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TormetoGuideLabel()
        {
            InitializeComponent();

            TabStop = false;
            SetStyle(ControlStyles.Selectable, false);

            // Must exist before IconType is set below, since that builds the icon bitmap through
            // ResizeBmp, which scales only when a size unit is present.
            m_SizeUnit = new ControlSizeUnit(this);

            IconType = Icons.Information;

            this.BackColor = DefaultLabelStyle.GuideBackColor;
            this.ForeColor = DefaultLabelStyle.GuideForeColor;
            // Goes through the Margin setter, which accepts it because ShrinkHeightMode is still
            // None here.
            Margin = new Padding(0, 3, 0, 3);
        }
        #endregion

        #region protected method
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The icon bitmap is rebuilt so ResizeBmp scales it against the ControlHeight in
            // effect now, then layout follows.
            UpdateImage();
            UpdateLayout();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateLayout();
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region private event handler
        /// <summary>
        /// A size change of the label, icon box or panel re-runs the whole layout so the control
        /// follows its content.
        /// </summary>
        private void LabelText_SizeChanged(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        private void PictureBox_SizeChanged(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        private void PanelBase_SizeChanged(object sender, EventArgs e)
        {
            UpdateLayout();
        }
        #endregion

        #region public method
        /// <summary>
        /// 指定した上限内で必要な高さと幅を取得します。
        /// </summary>
        /// <param name="proposedSize">指定したラベルのサイズ</param>
        /// <returns>計算後のラベルのサイズ</returns>
        /// <remarks>ラベルサイズの自動計算が有効な場合は、文字列の長さに応じて、計算後のラベルのサイズを返します。</remarks>
        public override Size GetPreferredSize(Size proposedSize)
        {
            int reqWidth = proposedSize.Width;
            int reqHeight = proposedSize.Height;

            // With either auto-size flag on, the size follows the flow panel plus padding: a
            // 145x20 panel with padding 2 on every side gives 149x24. The empty-size check keeps
            // the proposed size while the panel has no size yet.
            if (AutoSize || AutoTextSize)
            {
                if (PanelBase.Size != Size.Empty)
                {
                    reqWidth = PanelBase.Width + Padding.Horizontal;
                    reqHeight = PanelBase.Height + Padding.Vertical;
                }
            }

            // Both shrink modes replace only the height, with the unit height minus HeightOffset
            // at top and bottom. For ControlHeight 22 and offset 1 the result is 20.
            switch (ShrinkHeightMode)
            {
                case ShrinkHeightMode.Height:
                case ShrinkHeightMode.HeightAndMargin:
                    if (m_SizeUnit != null)
                    {
                        reqHeight = m_SizeUnit.ControlHeight - (HeightOffset * 2);
                    }
                    break;
            }
            return new Size(reqWidth, reqHeight);
        }
        #endregion

        #region private property
        private int HeightOffset { get; set; }
        #endregion

        #region private method
        private void UpdateLayout()
        {
            AdjustMargin();

            // These are reapplied on every pass because HeightOffset can change. With offset 1 the
            // panel sits one pixel above Padding.Top and the label text starts 4 pixels down
            // instead of 3, so the text keeps its place while the control loses a pixel top and
            // bottom.
            PictureBox.Margin = new Padding(0, 0, 6, 0);
            LabelText.Padding = new Padding(0, 3 + HeightOffset, 0, 0);
            PanelBase.Location = new Point(Padding.Left, Padding.Top - HeightOffset);
            
            // The control size is settled first because AdjustLabelSize derives the label size
            // from Width and Height.
            AdjustControlSize();
            AdjustLabelSize();
        }

        private void AdjustControlSize()
        {
            // Setting Size re-enters UpdateLayout through OnSizeChanged. The nested pass computes
            // the same size, so no further SizeChanged follows.
            Size = GetPreferredSize(Size);
        }

        private void AdjustLabelSize()
        {
            // An auto-sizing label sets its own size, so it is left alone.
            if (LabelText.AutoSize || LabelText.AutoTextSize)
            {
                return;
            }

            // The label gets the space beside the icon. Width 145, no padding and a 20-pixel icon
            // with its 6-pixel right margin leave 119. Negative results are clamped to 0.
            int width = Width - Padding.Horizontal - PictureBox.Width - PictureBox.Margin.Horizontal;
            int height = Height - Padding.Vertical;

            if (width < 0) { width = 0; }
            if (height < 0) { height = 0; }

            LabelText.Width = width;
            LabelText.Height = height;
        }

        private void AdjustMargin()
        {
            // Runs at the start of each layout pass, so the fixed margin is restored even though
            // the public Margin setter refuses changes in this mode.
            if (m_ShrinkHeightMode == ShrinkHeightMode.HeightAndMargin)
            {
                base.Margin = new Padding(0, 1, 0, 1);
            }
        }

        /// <summary>
        /// アイコン画像を変更する
        /// </summary>
        /// <param name="iconType"></param>
        public void SetIcon(Icons iconType)
        {
            // Returns without clearing m_Icon, keeping whatever icon was shown before.
            if (iconType == Icons.Other) { return; }

            Icon icon = null;

            switch (iconType)
            {
                case Icons.Application:
                    icon = SystemIcons.Application;
                    break;
                case Icons.Asterisk:
                    icon = SystemIcons.Asterisk;
                    break;
                case Icons.Error:
                    icon = SystemIcons.Error;
                    break;
                case Icons.Exclamation:
                    icon = SystemIcons.Exclamation;
                    break;
                case Icons.Hand:
                    icon = SystemIcons.Hand;
                    break;
                case Icons.Information:
                    icon = SystemIcons.Information;
                    break;
                case Icons.Question:
                    icon = SystemIcons.Question;
                    break;
                case Icons.Shield:
                    icon = SystemIcons.Shield;
                    break;
                case Icons.Warning:
                    icon = SystemIcons.Warning;
                    break;
                case Icons.WinLogo:
                    icon = SystemIcons.WinLogo;
                    break;
            }

            SetIcon(icon);
        }

        private void SetIcon(Icon icon)
        {
            // Stores into m_Icon directly, so the IconType guard in the public Icon setter does
            // not apply here.
            m_Icon = icon;
            UpdateImage();
        }

        private void UpdateImage()
        {
            if (Icon != null)
            {
                Image = ResizeBmp(Icon.ToBitmap());
            }
            else
            {
                Image = null;
            }
        }

        private Bitmap ResizeBmp(Bitmap src)
        {
            // Without a size unit, or with one whose base width and height are both zero, the
            // bitmap is used as is.
            if (m_SizeUnit == null) { return src; }

            if (m_SizeUnit.BaseHeight == 0 &&
                m_SizeUnit.BaseWidth == 0) { return src; }

            int maxHeight = m_SizeUnit.ControlHeight;
            // Only bitmaps strictly shorter than ControlHeight stay unscaled; a bitmap of equal
            // height is still redrawn below.
            if (src.Height < maxHeight)
            {
                return src;
            }

            // Width keeps the aspect ratio, rounded down, and the icon is drawn 2 pixels in from
            // each edge. A 32x32 icon with ControlHeight 20 gives a 20x20 bitmap with the icon
            // drawn at 16x16 from offset 2,2.
            int width = (int)Math.Floor(src.Width * (maxHeight / (double)src.Height));
            int height = maxHeight;

            Bitmap dst = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(dst))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                graphics.DrawImage(src, 2, 2, width - 4, height - 4);
            }

            return dst;
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.PanelBase = new TormetoFlowLayoutPanel();
            this.PictureBox = new System.Windows.Forms.PictureBox();
            this.LabelText = new TormetoLabel();
            this.PanelBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // PanelBase
            // 
            this.PanelBase.AutoSize = true;
            this.PanelBase.Controls.Add(this.PictureBox);
            this.PanelBase.Controls.Add(this.LabelText);
            this.PanelBase.Location = new System.Drawing.Point(0, 0);
            this.PanelBase.Name = "PanelBase";
            this.PanelBase.Size = new System.Drawing.Size(145, 20);
            this.PanelBase.TabIndex = 3;
            this.PanelBase.SizeChanged += new System.EventHandler(this.PanelBase_SizeChanged);
            // 
            // PictureBox
            // 
            this.PictureBox.Location = new System.Drawing.Point(0, 0);
            this.PictureBox.Margin = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.PictureBox.Name = "PictureBox";
            this.PictureBox.Size = new System.Drawing.Size(20, 20);
            this.PictureBox.TabIndex = 1;
            this.PictureBox.TabStop = false;
            this.PictureBox.SizeChanged += new System.EventHandler(this.PictureBox_SizeChanged);
            // 
            // LabelText
            // 
            this.LabelText.Location = new System.Drawing.Point(25, 0);
            this.LabelText.Name = "LabelText";
            this.LabelText.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.LabelText.Size = new System.Drawing.Size(120, 20);
            this.LabelText.TabIndex = 0;
            this.LabelText.Text = "Text";
            this.LabelText.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.LabelText.SizeChanged += new System.EventHandler(this.LabelText_SizeChanged);
            // 
            // TormetoGuideLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PanelBase);
            this.Name = "TormetoGuideLabel";
            this.Size = new System.Drawing.Size(145, 20);
            this.PanelBase.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
