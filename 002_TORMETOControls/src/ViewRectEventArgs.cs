/*
 * Carries a point on the view and which element of the view it lies in to event handlers. The
 * point-only constructor leaves the element type as Body.
 */
using System;
using System.Drawing;


namespace TORMETO.Controls
{
    /// <summary>
    /// ビュー上の位置を通知するイベントの引数クラス
    /// </summary>
    public class ViewRectEventArgs : EventArgs
    {
        private Point  m_Point;   // 指定したポイント
        /// <summary>
        /// Stays Body unless the two-argument constructor supplies another type.
        /// </summary>
        private ViewElementType m_ElementType = ViewElementType.Body;

        internal ViewRectEventArgs(Point point)
        {
            m_Point = point;
        }

        internal ViewRectEventArgs(Point point, ViewElementType elemType)
        {
            m_Point = point;
            m_ElementType = elemType;
        }

        public Point Point
        {
            get { return m_Point; }
        }

        public ViewElementType ElementType
        {
            get { return m_ElementType; }
        }
    }
}
