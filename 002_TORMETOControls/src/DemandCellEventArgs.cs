/*
 * Carries a row index and cell name for an on-demand cell request, and lets the handler supply the
 * cell's value through NewValue and attach a TormetoRowCell. The value lives in a ViewDataCell
 * that is created on first access, either through NewValue or through the internal ViewDataCell
 * property. Both paths return the same instance, so library code reads back whatever the handler
 * stored. The column index starts at -1 and only code inside the assembly can change it.
 */
using System;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// オンデマンド時のセル情報
    /// </summary>
    public class DemandCellEventArgs : EventArgs
    {
        #region private メンバー変数

        /// <summary>
        /// 行インデックス
        /// </summary>
        private int m_RowIndex;
        /// <summary>
        /// 列インデックス
        /// </summary>
        private int m_ColumnIndex;
        
        /// <summary>
        /// セル名
        /// </summary>
        private string m_CellName;
        /// <summary>
        /// セル値
        /// </summary>
        private ViewDataCell m_CellValue;
        /// <summary>
        /// セルに紐付いているデータ行
        /// </summary>
        private TormetoRowCell m_RowCell;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 表のCellValueNeededイベント引数のコンストラクタ
        /// </summary>
        /// <param name="rowIndex">行インデックス</param>
        /// <param name="cellName">セル名</param>
        internal DemandCellEventArgs(int rowIndex,string cellName)
        {
            m_RowIndex=rowIndex;
            // -1 marks that no column has been assigned yet; only the internal setter of
            // ColumnIndex can replace it.
            m_ColumnIndex=-1;
            m_CellName = cellName;
            // Left null so the ViewDataCell is built only when NewValue or the internal
            // ViewDataCell property is first touched.
            m_CellValue = null;
        }
        #endregion

        #region Public プロパティ

        /// <summary>
        /// 行インデックスを取得します。
        /// </summary>
        public int RowIndex
        {
            get{return m_RowIndex;}
        }
        /// <summary>
        /// 列インデックスを取得します。
        /// </summary>
        public int ColumnIndex
        {
            get{return m_ColumnIndex;}
            internal set
            {
                m_ColumnIndex = value;
            }
        }
        /// <summary>
        /// セル名を取得します。
        /// </summary>
        public string Name
        {
            get{return m_CellName;}
        }
        /// <summary>
        /// セルに設定しようとしている値を取得または設定します。
        /// </summary>
        public object NewValue
        {
            get
            {
                // Even a read creates an empty ViewDataCell, and the getter returns that new
                // cell's default Value.
                if (m_CellValue == null)
                {
                    m_CellValue = new ViewDataCell();
                }
                return m_CellValue.Value;
            }
            set
            {
                if (m_CellValue == null)
                {
                    m_CellValue = new ViewDataCell();
                }
                // The value is stored in the same instance the internal ViewDataCell property
                // returns, so a handler's assignment reaches the library.
                m_CellValue.Value = value;
            }
        }
        /// <summary>
        /// セルに紐付くRowCell情報を取得、設定します。
        /// </summary>
        public TormetoRowCell RowCell
        {
            get { return m_RowCell; }
            set { m_RowCell = value; }
        }
        #endregion

        #region Friend プロパティ

        /// <summary>
        /// セル値を取得します。
        /// </summary>
        internal ViewDataCell ViewDataCell
        {
            get
            {
                // Uses the same lazy creation as NewValue, so this property never returns null and
                // shares one instance with NewValue.
                if (m_CellValue == null)
                {
                    m_CellValue = new ViewDataCell();
                }
                return m_CellValue;
            }
        }
        #endregion
    }
}
