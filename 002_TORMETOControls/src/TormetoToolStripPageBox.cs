using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace TORMETO.Controls
{
    /// <summary>
    /// PCAページ移動用のボタンです。
    /// </summary>
    [SuppressMessage("MicrosoftCodeQuality.Analyzers", "CA1501:Excessive inheritance", Justification = "設計上の継承が深い状態")]
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
    [ToolboxBitmap(typeof(System.Windows.Forms.TextBox))]
    [DefaultEvent(nameof(PageChanging))]
    public class TormetoToolStripPageBox : ToolStripControlHost
    {
        /// <summary>
        /// Only the family is fixed here. OnParentChanged and OnFontChanged always rebuild the font
        /// with this family and take just the size from the owner ToolStrip.
        /// </summary>
        private const string m_FixFontName = "ＭＳ ゴシック";

        /// <summary>
        /// 現在のページ数。
        /// </summary>
        /// <returns>現在のページ数</returns>
        [Category("PCA表示")]
        [Description("現在のページ数を設定します。")]
        [DefaultValue(typeof(int), "0")]
        public int CurrentPage
        {
            get
            {
                // The value lives in the hosted TormetoPageBox, so reads and writes pass straight
                // through and nothing is cached on this item. MaxPage and IntegerDigit work the
                // same way.
                return this.PageBox.CurrentPage;
            }

            set
            {
                this.PageBox.CurrentPage = value;
            }
        }

        /// <summary>
        /// 最大ページ数。
        /// </summary>
        /// <returns>最大ページ数</returns>
        [Category("PCA表示")]
        [Description("最大ページ数を設定します。")]
        [DefaultValue(typeof(int), "0")]
        public int MaxPage
        {
            get
            {
                return this.PageBox.MaxPage;
            }

            set
            {
                this.PageBox.MaxPage = value;
            }
        }

        /// <summary>
        /// 表示する整数の桁数
        /// </summary>
        public short IntegerDigit
        {
            get
            {
                return this.PageBox.IntegerDigit;
            }

            set
            {
                this.PageBox.IntegerDigit = value;
            }
        }

        /// <summary>
        /// 背景色
        /// </summary>
        [DefaultValue(typeof(Color), "TransParent")]
        public new Color BackColor
        {
            get
            {
                // The property is redeclared only to give the designer a Transparent default. Get
                // and set go straight to the base item.
                return base.BackColor;
            }

            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// インスタンスで最初に生成する<see cref="TormetoPageBox" />を表します。
        /// </summary>
        /// <returns>インスタンスで最初に生成する<see cref="TormetoPageBox" /></returns>
        private TormetoPageBox PageBox
        {
            get
            {
                // The constructor always hosts a TormetoPageBox, so this cast holds for the
                // lifetime of the item.
                return (TormetoPageBox)this.Control;
            }
        }

        #region イベント
        /// <summary>
        /// ページ変更時
        /// </summary>
        [Category("TORMETO")]
        [Description("ページが変更されるときに発行されるイベントです。")]
        public event EventHandler<CancelEventArgs> PageChanging;
        #endregion

        /// <summary>
        /// 変更可能な<see cref="TormetoPageBox" />を初期化します。
        /// </summary>
        public TormetoToolStripPageBox()
            : base(new TormetoPageBox())
        {
        }

        #region ToolStripControlHost オーバーライド

        /// <summary>
        /// 基になるコントロールで発生するイベントに登録するメソッドを設定します。
        /// </summary>
        /// <param name="control">ホストアイテムにイベントをサブスクライブさせる基になるコントロール</param>
        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);

            // イベントとイベントハンドラを関連付ける
            TormetoPageBox aTormetoPageBox = control as TormetoPageBox;
            if (aTormetoPageBox != null)
            {
                // Only a TormetoPageBox is wired up. For any other control, only the base
                // subscriptions apply.
                aTormetoPageBox.PageChanging += new EventHandler<CancelEventArgs>(pageBox_PageChanging);
            }
        }

        /// <summary>
        /// 基になるコントロールで発生するイベントの登録を解除します。
        /// </summary>
        /// <param name="control">ホストアイテムのサブスクリプションが解除される基になるコントロール</param>
        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);

            // イベントとイベントハンドラの関連付けを解除する
            TormetoPageBox aTormetoPageBox = control as TormetoPageBox;
            if (aTormetoPageBox != null)
            {
                // A new delegate built from the same method and target compares equal to the one
                // added, so this removes the subscription made in OnSubscribeControlEvents.
                aTormetoPageBox.PageChanging -= new EventHandler<CancelEventArgs>(pageBox_PageChanging);
            }
        }

        /// <summary>
        /// 最小サイズを取得します。
        /// </summary>
        /// <param name="constrainingSize">最小サイズ</param>
        /// <returns>アイテムが、指定されたレイアウト制約を念頭に置いて占有する最小矩形を表す System.Drawing.Size</returns>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            // Height comes from the base calculation and width from the hosted box's current
            // Width, so resizing the box resizes the item.
            Size preferredSize = base.GetPreferredSize(constrainingSize);
            if (this.PageBox != null)
            {
                preferredSize.Width = this.PageBox.Width;
            }

            return preferredSize;
        }

        /// <summary>
        /// ホストアイテムがオーナー ToolStrip 内のレイアウトの終了した場合に発生するイベントです。
        /// </summary>
        /// <param name="e">イベント データを格納している System.Windows.Forms.LayoutEventArgs </param>
        /// <remarks>ToolStripのOnLayout実行後に処理を行いたい場合に有効である。</remarks>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Only bounds changes push a layout up to the top-level control. Layouts for any other
            // reason stop here.
            if (e.AffectedProperty != "Bounds")
            {
                return;
            }

            if (this.Owner != null)
            {
                // トップレベルのコントロール取得
                Control topLevelControl = this.Owner.TopLevelControl;
                if (topLevelControl != null)
                {
                    // トップレベルのコントロールに対してLayoutを行う
                    // TopLevelがStandardFormWithPanelなどの場合、リサイズされるとStandardPanelの
                    // OnSizeChangedが呼ばれ、ツールストリップのOnLayout→Layoutが実行される。
                    // また、バーコントロールでレイアウトの即時実行を行わない場合、Controlのみの
                    // リサイズ時にOnSizeChangedからツールストリップのOnLayoutが実行されないので、
                    // TopLevelのLayoutを実行する。
                    topLevelControl.LayoutEngine.Layout(topLevelControl, new LayoutEventArgs(topLevelControl, "Bounds"));
                }
            }
        }

        /// <summary>
        /// 親コントロールが設定された際に発生するイベントを管理します。
        /// </summary>
        /// <param name="oldParent">元の親</param>
        /// <param name="newParent">新しい親</param>
        protected override void OnParentChanged(ToolStrip oldParent, ToolStrip newParent)
        {
            base.OnParentChanged(oldParent, newParent);
            // This runs each time the item is placed on a ToolStrip, so moving it to another strip
            // picks up that strip's font size.
            if (this.Owner != null)
            {
                // デザイン時に設定したフォントの種類を変更しない。
                this.Font = new Font(new FontFamily(m_FixFontName), this.Owner.Font.Size);
            }
        }

        /// <summary>
        /// フォントが変更されたときの処理。
        /// </summary>
        /// <param name="e">イベント格納</param>
        protected override void OnFontChanged(EventArgs e)
        {
            // The family is forced before base.OnFontChanged runs, so the base handling and
            // FontChanged subscribers see the fixed family.
            if (this.Owner != null)
            {
                // デザイン時に設定したフォントの種類を変更しない。
                this.Font = new Font(new FontFamily(m_FixFontName), this.Owner.Font.Size);
            }

            base.OnFontChanged(e);
        }
        #endregion

        /// <summary>
        /// 値を完了させます
        /// </summary>
        public void CompleteValue()
        {
            // Does nothing while no control is hosted.
            if (this.PageBox != null)
            {
                this.PageBox.CompleteValue();
            }
        }

        /// <summary>
        /// PageBoxで起きたPageChangingイベントを仲介する
        /// </summary>
        /// <param name="sender">イベントを起こした<see cref="TormetoPageBox"/></param>
        /// <param name="e">イベントで渡された<see cref="CancelEventArgs"/></param>
        private void pageBox_PageChanging(object sender, CancelEventArgs e)
        {
            // The same CancelEventArgs instance is forwarded, so a handler that sets Cancel here
            // is seen by the page box. Only the sender is replaced with this item.
            if (this.PageChanging != null)
            {
                this.PageChanging(this, e);
            }
        }
    }
}
