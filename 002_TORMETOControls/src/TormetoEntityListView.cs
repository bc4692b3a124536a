/*
 * Shows entity objects in a details-view ListView running in virtual mode, backed by its own list
 * m_Items whose items carry each entity in Tag. Entities enter through ShowEntities or AddEntities
 * and pass through CreateItems. CreateItems uses CustomItemCreator when it is set, or else
 * ItemCreator, whose cached core maps each column (named "Column" plus a property name) to a
 * reflection-based text converter. VirtualListSize follows m_Items.Count, and
 * OnRetrieveVirtualItem serves items by index, so sorting, selection and checks all act on
 * positions and state in m_Items. Columns need to exist before items are first created, or
 * Initialize must be called afterward.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// ListViewにエンティティオブジェクトを簡易に表示するためのコントロールです。
    /// </summary>
    /// <remarks>
    /// 以下のプロパティは、必ずfalseに設定し直してください。
    /// <list type="bullet">
    ///     <item>MultiSelect</item>
    /// </list>
    /// </remarks>
    /// <seealso cref="TormetoListView"/>
    public class TormetoEntityListView : TormetoListView
    {
        #region TormetoEntityListView

        /// <summary>
        /// ListViewItemを作成するためのコンバーターを取得・設定します。
        /// </summary>
        public ListViewItemCreator ItemCreator
        {
            get;
            set;
        }

        /// <summary>
        /// ListViewItemを作成するための、デフォルトでは無いカスタムコンバーターを取得・設定します。
        /// カスタムコンバーターを設定した場合、ItemCreatorを用いたItemの作成は行われません。
        /// </summary>
        public IListViewItemCreator CustomItemCreator
        {
            // When set, CreateItems uses this in place of ItemCreator, so the image, tooltip and
            // group settings on ItemCreator no longer affect new items; the double Checked flip in
            // CreateItems still runs on its items.
            get;
            set;
        }

        /// <summary>
        /// ListViewItemの数を取得します。
        /// </summary>
        public int ItemsCount
        {
            get
            {
                // The constructor turns VirtualMode on, so by default this is VirtualListSize,
                // which the add and remove methods keep equal to m_Items.Count.
                if (!this.VirtualMode)
                    return this.Items.Count;

                return this.VirtualListSize;
            }
        }

        /// <summary>
        /// ListViewItemが存在するかどうかを取得します。
        /// </summary>
        public bool HasItems
        {
            get { return this.ItemsCount > 0; }
        }

        /// <summary>
        /// ListViewItemが選択されているかどうかを取得します。
        /// </summary>
        public bool IsSelected
        {
            // Reads each item's Selected flag from m_Items rather than SelectedIndices;
            // IsSelectedSingle and IsChecked scan the same list.
            get { return this.m_Items.Any(item => item.Selected); }
        }
        /// <summary>
        /// ListViewItemが1つだけ選択されているかどうかを取得します。
        /// </summary>
        public bool IsSelectedSingle
        {
            get { return this.m_Items.Count(item => item.Selected) == 1; }
        }
        
        /// <summary>
        /// ListViewItemがチェックされているかどうかを取得します。
        /// </summary>
        public bool IsChecked
        {
            get { return this.m_Items.Any(item => item.Checked); }
        }

        /// <summary>
        /// VirtualModeのListViewItemがチェックされたときに発生するイベントです。
        /// </summary>
        public event EventHandler VirtualItemChecked;

        /// <summary>
        /// リストビューアイテムリストを格納します。
        /// </summary>
        private readonly List<ListViewItem> m_Items = new List<ListViewItem>();
        #endregion

        #region TormetoEntityListView(virtual methods)

        public TormetoEntityListView()
        {
            // The default creator keeps a reference back to this control so it can read its
            // columns, VirtualMode and Groups when it builds its converter.
            this.ItemCreator = new ListViewItemCreator(this);

            // In virtual mode the control holds no items itself; OnRetrieveVirtualItem supplies
            // them from m_Items by index.
            this.VirtualMode = true;
            this.View = View.Details;
            this.FullRowSelect = true;
            this.HideSelection = false;
            this.SortMarkEnabled = true;
            this.HeaderStyle = ColumnHeaderStyle.Clickable;
        }

        protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
        {
            base.OnRetrieveVirtualItem(e);

            // Indexes outside m_Items get a placeholder with one blank cell per column instead of
            // a null item. Example: 3 columns, m_Items.Count 5, index 5 gives a blank item with 3
            // cells.
            if (this.m_Items == null || e.ItemIndex < 0 || this.m_Items.Count - 1 < e.ItemIndex)
            {
                e.Item = new ListViewItem(new string[this.Columns.Count]);
                return;
            }

            e.Item = this.m_Items[e.ItemIndex];
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);
            // Sorts by the clicked column using the control's SortOrder property; Sort treats
            // every value other than Ascending as descending.
            this.Sort(e.Column, this.SortOrder);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Checks toggle only when the click lands on the check box image; see CheckOnClick.
            this.CheckOnClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Double clicks go through the same check-box hit test as single clicks.
            this.CheckOnClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Space toggles the first selected item, and through SwitchChecked every other
            // selected item along with it.
            if (e.KeyCode == Keys.Space)
            {
                var item = this.GetSelectedItem();
                if (item != null)
                    this.SwitchChecked(item);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Runs the same double Checked flip that CreateItems uses, over the existing items,
            // once the window handle exists.
            this.RedrawCheckBoxes();
        }
        #endregion

        #region TormetoEntityListView(methods)
        /// <summary>
        /// ソート有りの情報を初期化します
        /// </summary>
        public void Initialize()
        {
            // Marks column 0 as ascending; m_Items itself is not reordered here.
            if (this.SortMarkEnabled)
            {
                this.Sorting = System.Windows.Forms.SortOrder.Ascending;
                this.SetMarking(0, System.Windows.Forms.SortOrder.Ascending);
            }

            // Drops the cached converter, so the next CreateItems rebuilds it from the current
            // columns and creator settings.
            this.ItemCreator.Initialize();
        }

        /// <summary>
        /// ListViewにPcaColumnHeaderを追加します。
        /// </summary>
        /// <param name="name">カラム名。プロパティ名を入力してください。列キーから自動的に変換します。</param>
        /// <param name="text">ラベル名。一覧上の表示名</param>
        /// <param name="width">カラム幅</param>
        public void AddColumn(string name, string text, int width,Comparison<object> comparison= null)
        {
            // GetColumnNames strips the "Column" prefix back off to find the entity property. For
            // example, name "Code" gives column "ColumnCode", bound to property Code. A
            // comparison, if given, replaces text sorting for this column and receives the two
            // entities.
            var header = new TormetoColumnHeader2
            {
                Name = string.Format("Column{0}", name),
                Text = text,
                Width = width,
                Comparison=comparison
            };

            this.Columns.Add(header);
        }

        /// <summary>
        /// 指定したインデックスのカラム名を取得します。
        /// </summary>
        /// <param name="index">カラムインデックス</param>
        /// <returns>カラムの名前</returns>
        private string GetColumnName(int index)
        {
            return this.Columns[index].Name;
        }

        /// <summary>
        /// 全てのカラムの名前を取得します。
        /// </summary>
        /// <returns>カラムの名前の配列</returns>
        private string[] GetColumnNames()
        {
            var columnNames = new string[this.Columns.Count];
            for (var i = 0; i < this.Columns.Count; i++)
            {
                var column = this.Columns[i];
                // Removes the prefix added by AddColumn; a column added straight to Columns
                // without that prefix keeps its whole name as the property name.
                columnNames[i] = column.Name.Replace("Column", string.Empty);
            }

            return columnNames;
        }

        /// <summary>
        /// 指定したインデックスのカラムを取得します。
        /// </summary>
        /// <param name="index">カラムインデックス</param>
        /// <returns>カラム</returns>
        private TormetoColumnHeader2 GetColumn(int index)
        {
            // Returns null for columns not added through AddColumn, which makes Sort fall back to
            // text comparison.
            return this.Columns[index] as TormetoColumnHeader2;
        }

        /// <summary>
        /// 全ての<paramref name="entities"/>を<see cref="ListView"/>に表示します。
        /// 元々あった<paramref name="entities"/>は全て消去されます。
        /// </summary>
        /// <param name="entities">コレクション</param>
        public void ShowEntities<T>(IEnumerable<T> entities) where T : class
        {
            // Entities shown before are dropped, and the new ones appear in enumeration order.
            this.ClearEntities();
            this.AddEntities(entities);
        }

        /// <summary>
        /// 全ての<paramref name="entity"/>を<see cref="ListView"/>を消去します。
        /// </summary>
        public void ClearEntities()
        {
            this.VirtualListSize = 0;
            this.m_Items.Clear();
        }

        /// <summary>
        /// <paramref name="entity"/>を<see cref="ListView"/>に追加します。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        public void AddEntity<T>(T entity) where T : class
        {
            this.AddEntities(new[] { entity });
        }

        /// <summary>
        /// <paramref name="entities"/>を<see cref="ListView"/>に追加します。
        /// </summary>
        /// <param name="entities">エンティティのリスト</param>
        public void AddEntities<T>(IEnumerable<T> entities) where T : class
        {
            // CreateItems returns a deferred query, and AddRange runs it here. The virtual size
            // then follows the new count: for example, 4 items plus 3 entities gives 7.
            this.m_Items.AddRange(this.CreateItems(entities));
            this.VirtualListSize = this.m_Items.Count;
        }

        /// <summary>
        /// <paramref name="entity"/>を<see cref="ListView"/>から削除します。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        public void RemoveEntity<T>(T entity) where T : class
        {
            this.RemoveEntities(new[] { entity });
        }

        /// <summary>
        /// <paramref name="entities"/>を<see cref="ListView"/>から削除します。
        /// </summary>
        /// <param name="entities">エンティティのリスト</param>
        public void RemoveEntities<T>(IEnumerable<T> entities) where T : class
        {
            // Matches the entity held in each Tag against the collection with Contains, so
            // equality is whatever Contains applies for T. Example: 5 items with 2 matches gives
            // VirtualListSize 3, and then both items are removed.
            var removeItems = this.m_Items.FindAll(item => entities.Contains((T)item.Tag));
            this.VirtualListSize = this.m_Items.Count - removeItems.Count;
            removeItems.ForEach(target => this.m_Items.Remove(target));
        }

        /// <summary>
        /// 選択されているアイテムを削除します。
        /// </summary>
        public void RemoveSelectedItems()
        {
            var indices = new List<int>();
            // Indices are copied first because the selection is cleared and rebuilt below.
            foreach (int index in this.SelectedIndices)
                indices.Add(index);

            var removeItems = indices.Select(index => this.m_Items[index]).ToList();
            // Example: 5 items with indices 1 and 4 selected. Both are removed and the size
            // becomes 3. Index 1 is reselected, now pointing at the item that was at 2, while
            // index 4 is dropped as out of range.
            this.VirtualListSize = this.m_Items.Count - removeItems.Count;
            removeItems.ForEach(target => this.m_Items.Remove(target));

            this.SelectedIndices.Clear();
            indices.ForEach(index =>
            {
                if (index < this.ItemsCount)
                    this.SelectedIndices.Add(index);
            });

            // If every old index is now out of range, as when the last row was removed, the new
            // last item is selected instead; an empty list ends with nothing selected.
            if (this.SelectedIndices.Count == 0)
                this.SelectLast();
        }

        /// <summary>
        /// <paramref name="entity"/>を再描画します。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        public void RedrawEntity<T>(T entity) where T : class
        {
            this.RedrawEntities(new[] { entity });
        }

        /// <summary>
        /// <paramref name="entities"/>を再描画します。
        /// </summary>
        /// <param name="entities">エンティティのリスト</param>
        public void RedrawEntities<T>(IEnumerable<T> entities) where T : class
        {
            // Builds fresh items for the entities and puts each into the slot whose Tag is the
            // same object (reference comparison on object). Entities not in the list are skipped,
            // and positions stay as they were.
            foreach (var item in this.CreateItems(entities))
            {
                var index = this.m_Items.FindIndex(target => target.Tag == item.Tag);
                if (index >= 0)
                    this.m_Items[index] = item;
            }

            // Virtual mode fetches items when the control repaints, so invalidating is what brings
            // the replaced items on screen.
            this.Invalidate();
        }

        /// <summary>
        /// IEnumerable<T>でListViewItemを作成します。
        /// </summary>
        /// <param name="entities">エンティティ</param>
        /// <returns>ListViewItemの列挙</returns>
        private IEnumerable<ListViewItem> CreateItems<T>(IEnumerable<T> entities)
        {
            // The custom creator takes precedence whenever it is set.
            var items = (this.CustomItemCreator ?? this.ItemCreator).CreateItems(entities);

            // Create時も同じ処理
            if (this.CheckBoxes)
            {
                // ReSharper disable once PossibleMultipleEnumeration
                foreach (var item in items)
                {
                    // Each item's Checked is flipped twice, so its value ends as the creator set
                    // it; RedrawCheckBoxes applies the same double flip to existing items.
                    item.Checked = !item.Checked;
                    item.Checked = !item.Checked;
                }
            }

            return items;
        }

        /// <summary>
        /// 指定したインデックスのカラムを指定したソート順でソートします。
        /// </summary>
        /// <param name="index">カラムのインデックス</param>
        /// <param name="order">ソート順</param>
        private void Sort(int index, SortOrder order)
        {
            // Ascending gives 1 and anything else −1. That sign multiplies each comparison: with
            // Descending, a comparison of 2 becomes −2 and the order reverses.
            var sign = (order == SortOrder.Ascending ? 1 : -1);

            var column = this.GetColumn(index);
            if (column?.Comparison != null)
            {
                // 特殊なソート
                this.m_Items.Sort(delegate(ListViewItem x, ListViewItem y)
                {
                    // Custom comparisons see the entities in Tag, not the displayed text.
                    return column.Comparison(x.Tag, y.Tag) * sign;
                });
            }
            else
            {
                this.m_Items.Sort(delegate(ListViewItem x, ListViewItem y)
                {
                    // Fallback text order uses string.CompareTo, which is culture-sensitive,
                    // unlike the ordinal ListViewItemComparer. It reads a cell at this index on
                    // every item, and items from ItemCreator have one cell per column.
                    return x.SubItems[index].Text.CompareTo(y.SubItems[index].Text) * sign;
                });
            }

            this.Invalidate(); 
        }

        /// <summary>
        /// 追加された全てのエンティティを取得します。
        /// </summary>
        /// <returns>エンティティのリスト</returns>
        public List<T> GetEntities<T>()
        {
            // Casts every Tag to T, so T has to match the stored entity type; the order is the
            // current display order after any sort.
            return this.m_Items.Select(item => (T)item.Tag).ToList();
        }

        /// <summary>
        /// 選択されている最初のエンティティを取得します。
        /// </summary>
        /// <returns>エンティティ</returns>
        public T GetSelectedEntity<T>()
        {
            return this.GetSelectedEntities<T>().FirstOrDefault();
        }

        /// <summary>
        /// 選択されている箇所のエンティティを取得します。
        /// </summary>
        /// <returns>エンティティのリスト</returns>
        public List<T> GetSelectedEntities<T>()
        {
            return this.m_Items.Where(item => item.Selected).Select(item => (T)item.Tag).ToList();
        }

        /// <summary>
        /// チェックされている最初のエンティティを取得します。
        /// </summary>
        /// <returns>エンティティ</returns>
        public T GetCheckedEntity<T>()
        {
            return this.GetCheckedEntities<T>().FirstOrDefault();
        }

        /// <summary>
        /// チェックされている箇所のエンティティを取得します。
        /// </summary>
        /// <returns>エンティティのリスト</returns>
        public List<T> GetCheckedEntities<T>()
        {
            return this.m_Items.Where(item => item.Checked).Select(item => (T)item.Tag).ToList();
        }

        /// <summary>
        /// 選択されているListViewItemを取得します。
        /// </summary>
        /// <returns>選択されているListViewItemのリスト</returns>
        private List<ListViewItem> GetSelectedItems()
        {
            var result = new List<ListViewItem>();
            // SelectedIndices are positions in m_Items because the list is virtual; indices past
            // the end are ignored.
            foreach (int index in this.SelectedIndices)
            {
                if (index < this.m_Items.Count)
                    result.Add(this.m_Items[index]);
            }

            return result;
        }

        /// <summary>
        /// 選択されている最初のListViewItemを取得します。
        /// </summary>
        /// <returns>選択されているListViewItem</returns>
        private ListViewItem GetSelectedItem()
        {
            return this.GetSelectedItems().FirstOrDefault();
        }

        /// <summary>
        /// 全てのItemを選択します。
        /// そのときに選択したものは、なし状態にします。
        /// </summary>
        public void SelectAll()
        {
            // Clears first, then adds every index; each SelectItem also focuses its item, so the
            // last item ends up focused.
            this.SelectedIndices.Clear();

            for (var i = 0; i < this.ItemsCount; i++)
                this.SelectItem(i);
        }

        /// <summary>
        /// 選択しているものを、なし状態にします。
        /// </summary>
        public void ClearSelectAll()
        {
            this.SelectedIndices.Clear();
        }

        /// <summary>
        /// 先頭のItemを選択します。
        /// </summary>
        public void SelectFirst()
        {
            this.ClearSelectAll();

            if (this.HasItems)
                this.SelectItem(0);
        }

        /// <summary>
        /// 最後のItemを選択します。
        /// </summary>
        public void SelectLast()
        {
            this.ClearSelectAll();

            if (this.HasItems)
                this.SelectItem(this.ItemsCount - 1);
        }

        /// <summary>
        /// 指定したエンティティに当てはまるListViewItemを選択します。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        public void SelectEntity<T>(T entity) where T : class
        {
            this.SelectEntities(new[] { entity });
        }

        /// <summary>
        /// 指定したエンティティリストに当てはまるListViewItemを全て選択します。
        /// </summary>
        /// <param name="entities">エンティティのリスト</param>
        public void SelectEntities<T>(IEnumerable<T> entities) where T : class
        {
            this.ClearSelectAll();

            foreach (var entity in entities)
            {
                // Matches by reference, so an equal but distinct object is not found; the previous
                // selection is cleared even when nothing matches.
                var index = this.m_Items.FindIndex(item => ReferenceEquals(entity, item.Tag));
                if (index >= 0)
                    this.SelectItem(index);
            }
        }

        /// <summary>
        /// 指定したEntityのプロパティの値に基づいたListViewItemを選択します。
        /// </summary>
        /// <param name="match">TagにキャストされたEntityのプロパティの値を引数とした条件付きメソッド</param>
        public void SelectEntities<T>(Func<T, bool> match)
        {
            // Only the first item satisfying match is selected, and the existing selection is not
            // cleared first.
            var index = this.m_Items.FindIndex(item => match((T)item.Tag));
            if (index >= 0)
                this.SelectItem(index);
        }

        /// <summary>
        /// 指定したEntityが可視状態になるようにスクロールします。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        public void EnsureVisibleEntity<T>(T entity) where T : class
        {
            var index = this.m_Items.FindIndex(item => ReferenceEquals(entity, item.Tag));
            if (index >= 0)
                this.EnsureVisible(index);
        }

        /// <summary>
        /// 指定した位置のListViewItemを選択します。
        /// </summary>
        /// <param name="index">ListViewItemの位置</param>
        private void SelectItem(int index)
        {
            // Also makes this item the control's focused item.
            this.SelectedIndices.Add(index);
            this.m_Items[index].Focused = true;
        }

        /// <summary>
        /// 指定したエンティティに当てはまるListViewItemが選択されているかどうかを取得します。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        /// <returns>選択状態</returns>
        public bool IsEntitySelected<T>(T entity) where T : class
        {
            // Find returns null when no item holds this exact object, which yields false.
            return this.m_Items.Find(item => ReferenceEquals(entity, item.Tag))?.Selected ?? false;
        }

        /// <summary>
        /// ListViewItemのチェックボックスを再描画します。
        /// </summary>
        private void RedrawCheckBoxes()
        {
            this.m_Items.ForEach(item =>
            {
                item.Checked = !item.Checked;
                item.Checked = !item.Checked;
            });
        }

        /// <summary>
        /// ListViewItemを全てチェックします。
        /// </summary>
        public void CheckAll()
        {
            // Sets the flag directly on every item, then repaints and raises VirtualItemChecked.
            this.m_Items.ForEach(item => item.Checked = true);

            this.Invalidate();
            this.OnVirtualItemChecked();
        }

        /// <summary>
        /// ListViewItemのチェックを全て外します。
        /// </summary>
        public void UncheckAll()
        {
            this.m_Items.ForEach(item => item.Checked = false);

            this.Invalidate();
            this.OnVirtualItemChecked();
        }

        /// <summary>
        /// 指定したEntityのプロパティの値に基づいたListViewItemをチェックします。
        /// </summary>
        /// <param name="value">チェックの有無</param>
        /// <param name="match">TagにキャストされたEntityのプロパティの値を引数とした条件付きメソッド</param>
        public void SetEntitiesChecked<T>(bool value, Func<T, bool> match)
        {
            // Unlike CheckAll, UncheckAll and SwitchChecked, this does not raise
            // VirtualItemChecked.
            this.m_Items.Where(item => match((T)item.Tag)).ToList().ForEach(item => item.Checked = value);
            this.Invalidate();
        }

        /// <summary>
        /// 指定したエンティティがチェックされているかの状態を取得します。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        /// <returns>チェックの有無</returns>
        public bool IsEntityChecked<T>(T entity) where T : class
        {
            return this.m_Items.Find(item => ReferenceEquals(entity, item.Tag))?.Checked ?? false;
        }

        /// <summary>
        /// ListViewItemをチェックしたときに発生するイベント
        /// </summary>
        private void OnVirtualItemChecked()
        {
            // Raised only in virtual mode; with VirtualMode off, the check methods change Checked
            // without this event.
            if (this.VirtualMode)
                this.VirtualItemChecked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// マウスイベント発生時に、カーソルの位置にあるListViewItemの選択状態を切り替えます。
        /// </summary>
        /// <param name="e">マウスのパラメータ</param>
        private void CheckOnClick(MouseEventArgs e)
        {
            // StateImage is the check box area of the row; clicks on the text or icon leave checks
            // unchanged.
            if (this.HitTest(e.Location).Location == ListViewHitTestLocations.StateImage)
            {
                var item = this.GetItemAt(e.X, e.Y);
                if (item != null)
                    this.SwitchChecked(item);
            }
        }

        /// <summary>
        /// 指定したListViewItemの状態を切り替えます。
        /// </summary>
        /// <param name="item">ListViewItem</param>
        private void SwitchChecked(ListViewItem item)
        {
            // Example: three rows are selected and the clicked one is unchecked, so all three
            // become checked whatever their previous states; clicking an unselected row changes
            // only that row.
            var value = !item.Checked;

            if (this.SelectedIndices.Contains(item.Index))
                this.GetSelectedItems().ForEach(target => target.Checked = value);
            else
                item.Checked = value;

            this.Invalidate();
            this.OnVirtualItemChecked();
        }
        #endregion

        #region (TormetoColumnHeader2)
        /// <summary>
        /// Column header carrying an optional comparison over entities, which Sort uses in place of
        /// text order.
        /// </summary>
        private class TormetoColumnHeader2 : ColumnHeader
        {
            public Comparison<object> Comparison { get; set; }
        }
        #endregion

        #region (ListViewItemCreator)

        /// <summary>
        /// 列挙されたエンティティオブジェクトからListViewItemを作成するためのコンバーターです。
        /// </summary>
        public class ListViewItemCreator : IListViewItemCreator
        {
            /// <summary>
            /// オーナーのPcaEntityListViewを格納します。
            /// </summary>
            private readonly TormetoEntityListView m_ListView;

            /// <summary>
            /// ListViewItemCreatorCoreをキャッシュします。
            /// </summary>
            private object m_ListViewItemCreatorCache;

            /// <summary>
            /// ListViewItemの画像の再利用の際に使用する、プロパティの名称を取得・設定します。
            /// ImageIndexFunctionが設定されている場合は無視されます。
            /// </summary>
            public string ImageIndexProperty
            {
                get;
                set;
            }

            /// <summary>
            /// ListViewItemの画像の再利用の際に使用する、Funcを取得・設定します。
            /// </summary>
            public Func<object, int> ImageIndexFunction
            {
                get;
                set;
            }

            /// <summary>
            /// ListViewItemのグループを作成・振り分けの際に使用する、プロパティの名称を取得・設定します。
            /// </summary>
            public string GroupNameProperty
            {
                get;
                set;
            }

            /// <summary>
            /// ListViewItemのツールチップテキストを作成する際に使用する、プロパティの名称を取得・設定します。
            /// </summary>
            public string ToolTipTextProperty
            {
                get;
                set;
            }

            /// <summary>
            /// 親のPcaEntityListViewを基に初期化します。
            /// </summary>
            /// <param name="listView">親となるリストビュー</param>
            public ListViewItemCreator(TormetoEntityListView listView)
            {
                // The back reference lets the core read the control's columns, groups and tooltip
                // setting when it is built and used.
                this.m_ListView = listView;
            }

            /// <summary>
            /// リストビューの情報を初期化します。
            /// </summary>
            public void Initialize()
            {
                this.m_ListViewItemCreatorCache = null;
            }

            /// <summary>
            /// 引数として入力した全てのエンティティオブジェクトのListViewItemを作成します。
            /// </summary>
            /// <param name="entities">エンティティオブジェクトが列挙されたもの</param>
            /// <returns>ListViewItemの列</returns>
            public IEnumerable<ListViewItem> CreateItems<T>(IEnumerable<T> entities)
            {
                // Only one core is cached, for the last entity type. Calling with a different T
                // builds and caches a new core, replacing the old one. The core keeps the column
                // mapping it was built with, so later column changes need Initialize first.
                var creator = this.m_ListViewItemCreatorCache as ListViewItemCreatorCore<T>;
                if (creator == null)
                {
                    creator = new ListViewItemCreatorCore<T>(this);
                    this.m_ListViewItemCreatorCache = creator;
                }

                // Deferred query: CreateItem runs once per entity each time the result is
                // enumerated.
                return from entity in entities select creator.CreateItem(entity);
            }

            #region (ListViewItemCreatorCore)
            /// <summary>
            /// エンティティオブジェクトからListViewItemを作成するためのコンバーターのコアです。
            /// </summary>
            private class ListViewItemCreatorCore<T>
            {
                /// <summary>
                /// 作成元のコンバーターを格納します。
                /// </summary>
                private readonly ListViewItemCreator m_Creator;

                /// <summary>
                /// リストビューアイテム変換用のプロパティを格納します。
                /// </summary>
                private readonly List<Func<T, string>> m_GetSubItems;

                /// <summary>
                /// 画像配列に変換するプロパティを格納します。
                /// </summary>
                private readonly Func<T, int> m_GetImageIndex;

                /// <summary>
                /// ツールチップテキストに変換するプロパティを格納します。
                /// </summary>
                private readonly Func<T, string> m_GetToolTipText;

                /// <summary>
                /// グループに変換するプロパティを格納します。
                /// </summary>
                private readonly Func<T, ListViewGroup> m_GetGroup;

                /// <summary>
                /// ツールチップテキストの最大文字数
                /// </summary>
                private const int MaxToolTipTextLength = 100;

                /// <summary>
                /// ListViewItemCreatorから初期化を行います。
                /// </summary>
                /// <param name="creator">リストビューアイテムのコンバーター</param>
                public ListViewItemCreatorCore(ListViewItemCreator creator)
                {
                    this.m_Creator = creator;

                    var listView = creator.m_ListView;
                    // Public instance properties of T keyed by name; each column name and each
                    // configured property name is looked up here.
                    var propByNameDic = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty).ToDictionary(info => info.Name);

                    var getSubItems = new List<Func<T, string>>();
                    // One converter is added per column, so each item this core creates has as
                    // many cells as there are columns.
                    foreach (var columnName in listView.GetColumnNames())
                    {
                        if (propByNameDic.ContainsKey(columnName))
                        {
                            var propInfo = propByNameDic[columnName];
                            if (propInfo != null)
                            {
                                if (propInfo.PropertyType == typeof(string) || propInfo.PropertyType == typeof(int))
                                {
                                    // A null value stays null rather than becoming empty text.
                                    getSubItems.Add(entity => propInfo.GetValue(entity)?.ToString());
                                    continue;
                                }

                                if (propInfo.PropertyType == typeof(DateTime))
                                {
                                    // Fixed year/month/day format with slashes, independent of the
                                    // current culture.
                                    getSubItems.Add(entity => ((DateTime)propInfo.GetValue(entity)).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
                                    continue;
                                }

                                if (propInfo.PropertyType.BaseType != null && propInfo.PropertyType.BaseType == typeof(Enum))
                                {
                                    getSubItems.Add(entity => BaseFramework.Tool.GetEnumFieldText(propInfo.PropertyType, propInfo.GetValue(entity)));
                                    continue;
                                }
                            }
                        }

                        // Columns with no matching property, or with a property of another type
                        // such as double or bool, show empty text.
                        getSubItems.Add(entity => string.Empty);
                    }

                    this.m_GetSubItems = getSubItems;

                    // ImageIndexFunction takes precedence over ImageIndexProperty; the named
                    // property is expected to hold an int, because its value is cast directly.
                    if (creator.ImageIndexFunction != null)
                    {
                        this.m_GetImageIndex = entity => creator.ImageIndexFunction(entity);
                    }
                    else if (!string.IsNullOrEmpty(creator.ImageIndexProperty) && propByNameDic.ContainsKey(creator.ImageIndexProperty))
                    {
                        var propInfoImageIndex = propByNameDic[creator.ImageIndexProperty];
                        this.m_GetImageIndex = entity => (int)propInfoImageIndex.GetValue(entity);
                    }

                    if (!string.IsNullOrEmpty(creator.ToolTipTextProperty) && propByNameDic.ContainsKey(creator.ToolTipTextProperty))
                    {
                        var propInfoToolTipText = propByNameDic[creator.ToolTipTextProperty];
                        this.m_GetToolTipText = entity =>
                        {
                            var text = (string)propInfoToolTipText.GetValue(entity);
                            // The control's ToolTipTextLengthLimited flag is read each time an
                            // item is created, not once when the core is built.
                            return creator.m_ListView.ToolTipTextLengthLimited ? EllipsisText(text, MaxToolTipTextLength) : text;
                        };
                    }

                    // Grouping is set up only when VirtualMode is off, which the constructor turns
                    // on by default.
                    if (!listView.VirtualMode)
                    {
                        // グループ
                        var groupDic = new Dictionary<string, ListViewGroup>();
                        foreach (ListViewGroup group in listView.Groups)
                        {
                            // 追加前に登録
                            groupDic.Add(group.Header, group);
                        }

                        if (!string.IsNullOrEmpty(creator.GroupNameProperty) && propByNameDic.ContainsKey(creator.GroupNameProperty))
                        {
                            var propInfoGroupName = propByNameDic[creator.GroupNameProperty];
                            this.m_GetGroup = entity =>
                            {
                                // A non-string or empty name leaves the item ungrouped. A name
                                // seen for the first time creates one group, adds it to the
                                // control and reuses it for later entities with that name.
                                var groupName = propInfoGroupName.GetValue(entity) as string;
                                if (string.IsNullOrEmpty(groupName))
                                    return null;

                                if (!groupDic.ContainsKey(groupName))
                                {
                                    var group = new ListViewGroup(groupName);
                                    groupDic.Add(group.Header, group);
                                    listView.Groups.Add(group);
                                }

                                return groupDic[groupName];
                            };
                        }
                    }
                }

                /// <summary>
                /// エンティティオブジェクトからListViewItemを作成します。
                /// </summary>
                /// <param name="entity">エンティティ</param>
                /// <returns>作成されたListViewItem</returns>
                public ListViewItem CreateItem(T entity)
                {
                    // Cells come from the converters in column order; Tag keeps the entity for
                    // every lookup, sort and removal in the control.
                    var item = new ListViewItem(this.m_GetSubItems.Select(conv => conv(entity)).ToArray());
                    item.Tag = entity;

                    if (this.m_GetImageIndex != null)
                        item.ImageIndex = this.m_GetImageIndex(entity);

                    if (this.m_GetToolTipText != null)
                        item.ToolTipText = this.m_GetToolTipText(entity);

                    if (this.m_GetGroup != null)
                        item.Group = this.m_GetGroup(entity);

                    return item;
                }

                /// <summary>
                /// テキストの長さにより、テキスト末尾を省略形に変換したテキストを返します。
                /// </summary>
                /// <param name="text">変換元のテキスト</param>
                /// <param name="length">その長さでテキストの有無を確認する</param>
                /// <returns></returns>
                private static string EllipsisText(string text, int length)
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        if (text.Length > length)
                        {
                            // Example with length 100: a 150-character text becomes its first 100
                            // characters plus " ...", 104 in all. Text of 100 characters or fewer,
                            // null and empty text pass unchanged.
                            text = text.Substring(0, length) + " ...";
                        }
                    }

                    return text;
                }
            }
            #endregion
        }
        #endregion

        #region (IListViewItemCreator)
        /// <summary>
        /// エンティティオブジェクトからListViewItemを作成するためのコンバーターのインターフェイスです。
        /// </summary>
        public interface IListViewItemCreator
        {
            /// <summary>
            /// エンティティからListViewItemを作成します。
            /// </summary>
            /// <param name="entities">エンティティオブジェクトの列</param>
            /// <returns>ListViewItemの列</returns>
            IEnumerable<ListViewItem> CreateItems<T>(IEnumerable<T> entities);
        }
        #endregion
    }
}
