/*
 * Hosts a TormetoSearchBox as a tool strip or menu strip item. While Spring is on, the item
 * stretches to share the strip's free width with other items of this type; otherwise it sits at a
 * width fitted to a measured sample string. The search box's text, return, search start and stop,
 * and IME events are re-raised from this item with the item as sender. ShowSearchResult puts a
 * list of items into a lazily built drop-down under the box and disables the box until the
 * drop-down closes. Font and layout overrides tie the item's font to the owner's and push layout
 * up to the top-level control.
 */
using System;
using System.Collections; 
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Diagnostics.CodeAnalysis;

namespace TORMETO.Controls
{
    /// <summary>
    /// PCAメニューバーテキストボックス（サイズ変更可能な）
    /// </summary>
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.MenuStrip)]
    [ToolboxBitmap(typeof(TextBox))]
    [SuppressMessage("MicrosoftCodeQuality.Analyzers", "CA1501:Excessive inheritance", Justification = "設計上の継承が深い状態")]
    public class TormetoToolStripTextBox : ToolStripControlHost
    {
        // Spring
        private bool m_Spring = true;

        // 入力ドロップダウン
        private ToolStripDropDownMenu m_DropDown;
        /// <summary>
        /// Font family that OnParentChanged and OnFontChanged use in place of the owner's family
        /// when the owner's family has the name checked there.
        /// </summary>
        private const string m_OverWriteFontFamily = "ＭＳ ゴシック";

        // 標準ToolStripTextBoxのDefaultSize（Padding、Marginを含む）
        private Size m_DefaultSize;

        // 登録したイベントのキュー
        private Queue<EventHandler> m_SubscribedEvents = new Queue<EventHandler>();

        #region コンストラクタ

        /// <summary>
        /// PCAメニューバーテキストボックスを初期化
        /// </summary>
        public TormetoToolStripTextBox()
            : base(new TormetoSearchBox())
        {
            // 入力欄の入力位置と同じ左右マージンをとる
            this.Margin = new Padding(4, 0, 4, 2);
        }
        #endregion

        #region イベント
        /// <summary>
        /// テキストの内容を変更されたときのイベント
        /// </summary>
        /// <remarks>
        /// SearchBoxのTextChanged発生時にイベントに振り替え。
        /// </remarks>
        [Category("TORMETO")]
        [Description("テキストの内容が変更されたときに発生するイベントです。")]
        public event EventHandler TextChanged;

        /// <summary>
        /// リターンキーが押されたとき
        /// </summary>
        [Category("TORMETO")]
        [Description("リターンキーが押されたときに発生するイベントです。")]
        public event EventHandler ReturnPress;

        /// <summary>
        /// 検索を開始するとき
        /// </summary>
        [Category("TORMETO")]
        [Description("検索を開始すると発生するイベントです。")]
        public event EventHandler StartSearch;

        /// <summary>
        /// 検索を終了するとき
        /// </summary>
        [Category("TORMETO")]
        [Description("検索を終了すると発生するイベントです。")]
        public event EventHandler StopSearch;

        /// <summary>
        /// IMEにて確定操作を行ったとき
        /// </summary>
        /// <remarks>
        /// IMEの状態によりエスケープ入力などが行えないなどのため、
        /// 外部に状態を通知できるようにする
        /// </remarks>
        [Category("TORMETO")]
        [Description("IMEが確定したことを通知するイベントです。")]
        public event ImeComposedEventHandler ImeComposed;
        #endregion

        /// <summary>
        /// Controlとして設定する<see cref="TormetoSearchBox"/>を返す
        /// </summary>
        [Browsable(false)]
        public TormetoSearchBox TextBox
        {
            // ShowSearchResult and m_DropDown_Closed use this value directly, relying on the
            // TormetoSearchBox the constructor hosts.
            get
            {
                // as yields null instead of throwing if the hosted control is not a
                // TormetoSearchBox. The constructor always hosts one.
                return this.Control as TormetoSearchBox;
            }
        }

        /// <summary>
        /// アイテムの規定の高さと幅 
        /// </summary>
        /// <remarks>
        /// Spring = trueで保存されることを考慮して、MinWidthで保存する。
        /// </remarks>
        protected override Size DefaultSize
        {
            get
            {
                // Size is a struct, so changing the Width of this copy below does not touch the
                // base item.
                Size aDefaultSize = base.DefaultSize;
                if (!this.Spring)
                {
                    // With Spring off, the width is MinWidth, which is measured against the
                    // owner's font, while the height stays the base value.
                    aDefaultSize.Width = this.MinWidth;
                    return aDefaultSize;
                }

                // Size.Empty means nothing is cached yet. The first base size read while Spring is
                // on is kept and returned from then on, even if the base value later differs.
                if (this.m_DefaultSize == Size.Empty)
                {
                    this.m_DefaultSize = aDefaultSize;
                }

                return this.m_DefaultSize;
            }
        }

        /// <summary>
        /// 最小幅
        /// </summary>
        private int MinWidth
        {
            get
            {
                // This is both the starting value and the fallback: the base default width is used
                // as is when there is no owner.
                int defautlWidth = base.DefaultSize.Width;
                if (this.Owner != null)
                {
                    // The Graphics object is disposed at the end of the using block, and a new one
                    // is created on every read of MinWidth.
                    using (Graphics graphics = this.Owner.CreateGraphics())
                    {
                        // 入力欄全体の横幅は、全角12文字分の幅にマージンを足した幅にする。
                        // ただし、ToolStripの表示幅を超えないようにする。
                        int margin = 24;
                        // Example: a sample string measuring 180.7 pixels truncates to 180, and
                        // adding 24 gives 204. On a strip whose display area is 150 wide, with
                        // item margins of 4 and 4, the cap is 142, so the result is 142.
                        defautlWidth = Math.Min((int)graphics.MeasureString("ああああああああああああ", this.Owner.Font).Width + margin, this.Owner.DisplayRectangle.Width - this.Margin.Horizontal);
                    }
                }

                // A strip narrower than the item's margins gives zero or less, so the base default
                // width is used instead.
                if (defautlWidth <= 0)
                {
                    return base.DefaultSize.Width;
                }

                return defautlWidth;
            }
        }

        /// <summary>
        /// ToolStrip 全体の幅に応じてサイズを変更するSpringであるかを指定する。
        /// </summary>
        [Category("PCA動作")]
        [Description("アイテムが残りの領域を埋めるかどうかを指定します。")]
        [DefaultValue(true)]
        public bool Spring
        {
            get
            {
                return this.m_Spring;
            }

            set
            {
                // Assigning the current value does nothing, so no layout is run.
                if (this.m_Spring != value)
                {
                    this.m_Spring = value;

                    // ToolStripTextBoxのOwnerのLayoutを実行して、Displayする時点では
                    // 正しいサイズにレイアウトさせる。
                    if (this.Owner != null)
                    {
                        this.Owner.LayoutEngine.Layout(this.Owner, new LayoutEventArgs(this.Owner, "Bounds"));
                    }
                }
            }
        }

        /// <summary>
        /// フォーカスがあるかどうかを返す。
        /// 持っていない場合は、SelectableToolStripPanel内でサイズ変更処理が走ったときに、フォーカスを奪われるため、
        /// それを防ぐ。
        /// </summary>
        public override bool Selected
        {
            get
            {
                if (this.Control == null)
                {
                    return false;
                }

                // ContainsFocus is true when the hosted control or any of its children has input
                // focus, so the item counts as selected only then.
                return this.Control.ContainsFocus;
            }
        }

        /// <summary>
        /// 検索結果を表示する
        /// </summary>
        /// <param name="list">検索結果として表示するメニューリスト</param>
        public void ShowSearchResult(List<ToolStripItem> list)
        {
            // A null or empty list returns at once, leaving any open drop-down and the box's
            // enabled state as they are.
            if (list == null || list.Count < 1)
            {
                return;
            }

            // The drop-down is built on first use and reused afterwards, so the Closed handler is
            // attached only once.
            if (this.m_DropDown == null)
            {
                this.m_DropDown = new ToolStripDropDownMenu();
                this.m_DropDown.RenderMode = ToolStripRenderMode.System;
                this.m_DropDown.ShowCheckMargin = false;
                this.m_DropDown.ShowImageMargin = false;
                this.m_DropDown.Closed += new ToolStripDropDownClosedEventHandler(this.m_DropDown_Closed);
            }

            // Clearing first means only the latest results are shown; AddRange then gives the
            // drop-down the caller's items.
            this.m_DropDown.Items.Clear();
            this.m_DropDown.Items.AddRange(list.ToArray());
            // Bounds is relative to the owner strip, and adding Height places the menu just under
            // the box. For example, bounds at (120, 3) with a height of 23 give (120, 26).
            this.m_DropDown.Show(this.Owner, new Point(this.Bounds.X, this.Bounds.Y + this.Height));

            // The box stays disabled while the results are open; m_DropDown_Closed is what enables
            // it again.
            this.TextBox.Enabled = false;
        }

        #region ToolStripItem オーバーライド
        /// <summary>
        /// 最小サイズ取得
        /// </summary>
        /// <param name="constrainingSize">最小サイズ</param>
        /// <returns>アイテムが、指定されたレイアウト制約を念頭に置いて占有する最小矩形</returns>
        /// <remarks>TextBoxのDefaultSizeを変更してもこの値が返る</remarks>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            // With Spring off, the width sharing is skipped and DefaultSize is returned, whose
            // width is then MinWidth.
            if (!this.Spring)
            {
                return this.DefaultSize;
            }

            // オーバーフロー or 縦方向の場合はSpringしない
            if (this.IsOnOverflow || this.Owner.Orientation == Orientation.Vertical)
            {
                // This point is reached only with Spring on, so DefaultSize here is the cached
                // base size.
                return this.DefaultSize;
            }

            // ToolStripのエリア（Owner）の描画エリアの幅
            int currentWidth = this.Owner.DisplayRectangle.Width;

            // オーバーフロー ボタンが表示されている場合は、その幅を前提条件から引く
            if (this.Owner.OverflowButton.Visible)
            {
                ToolStripOverflowButton overflowButton = this.Owner.OverflowButton;
                // Example: a 500-pixel display area with a 12-pixel overflow button and margins of
                // 1 and 1 leaves 486.
                currentWidth = currentWidth - (overflowButton.Width + overflowButton.Margin.Horizontal);
            }

            // TextBoxが何個あるか
            int listCount = 0;

            // Ownerにアイテムを指定した場合はその全てを調べて、
            // 本アイテム(TextBox)は別に、Owner上のTextBoxの合計数を数える。
            // また、Ownerにアイテムが直接設定されている場合はその幅を引いていく。
            // アイテムが追加されていない場合は、this.Owner.DisplayRectangle.WidthのToolStripのWidthとなる
            foreach (ToolStripItem item in this.Owner.Items)
            {
                // OverFlow以外の場合
                if (!item.IsOnOverflow)
                {
                    // 自分だった場合は、TextBoxの数をカウントする
                    if (item is TormetoToolStripTextBox)
                    {
                        // The is test also matches subclasses but not
                        // TormetoToolStripSpringTextBox, which derives from ToolStripTextBox, so
                        // such boxes are subtracted below like ordinary items.
                        listCount++;

                        // MargineにはDefaultSizeが含まれていないので
                        currentWidth = currentWidth - item.Margin.Horizontal;
                    }
                    else
                    {
                        // Continuing the example: a 100-pixel button with margins 2 and 2 leaves
                        // 382, and two of these boxes, each with the constructor's margins of 4
                        // and 4, leave 366.
                        currentWidth = currentWidth - item.Width - item.Margin.Horizontal;
                    }
                }
            }

            // TextBoxの合計数で除算。他にTextBoxしかアイテムがなければ幅を占有する。
            if (listCount > 1)
            {
                // With integer division, 366 shared by two gives 183 each; a single box keeps all
                // 366.
                currentWidth = currentWidth / listCount;
            }

            // 最小幅よりも現在の幅が小さければ
            if (currentWidth < this.MinWidth)
            {
                // 最小幅にする。
                currentWidth = this.MinWidth;
            }

            // 縦は既定値のサイズ
            Size validSize = base.GetPreferredSize(constrainingSize);
            // MinWidth is read twice above, each time measuring text with a new Graphics. If 183
            // is below a MinWidth of 204, the box asks for 204 even though the strip has no room
            // for it.
            validSize.Width = currentWidth;
            return validSize;
        }

        /// <summary>
        /// アイテムの高さと幅を設定します。
        /// </summary>
        /// <param name="bounds">Bounds</param>
        protected override void SetBounds(Rectangle bounds)
        {
            // 右寄せ時は、右からの余白が取れるように。
            if (this.Owner != null && this.Owner.LayoutStyle == ToolStripLayoutStyle.Flow
                && this.Alignment == ToolStripItemAlignment.Right)
            {
                // For a right-aligned item in a flow layout, X is set so the item's right margin
                // ends at the owner's inner right edge. For example, an owner width of 600, right
                // padding of 2, item width of 200 and right margin of 4 give X = 394.
                bounds.X = this.Owner.Width
                    - this.Owner.Padding.Right
                    - bounds.Size.Width
                    - this.Margin.Right;
            }

            // Other layouts and alignments keep the bounds they were given.
            base.SetBounds(bounds);
        }

        /// <summary>
        /// 基になるコントロールで発生するイベントに登録するメソッドを設定します。
        /// </summary>
        /// <param name="control">ホストアイテムにイベントをサブスクライブさせる基になるコントロール</param>
        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);

            // イベントとイベントハンドラを関連付ける
            TormetoSearchBox aSearchBox = control as TormetoSearchBox;
            // Any other kind of hosted control gets only the base subscriptions.
            if (aSearchBox != null)
            {
                EventHandler handler;

                handler = new EventHandler(this.SearchBox_TextChagned);
                aSearchBox.TextChanged += handler;
                // Handlers are queued in the order TextChanged, ReturnPress, StartSearch,
                // StopSearch, and OnUnsubscribeControlEvents dequeues them in the same order. The
                // two methods must keep that order, and each subscribe must be followed by one
                // unsubscribe before the next.
                m_SubscribedEvents.Enqueue(handler);

                handler = new EventHandler(this.SearchBox_ReturnPress);
                aSearchBox.ReturnPress += handler;
                m_SubscribedEvents.Enqueue(handler);

                handler = new EventHandler(this.SearchBox_StartSearch);
                aSearchBox.StartSearch += handler;
                m_SubscribedEvents.Enqueue(handler);

                handler = new EventHandler(this.SearchBox_StopSearch);
                aSearchBox.StopSearch += handler;
                m_SubscribedEvents.Enqueue(handler);

                // ImeComposed is not queued, because removing a fresh delegate for the same method
                // and target detaches it; delegates compare equal by target and method.
                aSearchBox.ImeComposed += this.SearchBox_ImeComposed;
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
            TormetoSearchBox aSearchBox = control as TormetoSearchBox;
            if (aSearchBox != null)
            {
                EventHandler handler;
                
                // Dequeue throws InvalidOperationException on an empty queue, so this relies on an
                // earlier matching subscribe for a search box.
                handler = this.m_SubscribedEvents.Dequeue();
                aSearchBox.TextChanged -= handler;
                
                handler = this.m_SubscribedEvents.Dequeue();
                aSearchBox.ReturnPress -= handler;
                
                handler = this.m_SubscribedEvents.Dequeue();
                aSearchBox.StartSearch -= handler;
                
                handler = this.m_SubscribedEvents.Dequeue();
                aSearchBox.StopSearch -= handler;

                aSearchBox.ImeComposed -= this.SearchBox_ImeComposed;
            }
        }

        /// <summary>
        /// ホストアイテムがオーナー ToolStrip 内のレイアウトの終了した場合に発生するイベントです。
        /// </summary>
        /// <param name="e">イベント データを格納している System.Windows.Forms.LayoutEventArgs </param>
        /// <remarks>ToolStripのOnLayout実行後に処理を行いたい場合に有効である。</remarks>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Only bounds changes go on to relayout the top-level control; any other property
            // stops after the base layout.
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
        /// フォーカスを受け取ったときの処理。
        /// </summary>
        /// <param name="e">イベント格納</param>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Focus moves input focus to the hosted search box, and Select marks this item as
            // selected in its strip.
            this.Focus();
            this.Select();
        }

        /// <summary>
        /// 親コントロールが設定された際に発生するイベントを管理します。
        /// </summary>
        /// <param name="oldParent">元の親</param>
        /// <param name="newParent">新しい親</param>
        protected override void OnParentChanged(ToolStrip oldParent, ToolStrip newParent)
        {
            base.OnParentChanged(oldParent, newParent);
            if (this.Owner != null)
            {
                // デザイン時に設定したフォントの種類を変更しない。
                if (this.Owner.Font.FontFamily.Name == "メイリオ")
                {
                    // Font(FontFamily, float) measures in points, so taking SizeInPoints keeps the
                    // owner's point size whatever unit the owner font uses.
                    this.Font = new Font(new FontFamily(m_OverWriteFontFamily), this.Owner.Font.SizeInPoints);
                }
                else
                {
                    // For any other family, the item takes the owner's Font object itself.
                    this.Font = this.Owner.Font;
                }
            }
        }

        /// <summary>
        /// フォントが変更されたときの処理。
        /// </summary>
        /// <param name="e">イベント格納</param>
        protected override void OnFontChanged(EventArgs e)
        {
            if (this.Owner != null)
            {
                // デザイン時に設定したフォントの種類を変更しない。
                if (this.Owner.Font.FontFamily.Name == "メイリオ")
                {
                    // The same rule as in OnParentChanged applies here, before the base handler
                    // raises FontChanged.
                    this.Font = new Font(new FontFamily(m_OverWriteFontFamily), this.Owner.Font.SizeInPoints);
                }
                else
                {
                    this.Font = this.Owner.Font;
                }
            }

            base.OnFontChanged(e);
        }
        #endregion

        #region SearchBoxのイベントハンドラ

        /// <summary>
        /// テキストコードボックス内テキストの内容を変更されたときのイベント
        /// </summary>
        /// <param name="sender">イベントを発生させたSerachBox</param>
        /// <param name="e">イベント格納</param>
        private void SearchBox_TextChagned(object sender, EventArgs e)
        {
            if (this.TextChanged != null)
            {
                // Raises the TextChanged event declared in this class, which hides
                // ToolStripItem.TextChanged, so handlers added through a ToolStripItem reference
                // are not called. The search box's arguments are replaced by EventArgs.Empty.
                this.TextChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// リターンキーが押されたとき
        /// </summary>
        /// <param name="sender">イベントを発生させたSerachBox</param>
        /// <param name="e">イベント格納</param>
        private void SearchBox_ReturnPress(object sender, EventArgs e)
        {
            // 親にリターンを飛ばす
            if (this.ReturnPress != null)
            {
                // The item, not the search box, is passed as the sender.
                this.ReturnPress(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// テキスト文字列を検索するときのイベント
        /// </summary>
        /// <param name="sender">イベントを発生させたSerachBox</param>
        /// <param name="e">イベント格納</param>
        private void SearchBox_StartSearch(object sender, EventArgs e)
        {
            // 検索を始める
            if (this.StartSearch != null)
            {
                this.StartSearch(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// テキスト文字列検索が終了したとき
        /// </summary>
        /// <param name="sender">イベントを発生させたSerachBox</param>
        /// <param name="e">イベント格納</param>
        private void SearchBox_StopSearch(object sender, EventArgs e)
        {
            // 検索を終わる
            if (this.StopSearch != null)
            {
                this.StopSearch(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// IMEが確定操作を行ったとき
        /// </summary>
        /// <param name="sender">イベントを発生させたSerachBox</param>
        /// <param name="e">イベント格納</param>
        private void SearchBox_ImeComposed(object sender, ImeComposedEventArgs e)
        {
            if (this.ImeComposed != null)
            {
                // Unlike the other forwarders, this one passes on the search box's own
                // ImeComposedEventArgs object.
                this.ImeComposed(this, e);
            }
        }
        #endregion

        #region ドロップダウンメニューのイベントハンドラ

        /// <summary>
        /// メニューが閉じられた際の処理。
        /// </summary>
        /// <param name="sender">イベントを発生させたドロップダウンメニュー</param>
        /// <param name="e">イベント格納</param>
        private void m_DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Runs whenever the drop-down closes, undoing the disable from ShowSearchResult.
            this.TextBox.Enabled = true;
            this.TextBox.Focus();
            // Places the caret after the last character.
            this.TextBox.SelectionStart = this.TextBox.Text.Length;
        }
        #endregion
    }
}
