/*
 * Extends ViewRectEventArgs with the name of the cell under the pointer. The point, and an element
 * type when the second constructor is used, are passed on to the base class.
 */
using System;
using System.Drawing;

namespace TORMETO.Controls
{
    /// <summary>
    /// <see cref="TormetoView"/>のイベントハンドラのイベントデータを提供する
    /// </summary>
    public class CellEventArgs : ViewRectEventArgs
    {
        private String m_CellName;
        #region internal members
        /// <summary>
        /// クラスのインスタンスを初期化する.
        /// </summary>
        /// <param name="point">マウス位置</param>
        /// <param name="cellName">マウス位置にあるCellの名称</param>
        internal CellEventArgs(Point point, String cellName)
            : base(point)
        {
            m_CellName = cellName;
        }
        /// <summary>
        /// Used when the caller also knows which kind of view element was hit; the cell name is
        /// stored the same way as in the other constructor.
        /// </summary>
        internal CellEventArgs(Point point, String cellName,ViewElementType elemType)
            : base(point,elemType)
        {
            m_CellName = cellName;
        }
        #endregion

        /// <summary>
        /// マウス位置にある要素の名称
        /// </summary>
        public String CellName
        {
            get { return m_CellName; }
        }
    }
}
