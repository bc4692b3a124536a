/*
 * Keeps per-row objects of a grid view in a sparse dictionary keyed by row index, so rows without
 * an entry read back as null. Insert and Remove rebuild the dictionary with shifted keys, so
 * stored entries stay on the same visible rows after rows are added or deleted. DrawRow asks the
 * parent view to repaint a row and ends in-frame editing when that row is disabled.
 * TormetoRowColumn is a named column whose cells are looked up by name, and its getters fall back
 * to defaults when no cell matches.
 */
using System.Collections.Generic;
using System.Drawing;


namespace TORMETO.Controls
{
    public class TormetoRowCollection
    {
        /// <summary>
        /// Only rows that were given an entry appear here, so the indices need not be contiguous.
        /// </summary>
        private Dictionary<int, TormetoRow> m_Rows = new Dictionary<int, TormetoRow>();
        private TormetoView m_Parent;

        #region コンストラクタ
        public TormetoRowCollection(TormetoView parent)
        {
            this.m_Parent = parent;
        }
        #endregion

        #region プロパティ

        #region インデクサ
        public TormetoRow this[int rowIndex]
        {
            get
            {
                TormetoRow row = null;
                if (!this.m_Rows.TryGetValue(rowIndex, out row))
                {
                    return (null);
                }

                return (row);
            }
            // Assigning null removes the entry, so a stored row is never null and a later read
            // returns null the same way as for a row that was never set.
            set
            {
                if (value != null)
                {
                    this.m_Rows[rowIndex] = value;
                }
                else
                {
                    this.m_Rows.Remove(rowIndex);
                }
            }
        }
        #endregion

        #endregion

        #region メソッド
        /// <summary>
        /// True only when an entry is stored for the index. Assigning null through the indexer
        /// makes it false again.
        /// </summary>
        public bool ExistStyle(int rowIndex)
        {
            return (this.m_Rows.ContainsKey(rowIndex));
        }

        /// <summary>
        /// 行を再描画します。
        /// </summary>
        /// <param name="rowIndex"></param>
        public void DrawRow(int rowIndex)
        {
            // 行を再描画
            this.m_Parent.RedrawRow(rowIndex);

            // The disabled-row check applies only in input-frame mode. Otherwise only the repaint
            // happens.
            if (this.m_Parent.InputFrameMode)
            {
                TormetoRow row = this[rowIndex];
                if (row != null)
                {
                    if ((row.Enabled == false) && (this.m_Parent.InputFrame.Y == rowIndex))
                    {
                        // 無効状態かつ編集中の場合は編集を終了させる
                        this.m_Parent.InputFrame = new Point(-1, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new dictionary instead of rewriting keys while enumerating the old one. For
        /// example, keys {2, 3, 5} with an insert at 3 become {2, 3 new, 4, 6}. Because shifted
        /// keys start at insertIndex + 1, they never overwrite the new row. With a null row, the
        /// slot is left empty and the shift still happens.
        /// </summary>
        public void Insert(int insertIndex, TormetoRow row)
        {
            Dictionary<int, TormetoRow> rows = new Dictionary<int, TormetoRow>();

            if (row != null)
            {
                // Add new row
                rows[insertIndex] = row;
            }

            // Change row index
            foreach (int index in this.m_Rows.Keys)
            {
                if (index < insertIndex)
                {
                    rows[index] = this.m_Rows[index];
                }
                else
                {
                    rows[index + 1] = this.m_Rows[index];
                }
            }

            // assign collection
            this.m_Rows = rows;
        }

        /// <summary>
        /// The entry at removeIndex is dropped and later keys move down by one. For example, keys
        /// {2, 3, 5} with removeIndex 3 become {2, 4}. Unlike Clear, this does not trigger a
        /// repaint.
        /// </summary>
        public void Remove(int removeIndex)
        {
            Dictionary<int, TormetoRow> rows = new Dictionary<int, TormetoRow>();

            // Change row index
            foreach (int index in this.m_Rows.Keys)
            {
                if (index < removeIndex)
                {
                    rows[index] = this.m_Rows[index];
                }
                else if (removeIndex < index)
                {
                    rows[index - 1] = this.m_Rows[index];
                }
            }

            this.m_Rows = rows;
        }

        public void Clear()
        {
            this.m_Rows.Clear();
            // Clearing removes every row entry, so the whole parent view is invalidated and
            // repaints without them.
            this.m_Parent.Invalidate();
        }
        #endregion
    }

    #region TormetoRowColumn
    /// <summary>
    /// A named column that holds a list of cells and an optional style and inner-line points.
    /// </summary>
    public class TormetoRowColumn
    {
        #region コンストラクタ
        public TormetoRowColumn(string name)
            : base()
        {
            this.m_Name = name;
        }
        #endregion

        #region メンバ変数
        private string m_Name;
        private TormetoColumnStyle m_Style;
        private List<TormetoRowCell> m_RowCells = new List<TormetoRowCell>();
        private PointF[] m_InnerLines;
        #endregion

        #region プロパティ
        public string Name
        {
            get { return (this.m_Name); }
        }

        public TormetoColumnStyle Style
        {
            get { return (this.m_Style); }
            set { this.m_Style = value; }
        }

        public List<TormetoRowCell> Cells
        {
            get { return (this.m_RowCells); }
        }

        public PointF[] InnerLines
        {
            get { return (this.m_InnerLines); }
            set { this.m_InnerLines = value; }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// Linear search by name. If several cells share a name, the first in the list wins, and
        /// null means no match.
        /// </summary>
        public TormetoRowCell FindCell(string name)
        {
            foreach (TormetoRowCell rowCell in this.m_RowCells)
            {
                if (rowCell.Name == name)
                {
                    return (rowCell);
                }
            }
            return (null);
        }

        /// <summary>
        /// A missing cell counts as enabled, so rows without cell settings stay editable by
        /// default.
        /// </summary>
        internal bool GetCellEnabled(string cellName)
        {
            bool ret = true;

            TormetoRowCell cell = this.FindCell(cellName);
            if (cell != null)
            {
                ret = cell.Enabled;
            }

            return (ret);
        }

        /// <summary>
        /// A missing cell counts as not locked.
        /// </summary>
        internal bool GetCellLocked(string cellName)
        {
            bool ret = false;

            TormetoRowCell cell = this.FindCell(cellName);
            if (cell != null)
            {
                ret = cell.Locked;
            }

            return (ret);
        }

        /// <summary>
        /// A missing cell counts as having no cancel line.
        /// </summary>
        internal bool GetCellCancelLine(string cellName)
        {
            bool ret = false;

            TormetoRowCell cell = this.FindCell(cellName);
            if (cell != null)
            {
                ret = cell.CancelLine;
            }

            return (ret);
        }

        /// <summary>
        /// Returns null when no cell matches, so callers can tell a missing setting apart from an
        /// explicit false.
        /// </summary>
        internal bool? GetCellReadOnly(string cellName)
        {
            bool? ret = new bool?();

            TormetoRowCell cell = this.FindCell(cellName);
            if (cell != null)
            {
                ret = cell.ReadOnly;
            }

            return (ret);
        }

        #endregion
    }
    #endregion
}
