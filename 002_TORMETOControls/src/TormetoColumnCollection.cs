/*
 * Keeps the ordered list of columns for a TormetoView and answers layout, hit-test and
 * input-navigation questions over it. Widths come from each column's ResizingWidth summed from
 * left to right. Those sums size the fixed-begin, fixed-end and scrollable buffers in
 * InitializeRenderers and drive the x-to-column hit tests. Row height is the parent's SizeUnit
 * height times TextHeight, so Height and everything built on it needs the view's SizeUnit to be
 * set first. Focus movement walks cells in tab order or column order and filters them by the
 * cell's own flags and the row's enabled state, while every column attached through Add, Insert or
 * an indexer, and both default styles, report changes through ColumnsStateChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using TORMETO.BaseFramework;

namespace TORMETO.Controls {
    ///<summary>
    ///表示列のリスト
    ///</summary>
    public class TormetoColumnCollection:IList {
        // カラムリストデータ
        private ArrayList m_Columns = new ArrayList();

        // 列の文字サイズ倍率
        private float m_TextHeight = 1.0f;

        // 親ビュー
        private TormetoView m_Parent;

        ///<summary>
        ///親ビュー
        ///</summary>
        internal TormetoView Parent {
            get { return m_Parent; }
        }

        // デフォルトスタイル
        private TormetoColumnStyle m_Style = new TormetoColumnStyle();

        ///<summary>
        ///デフォルトのスタイル
        ///</summary>
        public TormetoColumnStyle DefaultStyle {
            get { return m_Style; }
        }

        // 代替行用デフォルトスタイル
        private TormetoColumnStyle m_AltStyle = new TormetoColumnStyle();

        ///<summary>
        ///代替行のデフォルトスタイル
        ///</summary>
        internal TormetoColumnStyle InternalDefaultAltStyle {
            // Falls back to DefaultStyle while the alternate style still equals a freshly
            // constructed style, so alternate rows draw like normal rows until at least one alt
            // property is changed away from its default.
            get {
                if(m_AltStyle.IsDefault) {
                    return DefaultStyle;
                }
                return m_AltStyle;
            }
        }

        public TormetoColumnStyle DefaultAltStyle {
            get { return m_AltStyle; }
        }


        /// <summary>
        /// Off-screen buffers for the three horizontal regions (fixed leading columns, fixed
        /// trailing columns, scrollable middle), each with a second copy for alternate rows;
        /// InitializeRenderers creates them, and the internal setters can also assign them.
        /// </summary>
        private BufferedRenderer m_FixBeginBufferedRenderer;
        internal BufferedRenderer FixBeginBufferedRenderer {
            get { return m_FixBeginBufferedRenderer; }
            set { m_FixBeginBufferedRenderer = value; }
        }
        private BufferedRenderer m_FixBeginAltBufferedRenderer;
        internal BufferedRenderer FixBeginAltBufferedRenderer {
            get { return m_FixBeginAltBufferedRenderer; }
            set { m_FixBeginAltBufferedRenderer = value; }
        }

        private BufferedRenderer m_FixEndBufferedRenderer;
        internal BufferedRenderer FixEndBufferedRenderer {
            get { return m_FixEndBufferedRenderer; }
            set { m_FixEndBufferedRenderer = value; }
        }

        private BufferedRenderer m_FixEndAltBufferedRenderer;
        internal BufferedRenderer FixEndAltBufferedRenderer {
            get { return m_FixEndAltBufferedRenderer; }
            set { m_FixEndAltBufferedRenderer = value; }
        }

        private BufferedRenderer m_ScrollableBufferedRenderer;
        internal BufferedRenderer ScrollableBufferedRenderer {
            get { return m_ScrollableBufferedRenderer; }
            set { m_ScrollableBufferedRenderer = value; }
        }

        private BufferedRenderer m_ScrollableAltBufferedRenderer;
        internal BufferedRenderer ScrollableAltBufferedRenderer {
            get { return m_ScrollableAltBufferedRenderer; }
            set { m_ScrollableAltBufferedRenderer = value; }
        }


        public TormetoColumnCollection(TormetoView parent) {
            this.m_Parent = parent;

            // Both default styles report changes through OnStyleChanged, which re-raises them as
            // ColumnsStateChanged.
            m_Style.StyleChanged += new EventHandler(OnStyleChanged);
            m_AltStyle.StyleChanged += new EventHandler(OnStyleChanged);
        }

        public int Height {
            get {
                // Until the view has set SizeUnit the pixel height cannot be computed, so reading
                // Height throws, and setting it does too because the setter reads Height first.
                if(m_Parent.SizeUnit == null) {
                    throw new InvalidOperationException("ハンドルが作成される前にこのプロパティにアクセスすることはできません。");
                }
                // Example: ControlHeight 20 and TextHeight 1.5 give 30 after TableTool.RoundOff
                // and the int cast.
                return (int)TableTool.RoundOff(m_Parent.SizeUnit.ControlHeight * TextHeight);
            }
            set {
                // Converts pixels back to a ratio: with ControlHeight 20, setting 30 stores
                // TextHeight 1.5, and setting the current height leaves TextHeight untouched.
                if(Height != value) {
                    TextHeight = value / (float)m_Parent.SizeUnit.ControlHeight;
                }
            }
        }

        ///<summary>
        ///列の文字サイズ倍比を取得または設定します。
        ///</summary>
        ///<value>文字サイズ倍比。既定値は1.0。</value>
        public float TextHeight{
            get { return m_TextHeight; }
            set {
                if(m_TextHeight != value) {
                    m_TextHeight = value;
                }
                // 小さすぎる場合は0とする
                if(m_TextHeight < 0.0f) {
                    m_TextHeight = 0.0f;
                }
            }
        }

        /// <summary>
        /// Total of every column's ResizingWidth, the width used for layout and hit tests, unlike
        /// Width below, which sums each column's Width.
        /// </summary>
        internal int ResizingWidth {
            get {
                return CalcResizingWidth(0);
            }
        }
        internal int Width {
            get {
                int result = 0;

                foreach(TormetoColumn column in this) {
                    result += column.Width;
                }

                return result;
            }
        }

        /// <summary>
        /// The second argument is an exclusive end index, not a length: (1, 4) sums columns 1, 2
        /// and 3, and a start at or past the end gives 0.
        /// </summary>
        internal int CalcResizingWidth(int startIndex, int count) {
            int ret = 0;
            for(int i = startIndex; i < count; i++) {
                ret += this[i].ResizingWidth;
            }
            return ret;
        }
        internal int CalcResizingWidth(int startIndex) {
            return CalcResizingWidth(startIndex, this.Count);
        }

        /// <summary>
        /// Adds ResizingWidth from the left and returns how many columns make up exactly the given
        /// width; with widths 50, 80, 60 a width of 130 gives 2, while 100 matches no prefix and
        /// gives -1.
        /// </summary>
        internal int CalcFixBeginColumnCount(int fixBeginColumnWidth) {
            int calcWidth = 0;
            for(int i = 0; i < this.Count; i++) {
                calcWidth += this[i].ResizingWidth;
                if(calcWidth == fixBeginColumnWidth) {
                    return i + 1;
                }
            }
            return -1;
        }
        /// <summary>
        /// Same scan, but the first prefix whose total equals either of the two widths decides the
        /// count.
        /// </summary>
        internal int CalcFixBeginColumnCount(int fixBeginColumnWidth, int resizeColumnWidth) {
            int calcWidth = 0;
            for(int i = 0; i < this.Count; i++) {
                calcWidth += this[i].ResizingWidth;
                if(calcWidth == resizeColumnWidth || calcWidth == fixBeginColumnWidth) {
                    return i + 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Mirrors CalcFixBeginColumnCount from the right end: with widths 50, 80, 60 a width of
        /// 140 matches at i = 1 and returns 3 - 1 = 2; no exact match gives -1.
        /// </summary>
        internal int CalcFixEndColumnCount(int fixEndColumnWidth) {
            int calcWidth = 0;
            for(int i = this.Count - 1; i >= 0; i--) {
                calcWidth += this[i].ResizingWidth;
                if(calcWidth == fixEndColumnWidth) {
                    return (this.Count - i);
                }
            }
            return -1;
        }

        /// <summary>
        /// Sums Width rather than ResizingWidth, and only for columns with CanResize, giving the
        /// base that ResizeWidth scales from.
        /// </summary>
        private int CalcResizableBaseWidth() {
            int result = 0;

            foreach(TormetoColumn column in this) {
                if(column.CanResize) {
                    result += column.Width;
                }
            }
            return result;
        }

        internal int CalcFixBeginWidth(int columnCount) {
            // Asking for more columns than exist gives 0 instead of a partial sum.
            if(this.Count < columnCount) {
                return 0;
            }
            return CalcResizingWidth(0, columnCount);
        }

        /// <summary>
        /// Sums the last columnCount columns by starting at index Count - columnCount; too large a
        /// count gives 0.
        /// </summary>
        internal int CalcFixEndWidth(int columnCount) {
            if(this.Count < columnCount) {
                return 0;
            }
            return CalcResizingWidth(this.Count - columnCount);
        }

        internal void ResizeWidth(int resizableWidth) {
            int baseWidth = this.CalcResizableBaseWidth();

            float resizeRatio = 1;
            // Ratio of new to old resizable width, e.g. base 200 and extra 100 give 300 / 200 =
            // 1.5; with no positive extra width or no resizable base the ratio stays 1.
            if(resizableWidth > 0 && baseWidth != 0) {
                resizeRatio = (baseWidth + resizableWidth) / (float)baseWidth;
            }

            int sumResizedWidth = 0;

            foreach(TormetoColumn column in this) {
                if(column.CanResize) {
                    // Each resizable column receives both the raw extra width and the ratio, and
                    // adds what it took to sumResizedWidth through the ref parameter.
                    column.ResizeWidth(resizableWidth, resizeRatio, ref sumResizedWidth);
                }
            }

            if(0 < resizableWidth) {
                // Whatever part of the extra width the columns did not add to sumResizedWidth is
                // offered to the columns in list order until one AddRemainingWidth call returns
                // true.
                int remainingWidth = resizableWidth - sumResizedWidth;
                if(0 < remainingWidth) {
                    foreach(TormetoColumn column in this) {
                        if(column.AddRemainingWidth(remainingWidth)) {
                            break;
                        }
                    }
                }
            }
        }

        internal void UpdateSizeUnit() {
            // Forwards the size-unit refresh to every column in list order.
            foreach(TormetoColumn column in this) {
                column.UpdateSizeUnit();
            }
        }

        /// <summary>
        /// Hit test across all columns using ResizingWidth: with widths 50, 80, 60 an X of 120 lies
        /// in [50, 130) and returns 1. A negative X, or one at or past the total width, matches
        /// nothing and leaves result equal to Count, not -1.
        /// </summary>
        internal int PointToColumnIndex(Point pos) {
            int result = -1;

            int x = 0;
            for(result = 0; result < this.Count; result++) {
                if(x <= pos.X && pos.X < x + this[result].ResizingWidth) {
                    break;
                }
                x += this[result].ResizingWidth;
            }
            return result;
        }

        /// <summary>
        /// Same test limited to the scrollable columns: x starts at 0 at column fixBeginCount, so
        /// pos.X is measured from the left edge of that region, while the returned index counts
        /// from the start of the whole list. No hit leaves result at Count - fixEndCount.
        /// </summary>
        internal int PointToColumnIndex(Point pos, int fixBeginCount, int fixEndCount) {
            int result = -1;

            int x = 0;
            for(result = fixBeginCount; result < this.Count - fixEndCount; result++) {
                if(x <= pos.X && pos.X < x + this[result].ResizingWidth) {
                    break;
                }
                x += this[result].ResizingWidth;
            }
            return result;
        }

        internal int PointToRowIndex(Point pos) {
            int result = -1;
            // Negative Y gives -1; otherwise rows are Height pixels tall, so with Height 20 a Y of
            // 45 gives row 2. Height throws while the view has no SizeUnit.
            if(0 <= pos.Y) {
                result = pos.Y / Height;
            }
            return result;
        }

        ///<summary>
        ///セル名称を元に列セルを取得します。
        ///</summary>
        ///<param name="cellName">検索するセル名称。</param>
        public TormetoCell GetCell(string cellName) {
            TormetoCell cell = null;
            if(cellName == null) {
                return null;
            }
            // Searches columns in list order and returns the first cell found by that name, or
            // null when no column has it.
            foreach(TormetoColumn column in this) {
                cell = column.Cells.GetCell(cellName);
                if(cell != null) {
                    return cell;
                }
            }
            return cell;
        }

        // セル名称から列インデックスを検索
        internal int CellToColumnIndex(string cellName) {
            // Returns the index of the first column that owns a cell with this name, or -1; the
            // string comparison is ordinal.
            for(int i = 0; i < this.Count; i++) {
                foreach(TormetoCell cell in this[i].Cells) {
                    if(cell.Name == cellName) {
                        return i;
                    }
                }
            }
            return -1;
        }

        ///<summary>
        ///指定したセル名称から、実際に入力可能なセルのセル名称を取得します。
        ///</summary>
        ///<param name="cellName">指定したセル名称。</param>
        ///<param name="row">指定した行オブジェクト。</param>
        ///<returns>実際に入力可能なセルのセル名称。</returns>
        ///<remarks>
        /// 指定したセル名称が入力不可能な場合、次のような処理を行います。
        /// 相方が同じ列に存在しない場合
        ///　指定したセル名称は指定したインデックスの項目列にあるように見せかける処理です。
        ///　同じ列のセルはすべて入力不可能なため、空白を返します。
        ///　
        /// カーソルの移動や座標の計算等で、入力カーソルが存在しない状態を回避します。
        /// 相方が同じ列に存在する場合
        ///　相方のオブジェクトが指定したセル名称と置換されているように処理します。
        ///</remarks>
        internal string GetInputCell(TormetoCell cell, TormetoRow row) {
            string ret = null;
            TormetoCell c;

            if(row != null && !row.Enabled) {
                return null;
            }

            // The cell's own name is used when it accepts input and is enabled for this row;
            // otherwise the Partner chain is followed until a partner that satisfies both is
            // found. A missing partner or an exhausted chain gives null.
            if(cell.CanInput == true && GetCellEnabled(cell, row) == true) {
                ret = cell.Name;
            } else {
                // Each hop resolves the partner name through GetCell across all columns; a null
                // Partner name ends the chain at once because GetCell returns null for it.
                c = GetCell(cell.Partner);
                short count = 0;

                while(c != null && (c.CanInput == false || GetCellEnabled(c, row) == false)) {
                    c = GetCell(c.Partner);
                    count++;
                    //カウント数が100超えた場合はwhile抜けるので無限ループない
                    if(count > 100) {
                        // Reaching the limit discards the partner last found, so a chain longer
                        // than 100 hops, or a cycle such as A to B to A where neither accepts
                        // input, counts as having no input cell.
                        c = null;
                        break;
                    }
                }
                if(c != null) {
                    ret = c.Name;
                }
            }
            return ret;
        }

        #region "入力移動制御関数（セル指定）"

        //セルの有効性の状態を取得
        private bool GetCellEnabled(TormetoCell cell, TormetoRow row) {
            // Without a row, or for a cell not attached to a column, there is no per-row override
            // to consult, so the cell counts as enabled.
            if(row == null || cell.ParentColumn == null) {
                return true;
            }
            return row.GetFinalEnabled(cell.ParentColumn.Name, cell.Name);
        }

        ///<summary>
        ///指定したセル名称の次に入力可能なセルのセル名称を取得します。
        ///</summary>
        ///<param name="inputName">指定するセル名称。</param>
        ///<param name="row">指定するセルの行オブジェクト。</param>
        ///<returns>入力可能なセルのセル名称。</returns>
        ///<remarks>
        ///・指定したセル名称が最後のカラムの場合は、入力可能なコントロールがない場合にnullを返します。
        ///</remarks>
        internal string NextInputControl(string inputName, TormetoRow row) {
            bool nextFlag = false;

            if(row != null && !row.Enabled) {
                return null;
            }

            // nullの場合は入力可能の最初のコントロールに移動する
            if(inputName == null) {
                nextFlag = true;
            }

            // インデックスによるリストのソート
            foreach(TormetoCell cell in GetTabSortedCells(false)) {
                if(cell.CanFocus) {
                    if(cell.Name == inputName && nextFlag == false) {
                        nextFlag = true;
                    } else if(nextFlag == true && cell.Enabled == true && cell.TabStop == true) {
                        if(row == null || cell.ParentColumn == null || row.GetFinalEnabled(cell.ParentColumn.Name, cell.Name) == true) {
                            return cell.Name;
                        }
                    }
                }
            }
            return null;
        }

        ///<summary>
        ///指定したセル名称の前に入力可能なセルのセル名称を取得します。
        ///</summary>
        ///<param name="inputName">指定するセル名称。</param>
        ///<param name="row">指定するセルの行オブジェクト。</param>
        ///<returns>入力可能なセルのセル名称。</returns>
        ///<remarks>
        ///・指定したセル名称が最初のカラムの場合は、入力可能なコントロールがない場合にnullを返します。
        ///</remarks>
        internal string PreviousInputControl(string inputName, TormetoRow row) {
            bool nextFlag = false;

            if(row != null && !row.Enabled) {
                return null;
            }

            // nullの場合は入力可能の最初のコントロールに移動する
            if(inputName == null) {
                nextFlag = true;
            }

            // インデックスによるリストのソート
            foreach(TormetoCell cell in GetTabSortedCells(true)) {
                if(cell.CanFocus == true) {
                    if(cell.Name == inputName && nextFlag == false) {
                        nextFlag = true;
                    } else if(nextFlag == true && cell.Enabled == true && cell.TabStop == true) {
                        if(row == null || cell.ParentColumn == null || row.GetFinalEnabled(cell.ParentColumn.Name, cell.Name) == true) {
                            return cell.Name;
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        #region "入力移動制御関数（列インデックス指定）"

        ///<summary>
        ///指定したインデックスから、次に入力可能なセルのセル名称を取得します。
        ///</summary>
        ///<param name="inputColumnIndex">列インデックス</param>
        ///<param name="row">指定するセルの行オブジェクト。</param>
        ///<returns>入力可能なセルのセル名称。</returns>
        ///<remarks>
        ///・指定したインデックスが最後のカラムの場合は、入力可能なコントロールがない場合にnullを返します。
        ///</remarks>
        internal string NextInputControl(int inputColumnIndex, TormetoRow row) {
            string ret = null;

            // Tries columns from inputColumnIndex (inclusive) to the end, taking the first whose
            // Cells.FirstInputControl finds a cell, then wraps to check 0 up to inputColumnIndex -
            // 1. With 5 columns and index 3 the order is 3, 4, 0, 1, 2; an index at or beyond
            // Count skips the loop and gives null.
            for(int i = inputColumnIndex; i < this.Count; i++) {
                ret = this[i].Cells.FirstInputControl(row);
                if(ret != null) {
                    return ret;
                } else {
                    if(i == this.Count - 1) {
                        for(i = 0; i < inputColumnIndex; i++) {
                            ret = this[i].Cells.FirstInputControl(row);
                            if(ret != null) {
                                return ret;
                            }
                        }
                        break;
                    }
                }
            }
            return null;
        }

        ///<summary>
        ///指定したインデックスから、前に入力可能なセルのセル名称を取得します。
        ///</summary>
        ///<param name="inputColumnIndex">列インデックス</param>
        ///<param name="row">指定するセルの行オブジェクト。</param>
        ///<returns>入力可能なセルのセル名称。</returns>
        ///<remarks>
        ///・指定したインデックスが最初のカラムの場合は、入力可能なコントロールがない場合にnullを返します。
        ///</remarks>
        internal string PreviousInputControl(int inputColumnIndex, TormetoRow row) {
            string ret = null;

            // Backward counterpart: tries inputColumnIndex down to 0, then wraps from the last
            // column down to inputColumnIndex + 1, so with 5 columns and index 1 the order is 1,
            // 0, 4, 3, 2.
            for(int i = inputColumnIndex; i >= 0; i--) {
                ret = this[i].Cells.FirstInputControl(row);
                if(ret != null) {
                    return ret;
                } else {
                    if(i == 0) {
                        for(i = this.Count - 1; i > inputColumnIndex; i--) {
                            ret = this[i].Cells.FirstInputControl(row);
                            if(ret != null) {
                                return ret;
                            }
                        }
                        break;
                    }
                }
            }
            return null;
        }

        #endregion

        #region "ステートメント入力移動制御関数"
        ///<summary>
        ///指定したセル名称の次に入力可能かどうかを取得します。
        ///</summary>
        ///<param name="cellName">セル名称。</param>
        ///<param name="row">指定した行オブジェクト。</param>
        ///<returns>次に入力可能な行かどうか。</returns>
        internal bool NextRowInputControl(string cellName, TormetoRow row) {
            // True only when the row is enabled or absent, the cell exists, accepts input, is a
            // tab stop and is not disabled by the row; the first failing check returns false.
            if(row != null && !row.Enabled) {
                return false;
            }
            TormetoCell cell = GetCell(cellName);
            if(cell == null) {
                return false;
            }
            // 入力可能 and 入力移動可能 － 一行目と二行目の条件切り替え
            if(cell.CanInput == false || cell.TabStop == false) {
                return false;
            }

            if(row != null && cell.ParentColumn != null && row.GetFinalEnabled(cell.ParentColumn.Name, cell.Name) == false) {
                return false;
            }
            return true;
        }
        #endregion

        ///<summary>
        ///指定した列内の入力可能な最初のセル名称を取得します。
        ///</summary>
        ///<param name="row">指定するセルの行オブジェクト</param>
        ///<returns>指定した列内の入力可能な最初のセル名称</returns>
        internal string FirstInputControl(TormetoRow row) {
            if(row != null && !row.Enabled) {
                return null;
            }

            // インデックスによるリストのソート
            foreach(TormetoCell cell in GetTabSortedCells(false)) {
                if(cell.CanInput && cell.TabStop) {
                    if(row == null || cell.ParentColumn == null || row.GetFinalEnabled(cell.ParentColumn.Name, cell.Name) == true) {
                        return cell.Name;
                    }
                }
            }
            return null;
        }

        ///<summary>
        ///指定した列内の入力可能な最後のセル名称を取得します。
        ///</summary>
        ///<param name="row">指定する列の行オブジェクト</param>
        ///<returns>指定した列内の入力可能な最後のセル名称</returns>
        internal string LastInputControl(TormetoRow row) {
            if(row != null && !row.Enabled) {
                return null;
            }

            // インデックスによるリストのソート
            foreach(TormetoCell cell in GetTabSortedCells(true)) {
                if(cell.CanInput == true && cell.TabStop == true) {
                    if(row == null || cell.ParentColumn == null || row.GetFinalEnabled(cell.ParentColumn.Name, cell.Name) == true) {
                        return cell.Name;
                    }
                }
            }

            return null;
        }

        ///<summary>
        ///列タブ移動順でソートされたセルのコレクションを返します。
        ///</summary>
        ///<param name="reverse">逆順で返すならtrue。</param>
        internal IEnumerable<TormetoCell> GetTabSortedCells(bool reverse) {
            // A new TabSortedCellCollection over this collection is constructed on every call.
            return new TabSortedCellCollection(this, reverse);
        }

        internal string[] GetInputCellNames() {
            // Concatenates each column's input cell names in column order; ToArray(typeof(string))
            // requires every collected element to be a string.
            ArrayList cellNames = new ArrayList();
            foreach(TormetoColumn column in this) {
                cellNames.AddRange(column.Cells.GetInputCellNames());
            }
            return (string[])cellNames.ToArray(typeof(string));
        }

        internal void InitializeRenderers(bool needAltRenderer) {
            // Nothing is created when there are no columns or when the total ResizingWidth or
            // Height is not positive; Height also throws here if the view has no SizeUnit yet.
            if(this.Count <= 0 || this.ResizingWidth <= 0 || this.Height <= 0) {
                return;
            }

            // Each fixed region gets a buffer as wide as its columns and one row tall, plus an
            // alternate-row buffer only when needAltRenderer is true.
            if(this.Parent.FixBeginColumnCount > 0) {
                int size = this.CalcFixBeginWidth(this.Parent.FixBeginColumnCount);
                this.m_FixBeginBufferedRenderer = new BufferedRenderer(size, this.Height);
                if(needAltRenderer) {
                    this.m_FixBeginAltBufferedRenderer = new BufferedRenderer(size, this.Height);
                }
            }

            if(this.Parent.FixEndColumnCount > 0) {
                int size = this.CalcFixEndWidth(this.Parent.FixEndColumnCount);
                this.m_FixEndBufferedRenderer = new BufferedRenderer(size, this.Height);
                if(needAltRenderer) {
                    this.m_FixEndAltBufferedRenderer = new BufferedRenderer(size, this.Height);
                }
            }

            // The scrollable region is the columns between the fixed ones: with 5 columns, 1 fixed
            // at the start and 1 at the end, this sums columns 1 to 3, since end index 4 is
            // exclusive.
            int baseSize = CalcResizingWidth(this.Parent.FixBeginColumnCount, this.Count - this.Parent.FixEndColumnCount);
            if(baseSize > 0) {
                this.m_ScrollableBufferedRenderer = new BufferedRenderer(baseSize, this.Height);
                if(needAltRenderer) {
                    this.m_ScrollableAltBufferedRenderer = new BufferedRenderer(baseSize, this.Height);
                }
            }
        }
        /// <summary>
        /// Raised with this collection as sender when a default style or an attached column reports
        /// a change.
        /// </summary>
        internal event EventHandler ColumnsStateChanged;
        private void RaiseStateChangedEvent() {
            if(ColumnsStateChanged != null) {
                ColumnsStateChanged(this, EventArgs.Empty);
            }
        }

        private void OnStyleChanged(object sender, EventArgs e) {
            RaiseStateChangedEvent();
        }

        private void OnColumnStateChanged(object sender, EventArgs e) {
            RaiseStateChangedEvent();
        }

        #region IList
        public TormetoColumn this[int index] {
            get {
                return (TormetoColumn)m_Columns[index];
            }
            set {
                // Parent is assigned before UpdateSizeUnit runs, and the change handler is
                // attached before the column is stored in the list.
                value.Parent = this;
                value.UpdateSizeUnit();
                value.ColumnStateChanged += new EventHandler(OnColumnStateChanged);
                m_Columns[index] = value;
            }
        }
        public TormetoColumn this[string name] {
            get {
                // Returns the first column with a matching name, or null when none matches.
                foreach(TormetoColumn column in this) {
                    if(column.Name == name) {
                        return column;
                    }
                }
                return null;
            }
            set {
                int index = -1;
                for(int i = 0; i < this.Count; i++) {
                    if(this[i].Name == name) {
                        index = i;
                        break;
                    }
                }
                // Setting by name only replaces an existing column; an unknown name throws
                // TormetoArgumentException instead of adding one.
                if(index < 0) {
                    throw new TORMETO.BaseFramework.TormetoArgumentException("指定したカラム名は存在しません。");
                }

                value.Parent = this;
                value.UpdateSizeUnit();
                value.ColumnStateChanged += new EventHandler(OnColumnStateChanged);
                m_Columns[index] = value;
            }
        }


        public void RemoveAt(int index) {
            m_Columns.RemoveAt(index);
        }
        public void Insert(int index, TormetoColumn value) {
            // Inserted and added columns go through the same attach steps as the indexer setters
            // before they are stored.
            value.Parent = this;
            value.UpdateSizeUnit();
            value.ColumnStateChanged += new EventHandler(OnColumnStateChanged);

            m_Columns.Insert(index, value);
        }
        public void Remove(TormetoColumn value) {
            m_Columns.Remove(value);
        }
        public bool Contains(TormetoColumn value) {
            return m_Columns.Contains(value);
        }
        public void Clear() {
            m_Columns.Clear();
        }
        public int IndexOf(TormetoColumn value) {
            return m_Columns.IndexOf(value);
        }
        public int Add(TormetoColumn value) {
            value.Parent = this;
            value.UpdateSizeUnit();
            value.ColumnStateChanged += new EventHandler(OnColumnStateChanged);

            // Returns the index that ArrayList.Add assigned, which is the new last position.
            return m_Columns.Add(value);
        }
        public int Count {
            get {
                return m_Columns.Count;
            }
        }

        public void CopyTo(Array array, int index) {
            m_Columns.CopyTo(array, index);
        }

        public IEnumerator GetEnumerator() {
            return m_Columns.GetEnumerator();
        }
        #endregion


        #region "IListのプロパティおよびメソッド"

        // 内容が正しいかチェックします。正しい場合はリターンします。
        // 不正な場合はPcaExceptionをスローします
        private void IsValidType(object val) {
            // Only TormetoColumn values are accepted through the non-generic IList methods.
            if(val is TormetoColumn) {
                return;
            }
            // Null also fails the type test, so passing null to any non-generic IList member
            // throws TormetoException.
            throw new TormetoException();
        }

        /// <summary>
        /// The read-only, fixed-size, synchronization and SyncRoot answers all come from the inner
        /// ArrayList.
        /// </summary>
        bool IList.IsReadOnly {
            get {
                return m_Columns.IsReadOnly;
            }
        }

        object IList.this[int index] {
            get {
                return this[index];
            }
            set {
                IsValidType(value);
                this[index] = (TormetoColumn)value;
            }
        }

        void IList.RemoveAt(int index) {
            RemoveAt(index);
        }

        void IList.Insert(int index, object value) {
            IsValidType(value);
            Insert(index, (TormetoColumn)value);
        }

        void IList.Remove(object value) {
            IsValidType(value);
            Remove((TormetoColumn)value);
        }

        bool IList.Contains(object value) {
            // A value of another type throws instead of returning false, because IsValidType runs
            // first.
            IsValidType(value);
            return Contains((TormetoColumn)value);
        }

        void IList.Clear() {
            Clear();
        }

        int IList.IndexOf(object value) {
            IsValidType(value);
            return IndexOf((TormetoColumn)value);
        }

        int IList.Add(object value) {
            IsValidType(value);
            return Add((TormetoColumn)value);
        }

        bool IList.IsFixedSize {
            get {
                return m_Columns.IsFixedSize;
            }
        }

        bool System.Collections.ICollection.IsSynchronized {
            get {
                return m_Columns.IsSynchronized;
            }
        }

        int System.Collections.ICollection.Count {
            get {
                return this.Count;
            }
        }

        void System.Collections.ICollection.CopyTo(Array array, int index) {
            CopyTo(array, index);
        }

        object System.Collections.ICollection.SyncRoot {
            get {
                return m_Columns.SyncRoot;
            }
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
        #endregion
    }
}
