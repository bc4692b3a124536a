using System;

namespace TORMETO.Controls
{
    /// <summary>
    /// TormetoMultiRadioButton の項目のイベントデータ。
    /// </summary>
    public class MultiRadioItemEventArgs : EventArgs
    {
        /// <summary>
        /// 項目の位置を指定して作成します。
        /// </summary>
        public MultiRadioItemEventArgs(int index)
        {
            this.Index = index;
        }

        /// <summary>
        /// 項目の位置。
        /// </summary>
        public int Index { get; private set; }
    }
}
