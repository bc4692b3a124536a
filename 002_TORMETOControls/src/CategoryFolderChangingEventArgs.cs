using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// FolderChanging イベントのイベント データを提供します。
    /// </summary>
    public class CategoryFolderChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// 新しいインスタンスを生成します。
        /// </summary>
        public CategoryFolderChangingEventArgs()
        {
        }
    }

}
