/*
 * Shows a group box containing a drop-down of preset colors and an optional button that opens a
 * color dialog for a custom color. CreateColors builds the preset list from AllowColorFlags. A
 * single ColorInfo entry for the custom color is added to the combo when a non-preset color is set
 * or chosen, and removed again when the selection moves back to a preset. Both UpdateLayout and
 * ComboColor_DrawItem depend on the ControlSizeUnit created in OnHandleCreated and do nothing
 * before it exists. Layout is recomputed on load, on font and size changes, and when any
 * layout-affecting property actually changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls {

    // デザイン画面で使用するアイコン
    [ToolboxBitmap(typeof(UserControl))]
    public class TormetoColorComboBox : UserControl, ILabeledLine, IAutoTopMargin {

        // サイズの単位
        private ControlSizeUnit m_SizeUnit;

        /// <summary>
        /// Current preset list. IsCustomColor and SetCustomColor compare against it, so it must
        /// match the preset items in ComboColor, which the AllowColorFlags setter keeps in step.
        /// </summary>
        private ColorInfo[] m_Colors;
        private readonly Color DefaultCustomColor = Color.Empty;
        /// <summary>
        /// One shared custom entry whose Color is changed in place. The combo item keeps the same
        /// identity, so selecting it or removing it by reference keeps working.
        /// </summary>
        private readonly ColorInfo m_Custom;

        /// <summary>
        /// Custom palette of the color dialog, kept between openings of the dialog. It is cloned on
        /// the way in and on the way out.
        /// </summary>
        private int[] m_CustomColors = new int[0];
        private AllowColorFlags m_AllowColorFlags = AllowColorFlags.All;
        private bool m_CustomButtonVisible = true;
        private bool m_AutoTextSize = true;
        private bool m_AutoTopMargin = true;

        // ラベル線(PCAラベル風)を描画するかどうかを取得及び設定します
        private bool m_LabeledLineVisible;

        private IContainer components;
        private TormetoGroupBox GroupBox;
        private TormetoComboBox ComboColor;
        private TormetoButton ButtonCustom;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public TormetoColorComboBox() {
            // Must run first because ComboColor and the other child controls are created here.
            InitializeComponent();
            // At this point m_AllowColorFlags still holds its field initializer,
            // AllowColorFlags.All.
            m_Colors = CreateColors();
            m_Custom = new ColorInfo("<カスタム>", DefaultCustomColor);
            ComboColor.Items.AddRange(m_Colors);
            // Selects the first preset so that Color has a value right away. The AllowColorFlags
            // setter guards the same step with a count check.
            ComboColor.SelectedIndex = 0;
        }

        #region プロパティ

        /// <summary>
        /// このコントロールのサイズを自動的に調整するかどうかです。
        /// </summary>
        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうかです。")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTextSize {
            get {
                return m_AutoTextSize;
            }
            set {
                // Relayout happens only on an actual change. This avoids needless Bounds updates.
                if (m_AutoTextSize != value) {
                    m_AutoTextSize = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// ComboBoxの表示可能な文字数(半角ベース)です。
        /// </summary>
        [Category("PCA動作")]
        [Description("ComboBoxの表示可能な文字数(半角ベース)です。")]
        [DefaultValue(typeof(int), "20")]
        public int MaxTextLength {
            get {
                return this.ComboColor.MaxTextLength;
            }
            set {
                // The value is stored on the combo itself. UpdateLayout turns it into the combo
                // width through GetControlWidth.
                if (this.ComboColor.MaxTextLength != value) {
                    this.ComboColor.MaxTextLength = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// グループボックスのテキスト
        /// </summary>
        [Category("PCA表示")]
        [Description("グループボックスのテキスト")]
        [DefaultValue(typeof(string), "")]
        [Browsable(true)]
        public string GroupBoxText {
            get {
                return this.GroupBox.Text;
            }
            set {
                this.GroupBox.Text = value;
            }
        }

        /// <summary>
        /// 選択されている色
        /// </summary>
        [Category("PCA表示")]
        [Description("選択されている色")]
        [DefaultValue(typeof(Color), "Black")]
        public Color Color {
            get {
                // The constructor and AllowColorFlags select index 0 whenever the list is not
                // empty. With no item selected, Color.Empty is returned.
                ColorInfo selected = this.ComboColor.SelectedItem as ColorInfo;
                return selected != null ? selected.Color : Color.Empty;
            }
            set {
                // For a non-preset value the custom entry is added or recolored first, so the loop
                // below finds and selects it. Example: Color.Orange with all presets gives
                // IsCustomColor true, m_Custom becomes Orange and is selected. Color's == also
                // compares known-color and name state, so a Color.FromArgb value with the same
                // ARGB as a preset counts as custom.
                if (IsCustomColor(value)) {
                    SetCustomColor(value);
                }
                // Selecting a preset here fires ComboColor_SelectedIndexChanged, which drops any
                // custom entry from the list.
                foreach (ColorInfo info in this.ComboColor.Items) {
                    if (info.Color == value) {
                        this.ComboColor.SelectedItem = info;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// カスタムボタンの表示・非表示
        /// </summary>
        [Category("PCA表示")]
        [Description("カスタムボタンの表示・非表示")]
        [DefaultValue(typeof(bool), "true")]
        public bool CustomButtonVisible {
            get {
                return m_CustomButtonVisible;
            }
            set {
                // UpdateLayout applies the visibility and, with AutoTextSize, recomputes the width
                // with or without the button.
                if (m_CustomButtonVisible != value) {
                    m_CustomButtonVisible = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// 選択可能色フラグの組み合わせ
        /// </summary>
        [Category("PCA動作")]
        [Description("選択可能色フラグの組み合わせ")]
        [DefaultValue(typeof(AllowColorFlags), "All")]
        public AllowColorFlags AllowColorFlags {
            get {
                return m_AllowColorFlags;
            }
            set {
                if (m_AllowColorFlags != value) {
                    m_AllowColorFlags = value;
                    // Rebuilding the items also removes the custom entry, while m_Custom keeps its
                    // last color. If no flag is set the list is empty, nothing is selected, and
                    // the Color getter returns Color.Empty.
                    m_Colors = CreateColors();
                    ComboColor.Items.Clear();
                    ComboColor.Items.AddRange(m_Colors);
                    if (ComboColor.Items.Count > 0) {
                        ComboColor.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// カスタムボタンのテキストを取得、設定します。
        /// </summary>
        [Category("PCA表示")]
        [Description("カスタムボタンのテキストを取得、設定します。")]
        [DefaultValue(typeof(bool), "カスタム...")]
        public string CustomButtonText {
            get {
                return this.ButtonCustom.Text;
            }
            set {
                this.ButtonCustom.Text = value;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// このコントロールのレイアウトを更新します。
        /// </summary>
        private void UpdateLayout() {
            // Layout is skipped until OnHandleCreated has created the size unit.
            if (m_SizeUnit == null) {
                return;
            }
            // A unit whose base dimensions are both zero gives nothing to scale by, so layout is
            // skipped.
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0) {
                return;
            }

            Rectangle bounds = this.Bounds;
            // Height is 2.5 control heights. Example with ControlHeight 20 (integer math): height
            // 50, top = (50 - 20) * 9 / 15 = 18, left margin = 20 * 3 / 5 = 12.
            bounds.Height = m_SizeUnit.ControlHeight * 5 / 2;
            int top = (bounds.Height - m_SizeUnit.ControlHeight) * 9 / 15;
            int left = m_SizeUnit.ControlHeight * 3 / 5;
            // In labeled-line style the controls sit 2 pixels lower and the combo is indented by
            // one BaseWidth instead of the computed left margin.
            if (m_LabeledLineVisible) {
                ComboColor.Top = top + 2;
                ButtonCustom.Top = top + 2;
                ComboColor.Left = m_SizeUnit.BaseWidth;
            }
            else {
                ComboColor.Top = top;
                ButtonCustom.Top = top;
                ComboColor.Left = left;
            }
            ComboColor.Width = m_SizeUnit.GetControlWidth(ComboColor.MaxTextLength);
            // The button starts one BaseWidth right of the combo, whether or not it is visible.
            ButtonCustom.Left = ComboColor.Right + m_SizeUnit.BaseWidth;
            ButtonCustom.Height = ComboColor.Height;
            ButtonCustom.Visible = m_CustomButtonVisible;
            // Example: combo Right 140, BaseWidth 6, left margin 12 gives button Left 146. Width
            // is then 146 + 12 = 158 with the button hidden, or button Right + 12 when it is
            // shown.
            if (AutoTextSize) {
                if (ButtonCustom.Visible) {
                    bounds.Width = ButtonCustom.Right + left;
                }
                else {
                    bounds.Width = ButtonCustom.Left + left;
                }
                // In labeled-line style the height shrinks to the bottom of the button, replacing
                // the 2.5-height value set above.
                if (LabeledLineVisible) {
                    var location = ButtonCustom.Location;
                    bounds.Height = location.Y + ButtonCustom.Height;
                }
                // Assigning a different size raises OnSizeChanged, which calls UpdateLayout again.
                // That nested pass computes the same bounds, so it does not resize again.
                this.Bounds = bounds;
            }

            // The group box always covers the whole control, even when AutoTextSize is off and the
            // size was not changed here.
            this.GroupBox.Location = default(Point);
            this.GroupBox.Size = this.Size;
        }

        /// <summary>
        /// 引数で取得したcolor値に基づいて、作製したカスタム色をセットする
        /// </summary>
        /// <param name="color"></param>
        private void SetCustomColor(Color color) {
            // The custom entry is present exactly when the item count exceeds the preset count.
            // This relies on m_Custom being the only extra item ever added.
            if (ComboColor.Items.Count == m_Colors.Length) {
                ComboColor.Items.Add(m_Custom);
            }
            m_Custom.Color = color;
            // The item object does not change, so a refresh is needed to redraw its swatch with
            // the new color.
            ComboColor.Refresh();
        }

        /// <summary>
        /// AllowColorFlagsに応じてそれぞれ選択可能にする色名・Color値を作成します。
        /// </summary>
        /// <returns></returns>
        private ColorInfo[] CreateColors() {
            // The order of the checks fixes the list order. Each flag is tested on its own, so any
            // combination works, and no flags gives an empty array.
            List<ColorInfo> source = new List<ColorInfo>();
            if ((m_AllowColorFlags & AllowColorFlags.Black) == AllowColorFlags.Black) {
                source.Add(new ColorInfo("黒", Color.Black));
            }
            if ((m_AllowColorFlags & AllowColorFlags.Blue) == AllowColorFlags.Blue) {
                source.Add(new ColorInfo("青", Color.Blue));
            }
            if ((m_AllowColorFlags & AllowColorFlags.GreenYellow) == AllowColorFlags.GreenYellow) {
                source.Add(new ColorInfo("緑", Color.GreenYellow));
            }
            if ((m_AllowColorFlags & AllowColorFlags.Aqua) == AllowColorFlags.Aqua) {
                source.Add(new ColorInfo("水色", Color.Aqua));
            }
            if ((m_AllowColorFlags & AllowColorFlags.Red) == AllowColorFlags.Red) {
                source.Add(new ColorInfo("赤", Color.Red));
            }
            if ((m_AllowColorFlags & AllowColorFlags.Pink) == AllowColorFlags.Pink) {
                source.Add(new ColorInfo("桃色", Color.Pink));
            }
            if ((m_AllowColorFlags & AllowColorFlags.Yellow) == AllowColorFlags.Yellow) {
                source.Add(new ColorInfo("黄", Color.Yellow));
            }
            if ((m_AllowColorFlags & AllowColorFlags.Brown) == AllowColorFlags.Brown) {
                source.Add(new ColorInfo("茶色", Color.Brown));
            }
            if ((m_AllowColorFlags & AllowColorFlags.Purple) == AllowColorFlags.Purple) {
                source.Add(new ColorInfo("紫", Color.Purple));
            }
            return source.ToArray();
        }

        /// <summary>
        /// Color構造体の値がカスタム色か判定します。
        /// </summary>
        /// <param name="color">Color構造体の値。</param>
        /// <returns>true:カスタム色、false:カスタム色ではない。</returns>
        private bool IsCustomColor(Color color) {
            // Any value not equal to a currently allowed preset counts as custom. That includes
            // Color.Empty and preset colors excluded by the flags.
            foreach (ColorInfo info in m_Colors) {
                if (info.Color == color) {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region コントロールイベント

        /// <summary>
        /// ボタンが押された時の処理
        /// </summary>
        private void ButtonCustom_Click(object sender, EventArgs e) {
            using (TormetoColorDialog dialog = new TormetoColorDialog()) {
                // The palette is cloned so the dialog cannot modify the stored array directly.
                dialog.CustomColors = m_CustomColors.Clone() as int[];
                // The dialog opens on the current custom color, which is Color.Empty until one has
                // been chosen, and again after a preset is picked through the dialog.
                dialog.Color = m_Custom.Color;
                dialog.LocationTarget = ButtonCustom;
                if (dialog.ShowDialog(this) == DialogResult.OK) {
                    // If the chosen color is a preset, the custom color is reset and the matching
                    // preset is selected. That selection removes the custom entry through
                    // ComboColor_SelectedIndexChanged.
                    if (IsCustomColor(dialog.Color)) {
                        SetCustomColor(dialog.Color);
                        ComboColor.SelectedItem = m_Custom;
                    }
                    else {
                        m_Custom.Color = Color.Empty;
                        foreach (ColorInfo info in ComboColor.Items) {
                            if (info.Color == dialog.Color) {
                                ComboColor.SelectedItem = info;
                                break;
                            }
                        }
                    }
                }
                // Runs whether or not the dialog returned OK, so palette edits made in a cancelled
                // dialog are kept too.
                m_CustomColors = dialog.CustomColors.Clone() as int[];
            }
        }

        /// <summary>
        /// ドロップリストを描画する処理
        /// </summary>
        private void ComboColor_DrawItem(object sender, DrawItemEventArgs e) {
            // Drawing waits for the size unit because the text offset below uses BaseWidth.
            if (m_SizeUnit == null) {
                return;
            }
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0) {
                return;
            }
            // The background is painted before the index check so that an empty slot (index -1) is
            // still cleared.
            e.DrawBackground();
            if (e.Index < 0) {
                return;
            }
            ColorInfo info = ComboColor.Items[e.Index] as ColorInfo;
            // Square swatch 4 pixels from the left, with a side of item height minus 3. Example:
            // item height 16 gives a 13x13 rectangle at x = 4, one pixel below the item top.
            Rectangle rect = new Rectangle(4, e.Bounds.Y + 1, (e.Bounds.Height - 3), (e.Bounds.Height - 3));
            using (Pen pen = new Pen(Color.Black)) {
                e.Graphics.DrawRectangle(pen, rect);
            }
            // DrawRectangle outlines width + 1 pixels, so the fill is moved in by one pixel and
            // shrunk by one to leave the black border visible. Example: 13x13 at (4, y+1) becomes
            // 12x12 at (5, y+2).
            rect.Offset(1, 1);
            --rect.Width;
            --rect.Height;
            using (Brush brush = new SolidBrush(info.Color)) {
                e.Graphics.FillRectangle(brush, rect);
            }
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.NoWrap;
            // The text follows the item's fore color but turns gray when the control is disabled.
            Color color = e.ForeColor;
            if (!Enabled) {
                color = SystemColors.GrayText;
            }
            using (Brush brush2 = new SolidBrush(color)) {
                // Text starts half a BaseWidth to the right of the swatch and is vertically
                // centred without wrapping.
                RectangleF ef = new RectangleF((e.Bounds.X + rect.Right + (m_SizeUnit.BaseWidth / 2)), e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                e.Graphics.DrawString(info.Name, e.Font, brush2, ef, format);
            }
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// 項目の選択が変更された時の処理
        /// </summary>
        private void ComboColor_SelectedIndexChanged(object sender, EventArgs e) {
            // The custom entry stays in the list only while it is selected.
            // ObjectCollection.Remove does nothing when the entry is not in the list.
            if ((ComboColor.SelectedItem as ColorInfo) != m_Custom) {
                ComboColor.Items.Remove(m_Custom);
            }
        }

        #endregion

        #region イベントメソッド

        /// <summary>
        /// ハンドルが作られた時のイベント
        /// </summary>
        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            // The size unit is created here and nowhere else, which turns on layout and drawing.
            // The combo is refreshed so its items are drawn now that the drawing guard can pass.
            m_SizeUnit = new ControlSizeUnit(this);
            ComboColor.Refresh();
            UpdateLayout();
        }

        /// <summary>
        /// このコントロールが表示された時に発生するイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Lays out again once the control is loaded, since its bounds may have changed since
            // the handle was created.
            UpdateLayout();
        }

        /// <summary>
        /// フォントが変更された時に発生するイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFontChanged(EventArgs e) {
            base.OnFontChanged(e);
            // Recomputes layout after a font change.
            UpdateLayout();
        }

        /// <summary>
        /// コントロールのサイズが変更されたときに発生するイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            // Keeps child positions and the group box size in step with a changed size. With
            // AutoTextSize on, the size may be reset to the computed one.
            UpdateLayout();
        }

        #endregion

        #region ILableLIne

        /// <summary>
        /// TormetoLabelLine風に描画するかどうかを取得及び設定します
        /// </summary>
        [Category("PCA表示")]
        [Description("TormetoLabeledLine風に描画するかどうかを取得および設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool LabeledLineVisible {
            get {
                return m_LabeledLineVisible;
            }
            set {
                // Returns early when the value is unchanged, so padding, the top margin and the
                // layout are only touched on an actual change.
                if (m_LabeledLineVisible == value) {
                    return;
                }

                m_LabeledLineVisible = value;
                if (m_LabeledLineVisible) {
                    // Labeled-line style uses a fixed padding of 6 left and 8 top. Turning the
                    // style off restores the default padding.
                    this.Padding = new Padding(6, 8, 0, 0);
                }
                else {
                    SetDefaultPadding();
                }
                // The group box is switched to the same style so its frame matches the layout
                // computed below.
                this.GroupBox.LabeledLineVisible = value;
                // The top margin can only be applied once the size unit exists. Before the handle
                // is created, this step is skipped.
                if (m_SizeUnit != null) {
                    TormetoLabeledLine.SetTopMargin(this, m_SizeUnit.BaseHeight);
                }
                UpdateLayout();
            }
        }

        /// <summary>
        /// デフォルトのパディングに戻します
        /// </summary>
        private void SetDefaultPadding() {
            // Default padding is PaddingLength on the left, right and bottom, and half of it on
            // top.
            this.Padding = new Padding(ControlSizeUnit.PaddingLength, ControlSizeUnit.PaddingLength / 2, ControlSizeUnit.PaddingLength, ControlSizeUnit.PaddingLength);
        }

        /// <summary>
        /// 自動でTopマージン値を設定するかどうかを取得または設定します
        /// </summary>
        [Category("PCA配置")]
        [Description("自動でTopマージン値を設定するかどうかを取得または設定します。")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTopMargin {
            get {
                // Reports false whenever labeled-line style is off, whatever value is stored.
                if (this.LabeledLineVisible == false) {
                    return false;
                }
                return m_AutoTopMargin;
            }
            set {
                if (m_AutoTopMargin == value) {
                    return;
                }
                m_AutoTopMargin = value;
                // The stored flag changes even before the handle exists, but the margin is only
                // applied once the size unit is present.
                if (m_SizeUnit != null) {
                    TormetoLabeledLine.SetTopMargin(this, m_SizeUnit.BaseHeight);
                }
            }
        }

        #endregion


        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.GroupBox = new TORMETO.Controls.TormetoGroupBox();
            this.ButtonCustom = new TORMETO.Controls.TormetoButton();
            this.ComboColor = new TORMETO.Controls.TormetoComboBox();
            this.GroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // GroupBox
            // 
            this.GroupBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right;
            this.GroupBox.AutoTopMargin = false;
            this.GroupBox.Controls.Add(this.ButtonCustom);
            this.GroupBox.Controls.Add(this.ComboColor);
            this.GroupBox.Location = new System.Drawing.Point(0, 0);
            this.GroupBox.Name = "GroupBox";
            this.GroupBox.Size = new System.Drawing.Size(216, 44);
            this.GroupBox.TabIndex = 0;
            this.GroupBox.TabStop = false;
            this.GroupBox.Text = "罫線色の指定";
            // 
            // ButtonCustom
            // 
            this.ButtonCustom.Location = new System.Drawing.Point(135, 16);
            this.ButtonCustom.MaxTextLength = 13;
            this.ButtonCustom.Name = "ButtonCustom";
            this.ButtonCustom.Size = new System.Drawing.Size(78, 22);
            this.ButtonCustom.TabIndex = 2;
            this.ButtonCustom.Text = "カスタム...";
            this.ButtonCustom.UseVisualStyleBackColor = true;
            this.ButtonCustom.Click += new System.EventHandler(this.ButtonCustom_Click);
            // 
            // ComboColor
            // 
            this.ComboColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ComboColor.DropDownWidth = 120;
            this.ComboColor.FormattingEnabled = true;
            this.ComboColor.Location = new System.Drawing.Point(6, 18);
            this.ComboColor.Name = "ComboColor";
            this.ComboColor.Size = new System.Drawing.Size(120, 20);
            this.ComboColor.TabIndex = 1;
            this.ComboColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ComboColor_DrawItem);
            this.ComboColor.SelectedIndexChanged += new System.EventHandler(this.ComboColor_SelectedIndexChanged);
            // 
            // TormetoColorComboBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroupBox);
            this.Name = "TormetoColorComboBox";
            this.Size = new System.Drawing.Size(216, 44);
            this.GroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region ColorInfo

        /// <summary>
        /// カラー情報を管理するクラスです。
        /// </summary>
        private class ColorInfo {
            /// <summary>
            /// 色の名前
            /// </summary>
            private readonly string m_Name;

            /// <summary>
            /// 表示する色
            /// </summary>
            private Color m_Color;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="name">色の名前。</param>
            /// <param name="color">色。</param>
            public ColorInfo(string name, Color color) {
                m_Color = color;
                m_Name = name;
            }

            /// <summary>
            /// 色の名前を取得します。
            /// </summary>
            public string Name {
                get {
                    return m_Name;
                }
            }

            /// <summary>
            /// 色を取得、設定します。
            /// </summary>
            public Color Color {
                get {
                    return m_Color;
                }
                // The setter exists so that m_Custom can be recolored in place while staying the
                // same combo item.
                set {
                    m_Color = value;
                }
            }
        }

        #endregion
    }
}
