/*
 * Event arguments for a special key press on a cell. Alongside the cell position and name from the
 * base class, they carry the pressed keys and the text selection start and length at that moment.
 */
using System.Windows.Forms;
using System.Drawing;


namespace TORMETO.Controls
{
    /// <summary>
    /// 特殊キーの押し下げを通知するイベントの引数クラスです。
    /// </summary>
    public class SpecialKeyEventArgs : CellEventArgs
    {
        private bool m_Handled;

        internal SpecialKeyEventArgs(Point point,
                                     string cellName,
                                     Keys keyData,
                                     int textSelectionStart,
                                     int textSelectionLength)
            : base(point, cellName)
        {
            KeyData = keyData;
            TextSelectionStart = textSelectionStart;
            TextSelectionLength = textSelectionLength;
        }
        /// <summary>
        /// The only member a handler can set, so it is the one way a handler passes a result back
        /// through these arguments.
        /// </summary>
        public bool Handled
        {
            get { return this.m_Handled; }
            set { this.m_Handled = value; }
        }

        /// <summary>
        /// KeyData and the two selection values have private setters and are fixed by the
        /// constructor.
        /// </summary>
        public Keys KeyData
        {
            get;
            private set;
        }

        public int TextSelectionStart
        {
            get;
            private set;
        }

        public int TextSelectionLength
        {
            get;
            private set;
        }
    }
}
