/*
 * Plain snapshot of a text input's contents and selection. Nothing here checks that the selection
 * start and length fit within the text.
 */
namespace TORMETO.Controls
{
    public class InputControlState
    {
        /// <summary>
        /// Gets or sets the text
        /// </summary>
        public string Text
        {
            get;
            set;
        }

        public string SelectedText
        {
            get;
            set;
        }

        public int SelectionLength
        {
            get;
            set;
        }

        public int SelectionStart
        {
            get;
            set;
        }
    }
}
