using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// システムユーザーが無くなった領域ユーザーを削除する前にアプリケーションへ知らせるプラグインです。
    /// </summary>
    public interface IBCAppAreaUserMissingPlugin
    {
        /// <summary>システムユーザーが無い領域ユーザーを削除する前に呼ばれます。エラーなら削除しません。</summary>
        BusinessResult OnMissingAreaUserErasing(BECommonAreaUser beMissingAreaUser);
    }
}
