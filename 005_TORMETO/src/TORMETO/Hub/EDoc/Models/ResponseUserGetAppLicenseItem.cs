using System.Diagnostics;

namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    /// ユーザーの有効なアプリライセンスを表すクラス。
    /// </summary>
    [DebuggerDisplay("capacity_disk_size = {capacity_disk_size}, free_disk_size = {free_disk_size}")]
    public class ResponseUserGetAppLicenseItem
    {
        /// <summary>ディスク容量 (バイト)</summary>
        public long capacity_disk_size { get; set; }
        /// <summary>空きディスク容量 (バイト)</summary>
        public long free_disk_size { get; set; }
    }
}
