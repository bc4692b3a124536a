/*
 * Cell event arguments that also record why the table was entered. A handler can set Handled,
 * which starts false, to report that it dealt with the event.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TORMETO.Controls
{
    public class HandleCellEventArgs : CellEventArgs
    {
        private bool m_Handled;
        public HandleCellEventArgs(Point point, string cellName, EnterTableCause enterTableCause)
            : base (point, cellName)
        {
           EnterTableCause = enterTableCause;
        }

        public bool Handled
        {
            get { return m_Handled; }
            set { m_Handled = value; }
        }

        public EnterTableCause  EnterTableCause  
        {
            get;
            private set;
        }
    }
}
