/*
 * A combo box whose drop-down lets the user tick any number of colored fusen items, plus two
 * optional special entries, 指定なし and フセンなし. The closed box draws the ticked fusens as a row of
 * colored squares. Opening it copies the items into a borderless FusenDropDown form that holds a
 * checked list. When that form loses activation, it writes the list ticks back onto its copies and
 * raises SelectionChangeCommited. The combo box then copies those ticks onto its real items and
 * redraws. Every tick change on the combo box goes through UpdateItemsLayout, which ticks a
 * fallback special entry whenever nothing else is ticked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using TORMETO.BaseFramework;
using System.ComponentModel;
using System.Security.Permissions;
namespace TORMETO.Controls
{
    /// <summary>
    /// TORMETO 共通のフセンコンビボックスです。
    /// コンビボックスに選択肢を複数選択する機能をプラスしています。
    /// </summary>
    [ToolboxBitmap(typeof(ComboBox))]
    public class TormetoFusenComboBox : TormetoComboBox
    {
        #region フィールド
        /// <summary>
        /// 親コントロールの外見を模した ListBox
        /// </summary>
        private readonly FusenDropDown m_DropDown;
        /// <summary>
        /// [※指定なし] の項目
        /// </summary>
        private readonly FusenComboBoxDefaultItem m_NoSpecifiedItem;
        /// <summary>
        /// [※フセンなし] の項目
        /// </summary>
        private readonly FusenComboBoxDefaultItem m_NoFusenItem;
        #endregion

        #region プロパティ

        #region PCA動作

        /// <summary>
        /// [※指定なし] が有効かどうかを設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("「※指定なし」を有効にするかどうかを設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool NoSpecifiedEnabled
        {
            get
            {
                // The enabled flag is stored only on the drop-down form, so SetupItems and
                // CommitItemChecked read the same value the combo box reports.
                return m_DropDown.NoSpecifiedEnabled;
            }
            set
            {
                // Assigning the current value again returns early, with no redraw and no fallback
                // tick.
                if (m_DropDown.NoSpecifiedEnabled != value)
                {
                    m_DropDown.NoSpecifiedEnabled = value;
                    // Disabling also clears the tick, so enabling the entry again later starts it
                    // unticked.
                    if (!value)
                    {
                        m_NoSpecifiedItem.Checked = false;
                    }
                    // With nothing else ticked, turning the entry on gets it ticked straight away
                    // as the fallback.
                    UpdateItemsLayout();
                }
            }
        }

        /// <summary>
        /// [※フセンなし] が有効かどうかを設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("「※フセンなし」を有効にするかどうかを設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool NoFusenEnabled
        {
            get
            {
                // Stored on the drop-down form, for the same reason as NoSpecifiedEnabled.
                return m_DropDown.NoFusenEnabled;
            }
            set
            {
                if (m_DropDown.NoFusenEnabled != value)
                {
                    // Repeated assignment of the same value is ignored, as with
                    // NoSpecifiedEnabled.
                    m_DropDown.NoFusenEnabled = value;
                    if (!value)
                    {
                        // Clearing the tick on disable means a later re-enable starts unticked.
                        m_NoFusenItem.Checked = false;
                    }
                    UpdateItemsLayout();
                }
            }
        }

        /// <summary>
        /// [※指定なし] がチェックされているかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("[※指定なし]がチェックされているかどうかを設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool NoSpecifiedItemChecked
        {
            get
            {
                // The stored tick counts only while the entry is enabled, so a disabled entry
                // always reads false.
                return (this.NoSpecifiedEnabled && m_NoSpecifiedItem.Checked);
            }
            set
            {
                // Assignments made while the entry is disabled are silently dropped.
                if (this.NoSpecifiedEnabled)
                {
                    if (value != m_NoSpecifiedItem.Checked)
                    {
                        m_NoSpecifiedItem.Checked = value;
                        if (value)
                        {
                            // 指定なし excludes everything else, so every fusen and フセンなし is unticked.
                            this.CheckedFusenItems.ForEach(target => target.Checked = false);
                            m_NoFusenItem.Checked = false;
                        }
                        else if (this.NoFusenEnabled && !ExistsCheckedItem())
                        {
                            // Trace when フセンなし is disabled and nothing else is ticked: the tick is
                            // cleared, then UpdateItemsLayout ticks 指定なし again. Unticking it alone
                            // is therefore undone.
                            m_NoFusenItem.Checked = true;
                        }
                        UpdateItemsLayout();
                    }
                }
            }
        }

        /// <summary>
        /// [※フセンなし] がチェックされているかどうかを取得または設定します。
        /// </summary>
        [Category("PCA動作")]
        [Description("[※フセンなし]がチェックされているかどうかを設定します。")]
        [DefaultValue(typeof(bool), "false")]
        public bool NoFusenItemChecked
        {
            get
            {
                return (this.NoFusenEnabled && m_NoFusenItem.Checked);
            }
            set
            {
                if (this.NoFusenEnabled)
                {
                    // Compares against the getter. Because the entry is enabled here, that equals
                    // the stored tick.
                    if (value != NoFusenItemChecked)
                    {
                        m_NoFusenItem.Checked = value;
                        if (value)
                        {
                            // Ticking フセンなし clears 指定なし but leaves any ticked fusens ticked, so
                            // both can be drawn together.
                            m_NoSpecifiedItem.Checked = false;
                        }
                        UpdateItemsLayout();
                    }
                }
            }
        }
        #region Items

        /// <summary>
        /// The caller fills this list. Its order is the order of the squares in the box and of the
        /// rows in the drop-down, between the special entries.
        /// </summary>
        [Browsable(false)]
        public List<FusenComboBoxItem> Items { get; private set; }

        #endregion

        #region チェックされたフセンアイテム

        /// <summary>
        /// チェックされたフセンアイテムを取得します。
        /// </summary>
        [Browsable(false)]
        public List<FusenComboBoxItem> CheckedFusenItems
        {
            get
            {
                // Builds a new list on each call, in Items order, holding only the ticked items.
                return this.Items.FindAll(target => target.Checked);
            }
        }

        #endregion

        #endregion

        #region 新規に非表示にしているプロパティ

        /// <summary>
        /// 現在選択されている Item のインデックスを取得または設定します。
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int SelectedIndex
        {
            get
            {
                // Always reports -1 and ignores assignment, because the state of this control is
                // the set of ticks, not one selected row.
                return -1;
            }
            set
            {
            }
        }

        /// <summary>
        /// ドロップダウンの高さを取得または設定します。
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(1)]
        public new int DropDownHeight
        {
            get
            {
                // Reads the native list height, which the constructor keeps at 1. Assignments
                // through this property do nothing.
                return base.DropDownHeight;
            }
            protected set
            {
            }
        }

        /// <summary>
        /// コンボ ボックスのドロップダウン部分のスタイルを取得し、コンボ ボックスがドロップダウンとして表示されるようにします。
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ComboBoxStyle DropDownStyle
        {
            get
            {
                // The style is fixed by the base class. The setter here does nothing.
                return base.DropDownStyle;
            }
            protected set
            {
            }
        }

        /// <summary>
        /// テキストコントロールに入力する文字数を取得／設定します 
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new int LimitLength
        {
            get
            {
                // Always 0. Text length does not apply, because the box only shows drawn ticks.
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// このPcaComboBoxへ入力を許可する文字列の種類を取得／設定します。
        /// AllowTextFlags列挙型が対応していない種類はシステム極短辞書（TormetoTextBox.DefaultAllowTextFlags）を用いて制限している。
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new AllowTextFlags AllowTextFlags
        {
            get
            {
                // Returns the inherited flags. Assignments through this property are ignored.
                return base.AllowTextFlags;
            }
            set
            {
            }
        }

        /// <summary>
        /// ユーザーがテキストを入力できないよう制限する AllowTextFlgs を取得／設定します。
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new AllowTextFlags FilterTextFlags
        {
            get
            {
                // Returns the inherited filter flags. Assignments are ignored.
                return base.FilterTextFlags;
            }
            set
            {
            }
        }

        /// <summary>
        /// ToolTip の 表示・非表示を取得／設定します。
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool ToolTipVisible
        {
            get
            {
                // Returns the inherited tooltip setting. Assignments are ignored.
                return base.ToolTipVisible;
            }
            set
            {
            }
        }

        #endregion

        #endregion

        #region コンストラクタ／デストラクタ
        /// <summary>
        /// <see cref="TORMETO.Controls.TormetoFusenComboBox"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TormetoFusenComboBox()
        {
            // The drop-down form is created once and reused for each opening. Only its rows are
            // rebuilt each time.
            this.m_DropDown = new FusenDropDown(this);
            // The form gets its own copy of the font object rather than sharing the combo box's.
            this.m_DropDown.Font = (Font)Font.Clone();
            // Hidden fires after the form has hidden and ends each opening.
            this.m_DropDown.Hidden += Dropdown_Hidden;
            this.m_DropDown.KeyDown += DropDown_KeyDown;
            // This is the path by which ticks made in the drop-down reach Items.
            this.m_DropDown.SelectionChangeCommited += DropDown_SelectionChangeCommited;
            this.m_NoSpecifiedItem = new FusenComboBoxDefaultItem("※指定なし",
                FusenComboBoxItemType.NoSpecified);
            this.m_NoFusenItem = new FusenComboBoxDefaultItem("※フセンなし",
                FusenComboBoxItemType.NoFusen);
            this.ContextMenu = new ContextMenu();
            this.Items = new List<FusenComboBoxItem>();
            // The drop-down's flag already defaults to false, so the setter's guard skips and no
            // layout update runs during construction.
            this.NoSpecifiedEnabled = false;
            // The bound items are drawn by OnDrawItem, so this only names the member the base
            // class would use for text.
            this.DisplayMember = "Text";
            // The native list portion is kept one pixel tall. The visible list is the
            // FusenDropDown form.
            base.DropDownHeight = 1;
        }

        #endregion

        #region protected メソッド

        /// <summary>
        /// Windows による Font プロパティの変更を処理する
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // A single copy is shared by the form and its checked list, so both draw with the same
            // font.
            var fonts = (Font)Font.Clone();
            m_DropDown.Font = fonts;
            m_DropDown.DropDownFont = fonts;
        }

        /// <summary>
        /// ImeMode プロパティ値の変更を処理します。
        /// </summary>
        /// <param name="e">空のイベントデータを格納している EventArgs。</param>
        protected override void OnImeModeChanged(EventArgs e)
        {
            base.OnImeModeChanged(e);
            // The form follows the combo box's IME mode and passes it on to its list in its own
            // override.
            m_DropDown.ImeMode = ImeMode;
        }

        /// <summary>
        /// ドロップダウン コントロールが表示されようとしているときに発生するイベントを発呼します。
        /// </summary>
        /// <remarks>
        /// コントロールが描画された際にドロップダウンを表示しようとすると、描画が終わらないうちに移動してしまう。
        /// コントロールの移動と描画処理のタイミングがずれることを回避するために描画処理の終了を待つ。
        /// </remarks>
        /// <param name="e">空のイベントデータを格納している EventArgs。</param>
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            // The body runs later through the message queue. The Visible check then makes a second
            // open request, while the form is already showing, do nothing.
            this.BeginInvoke(new Action(() =>
            {
                if (!m_DropDown.Visible)
                {
                    // ドロップダウンの表示場所を計算する
                    m_DropDown.Location = CreateDropdownPoint();
                    // ドロップダウンのサイズを算出する
                    m_DropDown.Size = CreateDropdownSize();

                    // Set again on each opening, as well as in OnImeModeChanged.
                    m_DropDown.ImeMode = ImeMode;

                    // 表示場所を下にしたときにはみ出るかどうか
                    var currentScreen = Screen.FromControl(this);
                    // Worked example: a combo box 20 pixels high with its top at y=700 gives a
                    // location of y=720. A drop-down 100 pixels high then has its bottom at 820.
                    // If the working area ends at 800, the form moves to y=720-(20+100)=600, so
                    // its bottom meets the top of the combo box.
                    if (m_DropDown.Bottom > currentScreen.WorkingArea.Bottom)
                    {
                        m_DropDown.Location =
                        new Point(m_DropDown.Location.X, m_DropDown.Location.Y - (this.Size.Height + m_DropDown.Size.Height));
                    }
                    // The form works on copies. The real items change only when
                    // SelectionChangeCommited is handled, so an Escape-cancelled opening leaves
                    // them untouched.
                    var noSpecifiedItem = (FusenComboBoxItemBase)m_NoSpecifiedItem.Clone();
                    // The copies keep Items order. DropDown_SelectionChangeCommited depends on
                    // that to map list positions back to indexes.
                    var fusenItems = Items.ConvertAll(target => (FusenComboBoxItemBase)target.Clone());
                    var noFusenItem = (FusenComboBoxItemBase)m_NoFusenItem.Clone();
                    // SetupItems adds the special entries only when the form's enabled flags are
                    // set.
                    m_DropDown.SetupItems(noSpecifiedItem, fusenItems, noFusenItem);
                    // The form is shown with this control's window as owner.
                    m_DropDown.Show(this);
                }
            }));
        }

        /// <summary>
        /// Control はキーが押されるたびに出力されます。
        /// </summary>
        /// <param name="e">空のイベントデータを格納している KeyEventArgs。</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.F4)
            {
                // Down and F4 open the drop-down directly, without the native list.
                OnDropDown(EventArgs.Empty);
            }
            // Every key is swallowed except Tab, Left, Right, Home, End and any key with Alt. For
            // example, 'A' is marked handled, while Alt+Down passes through.
            e.Handled = (!e.Alt) &&
                (e.KeyCode != Keys.Tab) && (e.KeyCode != Keys.Left) &&
                (e.KeyCode != Keys.Right) && (e.KeyCode != Keys.Home) &&
                (e.KeyCode != Keys.End);
            base.OnKeyDown(e);
        }

        /// <summary>
        /// <see cref="E:System.Windows.Forms.ComboBox.DrawItem"/> イベントが発生するたびに呼び出されます。
        /// </summary>
        /// <param name="e">
        /// <see cref="T:System.Windows.Forms.DrawItemEventArgs"/> です。
        /// </param>
        /// <remarks>
        /// <list type="number">
        /// <item>
        /// [※指定なし] をチェックしている間は、フセンを描画せず [※指定なし] のアイテムの文字を描画します。
        /// </item>
        /// <item>
        /// [※指定なし] をチェックしていないとき、チェックされている項目をフセンとして左から順に描画します。
        /// </item>
        /// </list>
        /// </remarks>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            Graphics g = e.Graphics;
            Rectangle bound = e.Bounds;

            // Because ticking 指定なし clears everything else, drawing just its text here shows the
            // whole state.
            if (NoSpecifiedItemChecked)
            {
                // [※指定なし] をOn状態にしている場合
                // [※指定なし] の文字を描画して終了
                Rectangle rec = new Rectangle(bound.X, bound.Y,
                    bound.Width, bound.Height);
                FusenItemDrawTool.DrawText(g, m_NoSpecifiedItem.Text, rec,
                    e.Font, e.ForeColor);
                return;
            }

            int i = 0; // n枚目のフセンを描画するかどうかを判定するためのカウンタ
            // Squares are drawn in Items order, using only the ticked items.
            var colorList = CheckedFusenItems.ConvertAll(target => target.FusenColor);
            foreach (Color fusencolor in colorList)
            {
                // 描画するフセンの x座標を計算する
                var x = (i * bound.Height) + bound.X;
                Rectangle rec = new Rectangle(x, bound.Y + 1,
                    bound.Height - 3, bound.Height - 3);
                FusenItemDrawTool.DrawFusenImage(g, rec, fusencolor);

                i++;
            }

            if (NoFusenItemChecked)
            {
                // [※フセンなし] の文字を描画する
                var x = (i * bound.Height) + bound.X;
                Rectangle rec = new Rectangle(x, bound.Y,
                    bound.Width, bound.Height);
                FusenItemDrawTool.DrawText(g, m_NoFusenItem.Text, rec,
                    e.Font, e.ForeColor);
            }
        }

        /// <summary>
        /// ドロップダウンが閉じられた際に発生する
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>
        /// <para>
        /// TormetoComboBox.OnDropDownClosedからコールされて、
        /// 入力欄のローカルチェック処理が実行されてしまうため、
        /// 何も処理を行わない。
        /// </para>
        /// </remarks>
        protected override void OnDropDownClosed(EventArgs e)
        {
        }

        #endregion

        #region public メソッド

        #region フセンアイテムのチェック状態

        /// <summary>
        /// フセンアイテムのチェック状態を取得します。
        /// </summary>
        /// <param name="index">フセンアイテムのインデックス</param>
        public bool GetFusenItemChecked(int index)
        {
            // Only fusen items are addressable here. Valid indexes run from 0 to Items.Count-1,
            // and the special entries have no index.
            if (!IsRangeOfFusenItemCount(index))
            {
                throw new ArgumentOutOfRangeException("index");
            }
            // Reads the real item, not a drop-down copy.
            return Items[index].Checked;
        }

        /// <summary>
        /// フセンアイテムのチェック状態を設定します
        /// </summary>
        /// <param name="fusenItemIndex">フセンアイテムのインデックス</param>
        /// <param name="value">変更後の状態</param>
        public void SetFusenItemChecked(int fusenItemIndex, bool value)
        {
            if (!IsRangeOfFusenItemCount(fusenItemIndex))
            {
                throw new ArgumentOutOfRangeException("index");
            }
            var targetItem = Items[fusenItemIndex];
            // Setting an unchanged value returns without a redraw.
            if (targetItem.Checked != value)
            {
                targetItem.Checked = value;
                if (value)
                {
                    // Ticking a fusen unticks 指定なし but leaves フセンなし as it is. Unticking the last
                    // fusen lets UpdateItemsLayout tick a fallback.
                    m_NoSpecifiedItem.Checked = false;
                }
                UpdateItemsLayout();
            }
        }
        #endregion

        /// <summary>
        /// フセンアイテムやテキストボックスの状態をもとに、表示を最新化する
        /// </summary>
        public void UpdateItemsLayout()
        {
            // The special entries count only while enabled, through the getters used by
            // ExistsCheckedItem.
            if (ExistsCheckedItem())
            {
                Refresh();
            }
            else
            {
                // Fallback order: 指定なし is preferred. フセンなし is used only when 指定なし is disabled. If
                // both are disabled, nothing is ticked and the box just redraws.
                if (this.NoSpecifiedEnabled)
                {
                    // Example: with 指定なし enabled, unticking the only ticked fusen arrives here and
                    // ticks 指定なし.
                    m_NoSpecifiedItem.Checked = true;
                }
                else if (this.NoSpecifiedEnabled == false && this.NoFusenEnabled)
                {
                    m_NoFusenItem.Checked = true;
                }
                Refresh();
            }
        }

        #endregion

        #region private メソッド

        /// <summary>
        /// チェックされているアイテムが存在するかどうかを返します。
        /// </summary>
        /// <returns>
        ///  [※指定なし] がチェックされているか、チェックされているフセンアイテムが1つ以上存在する場合 true。
        ///  それ以外の場合 false。
        /// </returns>
        private bool ExistsCheckedItem()
        {
            // Used to decide whether a fallback entry must be ticked.
            return this.NoSpecifiedItemChecked ||
                   0 < this.CheckedFusenItems.Count ||
                   this.NoFusenItemChecked;
        }

        /// <summary>
        /// ドロップダウンに表示するアイテムの数を返却します
        /// </summary>
        /// <returns>ドロップダウンに表示するアイテムの数</returns>
        /// <remarks>
        /// <para>
        /// ドロップダウンに表示するアイテムの数は、以下の条件の合計です。
        /// <list type="number">
        /// <item>フセンアイテムの数</item>
        /// <item>[※指定なし] が有効になっている場合は 1、[※指定なし] が無効になっている場合は0</item>
        /// <item>[※フセンなし] が有効になっている場合は 1、[※フセンなし] が無効になっている場合は0</item>
        /// </list>
        /// </para>
        /// </remarks>
        private int GetItemCount()
        {
            // Worked example: 5 fusens with both special entries enabled gives 7 rows, the same
            // rows SetupItems adds.
            var returnValue = this.Items.Count;
            if (this.NoSpecifiedEnabled)
            {
                returnValue++;
            }
            if (this.NoFusenEnabled)
            {
                returnValue++;
            }
            return returnValue;
        }

        /// <summary>
        /// ドロップダウンの描画開始位置を算出します
        /// </summary>
        /// <returns>ドロップダウンの描画開始位置</returns>
        private Point CreateDropdownPoint()
        {
            // Screen coordinates of the client area's top-left corner. Moving down by the full
            // control height places the form just under the box.
            var rec = this.RectangleToScreen(this.ClientRectangle);
            return new Point(rec.X, rec.Y + this.Size.Height);
        }

        /// <summary>
        /// ドロップダウンのサイズを算出します
        /// </summary>
        /// <returns>ドロップダウンのサイズ</returns>
        private Size CreateDropdownSize()
        {
            // The row count is capped at MaxDropDownItems, and the list scrolls beyond that.
            int itemCount = this.GetItemCount();
            if (itemCount > this.MaxDropDownItems)
            {
                itemCount = this.MaxDropDownItems;
            }
            else if (itemCount == 0)
            {
                // An empty list still gets one row of height, so the form is never zero-high.
                itemCount = 1;
            }
            // Example: 12 rows, MaxDropDownItems of 8 and ItemHeight of 15 give 8×15+2=122 pixels,
            // at the combo box's width.
            return new Size(this.Size.Width, (m_DropDown.ItemHeight * itemCount) + 2);
        }

        /// <summary>
        /// 引数で指定したインデックスが「有効なインデックスの範囲」に存在するかどうかを判断する（falseは「無効なインデックス」）
        /// </summary>
        /// <param name="index">フセンアイテムのインデックス</param>
        /// <returns>
        ///  引数で指定したインデックスが有効なインデックスの範囲に存在する場合 true、
        ///  それ以外の場合 false。
        /// </returns>
        private bool IsRangeOfFusenItemCount(int index)
        {
            // Bounds check used by both public tick accessors.
            return 0 <= index && index < this.Items.Count;
        }

        /// <summary>
        /// キーがフォーカス移動キーかどうかを判定します。
        /// つまり、Shift, Ctrl, Alt の修飾キーを除いて Tab もしくは Enterキーならば true を返します。
        /// </summary>
        /// <param name="keyData">Keys 列挙定数</param>
        /// <returns>キーがフォーカス移動キーである場合は true、それ以外の場合は false</returns>
        private static bool IsFocusMoveKey(Keys keyData)
        {
            Keys modifierKeys = Keys.Shift | Keys.Control | Keys.Alt;
            // Modifier bits are stripped so that Shift+Tab and Ctrl+Enter count too. For example,
            // Tab|Shift reduces to Tab and returns true.
            Keys keyNotModifierKeys = keyData & ~modifierKeys;
            return keyNotModifierKeys == Keys.Tab || keyNotModifierKeys == Keys.Return;
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// FusenDropDown がユーザーにより非表示になった際、ドロップダウンを閉じるための処理を実行します。
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">空のイベントデータを格納している EventArgs。</param>
        /// <remarks>
        ///  ドロップダウンリストのアイテムは表示する度に設定し直しているので、
        ///  閉じるたびに保持しているアイテムを明示的に破棄するための処理を行います。
        /// </remarks>
        private void Dropdown_Hidden(object sender, EventArgs e)
        {
            // Hidden is raised after Hide, so Visible is false here. The copies are then dropped,
            // and the next opening rebuilds them.
            if (!m_DropDown.Visible)
            {
                m_DropDown.ClearItems();
                // This calls the inherited close handling directly, so the close is reported only
                // once the form has actually hidden, not through this class's empty override.
                base.OnDropDownClosed(EventArgs.Empty);
            }
        }

        /// <summary>
        /// FusenDropDown でキーが押下された際に実行します。
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">Key イベントデータを格納している KeyEventArgs。</param>
        /// <remarks>フォーカス移動キーを押下は、フォーカス移動処理を実行する。</remarks>
        private void DropDown_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData includes the modifier bits, which IsFocusMoveKey strips.
            Keys input = e.KeyData;
            if (!IsFocusMoveKey(input))
            {
                return;
            }
            // The key is processed as a dialog key of the combo box, so Tab or Enter pressed in
            // the list moves focus on from the combo box.
            ProcessDialogKey(input);
        }

        /// <summary>
        /// フセンドロップダウンでの選択状態が変更され、変更された状態を反映した結果を通知された際に発生します。
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">空のイベントデータを格納している EventArgs。</param>
        /// <remarks>内部に保持している選択状態を更新し、親コントロールに通知します。</remarks>
        private void DropDown_SelectionChangeCommited(object sender, EventArgs e)
        {
            // [※指定なし] の状態を格納する
            if (NoSpecifiedEnabled)
            {
                // Only read when enabled, because otherwise the form has no such row and the
                // lookup would return null.
                m_NoSpecifiedItem.Checked =
                    m_DropDown.RetrieveNoSpecifiedItem().Checked;
            }
            // フセンアイテムの状態を格納する
            var items = m_DropDown.RetrieveFusenItems();
            // The copies were added in Items order, so copy i corresponds to Items[i].
            for (var i = 0; i < items.Count; i++)
            {
                Items[i].Checked = items[i].Checked;
            }
            // [※フセンなし] の状態を格納する
            if (NoFusenEnabled)
            {
                m_NoFusenItem.Checked =
                    m_DropDown.RetrieveNoFusenItem().Checked;
            }
            // Applies the fallback tick and redraws before observers are notified.
            UpdateItemsLayout();

            // 親コントロールに値の変更を通知する
            OnSelectionChangeCommitted(EventArgs.Empty);
        }
        #endregion

        #region 内部クラス

        /// <summary>
        /// TormetoFusenComboBox での操作を可能にするために FusenComboBoxItem を模したリストです。
        /// </summary>
        protected internal class FusenDropDown : Form
        {
            #region フィールド

            /// <summary>
            /// 非表示化と親ウィンドウのアクティブ化を遅延実行するためのタイマー
            /// </summary>
            private System.Windows.Forms.Timer m_WindowsManageTimer = new System.Windows.Forms.Timer();

            /// <summary>
            /// フセンアイテムを表示するチェックボックスリストです。
            /// </summary>
            private readonly CustomCheckedListBox m_CheckedListBox;

            /// <summary>
            /// The control passed in by the combo box that owns this form.
            /// </summary>
            private readonly Control m_Parent;

            /// <summary>
            /// Set by Escape so that the next deactivation discards the ticks. Activation resets
            /// it.
            /// </summary>
            private bool m_Canceled;

            #endregion

            #region イベント

            /// <summary>
            /// ドロップダウンが非表示になったときに発生します。
            /// </summary>
            public event EventHandler<EventArgs> Hidden;

            /// <summary>
            /// チェックがされるなどの変更が反映された際に発生します。
            /// </summary>
            public event EventHandler<EventArgs> SelectionChangeCommited;

            #endregion

            #region プロパティ

            /// <summary>
            /// Row height of the checked list, used by CreateDropdownSize to size the form.
            /// </summary>
            public int ItemHeight
            {
                get
                {
                    return m_CheckedListBox.ItemHeight;
                }
            }

            /// <summary>
            /// Font of the inner checked list, set alongside the form's own font.
            /// </summary>
            public Font DropDownFont
            {
                get
                {
                    return m_CheckedListBox.Font;
                }
                set
                {
                    m_CheckedListBox.Font = value;
                }
            }

            public int SelectedIndex
            {
                get
                {
                    // Passes straight through to the inner checked list.
                    return m_CheckedListBox.SelectedIndex;
                }
                set
                {
                    m_CheckedListBox.SelectedIndex = value;
                }
            }

            #region PCA動作

            /// <summary>
            /// [※指定なし] を有効にするかどうか
            /// </summary>
            public bool NoSpecifiedEnabled { get; set; }

            /// <summary>
            /// [※フセンなし] を有効にするかどうか
            /// </summary>
            public bool NoFusenEnabled { get; set; }

            #endregion

            /// <summary>
            /// The list box's own collection, which holds the item copies.
            /// </summary>
            private System.Windows.Forms.ListBox.ObjectCollection Items
            {
                get { return m_CheckedListBox.Items; }
            }

            private List<FusenComboBoxItemBase> ComboBoxItemBaseList
            {
                get
                {
                    // A new snapshot on each call, so its positions match the list box rows at
                    // that moment.
                    return Items.Cast<FusenComboBoxItemBase>().ToList();
                }
            }

            #endregion

            #region コンストラクタ／デストラクタ

            /// <summary>
            /// FusenDropDown クラスの新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="parent">ドロップダウンを表示する親コントロール</param>
            public FusenDropDown(Control parent)
            {
                // Layout is suspended while the list and the form are configured, and resumed once
                // at the end.
                SuspendLayout();

                m_Parent = parent;

                // The timer defers hiding until after deactivation has been processed.
                m_WindowsManageTimer.Tick += WindowsManageTimer_Tick;
                // The smallest interval, so the tick comes on the next timer message.
                this.m_WindowsManageTimer.Interval = 1;

                #region コントロールのデザイン

                m_CheckedListBox = new CustomCheckedListBox();
                m_CheckedListBox.BorderStyle = BorderStyle.None;
                // A single click toggles a row's tick.
                m_CheckedListBox.CheckOnClick = true;
                m_CheckedListBox.Dock = DockStyle.Fill;
                m_CheckedListBox.FormattingEnabled = true;
                m_CheckedListBox.HorizontalScrollbar = true;
                m_CheckedListBox.ItemCheck += CheckedListBox_ItemCheck;
                m_CheckedListBox.KeyDown += CheckedListBox_KeyDown;
                m_CheckedListBox.Location = new Point(0, 0);
                m_CheckedListBox.Name = "m_CheckedListBox";
                m_CheckedListBox.Size = new Size(47, 15);
                m_CheckedListBox.SelectionMode = SelectionMode.One;

                AutoScaleDimensions = new SizeF(6F, 13F);
                AutoScaleMode = AutoScaleMode.Font;
                BackColor = SystemColors.Menu;
                ClientSize = new Size(47, 16);
                ControlBox = false;
                Controls.Add(this.m_CheckedListBox);
                ForeColor = SystemColors.ControlText;
                FormBorderStyle = FormBorderStyle.FixedToolWindow;
                // The form sees key presses before its list does, which lets the combo box's
                // handler catch Tab and Enter.
                KeyPreview = true;
                MinimizeBox = false;
                Name = "m_DropDown";
                // Manual start position, so the Location computed in OnDropDown is used as given.
                StartPosition = FormStartPosition.Manual;
                ShowInTaskbar = false;

                #endregion

                ResumeLayout(false);
            }

            #endregion

            /// <summary>
            /// ドロップダウンに表示する選択肢を格納します
            /// </summary>
            /// <param name="noSpecifiedItem">TormetoFusenComboBox の [※指定なし] アイテム</param>
            /// <param name="fusenItems">TormetoFusenComboBox のフセンアイテムを格納したコレクション</param>
            /// <param name="noFusenItem">TormetoFusenComboBox の [※フセンなし] アイテム</param>
            public void SetupItems(FusenComboBoxItemBase noSpecifiedItem,
                                   List<FusenComboBoxItemBase> fusenItems,
                                   FusenComboBoxItemBase noFusenItem)
            {
                // Rows are added in the fixed order 指定なし, fusens, フセンなし. CommitItemChecked reads
                // the ticks back in the same order.
                this.Items.Clear();
                if (NoSpecifiedEnabled)
                {
                    this.Items.Add(noSpecifiedItem);
                }
                this.Items.AddRange(fusenItems.ToArray());
                if (NoFusenEnabled)
                {
                    this.Items.Add(noFusenItem);
                }
                int i = 0;
                // Copies each item's tick into the list without raising ItemCheck, so the
                // exclusivity rules cannot change the state being loaded. The counter i tracks the
                // row.
                ComboBoxItemBaseList.ConvertAll(item => item.Checked)
                                    .ForEach(isChecked =>
                                    {
                                        SetItemCheckedIgnoreItemCheckEvent(i, isChecked);
                                        ++i;
                                    });
            }

            /// <summary>
            /// ドロップダウンのフセンアイテムを返却します
            /// </summary>
            /// <returns>ドロップダウンのフセンアイテム</returns>
            public List<FusenComboBoxItem> RetrieveFusenItems()
            {
                // Picks only the Normal rows, in list order, which is Items order.
                var retultItems
                    = ComboBoxItemBaseList.FindAll(item => item.FusenItemType == FusenComboBoxItemType.Normal)
                                          .Cast<FusenComboBoxItem>()
                                          .ToList();
                return retultItems;
            }

            /// <summary>
            /// ドロップダウンの [※指定なし] アイテムを返却します
            /// </summary>
            /// <returns>[※指定なし] アイテム</returns>
            public FusenComboBoxItemBase RetrieveNoSpecifiedItem()
            {
                // List.Find returns null when there is no such row, so callers ask only when the
                // entry is enabled.
                var retultItem
                    = ComboBoxItemBaseList.Find(target => target.FusenItemType == FusenComboBoxItemType.NoSpecified);
                return retultItem;
            }

            /// <summary>
            /// ドロップダウンの [※フセンなし] アイテムを返却します
            /// </summary>
            /// <returns>[※フセンなし] アイテム</returns>
            public FusenComboBoxItemBase RetrieveNoFusenItem()
            {
                // Also null when the row is absent.
                var retultItem
                    = ComboBoxItemBaseList.Find(target => target.FusenItemType == FusenComboBoxItemType.NoFusen);
                return retultItem;
            }

            /// <summary>
            /// コンポーネントが保持しているオブジェクトを破棄します。
            /// </summary>
            public void ClearItems()
            {
                // Called after each hide. The next opening rebuilds the rows.
                this.Items.Clear();
            }

            #region チェック時の処理

            private void SetItemCheckedIgnoreItemCheckEvent(int index, bool value)
            {
                try
                {
                    // The handler is detached so this programmatic change does not re-enter
                    // CheckedListBox_ItemCheck.
                    this.m_CheckedListBox.ItemCheck -= CheckedListBox_ItemCheck;
                    this.m_CheckedListBox.SetItemChecked(index, value);
                }
                finally
                {
                    // Reattached in finally, so the exclusivity rules come back even if
                    // SetItemChecked throws.
                    this.m_CheckedListBox.ItemCheck += CheckedListBox_ItemCheck;
                }
            }

            /// <summary>
            /// ドロップダウンで選択した状態をコミットします
            /// </summary>
            private void CommitItemChecked()
            {
                // Walks the rows in SetupItems order. With both entries enabled and 3 fusens, row
                // 0 is 指定なし, rows 1 to 3 are the fusens and row 4 is フセンなし.
                int itemIndex = 0;
                if (NoSpecifiedEnabled)
                {
                    RetrieveNoSpecifiedItem().Checked =
                        m_CheckedListBox.GetItemChecked(itemIndex++);
                }
                RetrieveFusenItems()
                    .ForEach(item =>
                    {
                        // Each fusen copy takes the next row's tick. The counter carries on from
                        // the 指定なし row.
                        item.Checked = m_CheckedListBox.GetItemChecked(itemIndex++);
                    });
                if (NoFusenEnabled)
                {
                    RetrieveNoFusenItem().Checked =
                        m_CheckedListBox.GetItemChecked(itemIndex);
                }
            }

            /// <summary>
            /// [※指定なし] のインデックスを返却します
            /// </summary>
            /// <returns>[※指定なし] のインデックス</returns>
            private int GetNoSpecifiedItemIndex()
            {
                // Returns the row position of 指定なし, which is 0 whenever it was added, or -1 when
                // it is absent.
                int returnValue = 0;
                foreach (FusenComboBoxItemBase item in this.Items)
                {
                    if (item.FusenItemType == FusenComboBoxItemType.NoSpecified)
                    {
                        return returnValue;
                    }
                    returnValue++;
                }
                return -1;
            }

            /// <summary>
            /// [※指定なし] 以外のアイテムのチェック状態を設定します
            /// </summary>
            /// <param name="value">チェック状態</param>
            private void SetItemsCheckedIgnoreItemCheckEvent(bool value)
            {
                int i = 0;
                // Every row is set to value except 指定なし, which gets the opposite.
                ComboBoxItemBaseList.ForEach(target =>
                {
                    if (target.FusenItemType != FusenComboBoxItemType.NoSpecified)
                    {
                        // For example, value false unticks all fusens and フセンなし.
                        SetItemCheckedIgnoreItemCheckEvent(i, value);
                    }
                    else
                    {
                        // With value false, 指定なし is ticked, so the list never ends up fully empty
                        // when that entry exists.
                        SetItemCheckedIgnoreItemCheckEvent(i, !value);
                    }
                    ++i;
                });
            }

            #endregion

            #region オーバーライドメソッド

            /// <summary>
            /// Hidden イベントを発生させます。
            /// </summary>
            /// <param name="args">EventArgs</param>
            private void OnHidden(EventArgs args)
            {
                // The handler is copied first, so an unsubscription between the null check and the
                // call cannot cause a null call.
                var handler = this.Hidden;
                if (handler != null)
                {
                    handler(this, args);
                }
            }

            /// <summary>
            /// SelectionChangeCommited イベントを発生させます。
            /// </summary>
            /// <param name="e">EventArgs</param>
            private void OnSelectionChangeCommited(EventArgs e)
            {
                // Uses the same copy-then-invoke pattern as OnHidden.
                var handler = this.SelectionChangeCommited;
                if (handler != null)
                {
                    handler(this, e);
                }
            }

            #endregion

            #region ウィンドウイベント

            protected override void OnActivated(EventArgs e)
            {
                base.OnActivated(e);

                // Each time the form is activated, a previous Escape is forgotten.
                this.m_Canceled = false;
            }

            protected override void OnDeactivate(EventArgs e)
            {
                base.OnDeactivate(e);

                // Losing activation commits the ticks unless Escape cancelled; the actual hiding,
                // and Hidden after it, are deferred to the timer tick.
                if (!m_Canceled)
                {
                    // The list ticks are written into the copies before the event fires, so the
                    // combo box's handler reads the committed state.
                    CommitItemChecked();
                    this.OnSelectionChangeCommited(EventArgs.Empty);
                }
                this.m_WindowsManageTimer.Start();
            }

            private void WindowsManageTimer_Tick(object sender, EventArgs e)
            {
                // Stopped first so the tick runs only once per deactivation.
                this.m_WindowsManageTimer.Stop();
                // 親コントロールがあればアクティブにする
                if (this.Owner != null)
                {
                    // Activation returns to the owner window.
                    this.Owner.Activate();
                }
                // 自コントロールは非表示にする
                this.Hide();
                // Raised after Hide, so the combo box's handler sees Visible as false and clears
                // the rows.
                this.OnHidden(EventArgs.Empty);
            }

            /// <summary>
            /// Tab キーが押下された際に実行します。
            /// </summary>
            /// <param name="forward">Tab キーの押下が順方向のものであるかどうかを示す。Tab キーの押下は true、Shift + Tab キーの押下は false。</param>
            /// <returns>
            /// Tab キーが処理されている場合は true、それ以外の場合は false。
            /// </returns>
            [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
            protected override bool ProcessTabKey(bool forward)
            {
                // スーパークラスより前に実行して、フォーカス移動による FusenDropDown へのイベントを避けるようにする。
                // そうしないと、ドロップダウンの表示・非表示がちらつく。
                this.Hide();
                // Focus then moves as usual once the form is already hidden.
                return base.ProcessTabKey(forward);
            }

            /// <summary>
            /// ImeMode の値が変更された際に発生します。
            /// </summary>
            /// <param name="e">EventArgs</param>
            protected override void OnImeModeChanged(EventArgs e)
            {
                base.OnImeModeChanged(e);
                // The IME mode is passed on to the list, which has the focus while the form is
                // shown.
                m_CheckedListBox.ImeMode = ImeMode;
            }
            #endregion

            #region コントロールのイベント

            /// <summary>
            /// フセンリストのチェックボックスのチェック状態が変化したときに発生します。
            /// </summary>
            /// <param name="sender">イベント発生源</param>
            /// <param name="e">ItemCheckEventArgs</param>
            private void CheckedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
            {
                // ItemCheck fires before the tick changes, so NewValue is the state being applied.
                bool isChecked = e.NewValue == CheckState.Checked;
                // Exclusivity is enforced only for ticking, and only while 指定なし exists. Without
                // it, フセンなし and fusens can be ticked together.
                if (!NoSpecifiedEnabled || !isChecked)
                {
                    return;
                }
                FusenComboBoxItemType selectedItemType
                    = ComboBoxItemBaseList[e.Index].FusenItemType;
                switch (selectedItemType)
                {
                    case FusenComboBoxItemType.NoSpecified:
                        // Ticking 指定なし unticks every other row. The helper sets 指定なし itself to
                        // true, which agrees with NewValue.
                        SetItemsCheckedIgnoreItemCheckEvent(false);
                        return;
                    case FusenComboBoxItemType.Normal:
                    case FusenComboBoxItemType.NoFusen:
                        // Ticking any other row must untick 指定なし, which requires its row to be
                        // present.
                        int noSpecifiedItemIndex = GetNoSpecifiedItemIndex();
                        if (noSpecifiedItemIndex < 0)
                        {
                            throw new InvalidOperationException(
                                    "[※指定なし]のアイテムがドロップダウンにありません。");
                        }
                        // Only the 指定なし row is changed. Other ticks stay as they are.
                        SetItemCheckedIgnoreItemCheckEvent(noSpecifiedItemIndex, false);
                        return;
                    default:
                        throw new TormetoArgumentException("想定外の FusenItemType が指定されました。");
                }
            }

            /// <summary>
            /// フセンリストのチェックボックスがキー押下されたときに発生します。
            /// </summary>
            /// <param name="sender">イベント発生源</param>
            /// <param name="e">KeyEventArgs</param>
            private void CheckedListBox_KeyDown(object sender, KeyEventArgs e)
            {
                switch (e.KeyCode)
                {
                    case Keys.Delete:
                        // Delete sets all the rows: plain Delete leaves only 指定なし ticked, and
                        // Shift+Delete ticks everything except 指定なし.
                        SetItemsCheckedIgnoreItemCheckEvent(e.Shift);
                        e.Handled = true;
                        break;
                    case Keys.Escape:
                        // The flag is set before hiding, so the deactivation that follows skips
                        // the commit.
                        this.m_Canceled = true;
                        Hide();
                        e.Handled = true;
                        break;
                    case Keys.F4:
                        // F4 closes the list without cancelling, so the ticks are committed.
                        Hide();
                        e.Handled = true;
                        break;
                    default:
                        break;
                }
            }

            #endregion

            #region 内部クラスの定義

            /// <summary>
            /// TormetoFusenComboBox の FusenDropDown 専用のチェックボックスリストを提供します
            /// </summary>
            private class CustomCheckedListBox : TormetoCheckedListBox
            {
                /// <summary>
                /// 現在フォーカスしている項目のインデックス
                /// </summary>
                private int m_CurrentFocusedIndex;

                /// <summary>
                ///	TormetoFusenComboBox.FusenDropDown.CustomCheckedListBox クラスの新しいインスタンスを初期化します。
                /// </summary>
                public CustomCheckedListBox()
                {
                    // -1 means no row is tracked yet, so the first hover over any row selects it.
                    this.m_CurrentFocusedIndex = -1;
                }

                /// <summary>
                ///　引数で指定したインデックスが「有効なインデックスの範囲」に存在するかどうかを判断する
                /// </summary>
                /// <param name="index">アイテムのインデックス</param>
                /// <returns>指定したインデックスが有効なインデックスの範囲に存在する場合 true、それ以外の場合 false。</returns>
                public bool IsRangeOfItemIndex(int index)
                {
                    return 0 <= index && index < Items.Count;
                }

                /// <summary>
                /// <see cref="E:System.Windows.Forms.ListBox.DrawItem"/> イベントが発生するたびに呼び出されます。
                /// このメソッドはオーバーライドできます。ALT 区切り記号文字が検出されない場合、DrawMode が OwnerDrawVariable の場合、または Items が空のコレクションの場合は、呼び出されません。
                /// </summary>
                /// <param name="e">
                /// <see cref="T:System.Windows.Forms.DrawItemEventArgs"/> です。
                /// </param>
                protected override void OnDrawItem(DrawItemEventArgs e)
                {
                    // A null argument is ignored rather than passed to the base class.
                    if (e == null)
                    {
                        return;
                    }
                    base.OnDrawItem(e);

                    // Index -1 is drawn for an empty list, and it gets no item drawing.
                    if (!IsRangeOfItemIndex(e.Index))
                    {
                        return;
                    }
                    var item = this.GetItem(e.Index);
                    Graphics g = e.Graphics;
                    Rectangle bounds = e.Bounds;

                    // 文字を右にずらして描画する
                    int x = bounds.X + 15;
                    int y = bounds.Y + 1;
                    int width = bounds.Height - 3;
                    int height = width;
                    // The text is drawn to the right of the square slot for every row, so text in
                    // special rows lines up with text in fusen rows.
                    var rec = new Rectangle(x + width, y,
                                            e.Bounds.Width, e.Bounds.Height);
                    FusenItemDrawTool.DrawText(g, item.Text, rec,
                                               e.Font, e.ForeColor);

                    // [※フセンなし] と [※指定なし] では画像描画を行わない
                    if (item.FusenItemType != FusenComboBoxItemType.Normal)
                    {
                        return;
                    }

                    var r = new Rectangle(x, y, width, height);
                    FusenItemDrawTool.DrawFusenImage(g, r, item.FusenColor);
                }

                /// <summary>
                /// マウスポインターが上を移動したあとで発生します。
                /// </summary>
                /// <param name="e">空のイベントデータを格納している MouseEventArgs。</param>
                protected override void OnMouseMove(MouseEventArgs e)
                {
                    base.OnMouseMove(e);

                    // IndexFromPoint returns -1 off the rows, which the range check rejects.
                    int hoverdIndex = this.IndexFromPoint(e.Location);
                    // The row under the pointer is selected as the pointer moves. The tracked
                    // index avoids selecting the same row again on every move.
                    if (IsRangeOfItemIndex(hoverdIndex) && hoverdIndex != this.m_CurrentFocusedIndex)
                    {
                        this.m_CurrentFocusedIndex = hoverdIndex;
                        this.SetSelected(hoverdIndex, true);
                    }
                }

                /// <summary>
                /// Visible プロパティの値が変更されたときに発生します。
                /// </summary>
                /// <param name="e">空のイベントデータを格納している EventArgs。</param>
                protected override void OnVisibleChanged(EventArgs e)
                {
                    base.OnVisibleChanged(e);

                    // Reset whenever the form is shown or hidden, so the first hover after
                    // reopening selects its row.
                    this.m_CurrentFocusedIndex = -1;
                }

                /// <summary>
                /// 指定したアイテムのインデックスからアイテムを返却します
                /// </summary>
                /// <param name="index">アイテムのインデックス</param>
                /// <returns>アイテム</returns>
                public FusenComboBoxItemBase GetItem(int index)
                {
                    if (!IsRangeOfItemIndex(index))
                    {
                        throw new ArgumentNullException("index");
                    }
                    // The cast with as gives null for any item that is not a
                    // FusenComboBoxItemBase.
                    return Items[index] as FusenComboBoxItemBase;
                }
            }
            #endregion
        }

        #endregion
    }
}
