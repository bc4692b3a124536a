/*
 * Carries the column index of the item whose editing has just finished, so EndEditing handlers can
 * read it. Only code in the same assembly can create it; the value is fixed once constructed.
 */
using System;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// EndEditing イベントのイベント データを提供します。
    /// </summary>
    /// <seealso cref="TormetoCategoryCheckBox.EndEditing" />
    public class MultiCheckItemEventArgs : EventArgs
    {
        private Int32 m_ItemIndex;

        internal MultiCheckItemEventArgs( Int32 itemIndex )
        {
            // インデックス値
            this.m_ItemIndex = itemIndex;
        }

        /// <summary>
        /// 編集を終了した列番号を取得します。
        /// </summary>
        /// <value>編集を終了した列番号</value>
        public Int32 ItemIndex
        {
            get { return this.m_ItemIndex; }
        }
    }

}
