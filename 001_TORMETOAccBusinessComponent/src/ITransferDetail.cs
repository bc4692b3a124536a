/*
 * Contract for one transfer detail used in data import, where OutputTempFile and Update both take
 * a BCTransferMethodContextBase and return bool, and ProgressDetails is a read-only string for
 * progress display.
 */
using TORMETO.BaseFramework;
using TORMETO.Services;

namespace TORMETO.Acc.BusinessComponent
{
    interface ITransferDetail
    {
        /// <summary>データインポートで使用する変数を初期化する</summary>
        void Initialize();

        /// <summary>一時ファイルを作成する</summary>
        bool OutputTempFile(BCTransferMethodContextBase methodContext);

        /// <summary>データを更新する</summary>
        bool Update(BCTransferMethodContextBase methodContext);

        /// <summary>進捗表示の文字列を返す。</summary>
        string ProgressDetails { get; }
    }
}
