/*
 * Arranges child controls through a single shared custom layout engine and, when its own AutoSize
 * flag is on, resizes itself after each layout pass to enclose the children. It also supplies a
 * per-child TopBlank extender property, which is kept in a dictionary and read back with a default
 * of 0. The size-unit object is built only once the window handle exists, and SizeUnit returns
 * null before that. The AutoSize, EdgeOverSize and IgnoreNotVisible setters call PerformLayout
 * when the stored value changes, and SetTopBlank calls it on every call, so each change takes
 * effect immediately.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// PCAライクな配置にカスタマイズされています。
    /// デザイン時に配置してそのまま使用できます。
    /// 格納された子コントロールの各座標を故意に計算してずらしています。
    /// </summary>
    [ToolboxBitmap(typeof(FlowLayoutPanel))]
    [ProvideProperty("TopBlank", typeof(Control))]
    public class TormetoFlowLayoutPanel : FlowLayoutPanel, IExtenderProvider
    {
        /// <summary>
        /// Null until OnHandleCreated runs, so any reader of SizeUnit must expect null before the
        /// handle exists.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;//標準サイズ

        /// <summary>
        /// Shadows the base AutoSize, which the constructor keeps false so that the only
        /// self-sizing is the pass at the end of OnLayout.
        /// </summary>
        private bool m_AutoSize;
        /// <summary>
        /// The EdgeOverSize setter keeps each axis in the range 0 to 10.
        /// </summary>
        private Size m_EdgeOverSize = new Size(1, 1);

        private bool m_IgnoreNotVisible = true;

        /// <summary>
        /// 上部の空白用辞書
        /// </summary>
        private Dictionary<Control, Int32> m_TopBlankDictionary = new Dictionary<Control, Int32>();

        /// <summary>
        /// コンストラクター
        /// </summary>
        public TormetoFlowLayoutPanel()
        {
            //このサイズ調整はOnLayoutメソッドで行うのでフレームの自動サイズはオフ
            base.AutoSize = false;

            // The AutoSizeMode override below discards assigned values, so this mode stays fixed.
            base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // A zero margin matches the DefaultValue on the Margin shadow, so the designer does
            // not serialize it.
            base.Margin = new Padding();
        }

        /// <summary>
        /// Marginプロパティの初期値を上書きしています。
        /// </summary>
        [DefaultValue(typeof(Padding), "0,0,0,0")]
        public new Padding Margin
        {
            get { return base.Margin; }
            set { base.Margin = value; }
        }

        /// <summary>
        /// 自動サイズ設定を有効にするかどうかを取得または設定します。
        /// </summary>
        [DefaultValue(typeof(bool), "false")]
        [Description("自動サイズ設定の有効にするかどうかを設定します。デフォルトは自動サイズ設定をしないので子コントロールを配置してからtrueに変更して下さい。")]
        public bool AutoSize
        {
            get { return m_AutoSize; }
            set
            {
                if (m_AutoSize != value)
                {
                    m_AutoSize = value;
                    // Relayout so that the self-sizing pass in OnLayout starts or stops running
                    // straight away.
                    this.PerformLayout();
                }
            }
        }

        [Description("FlowLayoutPanel コントロールのフロー方向を示す値は LeftToRight または RightToLeft のいずれかです。")]
        private new FlowDirection FlowDirection
        {
            get
            {
                return base.FlowDirection;
            }
            set
            {
                FlowDirection newFlowDirection;
                // Only RightToLeft is kept; every other value, such as TopDown or BottomUp, is
                // stored as LeftToRight.
                switch (value)
                {
                    case FlowDirection.RightToLeft:
                        {
                            newFlowDirection = value;
                            break;
                        }
                    default:
                        {
                            newFlowDirection = FlowDirection.LeftToRight;
                            break;
                        }
                }
                base.FlowDirection = newFlowDirection;
            }
        }

        [DefaultValue(typeof(AutoSizeMode), "GrowAndShrink")]
        public override AutoSizeMode AutoSizeMode
        {
            get { return base.AutoSizeMode; }
            // The incoming value is ignored, so the mode stays GrowAndShrink.
            set { base.AutoSizeMode = AutoSizeMode.GrowAndShrink; }
        }

        /// <summary>
        /// コントロール配置時に境界領域を指定した量だけ重ねます。
        /// </summary>
        /// <remarks>
        /// コントロールのMargin値にマイナスを指定したようなイメージです。
        /// 例えば、デフォルトの1を指定した場合は配置するコントロールの境界線が重なって見えます。
        /// 初期値：Size(1, 1)
        /// </remarks>
        [Category("PCA配置")]
        [DefaultValue(typeof(Size), "1, 1")]
        [Description("コントロール配置時に境界領域を指定した量だけ重ねます。\nコントロールのMargin値にマイナスを指定したようなイメージです。")]
        public Size EdgeOverSize
        {
            get
            {
                return m_EdgeOverSize;
            }
            set
            {
                //範囲制限
                if (0 > value.Width || 10 < value.Width)
                {
                    // A width of -1 or 11, for example, throws before anything is stored; the
                    // height check below does the same for its axis.
                    throw new ArgumentOutOfRangeException("幅は、0～10 の値を設定してください。");
                }
                if (0 > value.Height || 10 < value.Height)
                {
                    throw new ArgumentOutOfRangeException("高さは、0～10 の値を設定してください。");
                }

                //設定および再配置
                if (m_EdgeOverSize != value)
                {
                    // The value is stored and a relayout runs only on a real change, which avoids
                    // redundant layout passes.
                    m_EdgeOverSize = value;
                    this.PerformLayout(); //再配置
                }
            }
        }

        /// <summary>
        /// 不可視のコントロールをレイアウト時の計算に含めるかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [DefaultValue(typeof(bool), "true")]
        [Description("不可視のコントロールをレイアウト時の計算に含めるかどうかを設定します。デフォルトは不可視のコントロールを無視します。")]
        public bool IgnoreNotVisible
        {
            get { return m_IgnoreNotVisible; }
            set
            {
                if (m_IgnoreNotVisible != value)
                {
                    m_IgnoreNotVisible = value;
                    this.PerformLayout();
                }
            }
        }

        /// <summary>
        /// ハンドルが作成されたときに呼び出されます。
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Built once the handle exists; until then SizeUnit returns null.
            m_SizeUnit = new ControlSizeUnit(this);
        }

        /// <summary>
        /// 子コントロールを再配置します。
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // The base call runs first so the layout engine has already placed the children before
            // their bounds are measured below.
            base.OnLayout(levent);

            if (this.AutoSize)
            {
                // Layout is suspended while Size is set; ResumeLayout can run layout again, and
                // that repeat pass stops changing anything once the computed size equals Size.
                this.SuspendLayout();

                //親コンテナのクライアント領域にぴったり収まるように子コントロールのBoundsを計算する
                Rectangle boundsRect = Rectangle.Empty;
                // Collects the union of each counted child's bounds, grown by that child's margin;
                // before the handle exists, every child is counted whatever its Visible value.
                foreach (Control child in this.Controls)
                {
                    //ハンドル作成前または可視なら
                    if (!this.IsHandleCreated || child.Visible)
                    {
                        //コントロールのバウンズを計算しマージンの計算に含める
                        Rectangle rect = InflateRect(child.Bounds, child.Margin);
                        // The first rectangle replaces the Empty seed instead of being unioned
                        // with it, because a union with Empty would stretch the bounds out to the
                        // origin (0,0).
                        if (boundsRect.IsEmpty)
                        {
                            boundsRect = rect;
                        }
                        else
                        {
                            boundsRect = Rectangle.Union(boundsRect, rect);
                        }
                    }                    
                }

                //親コンテナのクライアント領域のパディング量を抜く(＝パディング内は子コントロールを配置しない)
                boundsRect = InflateRect(boundsRect, this.Padding);

                // Adds the left and top offset so the size runs from this panel's origin to the
                // far edge. For example, children spanning (10,10) with size 100x40 and a padding
                // of 3 become (7,7) 106x46, then 113x53.
                boundsRect.Size += new Size(boundsRect.Left, boundsRect.Top);

                //親コンテナのフレーム(外形)を上記の計算の結果でサイズ調整する
                if (!Size.Equals(boundsRect.Size))
                {
                    // Assigning Size only when it differs keeps the repeat layout pass from
                    // changing it again.
                    Size = boundsRect.Size;
                }

                this.ResumeLayout();

                //最下部コントロールなら親コンテナに対してサイズ調整を依頼する
                ClientBase clientBase = this.FindForm() as ClientBase;
                // When this panel is the form's BottomControl, the form is asked to readjust; this
                // happens after ResumeLayout, so the new size is already applied.
                if (null != clientBase && clientBase.BottomControl == this)
                {
                    clientBase.AdjustSizeMargin();
                }

            }
        }

        /// <summary>
        /// 指定したサイズだけフレームを広げて返す
        /// </summary>
        private Rectangle InflateRect(Rectangle rect, Padding padding)
        {
            // Moves the origin up and to the left by Left and Top, then grows the size by
            // Left+Right and Top+Bottom; for example, (10,10,50,20) with a padding of 2 becomes
            // (8,8,54,24).
            rect.Offset(-padding.Left, -padding.Top);
            rect.Size += padding.Size;
            return rect;
        }

        /// <summary>
        /// このコントロール向けになるようにカスタマイズしたレイアウトエンジンです。
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            // Every panel of this type shares the same engine instance.
            get
            {
                //インスタンスは１つしかありません。
                return TormetoFlowLayoutEngine.Instance;
            }
        }

        /// <summary>
        /// カスタマイズされたレイアウトエンジンから参照される標準サイズ情報クラスです。
        /// </summary>
        internal ControlSizeUnit SizeUnit
        {
            get
            {
                return m_SizeUnit;
            }
        }

        #region IExtenderProvider メソッド

        /// <summary>
        /// 子コントロールの上部の空白取得
        /// </summary>
        [ExtenderProvidedProperty]
        [Category("PCAその他")]
        [DisplayName("TopBlank")]
        [Description("コントロールの上に置く空白行数です。×標準高さの空白が作成されます。")]
        [DefaultValue(typeof(Int32), "0")]
        public Int32 GetTopBlank(Control child)
        {
            // A child that was never set reports 0 and is not added to the dictionary.
            if (!m_TopBlankDictionary.ContainsKey(child))
            {
                return 0;
            }
            return m_TopBlankDictionary[child];
        }

        /// <summary>
        /// 子コントロールの上部の空白設定
        /// </summary>
        public void SetTopBlank(Control child, Int32 value)
        {
            // Any integer is stored, and every call triggers a relayout, even when the value is
            // unchanged.
            m_TopBlankDictionary[child] = value;
            PerformLayout();
        }

        #endregion

   }

}
