/*
 * Raises the mouse events for body rows and head columns; each protected virtual method passes the
 * args to its event when there are subscribers, so subclasses can override them to act before or
 * instead of raising.
 */
using System.Windows.Forms;

namespace TORMETO.Controls
{
    partial class TormetoView
    {
        #region Mouse Event

        /// <summary>
        /// Sender is always this view, and args are passed through unchanged.
        /// </summary>
        protected virtual void OnMouseDownBodyRow(ViewRectEventArgs args)
        {
            if (MouseDownBodyRow != null)
            {
                MouseDownBodyRow(this, args);
            }
        }

        protected virtual void OnMouseChangeBodyRow(ViewRectEventArgs args)
        {
            if (MouseChangeBodyRow != null)
            {
                MouseChangeBodyRow(this, args);
            }
        }

        protected virtual void OnMouseUpBodyRow(ViewRectEventArgs args)
        {
            if (MouseUpBodyRow != null)
            {
                MouseUpBodyRow(this, args);
            }
        }

        protected virtual void OnMouseDownHeadColumn(ViewRectEventArgs args)
        {
            if (MouseDownHeadColumn != null)
            {
                MouseDownHeadColumn(this, args);
            }
        }
        protected virtual void OnMouseChangeHeadColumn(ViewRectEventArgs args)
        {
            if (MouseChangeHeadColumn != null)
            {
                MouseChangeHeadColumn(this, args);
            }
        }
        protected virtual void OnMouseUpHeadColumn(ViewRectEventArgs args)
        {
            if (MouseUpHeadColumn != null)
            {
                MouseUpHeadColumn(this, args);
            }
        }

        #endregion
    }
}
