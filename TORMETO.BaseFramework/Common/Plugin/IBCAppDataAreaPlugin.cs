using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// データ領域の情報を作るときのプラグインです。
    /// </summary>
    public interface IBCAppDataAreaPlugin
    {
        /// <summary>データ領域の情報 (会社の項目) を作るときに呼ばれます。</summary>
        void OnMakeDataAreaInfo(BECommonDataArea beDataArea);
    }
}
