/*
 * Builds a list of TormetoCell objects ordered by TabIndex, from either a column collection or a
 * cell collection, and hands it out as an enumeration. Each build groups cells by TabIndex in a
 * SortedDictionary and then flattens the groups in key order, so cells sharing a TabIndex keep the
 * order in which they were met. The reverse build walks columns and cells backward and reads the
 * keys from highest to lowest, giving the exact reverse of the forward order. The order is fixed
 * at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace TORMETO.Controls
{
    /// <summary>
    /// TabIndexにより整列されたセルのコレクションを提供するIEnumerble 準拠クラスです
    /// </summary>
    internal class TabSortedCellCollection : IEnumerable<TormetoCell>
    {
        #region 構築
        /// <summary>
        /// 指定された列コレクションから、TabIndexにより整列されたコレクションを作る
        /// </summary>
        /// <param name="columns"></param>
        public TabSortedCellCollection(TormetoColumnCollection columns, bool reverse)
        {
            // reverse selects the descending order, with ties also reversed.
            if (!reverse)
            {
                m_Cells = CreateTabSortedCells(columns);
            }
            else
            {
                m_Cells = CreateReverseTabSortedCells(columns);
            }
        }

        /// <summary>
        /// 指定されたセルコレクションから、TabIndexにより整列されたコレクションを作る
        /// </summary>
        /// <param name="cells"></param>
        public TabSortedCellCollection(TormetoCellCollection cells)
        {
            // Same grouping as CreateTabSortedCells, applied to a flat cell list.
            SortedDictionary<int, List<TormetoCell>> tabSortedCells = new SortedDictionary<int, List<TormetoCell>>();
            foreach (TormetoCell cell in cells)
            {
                if (!tabSortedCells.ContainsKey(cell.TabIndex))
                {
                    tabSortedCells[cell.TabIndex] = new List<TormetoCell>();
                }
                tabSortedCells[cell.TabIndex].Add(cell);
            }
            this.m_Cells = new List<TormetoCell>();
            foreach (int bg in tabSortedCells.Keys)
            {
                foreach (TormetoCell cell in tabSortedCells[bg])
                {
                    m_Cells.Add(cell);
                }
            }
        }

        /// <summary>
        /// Example: cells met in the order TabIndex 2, 1, 2 come out as the 1 first, then the two
        /// 2s in their original order.
        /// </summary>
        private List<TormetoCell> CreateTabSortedCells(TormetoColumnCollection columns)
        {
            SortedDictionary<int, List<TormetoCell>> tabSortedCells = new SortedDictionary<int, List<TormetoCell>>();
            foreach (TormetoColumn column in columns)
            {
                foreach (TormetoCell cell in column.Cells)
                {
                    if (!tabSortedCells.ContainsKey(cell.TabIndex))
                    {
                        tabSortedCells[cell.TabIndex] = new List<TormetoCell>();
                    }
                    tabSortedCells[cell.TabIndex].Add(cell);
                }
            }
            List<TormetoCell> cells = new List<TormetoCell>();
            foreach (int indx in tabSortedCells.Keys)
            {
                foreach (TormetoCell cell in tabSortedCells[indx])
                {
                    cells.Add(cell);
                }
            }
            return cells;
        }

        /// <summary>
        /// Walks columns from last to first and each column's cells from last to first, so every
        /// group fills in reverse.
        /// </summary>
        private List<TormetoCell> CreateReverseTabSortedCells(TormetoColumnCollection columns)
        {
            SortedDictionary<int, List<TormetoCell>> tabSortedCells = new SortedDictionary<int, List<TormetoCell>>();
            for (int columnIndex = columns.Count - 1; columnIndex >= 0; columnIndex--)
            {
                for (int cellIndex = columns[columnIndex].Cells.Count - 1; cellIndex >= 0; cellIndex--)
                {
                    TormetoCell cell = columns[columnIndex].Cells[cellIndex];
                    if (!tabSortedCells.ContainsKey(cell.TabIndex))
                    {
                        tabSortedCells[cell.TabIndex] = new List<TormetoCell>();
                    }
                    tabSortedCells[cell.TabIndex].Add(cell);
                }
            }

            List<TormetoCell> cells = new List<TormetoCell>();
            // SortedDictionary keys come out ascending; copying them to an array lets the loop
            // below walk them from the highest.
            int[] tabs = new int[tabSortedCells.Keys.Count];
            tabSortedCells.Keys.CopyTo(tabs, 0);

            for (int k = tabSortedCells.Keys.Count - 1; k >= 0; k--)
            {
                int indx = tabs[k];
                foreach (TormetoCell cell in tabSortedCells[indx])
                {
                    cells.Add(cell);
                }
            }
            return cells;
        }
        #endregion

        /// <summary>
        /// Filled once in a constructor and not changed afterwards.
        /// </summary>
        private List<TormetoCell> m_Cells;

        #region IEnumerable<TormetoCell> メンバ

        IEnumerator<TormetoCell> IEnumerable<TormetoCell>.GetEnumerator()
        {
            return m_Cells.GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバ

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumeration forwards to the generic one.
            return ((IEnumerable<TormetoCell>)this).GetEnumerator();
        }

        #endregion
    }
}
