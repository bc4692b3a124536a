/*
 * Carries one row index, fixed at construction, to handlers of row events.
 */
using System;

namespace TORMETO.Controls
{
	/// <summary>
	/// Selectionイベントの引数クラスです
	/// </summary>
	public class RowEventArgs : EventArgs
	{
		private int m_RowIndex;   // 選択行インデックス

        internal RowEventArgs(int rowIndex)
		{
			m_RowIndex = rowIndex;
		}

		public int RowIndex
		{
			get { return m_RowIndex; }
		}
	}
}
