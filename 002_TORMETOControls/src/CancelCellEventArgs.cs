/*
 * Carries the data for a cancellable cell event. The point and cell name go to the base
 * CellEventArgs. The constructor captures the value before and after editing, the key data seen at
 * validation time, the cause of validation and whether focus is leaving the input row. Only Cancel
 * and MoveForCancel have setters, so they are the only way a handler can hand a decision back
 * through this object. The other values are read-only snapshots.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TORMETO.Controls
{
    /// <summary>
    /// Viewのイベントハンドラのイベントデータを提供する.
    /// </summary>
    public class CancelCellEventArgs : CellEventArgs
    {
        /// <summary>
        /// Both flags start false and stay so unless a handler sets them.
        /// </summary>
        private Boolean m_Cancel;
        private Boolean m_MoveForCancel;
        private Object m_CurValue;
        private Object m_NewValue;
        private Keys m_KeyData;
        private Boolean m_LeavingInputRow;
        /// <summary>
        /// Defaults to Unknown, but the only constructor overwrites it with the cause it is given.
        /// </summary>
        private ValidatingCause m_ValidatingCause = ValidatingCause.Unknown;



        #region internal members
        /// <summary>
        /// クラスのインスタンスを初期化する
        /// </summary>
        /// <param name="point">マウス位置.</param>
        /// <param name="cellName">マウス位置にあるCellの名称.</param>
        /// <param name="curValue">編集前の値</param>
        /// <param name="newValue">編集後の値</param>
        /// <param name="keyData">検証時に入力されていたキーデータ</param>
        /// <param name="validatingCause">値検証が発生した原因</param>
        /// <param name="leavingInputRow">入力セルを含む行からの移動があることの指定</param>
        internal CancelCellEventArgs(Point point, string cellName, Object curValue, Object newValue,Keys keyData,ValidatingCause validatingCause, Boolean leavingInputRow)
            : base(point, cellName)
        {
            // The values are stored as given, with no null check, so CurValue and NewValue may be
            // null.
            m_CurValue = curValue;
            m_NewValue = newValue;
            m_KeyData = keyData;
            m_ValidatingCause = validatingCause;
            m_LeavingInputRow = leavingInputRow;
        }
        #endregion

        /// <summary>
        /// このイベントをキャンセルするには, trueを指定する.
        /// </summary>
        /// <remarks>入力された値の検証で,検証に失敗した場合は、この値をtrueにする.<br />*保存しなくて良い状態であるし、妥当性が損ねて保持してよくない状態
        /// なので、コレクターに保持された値を消去する＊<br />tureが指定された場合、移動がキャンセルされた状態で処理を返す。</remarks>
        public Boolean Cancel
        {
            get { return m_Cancel; }
            set { m_Cancel = value; }
        }

        /// <summary>
        /// 移動キャンセルの結果として, trueを指定する.
        /// </summary>
        /// <remarks>trueを指定すると移動前のセルへフォーカスが戻される.</remarks>
        public Boolean MoveForCancel
        {
            get { return m_MoveForCancel; }
            set { m_MoveForCancel = value; }
        }

        /// <summary>
        /// 編集前の値を返す
        /// </summary>
        public Object CurValue
        {
            get { return m_CurValue; }
        }

        /// <summary>
        /// 編集後の値を返す
        /// </summary>
        public Object NewValue
        {
            get { return m_NewValue; }
        }

        /// <summary>
        /// 検証時に入力されていたキーデータを返す
        /// </summary>
        public Keys KeyData
        {
            get { return m_KeyData; }
        }

        /// <summary>
        /// 値検証が発生した原因を示すプロパティ
        /// </summary>
        public ValidatingCause Cause
        {
            get { return m_ValidatingCause; }
        }
    }
}
