/*
 * Owner-drawn push button that sizes itself from a ControlSizeUnit and paints its own background,
 * icon and text. The size unit is created once the window handle exists. From then on, changes to
 * AutoTextSize, MaxTextLength, ShrinkCommonHeight, the font or the size all pass through
 * UpdateLayout, which takes the height from the unit and the width from MaxTextLength while
 * AutoTextSize is on. Mouse and focus handlers keep IsMouseDown and IsMouseEnter current, and the
 * paint path reads them to choose the pressed, hot or normal look. Arrow keys move focus unless
 * the button sits in a TormetoTable, and a button with the help caption asks its ClientBase form
 * to show help.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using TORMETO.BaseFramework;
using ContentAlignment = System.Drawing.ContentAlignment;

namespace TORMETO.Controls
{
    /// <summary>
    /// システム／通常ボタンコントロール
    /// </summary>
    [ToolboxBitmap(typeof(Button))]
    public class TormetoButton : Button
    {
        /// <summary>コンポーネントのコンテナ</summary>
        private System.ComponentModel.Container components;

        /// <summary>フレームサイズ</summary>
        private const int m_FrameLength = 4;

        /// <summary>コントロールのサイズ情報</summary>
        private ControlSizeUnit m_SizeUnit;

        /// <summary>コントロールのサイズを自動的に調整するかどうか</summary>
        private bool m_AutoTextSize = true;
        /// <summary>最大文字数</summary>
        private int m_TextLength = 12;
        /// <summary>ボタンの高さをその他のコンロトールに合わせるかどうか</summary>
        private bool m_ShrinkCommonHeight = false;

        /// <summary>コントロールのサイズを自動的に調整する</summary>
        /// <value>
        /// true: サイズを自動的に調整する。<br/>
        /// false: 標準のフォントサイズで表示する
        /// </value>
        [Category("PCA配置")]
        [Description("このコントロールのサイズを自動的に調整するかどうか")]
        [DefaultValue(typeof(bool), "true")]
        public bool AutoTextSize
        {
            get { return m_AutoTextSize; }
            set
            {
                // Assigning the current value again does nothing, so no relayout happens.
                if (m_AutoTextSize != value)
                {
                    m_AutoTextSize = value;
                    // Before the handle exists this relayout is skipped; OnHandleCreated applies
                    // the value later.
                    UpdateLayout();
                }
            }
        }

        /// <summary>最大文字数を設定する。</summary>
        /// <value>
        /// 設定可能な最大文字数の設定 <para/>
        /// (値の範囲  : 0 - 32)
        /// </value>
        /// <exception cref="System.ArgumentException">引数に設定しているプロパティ値の範囲外の値を設定した</exception>
        [Category("PCA動作")]
        [Description("表示可能なテキスト文字数（半角ベース）")]
        [DefaultValue(typeof(int), "12")]
        public int MaxTextLength
        {
            get { return m_TextLength; }
            set
            {
                // Values outside 0 to 32 throw before anything changes, so the previous length
                // stays in effect; for example, 32 is accepted and 33 throws.
                if (value < 0 || 32 < value)
                {
                    throw new TormetoArgumentException();
                }

                if (m_TextLength != value)
                {
                    m_TextLength = value;
                    // The new length feeds ControlSizeUnit.GetControlWidth in UpdateLayout, so the
                    // width changes at once while AutoTextSize is on.
                    UpdateLayout();
                }
            }
        }

        /// <summary>ボタンの高さをその他のコンロトールに合わせるかどうか</summary>
        /// <value>
        /// true  : ボタンの高さをその他のコンロトールに合わせる。<br/>
        /// false : ボタンの高さをその他のコンロトールに合わせない。
        /// </value>
        [Category("PCA配置")]
        [Description("ボタンの高さをその他のコントロールに合わせるかどうか")]
        [DefaultValue(typeof(bool), "false")]
        public bool ShrinkCommonHeight
        {
            get { return m_ShrinkCommonHeight; }
            set
            {
                if (m_ShrinkCommonHeight != value)
                {
                    m_ShrinkCommonHeight = value;
                    // Selects between the unit's ControlHeight and ButtonHeight on this and every
                    // later layout.
                    UpdateLayout();
                }
            }
        }

        /// <summary>マウスがクリック状態かどうか</summary>
        /// <value>
        /// true  : クリック状態である。<br/>
        /// false : クリック状態でない。
        /// </value>
        protected bool IsMouseDown { get; private set; }
        /// <summary>マウスがコントロール内部に位置しているかどうか</summary>
        /// <value>
        /// true  : 現在位置がコントロール内部である。<br/>
        /// false : 現在位置がコントロール外部である。
        /// </value>
        protected bool IsMouseEnter { get; private set; }
        /// <summary>ボタンの余白を取得する</summary>
        protected int FrameLength
        {
            // Used as the inset of the content area in GetBaseRect, and added back to the width
            // and height in GetIconRect.
            get { return m_FrameLength; }
        }

        /// <summary>
        /// システム／通常ボタンーコントロールのインスタンスを新規に作成する
        /// </summary>
        public TormetoButton()
        {
            // コンポーネントを初期化する
            this.InitializeComponent();

            // マージンを解除する
            this.Margin = new Padding(0,0,0,0);

            // 描画設定
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>
        /// コントロールを消去します。
        /// </summary>
        /// <param name="disposing">
        /// true  : アンマネージリソースとマネージリソースを消去する。<br/>
        /// false : マネージリソースのみ消去する。
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Only the component container is released here, and only on an explicit Dispose, not
            // from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // 基底クラスの実装を呼ぶ
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナサポートに必要なメソッドです。 
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #region プロパティー
        /// <summary>外部余白の取得、設定を行う。(隠蔽)</summary>
        /// <value>コントロールの外部余白</value>
        [DefaultValue(typeof(System.Windows.Forms.Padding), "0,0,0,0")]
        public new Padding Margin
        {
            // Passes straight through to the base Margin. Its DefaultValue of zero matches what
            // the constructor sets, so the designer treats zero margins as the default.
            get { return base.Margin; }
            set { base.Margin = value; }
        }
        #endregion

        /// <summary>幅、高さを調整する。</summary>
        private void UpdateLayout()
        {
            // m_SizeUnit stays null until OnHandleCreated, so font, size and property changes
            // before then leave the bounds alone.
            if (m_SizeUnit == null)
            {
                //初期化前には処理しない
                return;
            }
            // A unit whose base height and base width are both zero is treated as unmeasured and
            // skipped.
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                // コントロールのサイズを取得できていなければ処理しない
                return;
            }
            if (!AutoTextSize)
            {
                // 自動調整がオフであれば処理しない
                return;
            }

            // Assigning Bounds raises OnSizeChanged, which calls back into UpdateLayout. That
            // second pass computes the same height and width from the same unit and properties, so
            // the size settles after one round.
            Rectangle bounds = this.Bounds;
            // 高さを更新する
            if (ShrinkCommonHeight)
            {
                // True takes the height shared with other controls; false takes the
                // button-specific height.
                bounds.Height = m_SizeUnit.ControlHeight;
            }
            else
            {
                bounds.Height = m_SizeUnit.ButtonHeight;
            }
            // 幅を更新する
            bounds.Width = m_SizeUnit.GetControlWidth(MaxTextLength);

            // 新しく算出したサイズを設定する
            this.Bounds = bounds;
        }

        /// <summary>全てのキー入力をハンドルする。</summary> 
        /// <param name="keyData">入力されたキー</param>
        /// <returns>キーを処理した場合はtrueを返す。<br/>
        /// </returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // keyData combines a key code with modifier flags. Splitting them lets Shift+Enter
            // count as Enter in the table check below.
            Keys keyCode = keyData & Keys.KeyCode;
            Keys modifiers = keyData & Keys.Modifiers;

            // テーブル上のボタン？
            if (this.Parent is TormetoTable)
            {
                // テーブル対応のボタンが押された？
                TormetoTable parent = (TormetoTable) this.Parent;
                // Counts Enter alone or Shift+Enter; Ctrl+Enter and Alt+Enter fall through to the
                // base handling.
                bool pressed = keyCode == Keys.Return && (modifiers == Keys.None || modifiers == Keys.Shift);
                // Clicks only when the parent table's ButtonCellClickOnReturn is set. Returning
                // true stops further processing of the key.
                if (parent.ButtonCellClickOnReturn && pressed)
                {
                    // ボタンのClickイベントを発生させる
                    this.PerformClick();
                    return true;
                }
                else
                {
                    // 親コントロールのPcaTableへ処理を委譲する。
                    return base.ProcessDialogKey(keyData);
                }
            }
            else
            {
                // The switch tests the whole keyData, so only unmodified arrows match;
                // Shift+Right, for example, reaches the base implementation.
                switch (keyData)
                {
                    // TabIndexを上げる
                    case Keys.Right:
                    case Keys.Down:
                        // ControlTool.SelectNextControl is called with true for Right and Down and
                        // false for Left and Up. Returning true consumes the arrow so the base
                        // handling never sees it.
                        ControlTool.SelectNextControl(this, true);
                        return true;
                    // TabIndexを下げる
                    case Keys.Left:
                    case Keys.Up:
                        ControlTool.SelectNextControl(this, false);
                        return true;
                }
                return base.ProcessDialogKey(keyData);
            }
        }

        /// <summary>ハンドル作成時に実行する。</summary>
        /// <param name="e">ハンドルの作成時に送信されるイベントデータを格納しているEventArgsオブジェクト</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // 基底クラスの実装を呼ぶ
            base.OnHandleCreated(e);

            // コントロールのサイズを確定する。
            m_SizeUnit = new ControlSizeUnit(this);
            // The unit is created here, after the handle exists, and replaced whenever the handle
            // is recreated. UpdateLayout then applies property values set earlier, whose own
            // relayout calls were skipped.
            UpdateLayout();
        }

        /// <summary>Clickイベント発生時の処理</summary>
        /// <param name="e">ハンドラに渡されたデータ</param>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // The check is an exact text comparison. A help button with any other caption, or one
            // whose form is not a ClientBase, only raises the normal Click, which base.OnClick has
            // already delivered to handlers.
            if (this.Text == "ヘルプ(F1)")
            {
                ClientBase clientBase = this.FindForm() as ClientBase;
                if (clientBase != null)
                {
                    clientBase.PerformHelp();
                }
            }
        }

        /// <summary>親コントロールのフォント情報が変更されたときに実行する。</summary>
        /// <param name="e">フォントの変更時に送信されるイベントデータを格納しているEventArgs オブジェクト</param>
        protected override void OnParentFontChanged(EventArgs e)
        {
            base.OnParentFontChanged(e);
            // Copies the parent's font only when it differs, so a parent font change always
            // carries over to this button even if its own Font was set separately.
            if (!(this.Font == this.Parent.Font))
            {
                this.Font = this.Parent.Font;
            }
        }

        /// <summary>フォント情報が変更されたときに実行する。</summary>
        /// <param name="e">フォントの変更時に送信されるイベントデータを格納したEventArgsオブジェクト</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // A new font can change the measured size, so layout is reapplied. When AutoTextSize
            // is off the size stays as it is and only a repaint is requested.
            UpdateLayout();

            // 標準のサイズで表示する場合
            if (!AutoTextSize)
            {
                // 再描画する
                this.Invalidate();
            }
        }

        /// <summary>サイズが変更されたときに実行する。</summary>
        /// <param name="e">サイズの変更時に発生したイベントデータを格納しているEventArgs</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Every resize is routed back through UpdateLayout. While AutoTextSize is on and the
            // unit is measured, a manual width or height is replaced by the computed size.
            UpdateLayout();
        }

        /// <summary>
        /// 再描画時に実行する。
        /// </summary>
        /// <param name="pevent">再描画時に発生したイベントデータを格納しているPaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            // 基底クラスの実装を呼ぶ
            base.OnPaint(pevent);

            // 画像コントロール
            if (this.Text.Length == 0)
            {
                // With empty text only base.OnPaint draws, so an image-only button keeps the
                // standard Button rendering.
                return;
            }
    
            // 背景を描画する
            DrawBackground(pevent.Graphics);

            // アイコン、テキストを描画する
            this.DrawIconAndText(pevent.Graphics, GetBaseRect());
        }

        /// <summary>コントロールの背景を描画する</summary>
        /// <param name="graphics">グラフィックス</param>
        protected virtual void DrawBackground(Graphics graphics)
        {
            // Uses the themed renderer when the application renders with visual styles, and
            // classic 3D drawing otherwise.
            if (Application.RenderWithVisualStyles)
            {
                this.DrawBackground_WithVisualStyles(graphics);
            }
            else
            {
                DrawBackground_WithoutVisualStyles(graphics);
            }
        }

        /// <summary>コントロールの背景（スタイル適用版）を描画する</summary>
        /// <param name="graphics">グラフィックス</param>
        protected virtual void DrawBackground_WithVisualStyles(Graphics graphics)
        {
            Rectangle clientRect = new Rectangle(0, 0, this.Width, this.Height);
            // Later checks overwrite earlier ones, so Disabled wins over Pressed, and Pressed wins
            // over Hot. Default is used only when none of these applied and the button is focused
            // or is the form's default button.
            PushButtonState state = PushButtonState.Normal;

            // マウスがコントロール内部にある場合
            if (IsMouseEnter)
            {
                state = PushButtonState.Hot;
            }
            // マウスがクリックされている場合
            if (IsMouseDown)
            {
                state = PushButtonState.Pressed;
            }
            // 無効化されている場合
            if (!this.Enabled)
            {
                state = PushButtonState.Disabled;
            }
            // フォーカスがある場合
            if (state == PushButtonState.Normal)
            {
                if (this.Focused || this.IsDefault)
                {
                    state = PushButtonState.Default;
                }
            }
            // The parent's background is painted first, so transparent corners of the themed
            // button show the parent rather than stale pixels.
            ButtonRenderer.DrawParentBackground(graphics, clientRect, this);
            ButtonRenderer.DrawButton(graphics, clientRect, this.Focused, state);
        }

        /// <summary>コントロールの背景（スタイル非適用版）を描画する</summary>
        /// <param name="graphics">グラフィックス</param>
        protected virtual void DrawBackground_WithoutVisualStyles(Graphics graphics)
        {
            Rectangle clientRect = new Rectangle(0, 0, this.Width, this.Height);
            // 状態フラグ
            ButtonState state = ButtonState.Normal;

            // マウスクリック中
            if (IsMouseDown)
            {
                // Classic drawing has no hot state, and Inactive for a disabled button overrides
                // Pushed.
                state = ButtonState.Pushed;
            }

            // 無効
            if (!this.Enabled)
            {
                state = ButtonState.Inactive;
            }

            // ボタンを描画する。
            ControlPaint.DrawButton(graphics, clientRect, state);

            // フォーカスを得ている
            if (this.Focused)
            {
                // Shrinks each side by the 3D border size plus one pixel, so the focus rectangle
                // sits inside the border. With a 2x2 border on an 80x24 button, the result is a
                // 74x18 rectangle at (3,3).
                clientRect.Inflate(
                    -(SystemInformation.Border3DSize.Width + 1),
                    -(SystemInformation.Border3DSize.Height + 1));
                ControlPaint.DrawFocusRectangle(graphics, clientRect);
            }
        }

        /// <summary>
        /// コントロールの再描画時に、コントロールのアイコン、テキストを描画する。
        /// </summary>
        /// <param name="graphics">グラフィックス</param>
        /// <param name="baseRect">基点となるフレームを格納している情報</param>
        protected void DrawIconAndText(Graphics graphics, Rectangle baseRect)
        {
            // アイコンの表示位置を知る
            Rectangle iconRect = GetIconRect(baseRect);
            // アイコンの位置からテキストの表示位置を知る
            Rectangle textRect = GetTextRect(baseRect, iconRect);

            // フォント情報
            StringFormat textAlignment = CreateTextAlignment();
            // NoWrap and NoClip keep the caption on one line and let it draw past the text
            // rectangle rather than being cut or trimmed.
            textAlignment.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
            textAlignment.Trimming = StringTrimming.None;
            // The caption is always drawn in MS UI Gothic, whatever family Font names. Only size,
            // style, unit, character set and the vertical flag come from Font, and the font is
            // disposed after drawing.
            using (Font font = new System.Drawing.Font("MS UI Gothic", this.Font.Size, this.Font.Style, this.Font.Unit, this.Font.GdiCharSet, this.Font.GdiVerticalFont))
            {
                // 背景表示
                if (!this.UseVisualStyleBackColor)
                {
                    // 背景領域を作成する
                    using (Brush backColor = new SolidBrush(this.BackColor))
                    {
                        // With UseVisualStyleBackColor off, BackColor fills only the inset base
                        // rectangle, leaving the frame drawn by DrawBackground visible around it.
                        graphics.FillRectangle(backColor, baseRect);
                    }
                }

                // 無効になっている
                if (!this.Enabled)
                {
                    // 画像
                    if (this.Image != null)
                    {
                        // 無効状態用に画像描画を行う
                        ControlPaint.DrawImageDisabled(graphics, this.Image, iconRect.X, iconRect.Y, this.BackColor);
                    }

                    // 文字
                    using (Brush textColor = new SolidBrush(SystemColors.ControlDark))
                    {
                        // A disabled button draws a grayed copy of the image and uses the system
                        // dark control colour for its text instead of ForeColor.
                        graphics.DrawString(this.Text, font, textColor, textRect, textAlignment);
                    }
                }
                else
                {
                    // 画像を表示する
                    if (this.Image != null)
                    {
                        // iconRect carries the image's own width and height, so the image is drawn
                        // unscaled at its computed position.
                        graphics.DrawImage(this.Image, iconRect);
                    }

                    // 文字
                    using (Brush textColor = new SolidBrush(this.ForeColor))
                    {
                        graphics.DrawString(this.Text, font, textColor, textRect, textAlignment);
                    }
                }
            }
        }

        /// <summary>
        /// 基点になるフレームを取得する。
        /// </summary>
        /// <returns>フレームの矩形情報</returns>
        protected virtual Rectangle GetBaseRect()
        {
            // コントロールのサイズを取得する
            Rectangle baseRect = this.ClientRectangle;
            // サイズを縮める
            baseRect.Inflate(-FrameLength,-FrameLength);

            // スタイルを使っていない場合に表示範囲を調整する
            if (!Application.RenderWithVisualStyles && IsMouseDown && IsMouseEnter)
            {
                // 少しずれる
                baseRect.Offset(1, 1);
            }
            // Without visual styles, a press held inside the button shifts the content one pixel
            // right and down. With visual styles no offset is applied.
            return baseRect;
        }

        /// <summary>
        /// アイコンの位置を取得する。
        /// </summary>
        /// <param name="rc">矩形情報</param>
        /// <returns>アイコンの位置を取得する</returns>
        protected Rectangle GetIconRect(Rectangle rc)
        {
            // 画像が指定されていない
            if (this.Image == null)
            {
                // 指定された矩形情報をそのまま返す
                return rc;
            }

            // 矩形情報を解体する
            int x = rc.Left;
            int y = rc.Top;
            // width and height add the frame inset back, so positions are computed over a larger
            // area than the base rectangle. On an 80x24 button the base is 72x16 at (4,4), and
            // width and height become 76 and 20.
            int width = rc.Width + FrameLength;
            int height = rc.Height + FrameLength;

            // 画像サイズを取得する
            int iconWidth = this.Image.Width;
            int iconHeight = this.Image.Height;

            // アイコン配置指定値
            ContentAlignment iconAlign = this.ImageAlign;
            switch (iconAlign)
            {
                // 左揃え
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    // All left alignments place the icon one pixel right of the base rectangle's
                    // left edge. Top rows keep the base top, middle rows centre on the control's
                    // full Height, and bottom rows end the icon at height. With an 80x24 button
                    // and a 16x16 image, MiddleLeft gives (5, 12-8=4) and BottomLeft gives y
                    // 20-16=4.
                    switch (iconAlign)
                    {
                        // 左上
                        case ContentAlignment.TopLeft:
                            x += 1;
                            break;
                        // 左中
                        case ContentAlignment.MiddleLeft:
                            x += 1;
                            break;
                        // 左下
                        case ContentAlignment.BottomLeft:
                            x += 1;
                            break;
                    }
                    switch (iconAlign)
                    {
                        // Y座標を調整する
                        case ContentAlignment.TopLeft:
                            break;
                        // Y座標を調整する
                        case ContentAlignment.MiddleLeft:
                            y = (Height / 2) - (iconHeight / 2);
                            break;
                        // Y座標を調整する
                        case ContentAlignment.BottomLeft:
                            y = height - iconHeight;
                            break;
                    }
                    break;

                // 中揃え
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    switch (iconAlign)
                    {
                        // 上中揃え
                        case ContentAlignment.TopCenter:
                            // Centre alignments compute x from 0 rather than from the base
                            // rectangle's left, using integer halves. With width 76 and a 16-pixel
                            // image, x is 38-8=30.
                            x = width / 2 - iconWidth / 2;
                            break;
                        // 中揃え
                        case ContentAlignment.MiddleCenter:
                            x = width / 2 - iconWidth / 2;
                            break;
                        // 下中揃え
                        case ContentAlignment.BottomCenter:
                            x = width / 2 - iconWidth / 2;
                            break;
                    }
                    switch (iconAlign)
                    {
                        // 上中揃え
                        case ContentAlignment.TopCenter:
                            break;
                        // 中揃え
                        case ContentAlignment.MiddleCenter:
                            y = (Height / 2) - (iconHeight / 2);
                            break;
                        // 下中揃え
                        case ContentAlignment.BottomCenter:
                            y = height - iconHeight;
                            break;
                    }
                    break;

                // 右揃え
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    switch (iconAlign)
                    {
                        // 右揃え
                        case ContentAlignment.TopRight:
                            // Right alignments put the icon's right edge one pixel inside width.
                            // With width 76 and a 16-pixel image, x is 76-16-1=59.
                            x = width - iconWidth - 1;
                            break;
                        // 右揃え
                        case ContentAlignment.MiddleRight:
                            x = width - iconWidth - 1;
                            break;
                        // 右揃え
                        case ContentAlignment.BottomRight:
                           x = width - iconWidth - 1;
                            break;
                    }
                    switch (iconAlign)
                    {
                        // 右揃え
                        case ContentAlignment.TopRight:
                            break;
                        // 右揃え
                        case ContentAlignment.MiddleRight:
                            y = (Height / 2) - (iconHeight / 2);
                            break;
                        // 右揃え
                        case ContentAlignment.BottomRight:
                            y = height - iconHeight;
                            break;
                    }
                    break;
            }

            //  格納している矩形を返す
            return new Rectangle(x, y, iconWidth, iconHeight);
        }

        /// <summary>
        /// コントロールのテキストの描画範囲を取得する。
        /// </summary>
        /// <param name="rcText">コントロールのテキストを描画する領域</param>
        /// <param name="rcIcon">コントロールのアイコン情報を格納する</param>
        /// <returns>テキストエリアの矩形</returns>
        protected Rectangle GetTextRect(Rectangle rcText, Rectangle rcIcon)
        {
            // For the three middle text alignments, the text moves down by Font.Size / 9 truncated
            // to an integer. Fonts below 9pt get no shift, 9pt to 17pt get 1 pixel, and 18pt gets
            // 2.
            switch (this.TextAlign)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    // モリサワフォント＋フォントの大きさから、テキストのズレ幅を調整する。
                    int value = (int)(this.Font.Size / 9);
                    // Y座標のズレを調整する
                    rcText.Offset(0, value);
                    break;
            }

            // アイコン
            if (this.Image == null)
            {
                return rcText;
            }

            // right and bottom end up as the width and height of the returned rectangle, not as
            // edge coordinates.
            int left = rcText.X;
            int right = rcText.Width;
            int top = rcText.Y;
            int bottom = rcText.Height;

            ContentAlignment alignment = this.ImageAlign;
            switch (alignment)
            {
                // 上・下中揃え
                case ContentAlignment.TopCenter:
                    // TopCenter starts the text 4 pixels below the icon and keeps the original
                    // bottom edge. An icon at y 4 with height 16 gives top 24.
                    top = rcIcon.Y + rcIcon.Height + 4;
                    bottom = rcText.Bottom - top;
                    break;
                // 中・下中揃え
                case ContentAlignment.BottomCenter:
                    // BottomCenter keeps the top edge and ends the text 4 pixels above the icon's
                    // top.
                    bottom = (rcIcon.Y - 4) - top;
                    break;
                // 左・中・下左揃え
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomLeft:
                    // Left alignments and MiddleCenter start the text 4 pixels right of the icon,
                    // with width rcText.Width - left + 4. With a base at x 4, width 72, and an
                    // icon at x 5, width 16, left is 25 and width is 51.
                    left = (rcIcon.X + rcIcon.Width) + 4;
                    right = rcText.Width - left + 4;
                    break;
                // 上・中・下右揃え
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    // Right alignments keep the left edge and narrow the width by the icon width
                    // plus 4; for example, 72-16-4=52.
                    right = rcText.Width - rcIcon.Width - 4;
                    break;
            }
            return new Rectangle(left, top, right, bottom);
        }

        /// <summary>
        /// コントロールのテキストの配置情報を作成する。
        /// </summary>
        /// <returns>テキストエリアの配置情報</returns>
        protected StringFormat CreateTextAlignment()
        {
            StringFormat textAlignment = new StringFormat();
            // With UseMnemonic on, an ampersand in the text underlines the following character
            // instead of being drawn.
            if (this.UseMnemonic)
            {
                // アクセスキーをサポートする
                textAlignment.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
            }

            // Maps each of the nine ContentAlignment values to Alignment and LineAlignment: left
            // and top become Near, centre and middle become Center, and right and bottom become
            // Far.
            switch (this.TextAlign)
            {
                // 中揃え
                case ContentAlignment.MiddleCenter:
                    textAlignment.Alignment = StringAlignment.Center;
                    textAlignment.LineAlignment = StringAlignment.Center;
                    break;
                // 上中揃え
                case ContentAlignment.TopCenter:
                    textAlignment.Alignment = StringAlignment.Center;
                    textAlignment.LineAlignment = StringAlignment.Near;
                    break;
                // 左中揃え
                case ContentAlignment.MiddleLeft:
                    textAlignment.Alignment = StringAlignment.Near;
                    textAlignment.LineAlignment = StringAlignment.Center;
                    break;
                // 左上揃え
                case ContentAlignment.TopLeft:
                    textAlignment.Alignment = StringAlignment.Near;
                    textAlignment.LineAlignment = StringAlignment.Near;
                    break;
                // 左下揃え
                case ContentAlignment.BottomLeft:
                    textAlignment.Alignment = StringAlignment.Near;
                    textAlignment.LineAlignment = StringAlignment.Far;
                    break;

                // 下中揃え
                case ContentAlignment.BottomCenter:
                    textAlignment.Alignment = StringAlignment.Center;
                    textAlignment.LineAlignment = StringAlignment.Far;
                    break;

                // 右中揃え
                case ContentAlignment.MiddleRight:
                    textAlignment.Alignment = StringAlignment.Far;
                    textAlignment.LineAlignment = StringAlignment.Center;
                    break;
                // 右上揃え
                case ContentAlignment.TopRight:
                    textAlignment.Alignment = StringAlignment.Far;
                    textAlignment.LineAlignment = StringAlignment.Near;
                    break;
                // 右下揃え
                case ContentAlignment.BottomRight:
                    textAlignment.Alignment = StringAlignment.Far;
                    textAlignment.LineAlignment = StringAlignment.Far;
                    break;
            }
            return textAlignment;
        }

        /// <summary>
        /// マウスボタン押下時に実行する。
        /// </summary>
        /// <param name="mevent">イベントを格納したオブジェクト</param>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // Read by both background painters and by GetBaseRect to draw the pressed look.
            IsMouseDown = true;

            // 基底クラスの実装を呼ぶ
            base.OnMouseDown(mevent);
        }

        /// <summary>
        /// マウスボタン押下エンド時に実行する。
        /// </summary>
        /// <param name="mevent">イベントを格納したオブジェクト</param>
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            IsMouseDown = false;
        
            // 基底クラスの実装を呼ぶ
            base.OnMouseUp(mevent);
        }

        /// <summary>
        /// マウスを（コントロール内部に）進入させた際に実行する。
        /// </summary>
        /// <param name="eventargs">イベントを格納したオブジェクト</param>
        protected override void OnMouseEnter(EventArgs eventargs)
        {
            // 基底クラスに処理を委譲する
            base.OnMouseEnter(eventargs);

            IsMouseEnter = true;
        }

        /// <summary>
        /// マウスを（コントロール内部から）離脱した際に実行する。
        /// </summary>
        /// <param name="eventargs">イベントを格納したオブジェクト</param>
        protected override void OnMouseLeave(EventArgs eventargs)
        {
            // 基底クラスに処理を委譲する
            base.OnMouseLeave(eventargs);
            IsMouseEnter = false;
            // Leaving the control also clears the pressed flag, so dragging out of the button
            // drops the pressed look even while the mouse button is held.
            IsMouseDown = false;
        }

        /// <summary>
        /// マウス移動時に実行する。
        /// </summary>
        /// <param name="mevent">イベントを格納したオブジェクト</param>
        protected override void OnMouseMove(MouseEventArgs mevent)
        {
            // 基底クラスに処理を委譲する
            base.OnMouseMove(mevent);

            // ボタンがマウスで押されたかどうか
            bool isMouseDown = (((int)mevent.Button) & ((int)MouseButtons.Left)) == ((int)MouseButtons.Left);
            if (isMouseDown)
            {
                // While the left button is held, moving outside the client area clears the pressed
                // flag and moving back in sets it again, so the pressed look follows the pointer.
                this.IsMouseDown = this.ClientRectangle.Contains(mevent.Location);
            }
        }

        /// <summary>
        /// フォーカスが移動した時に実行する。
        /// </summary>
        /// <param name="e">イベントを格納したオブジェクト</param>
        protected override void OnLeave(EventArgs e)
        {
            // Losing focus clears the pressed flag, so a press interrupted by a focus change does
            // not leave the button drawn pushed.
            IsMouseDown = false;

            // 基底クラスに処理を委譲する
            base.OnLeave(e);
        }


        /// <summary>マウス左ボタン押下のメッセージをコントロールに送信する。</summary>
        /// <param name="clickPos">クリック位置</param>
        internal void PerformActionOnClick(Point clickPos)
        {
            // WM_LBUTTONDOWN
            TORMETO.BaseFramework.PInvoke.Win32Native.SendMessage(this.Handle, 0x0201u, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
