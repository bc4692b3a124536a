/*
 * Manages one child panel, InnerPanel, inside a panel whose AutoScroll is forced on. Assigning a
 * panel pins it at the top-left without docking and sizes it to the client area, and clearing it
 * restores the bounds it had before. The inner panel is sized to the client area only in the
 * designer or on the first size change after construction; later run-time resizes leave it alone,
 * so a larger inner panel brings up scroll bars. A font change sends both the scroll position and
 * the inner panel back to the origin.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// ウインドウサイズよりも大きなUIをスクロールパネル上に配置するパネルです。
    /// 指定した内部パネルのスクロールを変更します。
    /// </summary>
    [ToolboxBitmap(typeof(Panel))]
    public class TormetoScrollPanel : TormetoPanel, ITormetoScrollPanel
    {
        private Panel m_InnerPanel;
        /// <summary>
        /// The inner panel's bounds from before it was adopted, restored when InnerPanel is set to
        /// null.
        /// </summary>
        private Rectangle m_BoundsCache;

        /// <summary>
        /// Stays true until the first OnSizeChanged with an inner panel set, which sizes that panel
        /// exactly once.
        /// </summary>
        private bool m_InitializeFlg = true;

        //コンストラクタ
        public TormetoScrollPanel()
        {
            this.AutoScroll = true;
        }
        #region 外部設定可能プロパティ

        [Category("TORMETO")]
        [DefaultValue(true)]
        [Browsable(false)]
        public override bool AutoScroll
        {
            get
            {
                return base.AutoScroll;
            }
            set
            {
                // Any assigned value is ignored, so AutoScroll stays true.
                base.AutoScroll = true;
            }
        }


        #endregion

        #region 外部設定不可能プロパティ

        /// <summary>
        /// 指定したパネルをスクロールパネルに対して左上に固定するための設定をし、
        /// 管理させるパネルコントロールを取得または設定します。
        /// </summary>
        /// <remarks>
        /// 設計上は、スクロールパネル上にパネルコントロールを配置します。
        /// パネルコントロールの上は、余白としてPcaPanelと同じ空間にします。
        /// </remarks>
        [Category("PCAその他")]
        [Description("このスクロールパネルに管理させる内部パネルを取得または設定します。")]
        public Panel InnerPanel
        {
            get { return m_InnerPanel; }
            set
            {
                if (null != value)
                {
                    // The panel must already be in Controls, so add it first and then assign it;
                    // otherwise an ArgumentException is thrown and nothing changes.
                    if (!this.Controls.Contains(value))
                    {
                        throw new ArgumentException("このパネルの子コントロールであるパネルを設定して下さい。");
                    }
                    m_InnerPanel = value;
                    // Cached before Bounds is overwritten below.
                    m_BoundsCache = m_InnerPanel.Bounds;

                    InnerPanel.Dock = DockStyle.None;
                    InnerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    // With Dock None and a Top|Left anchor, the inner panel does not stretch with
                    // this panel, so its size is only changed explicitly.
                    InnerPanel.Bounds = ClientRectangle;
                }
                else
                {
                    // Clearing when nothing is set does nothing.
                    if (null != m_InnerPanel)
                    {
                        m_InnerPanel.Bounds = m_BoundsCache;
                        m_InnerPanel = null;
                    }
                }
            }
        }

        #endregion

        #region パネルリサイズ

        /// <summary>
        /// デザイン時に、親コンテナのクライアント領域にぴったり収まるように内部パネルのBoundsを調整します。
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            if (null == InnerPanel) { return; }

            // In the designer, every layout pass resets the inner panel to the client area; at run
            // time, layout leaves it as it is.
            if (this.DesignMode)
            {
                InnerPanel.Dock = DockStyle.None;
                InnerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                InnerPanel.Bounds = ClientRectangle;
                return;
            }

          
        }

        /// <summary>
        /// フォントが変わった時に、スクロール位置と内部パネルの位置を左上に戻します。
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (null == InnerPanel) { return; }

            //フォントが変わるとスクロールポジションが変なことになるので戻す。
            AutoScrollPosition = Point.Empty;
            // Both positions are reset together so the panel sits at the top-left of the scrolled
            // area.
            InnerPanel.Location = Point.Empty;
        }
       
        /// <summary>
        /// デザイン時または初回のサイズ変更時に、内部パネルのサイズを親コンテナのクライアント領域
        /// にぴったり収まるように調整します。
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (null == InnerPanel) { return; }

            // After the first sizing the flag is cleared, so later run-time resizes keep the inner
            // panel's own size.
            if (this.DesignMode || m_InitializeFlg)
            {
                InnerPanel.Bounds = ClientRectangle;
                m_InitializeFlg = false;
                return;
            }
        }
   
        #endregion

    }

}
