using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 会計排他制御処理 BusinessProcessのinterface
    /// </summary>
    public interface IBCAccExclusiveProcess
    {
        /// <summary>
        /// 排他制御(ログ出力なし)メソッド
        /// </summary>
        /// <param name="programId">[引数]プログラムID</param>
        /// <returns>[戻り値]結果</returns>
        BIExclusiveProcessResult StartWithoutOpLog(string programId);

        /// <summary>
        /// 解除処理(ログ出力なし)メソッド
        /// </summary>
        /// <param name="exclusiveProcessId">[引数]排他制御ID</param>
        /// <returns>[戻り値]結果</returns>
        BusinessResult EndWithoutOpLog(int exclusiveProcessId);
    }
}
