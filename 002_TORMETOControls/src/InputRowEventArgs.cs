/*
 * Event data for row validation that carries the row's state and the key pressed during row input.
 * It also has a Cancel flag the handler can set to ask the code raising the event to stop.
 */
using System;

namespace TORMETO.Controls
{
    /// <summary>
    /// Validatingイベントのイベント引数
    /// </summary>
    public class InputRowEventArgs : RowEventArgs
    {
        #region private メンバー変数
        /// <summary>
        /// キャンセルフラグ
        /// </summary>
        private Boolean m_Cancel;
        /// <summary>
        /// 行のステータス
        /// </summary>
        private TableRowState m_RowState;
        /// <summary>
        /// 行入力中に押されたキー
        /// </summary>
        private System.Windows.Forms.Keys m_KeyData;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コントロールのValidatingイベント引数のコンストラクタ
        /// </summary>
        /// <param name="rowIndex">行番号</param>
        /// <param name="rowState">行のステータス</param>
        /// <param name="keyData">行入力中に押されたキー</param>
        internal InputRowEventArgs(int rowIndex, TableRowState rowState, System.Windows.Forms.Keys keyData)
            : base(rowIndex)
        {
            // m_Cancel is not assigned here, so Cancel starts as false until a handler sets it.
            m_RowState = rowState;
            m_KeyData = keyData;
        }
        #endregion

        #region Public プロパティ
        /// <summary>
        /// キャンセルフラグを設定状態を取得または設定します。
        /// </summary>
        public Boolean Cancel
        {
            get { return m_Cancel; }
            set { m_Cancel = value; }
        }
        /// <summary>
        /// 行のステータスを取得します。
        /// </summary>
        public TableRowState RowState
        {
            get{return m_RowState;}
        }
        /// <summary>
        /// 行入力中に押されたキーを取得します。
        /// </summary>
        public System.Windows.Forms.Keys KeyData
        {
            // Keys is a flags enum, so this value can combine modifier flags such as Shift with
            // the key code.
            get { return m_KeyData; }
        }
        #endregion
    }
}
