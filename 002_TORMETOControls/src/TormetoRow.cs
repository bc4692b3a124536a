/*
 * Carries the per-row state a view applies on top of its column definitions: row-wide flags and
 * style, plus a list of TormetoRowColumn entries that override them per column and, through
 * TormetoRowCell, per cell. The GetFinal methods resolve a setting for one column and cell by
 * looking up the column entry by name. For Enabled, Locked and CancelLine the row-wide value wins
 * when set, while ReadOnly prefers a column value and only then falls back to the row. Styles are
 * layered body, row, column, cell, with each later layer merged over the earlier ones on a private
 * copy.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TORMETO.Controls {
    public class TormetoRow {
        //●行のスタイル

        // カレント行のスタイル
        private TormetoColumnStyle m_Style;

        ///<summary>
        ///行のスタイルを取得または設定します。
        ///</summary>
        /// <remarks>
        /// <para>スタイルは行に設定されているスタイルを、ハンドラで設定されているスタイルに上書きします。</para>
        /// <para>行のスタイルは、更に列別スタイルで上書きされることに注意してください。</para>
        /// </remarks> 
        public TormetoColumnStyle Style {
            get { return m_Style; }
            set { m_Style = value; }
        }

        // 行の有効性（ターン貯含む）
        private bool m_Enabled = true;

        ///<summary>
        ///行の有効性（無効が指定された場合、ターンも無効）を取得または設定します。
        ///</summary>
        /// <remarks>
        /// <para>操作不能です。列別の設定は行の設定で上書きされます。</para>
        /// </remarks>
        public bool Enabled {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
        //　有効性の取得

        internal bool GetFinalEnabled(string columnName, string cellName) {
            // A disabled row disables every cell; only when the row is enabled does the column
            // entry decide, and a column with no entry counts as enabled.
            if(Enabled == false) {
                return false;
            }

            bool result = true;

            TormetoRowColumn c = FindColumn(columnName);
            if(c != null) {
                result = c.GetCellEnabled(cellName);
            }
            return result;
        }

        // 行のロック
        private bool m_Locked = false;
        ///<summary>
        ///行のロック状態を指定できます。（入力不可にする事で実現）
        ///</summary>
        /// <remarks>
        /// <para>ターンも変更できません。列別の設定は行の設定で上書きされます。</para>
        /// </remarks>
        public bool Locked {
            get { return m_Locked; }
            set { m_Locked = value; }
        }

        // 行のロックの取得

        internal bool GetFinalLocked(string columnName, string cellName) {
            // 行全体にロックされていれば、列では判断しない。
            if(Locked == true) {
                return true;
            }

            // Without a column entry the cell is unlocked unless the row itself is locked.
            bool result = false;

            TormetoRowColumn c = FindColumn(columnName);
            if(c != null) {
                result = c.GetCellLocked(cellName);
            }
            return result;
        }

        // 取消線
        private bool m_CancelLine = false;
        ///<summary>
        ///行に取り消し線を表示します。
        ///</summary>
        public bool CancelLine {
            get { return m_CancelLine; }
            set { m_CancelLine = value; }
        }

        //行の取消線判定取得関数

        internal bool GetFinalCancelLine(string columnName, string cellName) {
            // Same precedence as locking: a row-wide line applies to every cell, otherwise the
            // column entry decides, and no entry means no line.
            if(CancelLine == true) {
                return true;
            }

            bool result = false;

            TormetoRowColumn c = FindColumn(columnName);
            if(c != null) {
                result = c.GetCellCancelLine(cellName);
            }
            return result;
        }

        // 参照系画面用の行の読み取り専用状態
        private bool? m_ReadOnly;
        public bool? ReadOnly {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        // 行の読み取り専用判定取得関数

        internal bool? GetFinalReadOnly(string columnName, string cellName) {
            // The column entry wins when it returns a value; a null from it, or no entry, falls
            // back to the row's ReadOnly, which may itself be null.
            TormetoRowColumn c = FindColumn(columnName);
            if(c != null) {
                bool? result = c.GetCellReadOnly(cellName);
                if(result.HasValue == true) {
                    return result;
                }
            }
            return ReadOnly;
        }

        // 行単位のタグ
        private object m_Tag;
        public object Tag {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        // セルの下線を描くかどうか
        private bool m_Underline;
        ///<summary>
        ///行にアンダーラインを表示します。
        ///</summary>
        public bool Underline {
            get { return m_Underline; }
            set { m_Underline = value; }
        }
        // コレクション

        private List<TormetoRowColumn> m_RowColumns = new List<TormetoRowColumn>();
        ///<summary>
        ///セルをカプセル化したRowColumnのコレクションです。
        ///</summary>
        public List<TormetoRowColumn> Columns {
            get { return m_RowColumns; }
        }

        ///<summary>
        ///指定したカラム名称の行カラムを検索します。
        ///</summary>
        public TormetoRowColumn FindColumn(string name) {
            // Linear search by exact name; the first entry wins if names repeat, and no match
            // gives null.
            foreach(TormetoRowColumn c in m_RowColumns) {
                if(c.Name == name) {
                    return c;
                }
            }
            return null;
        }

        // 行用とカラム用とセル用それぞれのスタイルをマージ

        internal TormetoColumnStyle GetFinalStyle(TormetoColumnStyle bodyStyle, string columnName) {
            // result starts as the caller's body style and is cloned only the first time a layer
            // applies, so Merge never modifies bodyStyle; when no layer applies, bodyStyle itself
            // is returned. Example: a row Style from NewRowStyle with only BackColor set yields a
            // copy of the body style that differs only in BackColor.
            TormetoColumnStyle result = bodyStyle;
            if(this.Style != null) {
                if(result == bodyStyle) {
                    result = result.Clone();
                }
                result.Merge(this.Style);
            }
            TormetoRowColumn c = FindColumn(columnName);
            if(c != null && c.Style != null) {
                if(result == bodyStyle) {
                    result = result.Clone();
                }
                result.Merge(c.Style);
            }
            return result;
        }

        internal TormetoColumnStyle GetFinalStyle(TormetoColumnStyle bodyStyle, string columnName, string cellName) {
            TormetoColumnStyle result = bodyStyle;
            if(this.Style != null) {
                if(result == bodyStyle) {
                    result = result.Clone();
                }
                result.Merge(this.Style);
            }
            TormetoRowColumn c = FindColumn(columnName);
            if(c != null) {
                if(c.Style != null) {
                    if(result == bodyStyle) {
                        result = result.Clone();
                    }
                    result.Merge(c.Style);
                }
                // The cell layer is merged last, so a cell's colors override the column's, which
                // override the row's.
                TormetoRowCell cell = c.FindCell(cellName);
                if((cell != null) && cell.Style != null) {
                    if(result == bodyStyle) {
                        result = result.Clone();
                    }
                    result.Merge(cell.Style);
                }
            }
            return result;
        }

        internal TormetoCellStyle GetFinalCellStyle(TormetoCellStyle bodyCellStyle, string columnName, string cellName) {
            TormetoCellStyle result = bodyCellStyle;
            TormetoRowColumn c = FindColumn(columnName);
            if(c != null) {
                TormetoRowCell cell = c.FindCell(cellName);
                if((cell != null)) {
                    // Unlike GetFinalStyle, this clones only when a row cell exists and merges
                    // only that cell's CellStyle; otherwise bodyCellStyle is returned unchanged.
                    result = result.Clone();
                    result.Merge(cell.CellStyle);
                }
            }
            return result;
        }

        //  行の内線設定取得関数

        internal PointF[] GetColumnInnerLines(string columnName) {
            PointF[] result = null;
            TormetoRowColumn c = FindColumn(columnName);
            if(c != null) {
                // Null when the row has no entry for the column; otherwise the entry's InnerLines
                // array is returned as is.
                result = c.InnerLines;
            }
            return result;
        }

        //  行のセルの活性設定取得関数

        //　有効性の取得
        internal bool? GetRowCellEnabled(string columnName, string cellName) {
            // Null means the row holds no entry for this column or cell, which callers can tell
            // apart from an explicit false.
            TormetoRowColumn column = FindColumn(columnName);
            if(column == null) {
                return null;
            }
            TormetoRowCell cell = column.FindCell(cellName);
            if(cell == null) {
                return null;
            }
            return cell.Enabled;
        }


    }

    /// <summary>
    /// Per-cell overrides inside a row column, identified by the name given at construction; Style
    /// starts null so it adds no style layer, and CellStyle starts from
    /// TormetoCellStyle.NewRowStyle().
    /// </summary>
    public class TormetoRowCell {
        //●セルのスタイル

        // Cellに対するスタイル
        private TormetoColumnStyle m_Style;
        /// <summary>
        /// 列コントロールで展開されるセルをカプセル化する行セルのスタイルを取得または設定します
        /// </summary>
        /// <remarks>
        /// <para>カレントのスタイルをハンドラで設定されているスタイルに上書きします。行/列のスタイルが上書きされることに注意してください。</para>
        /// </remarks>
        public TormetoColumnStyle Style {
            get { return m_Style; }
            set { m_Style = value; }
        }
        // Cellに対する表示スタイル
        private TormetoCellStyle m_CellStyle = TormetoCellStyle.NewRowStyle();
        ///<summary>
        ///列コントロールで展開されるセルの表示方法のスタイルを取得または設定します。
        ///</summary>
        ///<remarks>
        ///行/列のスタイルが上書きされることに注意してください。
        ///</remarks>
        public TormetoCellStyle CellStyle {
            get { return m_CellStyle; }
            set { m_CellStyle = value; }
        }

        //行の有効性（ターン貯含む）
        private bool m_Enabled = true;
        ///<summary>
        ///列単位で行/列の有効/無効を決定でき、有効性を調べることができる属性を取得または設定します。
        ///</summary>
        public bool Enabled {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // 行の Cellに対するロック
        private bool m_Locked = false;
        ///<summary>
        ///列単位で変更する事のできるロック属性を取得または設定します。
        ///</summary>
        ///<remarks>
        ///入力を無効にする事で実現します。
        ///</remarks>
        public bool Locked {
            get { return m_Locked; }
            set { m_Locked = value; }
        }

        // 取消線
        private bool m_CancelLine = false;
        ///<summary>
        ///列に対してある行を取り消し線状態にすることができます。
        ///</summary>
        ///<remarks>
        /// 取消線判定は、該当する行セルがoverrideします。
        ///</remarks>
        public bool CancelLine {
            get { return m_CancelLine; }
            set { m_CancelLine = value; }
        }

        // 参照系画面用の行の読み取り専用状態
        private bool? m_ReadOnly;
        ///<summary>
        ///列に対する読み取り専用状態を指定できます。
        ///</summary>
        ///<remarks>
        /// 読み取り専用判定は、行の読み取り専用判定にoverrideします。
        ///</remarks>
        public bool? ReadOnly {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        ///<summary>
        ///Cell名のBindingMemberプロパティを使用してCell名を初期化して、新しいインスタンスを初期化します。
        ///</summary>
        ///<param name="name">セル名称</param>
        public TormetoRowCell(string name) {
            // Name has no setter, so the name passed here is the one the instance keeps.
            m_Name = name;
        }


        #region "IRowCellの実装用プロパティおよびメソッド"

        private string m_Name;
        ///<summary>
        ///列単位の行セル内のセルに関連付けたセル名称を取得します。
        ///</summary>
        ///<remarks>
        /// 行セル内のセルを識別するセルの名称です。
        /// セル名称はコントロールセルの属性になっている場合もあります。
        /// この属性が行セルに影響がある為、行セルの属性になっています。
        /// コンストラクタまたはインスタンスの初期化でのみ使用します。
        ///</remarks>
        public string Name {
            get { return m_Name; }
        }

        #endregion
    }

}
