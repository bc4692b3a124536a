using System.Drawing;

namespace TORMETO.Controls
{
    /// <summary>
    /// CellEditingイベントのイベント引数
    /// </summary>
    public class EditingCellEventArgs : CellEventArgs
    {
        #region private メンバー変数
        /// <summary>
        /// 編集前の値
        /// </summary>
        private object m_CurValue;
        /// <summary>
        /// 編集後の値
        /// </summary>
        private object m_EditingValue;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コントロールのCellEditingイベント引数のコンストラクタ
        /// </summary>
        /// <param name="point">行セルインデックス</param>
        /// <param name="cellName">セル名</param>
        /// <param name="curValue">編集前の値</param>
        /// <param name="editingValue">編集後の値</param>
        internal EditingCellEventArgs(Point point,string cellName,object curValue,object editingValue)
            :base(point,cellName)
        {
            // Both values are fixed when the event is raised; handlers can read them but have no
            // setter to change either one.
            m_CurValue = curValue;
            m_EditingValue = editingValue;
        }
        #endregion

        #region Public プロパティ
        /// <summary>
        /// 編集前の値を取得します。
        /// </summary>
        public object CurValue
        {
            get { return m_CurValue; }
        }
        /// <summary>
        /// 編集後の値を取得します。
        /// </summary>
        public object EditingValue
        {
            // This is the edited value passed in at construction; it is read-only here.
            get { return m_EditingValue; }
        }
        #endregion
    }
}
