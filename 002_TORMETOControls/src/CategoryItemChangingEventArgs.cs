using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// ItemChanging イベントのイベント データを提供します。
    /// </summary>
    public class CategoryItemChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// 新しいインスタンスを生成します。
        /// </summary>
        public CategoryItemChangingEventArgs()
        {
        }
    }

}
