using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 領域ユーザーをほかのデータ領域からコピーするときのプラグインです。
    /// </summary>
    public interface IBCAppAreaUserCopyPlugin
    {
        /// <summary>領域ユーザーをコピーするときに呼ばれます。</summary>
        BusinessResult OnAreaUsersCopying(BEAppAreaUserCopyCondition beCondition);
    }
}
