/*
 * Event data carrying the command item that raised an event; the item is fixed at construction and
 * exposed read-only.
 */
using System;

namespace TORMETO.Controls
{
    /// <summary>コマンド項目イベントで使用するデータ</summary>
    public class CommandItemEventArgs : EventArgs
    {
        private TormetoCommandItem m_CommandItem;

        internal CommandItemEventArgs(TormetoCommandItem commandItem)
            : base()
        {
            m_CommandItem = commandItem;
        }

        /// <summary>イベント発生元のコマンドアイテム</summary>
        public TormetoCommandItem CommandItem { get { return m_CommandItem; } }
    }
}
