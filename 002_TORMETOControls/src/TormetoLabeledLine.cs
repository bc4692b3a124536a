/*
 * Draws a section caption: the control's text at the top left, with a horizontal rule that starts
 * just after the text and runs to the right edge at about the text's mid-height. The static
 * RenderLabeledLine does all the painting and accepts any Control, so other controls can reuse it;
 * SetTopMargin likewise serves any Control that implements IAutoTopMargin. A ControlSizeUnit is
 * created only once the window handle exists. Until then, AutoTopMargin changes and layout
 * requests only record state. After that, the margin comes from the unit's BaseHeight, and the
 * height is pinned to its ControlHeight whenever the font or size changes.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.VisualStyles;

using TORMETO.BaseFramework;


namespace TORMETO.Controls
{
    /// <summary>
    /// ラベルの底に水平線を付加したものを描画するコントロール
    /// PCAシステム標準となります。
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.LinkLabel))]
	public class TormetoLabeledLine : Label, IAutoTopMargin
    {
        #region インスタンス変数
        /// <summary>
        /// Created in OnHandleCreated and null before that; UpdateLayout and the AutoTopMargin
        /// setter test for null to skip size work until then.
        /// </summary>
        ControlSizeUnit m_SizeUnit;
        /// <summary>
        /// Passed to RenderLabeledLine as lineStyle: true draws the rule with the group-box or 3D
        /// border look, false draws a flat ButtonShadow line.
        /// </summary>
        bool m_LineStyle = true;
        /// <summary>
        /// When true, SetTopMargin gives the control a top margin derived from BaseHeight; when
        /// false, it resets the whole margin to zero.
        /// </summary>
        bool m_AutoTopMargin = true;
        #endregion

        #region 公開プロパティ
        /// <summary>
        /// TormetoLabeledLineの新しいインスタンスを初期化します。
        /// </summary>
        public TormetoLabeledLine()
        {
            // RenderLabeledLine never reads ForeColor; it chooses the theme color, black or a
            // disabled color. This value only matters to code that reads the property.
            this.ForeColor = Color.Blue;
            this.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // Matches the DefaultValue declared on the hidden Margin property, so the designer
            // treats a zero margin as the default.
            this.Margin = new System.Windows.Forms.Padding(0);
        }
        
        /// <summary>
        /// 表示文字
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// ３Ｄ表示するかどうかを取得または設定します。
        /// </summary>
        [DefaultValue(true)]
        [Category("PCA表示")]
        [Description("３Ｄ表示するかどうかを設定します。")]
        public bool LineStyle
        {
            get { return m_LineStyle; }
            set
            {
                // Invalidate is called only on a real change, so assigning the same value causes
                // no repaint.
                if (m_LineStyle != value)
                {
                    m_LineStyle = value;
                    this.Invalidate();
                }
            }
        }


        /// <summary>
        /// コントロールの外側の余白を取得または設定します。
        /// </summary>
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

        /// <summary>
        /// 自動でTopマージン値を設定するかどうかを取得または設定します。
        /// </summary>
        [DefaultValue(true)]
        [Category("PCA配置")]
        [Description("自動でTopマージン値を設定するかどうかを取得または設定します。")]
        public bool AutoTopMargin
        {
            get
            {
                return m_AutoTopMargin;
            }
            set
            {
                if (m_AutoTopMargin == value)
                {
                    return;
                }
                else
                {
                    m_AutoTopMargin = value;
                }

                // Before the handle exists there is no size unit, and OnHandleCreated applies the
                // flag later. Here SetTopMargin runs for both values, so switching the flag off
                // resets Margin to zero.
                if (m_SizeUnit != null)
                {
                    SetTopMargin(this, m_SizeUnit.BaseHeight);
                }
            }
        }
        #endregion

        #region イベント処理
        /// <summary>
        /// コントロールが最初に作成されたときに発生します。
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Turned off after creation so the Label base does not size the control to fit its
            // text; the height comes from UpdateLayout instead.
            this.AutoSize = false;
        }

        /// <summary>
        /// OnHandleCreated
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // The unit is built from this control once the handle exists. The margin and height
            // that depend on it are applied immediately after, in that order.
            this.m_SizeUnit = new TORMETO.BaseFramework.ControlSizeUnit(this);
            if (m_AutoTopMargin)
            {
                SetTopMargin(this, m_SizeUnit.BaseHeight);
            }
            this.UpdateLayout();
        }

        /// <summary>
        /// フォントが変更されたときに発生します。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            this.UpdateLayout();
        }

        /// <summary>
        /// OnSizeChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            this.UpdateLayout();
        }

        /// <summary>
        /// レイアウトを更新します。
        /// </summary>
        private void UpdateLayout()
        {
            if (m_SizeUnit == null)
            {
                return;
            }

            // 下記のパターンは、Page構築前に呼ばれることがあるため
            if (m_SizeUnit.BaseHeight == 0 && m_SizeUnit.BaseWidth == 0)
            {
                // BaseHeightとBaseWidthの値が設定されていない場合は、デザイン/コンパイル前なので
                return;
            }

            // Only the height is forced; the width stays as the layout or designer set it. Setting
            // Height raises OnSizeChanged, which calls back here with the same value, so the loop
            // ends.
            this.Height = m_SizeUnit.ControlHeight;
        }

        /// <summary>
        /// コントロールを描画するか、再描画する必要があることをオペレーティングシステムに通知しなおすときに発生します。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Visualスタイルの処理
            RenderLabeledLine(Application.RenderWithVisualStyles, e.Graphics, this, m_LineStyle);
        }
        #endregion

        #region プライベート メソッド

        #endregion

        #region 静的メソッド
        /// <summary>
        /// ラベルの底に水平線を付加するものを描画します。
        /// </summary>
        /// <remarks>PCAシステムで利用する共通レンダリング処理です。（他コントロールからも利用可能）</remarks>
        /// <param name="visualStyles">ビジュアルスタイルを使用するかどうか</param>
        /// <param name="g">Graphics</param>
        /// <param name="control">下線を付加するコントロール</param>
        /// <param name="lineStyle">3D線を表示するかどうか</param>
        internal static void RenderLabeledLine(bool visualStyles, Graphics g, Control control, bool lineStyle)
        {
            // The measured text size decides where the rule starts (after textWidth) and where it
            // sits vertically (half of textHeight below fontTop).
            Size sizeGap = TextRenderer.MeasureText(control.Text, control.Font);

            int textWidth = sizeGap.Width;
            int textHeight = sizeGap.Height;

            int textLeft = 0;
            // Text is drawn 4 pixels below the top. The gap pushes the frame's left, right and
            // bottom edges outside the client area, so only its top edge shows as the line.
            int fontTop = 4;
            int gap = 10;

            if (visualStyles)   // VisaulStyleモード
            {
                VisualStyleElement element = VisualStyleElement.Button.GroupBox.Normal;
                // Uses the group-box part of the Button class; the third argument selects which
                // state of that part is drawn.
                VisualStyleRenderer visualStyleRenderer = new VisualStyleRenderer(element.ClassName, element.Part, 2);
                TextFormatFlags flags = TextFormatFlags.Default;

                // Enabled text takes the theme's group-box text color, not the control's
                // ForeColor.
                Color textColor = visualStyleRenderer.GetColor(ColorProperty.TextColor);
                if (control.Enabled)
                {
                    TextRenderer.DrawText(g, control.Text, control.Font, new Point(textLeft, fontTop), textColor, flags);
                }
                else
                {
                    System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
                    stringFormat.Trimming = System.Drawing.StringTrimming.Character;
                    stringFormat.Alignment = System.Drawing.StringAlignment.Near;
                    // Disabled text is drawn in SystemColors.ControlDark with the same flags and
                    // position.
                    TextRenderer.DrawText(g, control.Text, control.Font, new Point(textLeft,fontTop), SystemColors.ControlDark, flags);
                }

                // 以下、グループボックスの背景描画を参考にして実装
                int ClientRectangle_Left = control.ClientRectangle.Left + textWidth;
                // The clip begins where the text ends, so the frame never crosses the caption.
                // Example: 60-pixel text on a 200-pixel control clips to x 60 through 200.
                int ClientRectangle__Width = control.ClientRectangle.Width - ClientRectangle_Left;
                using (Region region = new Region(new Rectangle(ClientRectangle_Left, control.ClientRectangle.Top, ClientRectangle__Width, control.ClientRectangle.Height)))
                {
                    // The incoming clip is saved here and restored after drawing, so the caller's
                    // Graphics is left as it was.
                    Region clipping = g.Clip;
                    g.Clip = region;
                    // The frame's top edge sits at fontTop + textHeight / 2 - 1. For textHeight 15
                    // that is 4 + 7 - 1 = 10 pixels down.
                    Rectangle rect = new Rectangle(control.ClientRectangle.Left - gap, control.ClientRectangle.Top + fontTop + textHeight / 2 - 1,
                                                                  control.ClientRectangle.Width + gap * 2, control.ClientRectangle.Height + gap);
                    if (lineStyle) // 3D
                    {
                        visualStyleRenderer.DrawBackground(g, rect);
                    }
                    else
                    {
                        ControlPaint.DrawBorder(g, rect, SystemColors.ButtonShadow, ButtonBorderStyle.Solid);
                    }
                    g.Clip = clipping;
                }
            }
            else    // NonVisualStyleモード
            {
                System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
                stringFormat.Trimming = System.Drawing.StringTrimming.Character;
                stringFormat.Alignment = System.Drawing.StringAlignment.Near;
                stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

                if (control.Enabled)
                {
                    // Without visual styles, enabled text is always black, and the brush is
                    // disposed as soon as the string is drawn.
                    Brush foreBrush = new SolidBrush(Color.Black);
                    g.DrawString(control.Text, control.Font, foreBrush, new Point(textLeft, fontTop), stringFormat);
                    foreBrush.Dispose();
                }
                else
                {
                    // Disabled text uses the engraved disabled look, drawn inside a rectangle the
                    // size of the measured text.
                    ControlPaint.DrawStringDisabled(g, control.Text, control.Font, System.Drawing.SystemColors.Control, new System.Drawing.Rectangle(textLeft, fontTop, textWidth, textHeight), stringFormat);
                }

                int ClientRectangle_Left = control.ClientRectangle.Left + textWidth;
                int ClientRectangle__Width = control.ClientRectangle.Width - ClientRectangle_Left;
                using (Region region = new Region(new Rectangle(ClientRectangle_Left, control.ClientRectangle.Top, ClientRectangle__Width, control.ClientRectangle.Height)))
                {
                    Region clipping = g.Clip;
                    g.Clip = region;
                    Rectangle rect = new Rectangle(control.ClientRectangle.Left - gap, control.ClientRectangle.Top + fontTop + textHeight / 2 - 1,
                                                                  control.ClientRectangle.Width + gap * 2, control.ClientRectangle.Height + gap);


                    if (lineStyle) // 3D
                    {
                        // Classic 3D border. The flat branch draws the same ButtonShadow line as
                        // in the themed mode.
                        ControlPaint.DrawBorder3D(g, rect);
                    }
                    else
                    {
                        ControlPaint.DrawBorder(g, rect, SystemColors.ButtonShadow, ButtonBorderStyle.Solid);
                    }
                    g.Clip = clipping;
                }

            }
        }

        /// <summary>
        /// Gives any IAutoTopMargin control a top margin of three quarters of baseHeight, rounded
        /// up, with all other sides zero. Example: baseHeight 13 gives 9.75, which becomes 10. When
        /// AutoTopMargin is false, the whole margin becomes zero.
        /// </summary>
        internal static void SetTopMargin<TControl>(TControl control, int baseHeight) where TControl : Control, IAutoTopMargin
        {
            if (control.AutoTopMargin)
            {
                int topMargin = (int)Math.Ceiling((float)baseHeight * 0.75);
                control.Margin = new Padding(0, topMargin, 0, 0);
            }
            else
            {
                control.Margin = new Padding(0);
            }
        }
        #endregion
    }
}
