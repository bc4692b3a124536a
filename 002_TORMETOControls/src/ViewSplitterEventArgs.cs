/*
 * Cancelable event data that reports a text width for a view splitter, so handlers can set Cancel.
 */
namespace TORMETO.Controls
{
    public class ViewSplitterEventArgs : System.ComponentModel.CancelEventArgs
    {
        // 横幅
        public float TextWidth {
            get;
            private set; 
        }

        public ViewSplitterEventArgs(float textWidth)
        {
            TextWidth = textWidth;
        }
    }
}
